// Stand-in for the Unity engine: asset classes (TextAsset, Sprite, AudioClip, Material, Shader, Font, RenderTexture) and Graphics.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;
        private string m_Text;

        internal TextAsset(byte[] bytes, string name)
        {
            m_Bytes = bytes;
            this.name = name;
        }

        public string text
        {
            get
            {
                if (m_Text == null)
                {
                    m_Text = new UTF8Encoding(false).GetString(m_Bytes);
                    if (m_Text.Length > 0 && m_Text[0] == '\uFEFF')
                    {
                        m_Text = m_Text.Substring(1);
                    }
                }
                return m_Text;
            }
        }

        public byte[] bytes
        {
            get { return (byte[])m_Bytes.Clone(); }
        }
    }

    // Art is not loaded: a sprite is a blank 100 x 100 pixel image at Unity's 100 pixels a unit.
    public sealed class Sprite : Object
    {
        private Rect m_Rect = new Rect(0f, 0f, 100f, 100f);
        private float m_PixelsPerUnit = 100f;

        public Rect rect
        {
            get { return m_Rect; }
        }

        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f)); }
        }
    }

    public sealed class AudioClip : Object
    {
        // A clip that has no sound file is a second of silence.
        internal float m_Length = 1f;
    }

    public class Font : Object
    {
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        private readonly Shader m_Shader;
        private readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

        private Material() : this(null)
        {
        }

        public Material(Shader shader)
        {
            m_Shader = shader;
            name = shader != null ? shader.name : "";
        }

        public void SetColor(string name, Color value)
        {
            m_Properties[name] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            m_Properties[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            m_Properties[name] = value;
        }
    }

    public class RenderTexture : Object
    {
    }

    public static class Graphics
    {
        // Nothing is drawn here: the copy through the material has no pixels to move.
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat)
        {
        }
    }
}
