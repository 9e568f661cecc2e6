/*
 * Casts the pointer against 2D colliders for the event system, reusing one hit buffer sized to
 * maxRayIntersections so no array is allocated per event. It builds a ray through the pointer's
 * screen position, gathers up to the buffer's length of hits, and appends one RaycastResult per
 * hit carrying the collider's sprite sorting order, so overlapping pieces can be ranked by draw
 * order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ClientCore
{
    /// <summary>
    /// The board camera's raycaster: the 2D colliders under the pointer, gathered into one reused
    /// buffer of maxRayIntersections hits instead of a new array for every event.
    /// </summary>
    public class Physics2DRaycasterNonAlloc : Physics2DRaycaster
    {
        private RaycastHit2D[] m_hits = new RaycastHit2D[0];

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Camera cam = eventCamera;
            if (cam == null)
            {
                return;
            }
            // A limit of zero or less still gets a one-slot buffer, and the buffer is only
            // reallocated when the limit changes.
            int size = maxRayIntersections > 0 ? maxRayIntersections : 1;
            if (m_hits.Length != size)
            {
                m_hits = new RaycastHit2D[size];
            }

            // Unprojecting the same screen point at depths 0 and 1 gives two world points whose
            // difference is the ray's direction.
            Vector3 near = cam.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 0f));
            Vector3 far = cam.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 1f));
            Ray ray = new Ray(near, far - near);
            int count = Physics2D.GetRayIntersectionNonAlloc(ray, m_hits, float.PositiveInfinity, eventMask);
            for (int i = 0; i < count; i++)
            {
                RaycastHit2D hit = m_hits[i];
                SpriteRenderer sr = hit.collider.GetComponent<SpriteRenderer>();
                RaycastResult result = new RaycastResult();
                result.gameObject = hit.collider.gameObject;
                result.module = this;
                result.distance = hit.distance;
                // index is the position in the shared result list, so it also counts results added
                // by other raycasters.
                result.index = resultAppendList.Count;
                result.sortingOrder = sr != null ? sr.sortingOrder : 0;
                result.worldPosition = hit.point;
                result.screenPosition = eventData.position;
                resultAppendList.Add(result);
            }
        }
    }
}
