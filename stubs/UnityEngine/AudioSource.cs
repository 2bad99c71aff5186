using System;

namespace UnityEngine
{
    /// <summary>
    /// What would play a clip. No sound is made: the source keeps its clip, its settings and
    /// whether it is playing. Nothing advances time, so a clip plays until Stop is called.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;

        [NonSerialized]
        private bool m_Playing;

        /// <summary>
        /// True from Play (with a clip set) until Stop.
        /// </summary>
        public bool isPlaying
        {
            get { return m_Playing; }
        }

        /// <summary>
        /// Starts the clip; with no clip there is nothing to play.
        /// </summary>
        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
