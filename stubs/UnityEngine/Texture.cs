using System;

namespace UnityEngine
{
    /// <summary>
    /// An image asset: no pixels, only its size in pixels.
    /// </summary>
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
}
