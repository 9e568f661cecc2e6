/*
 * Turns pointer input on a map object into click and long-press callbacks. Awake hooks pointer
 * down and up and listens for camera drag and scale starts. Start registers the object with
 * MapObjectManager under its instanceId, and the manager calls Step every frame to report how long
 * a press has been held. Pointer down stores the press time, pointer up fires a click unless
 * paused, and a camera drag or scale cancels the press. Ending a press makes the next Step send
 * one OnHoldPress(-1) as an end notice.
 */
using UnityEngine;
using ClientCore.Event;

public class MapObject : MonoBehaviour
{
    public int cfgId;
    protected bool _pause;
    public int instanceId;
    /// <summary>
    /// Above 0 is the time the current press started; -2 means a press just ended and is waiting
    /// for its end notice; -1 or 0 means idle.
    /// </summary>
    private float _startPressTime = 0;
    protected virtual void Awake()
    {
        EventTriggerListenner listener = EventTriggerListenner.Get(gameObject);
        listener.onDown = new EventTriggerListenner.VoidDelegate(OnPointerDown);
        listener.onUp = new EventTriggerListenner.VoidDelegate(OnPointerUp);
        MessageDispatcher.AddListener(MapCamera.DragStartEvent, OnCameraDragAndScaleEvent);
        MessageDispatcher.AddListener(MapCamera.ScaleStartEvent, OnCameraDragAndScaleEvent);
    }

    private void OnCameraDragAndScaleEvent(IMessage message)
    {
        CancelLongPress();
    }

    protected virtual void Start()
    {
        MapObjectManager.instance.AddObject(this);
    }

    protected virtual void Destroy()
    {
        MapObjectManager.instance.RemoveObject(this);
    }

    private void OnPointerDown(GameObject obj)
    {
        _startPressTime = Time.unscaledTime;
    }
    private void OnPointerUp(GameObject obj)
    {

        // A release after a long hold still counts as a click.
        if (_startPressTime > 0)
        {
            if (!_pause)
            {
                Click();
            }
            _startPressTime = -2;
        }
    }
    protected virtual void OnHoldPress(float holdTime)
    {

    }
    private void Click()
    {
        OnClick();
    }
    protected virtual void OnClick()
    {

    }
    private void CancelLongPress()
    {
        if (_startPressTime > 0)
        {
            _startPressTime = -2;
        }
    }

    /// <summary>
    /// Must be called once per frame. After an end notice the state becomes -1, so OnHoldPress(-1)
    /// is sent only once.
    /// </summary>
    public void Step()
    {
        if (_startPressTime == -2)
        {
            OnHoldPress(-1);
            _startPressTime = -1;
        }
        else if (_startPressTime > 0)
        {
            float holdTime = Time.unscaledTime - _startPressTime;
			// For example, a press at 10.0 s seen by Step at 10.3 s reports 0.3. Holds of 0.2 s or
			// less report nothing, and longer holds report every frame.
			if (holdTime > 0.2f)
            {
                OnHoldPress(holdTime);
            }
        }
    }
}
