// Stand-in for the Unity engine: CanvasScaler, GraphicRaycaster and GridLayoutGroup (settings held as state).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize,
            ConstantPhysicalSize
        }

        public ScaleMode uiScaleMode { get; set; }

        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);

        public float matchWidthOrHeight { get; set; }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public override Camera eventCamera
        {
            get
            {
                Canvas canvas = GetComponent<Canvas>();
                // A world-space canvas with no worldCamera gives null here, whereas Unity's
                // raycaster falls back to Camera.main.
                return canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay ? canvas.worldCamera : null;
            }
        }

        // UI here has no laid-out geometry: the pointer is over the UI object it was last sent to
        // (PointerInput). Hits are that object's raycast-target graphics and their parents' under this
        // canvas, unless a CanvasGroup stops raycasts.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            GameObject over = PointerInput.s_OverUI;
            if (over == null || !over.activeInHierarchy || !CanvasGroup.Allows(over, true))
            {
                return;
            }
            Canvas canvas = GetComponent<Canvas>();
            List<RaycastResult> found = new List<RaycastResult>();
            for (Transform t = over.transform; t != null; t = t.parent)
            {
                Graphic g = t.GetComponent<Graphic>();
                if (g != null && g.isActiveAndEnabled && g.raycastTarget)
                {
                    RaycastResult result = new RaycastResult();
                    result.gameObject = g.gameObject;
                    result.module = this;
                    result.index = resultAppendList.Count + found.Count;
                    // Depth and sorting layer are left at zero here, while Unity fills them from
                    // the graphic and its canvas.
                    result.sortingOrder = canvas != null ? canvas.sortingOrder : 0;
                    result.screenPosition = eventData.position;
                    found.Add(result);
                }
                if (t == transform)
                {
                    resultAppendList.AddRange(found);
                    return;
                }
            }
        }
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);

        public Vector2 spacing { get; set; }
    }
}
