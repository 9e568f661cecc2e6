// Stand-in for the Unity engine: an orthographic camera that maps world to screen (Screen is 1920 x 1080).
namespace UnityEngine
{
    /// <summary>
    /// Always orthographic here; Unity's Camera has an orthographic flag and projects in
    /// perspective when it is off, which it is by default.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        private float m_OrthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (Component c in PlayerLoop.LiveComponents())
                {
                    Camera cam = c as Camera;
                    if (cam != null && cam.isActiveAndEnabled && cam.CompareTag("MainCamera"))
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public float depth { get; set; }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        private float UnitsPerPixel
        {
            get { return 2f * m_OrthographicSize / Screen.height; }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            Vector3 s = transform.lossyScale;
            local = new Vector3(local.x * s.x, local.y * s.y, local.z * s.z);
            return new Vector3(local.x / UnitsPerPixel + Screen.width / 2f, local.y / UnitsPerPixel + Screen.height / 2f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x - Screen.width / 2f) * UnitsPerPixel, (position.y - Screen.height / 2f) * UnitsPerPixel, position.z);
            return transform.position + transform.rotation * local;
        }
    }
}
