using System;

namespace UnityEngine
{
    /// <summary>
    /// The ears of the scene. Only the global volume (0..1, 1 to begin with) is kept: no sound is played.
    /// </summary>
    public class AudioListener : Behaviour
    {
        private static readonly object Gate = new object();
        private static float globalVolume = 1f;

        public static float volume
        {
            get
            {
                lock (Gate)
                {
                    return globalVolume;
                }
            }
            set
            {
                lock (Gate)
                {
                    globalVolume = value;
                }
            }
        }
    }
}
