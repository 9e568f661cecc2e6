// Stand-in for the Unity engine: UI controls (Selectable, Button, InputField, ScrollRect); Button's click rule.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        // Interactable itself and allowed by every CanvasGroup that governs it.
        public virtual bool IsInteractable()
        {
            return interactable && CanvasGroup.Allows(gameObject, false);
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        // Fires onClick for the left button only if the button is active, enabled and interactable,
        // and no CanvasGroup over it stops interaction or raycasts.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable() && CanvasGroup.Allows(gameObject, true))
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class ScrollRect : UIBehaviour
    {
        public float horizontalNormalizedPosition { get; set; }
    }
}
