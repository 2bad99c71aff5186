using System;

namespace UnityEngine
{
    /// <summary>
    /// A particle effect. Nothing is simulated: the system keeps its settings, whether it is playing,
    /// and how many particles it holds (Emit adds them, Clear removes them). Play, Stop and Clear act
    /// on the child systems too unless told otherwise, as in Unity.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float emissionRate = 10f;
        public Color startColor = Color.white;
        public float startDelay;

        // Run-time state: a copy made by Instantiate starts stopped and empty.
        [NonSerialized]
        private bool m_Playing;
        [NonSerialized]
        private int m_ParticleCount;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        /// <summary>
        /// How many particles the system holds now.
        /// </summary>
        public int particleCount
        {
            get { return m_ParticleCount; }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.m_Playing = true;
            }
        }

        /// <summary>
        /// Stops emitting. The particles already out stay until Clear (nothing ages them here).
        /// </summary>
        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.m_Playing = false;
            }
        }

        /// <summary>
        /// Removes every particle (of the child systems too).
        /// </summary>
        public void Clear()
        {
            Clear(true);
        }

        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.m_ParticleCount = 0;
            }
        }

        /// <summary>
        /// Puts count particles out at once, playing or not.
        /// </summary>
        public void Emit(int count)
        {
            if (count > 0)
            {
                m_ParticleCount += count;
            }
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            if (!withChildren)
            {
                return new[] { this };
            }
            ParticleSystem[] inTree = GetComponentsInChildren<ParticleSystem>(true);
            if (inTree == null || Array.IndexOf(inTree, this) < 0)
            {
                // This system is always acted on, even when the lookup leaves it out.
                ParticleSystem[] withThis = new ParticleSystem[(inTree == null ? 0 : inTree.Length) + 1];
                withThis[0] = this;
                if (inTree != null)
                {
                    Array.Copy(inTree, 0, withThis, 1, inTree.Length);
                }
                return withThis;
            }
            return inTree;
        }
    }
}
