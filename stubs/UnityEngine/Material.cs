using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A material: the shader and texture it would draw with, as plain state. Texture offsets are
    /// kept per texture property name.
    /// </summary>
    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;

        private Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

        /// <summary>
        /// A blank material with no shader (for a placeholder).
        /// </summary>
        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>
        /// A copy of source: same shader, texture and offsets.
        /// </summary>
        public Material(Material source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            shader = source.shader;
            mainTexture = source.mainTexture;
            m_Offsets = new Dictionary<string, Vector2>(source.Offsets());
            name = source.name;
        }

        /// <summary>
        /// Sets the offset of the texture property (such as "_MainTex").
        /// </summary>
        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            Offsets()[propertyName] = offset;
        }

        /// <summary>
        /// The offset of the texture property, zero until one is set.
        /// </summary>
        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 offset;
            return Offsets().TryGetValue(propertyName, out offset) ? offset : Vector2.zero;
        }

        private Dictionary<string, Vector2> Offsets()
        {
            // A copy made without running the constructor has no dictionary yet.
            if (m_Offsets == null)
            {
                m_Offsets = new Dictionary<string, Vector2>();
            }
            return m_Offsets;
        }
    }
}
