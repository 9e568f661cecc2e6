/*
 * Base class for UI windows. Create caches the optional CanvasGroup and Animator, turns off input
 * and animation, and hooks a click sound onto child Buttons. Show and Hide then switch visibility
 * either through the CanvasGroup's alpha and raycast blocking or, when there is none, by
 * activating the GameObject. While a window is shown the current map camera stops taking input,
 * and Hide gives it back. Subclasses react through the virtual On* hooks, and animator states
 * tagged "Hide" route into OnBeforeHide and Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using ClientCore;

public class BaseWindow : MonoBehaviour
{
    protected CanvasGroup _canvasGroup;

    protected Animator _animator;

    protected MapCamera _mapCamera;

    protected bool _visible = false;

    private bool _isInited = false;

    /// <summary>
    /// Must run before Show; without it both cached components are null and Show falls back to
    /// SetActive.
    /// </summary>
    public void Create()
    {

        _canvasGroup = gameObject.GetComponent<CanvasGroup>();
        if (_canvasGroup != null)
        {
            _canvasGroup.blocksRaycasts = false;
        }

        _animator = gameObject.GetComponent<Animator>();
        if (_animator != null)
        {
            _animator.enabled = false;
        }

        // Only buttons that exist when Create runs get the click sound; buttons added later do
        // not.
        foreach (Button v in GetComponentsInChildren<Button>())
        {
            v.onClick.AddListener(delegate () {
                SoundManager.instance.PlayAudio(22, 0);
            });

        }

        OnCreated();
    }

    protected virtual void OnCreated()
    {
    }

    protected virtual void OnInited()
    {       
    }

    /// <summary>
    /// OnInited runs once, on the first Show, after Create's OnCreated. The param array is handed
    /// unchanged to OnShow.
    /// </summary>
    public void Show(object[] param )
    {
        _visible = true;

        if (!_isInited)
        {
            _isInited = true;
            OnInited();
        }

        if (_canvasGroup != null)
        {
            _canvasGroup.alpha = 1.0f;
            _canvasGroup.blocksRaycasts = true;
        }
        else
        {
            gameObject.SetActive(true);
        }

        if (_animator != null && !_animator.enabled)
        {
            _animator.enabled = true;
        }

        // Show locks both the window's own camera and MapCamera.current, but Hide unlocks only
        // MapCamera.current.
        if (_mapCamera != null)
        {
            _mapCamera.operable = false;
        }

        if (MapCamera.current != null)
        {
            MapCamera.current.operable = false;
        }

        OnShow(param);
    }
    protected virtual void OnShow(object[] param)
    {
    }


    public void Hide()
    {
        _visible = false;

        if (_canvasGroup != null)
        {
            _canvasGroup.alpha = 0.0f;
            _canvasGroup.blocksRaycasts = false;
        }
        else
        {
            gameObject.SetActive(false);
        }
        if (MapCamera.current != null)
        {
            MapCamera.current.operable = true;
        }
        OnHide();
    }

    protected virtual void OnHide()
    { }

    protected virtual void OnBeforeHide()
    { }


    public bool visible
    {
        get { return _visible; }
    }

    /// <summary>
    /// Only forwards to the virtual hook. Unity also calls a method named OnDestroy when the
    /// GameObject is destroyed, so overrides can run from either path.
    /// </summary>
    public void Destroy()
    {
        OnDestroy();
    }

    protected virtual void OnDestroy()
    {
    }

    /// <summary>
    /// Animator stateInfo EventHandler
    /// </summary>
    /// <param name="stateInfo"></param>
    public void ExitAnimationState(AnimatorStateInfo stateInfo)
    {
        // Leaving a state tagged "Hide" completes the hide, so a closing animation plays to its
        // end before the window disappears.
        if (stateInfo.IsTag("Hide"))
        {
            Hide();
        }

        // Plays sound 33 on every state exit unless Common.isStringNoSound excludes this object's
        // name.
        if (!Common.isStringNoSound(gameObject.name))
        {
            SoundManager.instance.PlayAudio(33, 0);
        }
        OnAnimationStateExit(stateInfo);
    }

    public void StartAnimationState(AnimatorStateInfo stateInfo)
    {
        if (stateInfo.IsTag("Hide"))
        {
            OnBeforeHide();
        }
    }

    protected virtual void OnAnimationStateExit(AnimatorStateInfo stateInfo)
    {
    }

}
