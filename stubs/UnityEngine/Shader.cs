using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A shader asset: only a name. Find hands out one shader per name.
    /// </summary>
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> Found = new Dictionary<string, Shader>();

        /// <summary>
        /// The shader of that name (the same one every time), or null for a null or empty name.
        /// </summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            lock (Found)
            {
                Shader shader;
                if (!Found.TryGetValue(name, out shader) || shader == null)
                {
                    shader = new Shader();
                    shader.name = name;
                    Found[name] = shader;
                }
                return shader;
            }
        }
    }
}
