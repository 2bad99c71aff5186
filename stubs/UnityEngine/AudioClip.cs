using System;

namespace UnityEngine
{
    /// <summary>
    /// A sound asset. There is no sound data: a clip is a name and a length in seconds.
    /// </summary>
    public class AudioClip : Object
    {
        /// <summary>
        /// The length in seconds.
        /// </summary>
        public float length { get; set; }
    }
}
