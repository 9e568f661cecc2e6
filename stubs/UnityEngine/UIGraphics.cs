// Stand-in for the Unity engine: UI graphics (Image, Text) and mesh effects; nothing is drawn, they hold state.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;

        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        // Set by a prefab as Unity serializes it: "m_Type": "Filled".
        private Type m_Type;

        public Type type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        // The sprite's pixel size (its pixels per unit match the canvas reference, 100).
        public void SetNativeSize()
        {
            if (sprite != null)
            {
                // Unlike Unity, this stub only sets sizeDelta; Unity's SetNativeSize first sets
                // anchorMax to anchorMin and divides the sprite size by pixelsPerUnit.
                rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";

        public int fontSize { get; set; } = 14;
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    // A mesh as vertices and triangle indices.
    public class VertexHelper
    {
        private readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public void Clear()
        {
            m_Vertices.Clear();
            m_Indices.Clear();
        }

        // The triangles as a stream, three vertices a triangle.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in m_Indices)
            {
                stream.Add(m_Vertices[i]);
            }
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            int start = m_Vertices.Count;
            m_Vertices.AddRange(verts);
            for (int i = 0; i < verts.Count; i++)
            {
                m_Indices.Add(start + i);
            }
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);

        internal virtual Vector2[] Offsets
        {
            // The offsets are fixed one-unit steps here; Unity's Shadow and Outline take them from
            // effectDistance, which defaults to (1, -1) and can be changed.
            get { return new[] { new Vector2(1f, -1f) }; }
        }

        // Puts copies of the mesh in the effect colour under it, at the offsets.
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
            {
                return;
            }
            List<UIVertex> verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            List<UIVertex> result = new List<UIVertex>();
            foreach (Vector2 d in Offsets)
            {
                foreach (UIVertex v in verts)
                {
                    UIVertex copy = v;
                    copy.position += new Vector3(d.x, d.y, 0f);
                    Color32 c = effectColor;
                    c.a = (byte)(c.a * v.color.a / 255);
                    copy.color = c;
                    result.Add(copy);
                }
            }
            result.AddRange(verts);
            vh.Clear();
            vh.AddUIVertexTriangleStream(result);
        }
    }

    public class Outline : Shadow
    {
        internal override Vector2[] Offsets
        {
            get { return new[] { new Vector2(1f, 1f), new Vector2(1f, -1f), new Vector2(-1f, 1f), new Vector2(-1f, -1f) }; }
        }
    }
}
