// Stand-in for Unity's Standard Assets image effects: the base of an effect drawn with its shader's material.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;

        private Material m_Material;

        /// <summary>
        /// Made from the shader the first time it is asked for.
        /// </summary>
        protected Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material(shader);
                }
                return m_Material;
            }
        }

        protected virtual void OnDisable()
        {
            if (m_Material != null)
            {
                DestroyImmediate(m_Material);
            }
        }
    }
}
