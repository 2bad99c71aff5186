using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The legacy animation player: a list of clips (AnimationStates) by name. Looking a name up
    /// adds a clip of that name when there is none, so a clip can be named before it is played.
    /// Nothing advances the clips' time by itself. Iterating gives the clips in the order they were
    /// added.
    /// </summary>
    public class Animation : Behaviour, IEnumerable
    {
        [NonSerialized]
        private List<AnimationState> m_States = new List<AnimationState>();

        [NonSerialized]
        private bool m_Playing;

        /// <summary>
        /// True while a clip is playing.
        /// </summary>
        public bool isPlaying
        {
            get { return m_Playing; }
        }

        /// <summary>
        /// The clip of that name, made and added on the first lookup.
        /// </summary>
        public AnimationState this[string name]
        {
            get
            {
                AnimationState state = Find(name);
                if (state == null)
                {
                    state = new AnimationState(name);
                    States().Add(state);
                }
                return state;
            }
        }

        /// <summary>
        /// Plays the default clip, the first one there is. With no clip at all there is nothing to
        /// play and the answer is false.
        /// </summary>
        public bool Play()
        {
            List<AnimationState> states = States();
            if (states.Count == 0)
            {
                return false;
            }
            return Play(states[0].name);
        }

        /// <summary>
        /// Plays the named clip and stops the others. A clip that is already playing carries on from
        /// where it is; it is not rewound.
        /// </summary>
        public bool Play(string animation)
        {
            AnimationState chosen = this[animation];
            foreach (AnimationState state in States())
            {
                if (state != chosen)
                {
                    state.enabled = false;
                }
            }
            chosen.enabled = true;
            m_Playing = true;
            return true;
        }

        /// <summary>
        /// Stops every clip (their times stay where they are).
        /// </summary>
        public void Stop()
        {
            foreach (AnimationState state in States())
            {
                state.enabled = false;
            }
            m_Playing = false;
        }

        /// <summary>
        /// Puts every clip back at its start.
        /// </summary>
        public void Rewind()
        {
            foreach (AnimationState state in States())
            {
                state.time = 0f;
            }
        }

        public IEnumerator GetEnumerator()
        {
            // A copy, so a loop may look names up (and so add clips) while it runs.
            return new List<AnimationState>(States()).GetEnumerator();
        }

        private AnimationState Find(string name)
        {
            foreach (AnimationState state in States())
            {
                if (state.name == name)
                {
                    return state;
                }
            }
            return null;
        }

        private List<AnimationState> States()
        {
            // Kept safe for a copy made without running the field initialisers.
            if (m_States == null)
            {
                m_States = new List<AnimationState>();
            }
            return m_States;
        }
    }
}
