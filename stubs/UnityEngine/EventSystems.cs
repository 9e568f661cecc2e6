// Stand-in for the Unity engine: the EventSystem, event data, handler interfaces, ExecuteEvents and raycasters.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here, while Unity's BaseEventData keeps it and
        /// exposes the current input module and selected object through it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public Vector2 pressPosition { get; set; }

        public GameObject pointerEnter { get; set; }

        public GameObject pointerPress { get; set; }

        public GameObject pointerDrag { get; set; }

        public InputButton button { get; set; }

        public int clickCount { get; set; }

        public bool eligibleForClick { get; set; }

        public bool dragging { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
        public float distance;
        public int index;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector2 screenPosition;
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, e) => h.OnPointerDown((PointerEventData)e);
        public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, e) => h.OnPointerUp((PointerEventData)e);
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, e) => h.OnPointerClick((PointerEventData)e);
        public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, e) => h.OnBeginDrag((PointerEventData)e);
        public static readonly EventFunction<IDragHandler> dragHandler = (h, e) => h.OnDrag((PointerEventData)e);
        public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, e) => h.OnEndDrag((PointerEventData)e);

        // The handlers on the object that may receive events: only an active object's enabled ones.
        private static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
        {
            List<T> list = new List<T>();
            if (target == null || !target.activeInHierarchy)
            {
                return list;
            }
            foreach (Component c in target.GetComponents<Component>())
            {
                Behaviour b = c as Behaviour;
                if (c is T && (b == null || b.isActiveAndEnabled))
                {
                    list.Add((T)(object)c);
                }
            }
            return list;
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T h in handlers)
            {
                try
                {
                    functor(h, eventData);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
            {
                if (Execute(t.gameObject, eventData, callbackFunction))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }

    public class EventSystem : UIBehaviour
    {
        // The first enabled EventSystem in the scene, as Unity's current one.
        public static EventSystem current
        {
            get { return PlayerLoop.LiveComponents().OfType<EventSystem>().FirstOrDefault(e => e.isActiveAndEnabled); }
        }

        // Asks every enabled raycaster; results sorted topmost first (sorting order, then distance).
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            List<RaycastResult> all = new List<RaycastResult>();
            foreach (BaseRaycaster r in PlayerLoop.LiveComponents().OfType<BaseRaycaster>().Where(r => r.IsActive()).ToArray())
            {
                r.Raycast(eventData, all);
            }
            // Only sorting order and distance are compared here, while Unity's comparer also
            // weighs the raycasters' camera depth, sorting layers and priorities before those, and
            // falls back to the hit index.
            raycastResults.AddRange(all.OrderByDescending(r => r.sortingOrder).ThenBy(r => r.distance));
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract Camera eventCamera { get; }

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

    [RequireComponent(typeof(Camera))]
    public class Physics2DRaycaster : BaseRaycaster
    {
        public LayerMask eventMask { get; set; } = -1;

        public int maxRayIntersections { get; set; }

        public override Camera eventCamera
        {
            get { return GetComponent<Camera>(); }
        }

        // The ray from the camera through the screen point, along the camera's view.
        internal static Ray ScreenRay(Camera cam, Vector2 screenPoint)
        {
            Vector3 near = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            Vector3 far = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 1f));
            return new Ray(near, far - near);
        }

        // The 2D colliders the ray from the camera hits (at most maxRayIntersections when that is set).
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Camera cam = eventCamera;
            if (cam == null)
            {
                return;
            }
            // Hits are not limited by the camera's clip planes or culling mask here, and no point
            // is ruled out for lying outside the camera's pixel rectangle, while Unity's raycaster
            // applies all three.
            List<RaycastHit2D> hits = Physics2D.RayIntersections(ScreenRay(cam, eventData.position), float.PositiveInfinity, eventMask);
            if (maxRayIntersections > 0 && hits.Count > maxRayIntersections)
            {
                hits.RemoveRange(maxRayIntersections, hits.Count - maxRayIntersections);
            }
            foreach (RaycastHit2D hit in hits)
            {
                SpriteRenderer sr = hit.collider.GetComponent<SpriteRenderer>();
                RaycastResult result = new RaycastResult();
                result.gameObject = hit.collider.gameObject;
                result.module = this;
                result.distance = hit.distance;
                result.index = resultAppendList.Count;
                result.sortingOrder = sr != null ? sr.sortingOrder : 0;
                result.worldPosition = hit.point;
                result.screenPosition = eventData.position;
                resultAppendList.Add(result);
            }
        }
    }
}
