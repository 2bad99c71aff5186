using System;

namespace UnityEngine
{
    /// <summary>
    /// One clip of an Animation: its name, where it is (time, in seconds), how fast it plays and how
    /// long it is. Nothing advances time by itself here.
    /// </summary>
    public class AnimationState
    {
        public AnimationState()
        {
            speed = 1f;
            name = string.Empty;
        }

        public AnimationState(string name)
            : this()
        {
            this.name = name;
        }

        public string name { get; set; }

        /// <summary>
        /// Where the clip is, in seconds from its start.
        /// </summary>
        public float time { get; set; }

        /// <summary>
        /// 1 plays forwards at normal speed, -1 backwards.
        /// </summary>
        public float speed { get; set; }

        /// <summary>
        /// The clip's length in seconds.
        /// </summary>
        public float length { get; set; }

        /// <summary>
        /// True while the clip is playing.
        /// </summary>
        public bool enabled { get; set; }
    }
}
