using UnityEngine;
using UnityEngine.EventSystems;

namespace ClientCore.Event
{
    /// <summary>
    /// Hands the pointer presses that reach its object to plain delegates, each given the object.
    /// </summary>
    public class EventTriggerListenner : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public delegate void VoidDelegate(GameObject go);

        public VoidDelegate onDown;
        public VoidDelegate onUp;

        /// <summary>
        /// Adds the listener on first use; later calls return the same one.
        /// </summary>
        public static EventTriggerListenner Get(GameObject go)
        {
            EventTriggerListenner listener = go.GetComponent<EventTriggerListenner>();
            if (listener == null)
            {
                listener = go.AddComponent<EventTriggerListenner>();
            }
            return listener;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (onDown != null)
            {
                onDown(gameObject);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (onUp != null)
            {
                onUp(gameObject);
            }
        }
    }
}
