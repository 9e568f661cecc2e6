// Stand-in for the Unity engine: renderers (nothing is drawn; they hold their state).
namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool m_RendererEnabled = true;
        private int m_SortingOrder;

        public bool enabled
        {
            get { return m_RendererEnabled; }
            set { m_RendererEnabled = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        private Sprite m_Sprite;
        private Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        // The trail's points are never recorded here (nothing moves on screen), so there is nothing to drop.
        public void Clear()
        {
        }
    }
}
