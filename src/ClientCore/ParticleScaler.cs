using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// Marks the particle node of a piece prefab (the bomb's glow) that the board scales up while
    /// the piece is selected. The particles follow the node's scale: scale is the node's current
    /// scale against the one it was made with.
    /// </summary>
    public class ParticleScaler : MonoBehaviour
    {
        private Vector3 m_baseScale = Vector3.one;
        private float m_scale = 1f;

        public float scale
        {
            get { return m_scale; }
        }

        void Awake()
        {
            m_baseScale = transform.localScale;
        }

        void LateUpdate()
        {
            m_scale = m_baseScale.x != 0 ? transform.localScale.x / m_baseScale.x : 1f;
        }
    }
}
