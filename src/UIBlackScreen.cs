using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A full-screen black image drawn over every window of the UI canvas. FadeIn starts from black
/// and clears it (the scene fades in), then hides the image; FadeOut darkens to black and stays
/// black until the next FadeIn. The callback runs when the fade ends. Starting a fade while
/// another runs ends the running one first, its callback included.
/// </summary>
public class UIBlackScreen : MonoBehaviour
{
    public const float FadeTime = 0.5f;

    private static UIBlackScreen _instance;

    private CanvasGroup _canvasGroup;

    public static void FadeIn(Action onComplete = null)
    {
        Instance().Fade(1f, 0f, onComplete);
    }

    public static void FadeOut(Action onComplete = null)
    {
        UIBlackScreen screen = Instance();
        float from = screen.gameObject.activeSelf ? screen._canvasGroup.alpha : 0f;
        screen.Fade(from, 1f, onComplete);
    }

    private void Fade(float from, float to, Action onComplete)
    {
        LeanTween.cancel(gameObject, true);
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        _canvasGroup.alpha = from;
        _canvasGroup.blocksRaycasts = true;
        LeanTween.alphaCanvas(_canvasGroup, to, FadeTime).setOnComplete(() =>
        {
            if (to <= 0f)
            {
                _canvasGroup.blocksRaycasts = false;
                gameObject.SetActive(false);
            }
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    private static UIBlackScreen Instance()
    {
        if (_instance == null)
        {
            GameObject go = new GameObject("UIBlackScreen");
            go.layer = LayerMask.NameToLayer("UI");
            RectTransform rectTransform = go.AddComponent<RectTransform>();
            go.transform.SetParent(CanvasTransform(), false);
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.sizeDelta = Vector2.zero;
            Image image = go.AddComponent<Image>();
            image.color = Color.black;
            _instance = go.AddComponent<UIBlackScreen>();
            _instance._canvasGroup = go.AddComponent<CanvasGroup>();
            go.SetActive(false);
        }
        return _instance;
    }

    /// <summary>
    /// The canvas that UIManager builds; without it, a canvas of its own that also survives scene
    /// loads and draws above UIManager's (sorting order 20).
    /// </summary>
    private static Transform CanvasTransform()
    {
        GameObject canvasGo = GameObject.Find("[GlobalUI_Root]/GlobalCanavs");
        if (canvasGo != null)
        {
            return canvasGo.transform;
        }
        canvasGo = new GameObject("[UIBlackScreen_Canvas]");
        canvasGo.layer = LayerMask.NameToLayer("UI");
        GameObject.DontDestroyOnLoad(canvasGo);
        Canvas canvas = canvasGo.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        canvas.sortingOrder = 30;
        canvasGo.AddComponent<GraphicRaycaster>();
        return canvasGo.transform;
    }
}
