// Stand-in for the Unity engine: pointer input delivered to the objects it reaches, as Unity's input module does.
using System.Linq;

namespace UnityEngine.EventSystems
{
    // Not a Unity class: the player and the tests deliver clicks, presses and drags through it.
    public static class PointerInput
    {
        private const float DragThreshold = 10f;
        private static PointerEventData s_Held;

        // The UI object the pointer was last sent to: the pointer stays over it (GraphicRaycaster).
        internal static GameObject s_OverUI;

        public static bool Click(GameObject target)
        {
            s_OverUI = target;
            bool received;
            PointerEventData data = Down(target, ScreenPoint(target), out received);
            return data != null && (Up(data, target) || received);
        }

        public static void Press(GameObject target)
        {
            s_OverUI = target;
            bool received;
            s_Held = Down(target, ScreenPoint(target), out received);
        }

        public static void Release(GameObject target)
        {
            if (s_Held != null)
            {
                Up(s_Held, target);
                s_Held = null;
            }
        }

        // The object whose 2D collider is under the screen point: the topmost sprite, else the lowest z.
        public static GameObject HitWorld(Vector2 screenPoint)
        {
            s_OverUI = null;
            Camera cam = Camera.main;
            if (cam == null)
            {
                return null;
            }
            Vector3 world = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            Collider2D top = Physics2D.OverlapPointAll(world, Physics2D.DefaultRaycastLayers).OrderByDescending(c =>
            {
                SpriteRenderer sr = c.GetComponentInChildren<SpriteRenderer>();
                return sr != null ? sr.sortingOrder : 0;
            }).FirstOrDefault();
            return top != null ? top.gameObject : null;
        }

        public static bool Drag(Vector2 screenFrom, Vector2 screenDelta)
        {
            GameObject hit = HitWorld(screenFrom);
            bool received;
            PointerEventData data = Down(hit, screenFrom, out received);
            if (data == null)
            {
                return false;
            }
            Vector2 to = screenFrom + screenDelta;
            if (data.pointerDrag != null && screenDelta.magnitude >= DragThreshold)
            {
                data.position = to;
                data.delta = screenDelta;
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                data.dragging = true;
                data.eligibleForClick = false;
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            }
            Up(data, HitWorld(to));
            return true;
        }

        private static Vector2 ScreenPoint(GameObject target)
        {
            Camera cam = Camera.main;
            return cam != null && target != null ? (Vector2)cam.WorldToScreenPoint(target.transform.position) : Vector2.zero;
        }

        // Pointer down on the nearest handler up the hierarchy; null when the object cannot be hit.
        private static PointerEventData Down(GameObject over, Vector2 position, out bool received)
        {
            received = false;
            if (over == null || !over.activeInHierarchy || !CanvasGroup.Allows(over, true))
            {
                return null;
            }
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.position = position;
            data.pressPosition = position;
            data.delta = Vector2.zero;
            data.button = PointerEventData.InputButton.Left;
            data.clickCount = 1;
            data.eligibleForClick = true;
            data.pointerEnter = over;
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.pointerDownHandler);
            received = pressed != null;
            data.pointerPress = pressed != null ? pressed : ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
            return data;
        }

        // Pointer up on the pressed object, a click if released over it without a drag, then end drag.
        private static bool Up(PointerEventData data, GameObject over)
        {
            bool received = ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (data.eligibleForClick && data.pointerPress != null && data.pointerPress == clickHandler)
            {
                received |= ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            }
            if (data.pointerDrag != null && data.dragging)
            {
                received |= ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            }
            data.eligibleForClick = false;
            data.dragging = false;
            data.pointerPress = null;
            data.pointerDrag = null;
            return received;
        }
    }
}
