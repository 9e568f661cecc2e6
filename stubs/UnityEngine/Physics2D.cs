// Stand-in for the Unity engine: 2D colliders and Physics2D point and ray queries, rays, layer masks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] s_BuiltinLayers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        private int m_Mask;

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int value)
        {
            LayerMask mask = new LayerMask();
            mask.m_Mask = value;
            return mask;
        }

        public static int NameToLayer(string layerName)
        {
            // Only the names in this table resolve to a layer here; Unity also resolves the layer
            // names set in the project's Tags and Layers settings.
            return layerName == null ? -1 : Array.IndexOf(s_BuiltinLayers, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    // Geometry is in world space from the Transform's position and lossyScale; rotation is ignored.
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal Vector2 WorldCenter
        {
            get
            {
                Vector3 p = transform.position;
                Vector3 s = transform.lossyScale;
                return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            }
        }

        internal abstract Vector2 WorldSize { get; }

        public Bounds bounds
        {
            get
            {
                Vector2 c = WorldCenter;
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), WorldSize);
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            return isActiveAndEnabled && Contains(point);
        }

        internal abstract bool Contains(Vector2 point);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 WorldSize
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y));
            }
        }

        internal override bool Contains(Vector2 point)
        {
            Vector2 c = WorldCenter;
            Vector2 half = WorldSize * 0.5f;
            return Mathf.Abs(point.x - c.x) <= half.x && Mathf.Abs(point.y - c.y) <= half.y;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        private float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }

        internal override Vector2 WorldSize
        {
            get { return Vector2.one * (2f * WorldRadius); }
        }

        internal override bool Contains(Vector2 point)
        {
            return (point - WorldCenter).sqrMagnitude <= WorldRadius * WorldRadius;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        internal static List<Collider2D> LiveColliders(int layerMask)
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Component c in PlayerLoop.LiveComponents())
            {
                Collider2D col = c as Collider2D;
                if (col != null && col.isActiveAndEnabled && (layerMask & (1 << col.gameObject.layer)) != 0)
                {
                    list.Add(col);
                }
            }
            return list;
        }

        // All colliders under the point, the lowest z first.
        internal static List<Collider2D> OverlapPointAll(Vector2 point, int layerMask)
        {
            return LiveColliders(layerMask).Where(c => c.Contains(point)).OrderBy(c => c.transform.position.z).ToList();
        }

        // Of several colliders under the point, the one with the lowest z, as Unity documents.
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            List<Collider2D> list = OverlapPointAll(point, layerMask);
            return list.Count > 0 ? list[0] : null;
        }

        // Hits where the ray crosses each collider's plane (its z), nearest first.
        internal static List<RaycastHit2D> RayIntersections(Ray ray, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            if (Mathf.Abs(ray.direction.z) < 1e-6f)
            {
                return hits;
            }
            foreach (Collider2D c in LiveColliders(layerMask))
            {
                float t = (c.transform.position.z - ray.origin.z) / ray.direction.z;
                Vector3 p = ray.origin + ray.direction * t;
                if (t >= 0f && t <= distance && c.Contains(p))
                {
                    RaycastHit2D hit = new RaycastHit2D();
                    hit.collider = c;
                    hit.point = p;
                    hit.distance = t;
                    hits.Add(hit);
                }
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        public static int GetRayIntersectionNonAlloc(Ray ray, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit2D> hits = RayIntersections(ray, distance, layerMask);
            int n = Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, n);
            return n;
        }
    }
}
