using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Blurs what the highlight camera draws behind the highlighted windows. UICameraEffect adds a
/// fresh one each time the blur turns on: with TweenBlur the blur grows from none to full over
/// TweenTime, otherwise it is full at once.
/// </summary>
public class PreBlurOnce : ImageEffectBase
{
    public const float TweenTime = 0.3f;

    public bool TweenBlur;

    private float _blur;

    void Start()
    {
        if (TweenBlur)
        {
            _blur = 0f;
            LeanTween.value(0f, 1f, TweenTime).setOnUpdate((float value) =>
            {
                if (this != null)
                {
                    _blur = value;
                }
            });
        }
        else
        {
            _blur = 1f;
        }
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        material.SetFloat("_Blur", _blur);
        Graphics.Blit(source, destination, material);
    }
}
