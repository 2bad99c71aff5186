using System;

namespace UnityEngine
{
    /// <summary>
    /// A 2D image asset: no pixels, only its size.
    /// </summary>
    public class Texture2D : Texture
    {
        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
