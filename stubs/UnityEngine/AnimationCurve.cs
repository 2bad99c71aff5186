using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A curve through keyframes. Evaluate joins neighbouring keys with straight lines (tangents
    /// are ignored) and holds the first and last values outside the keys' time range.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        private List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            if (keys != null)
            {
                m_Keys.AddRange(keys);
                SortKeys();
            }
        }

        /// <summary>
        /// A copy of the keys in time order; setting it replaces them all.
        /// </summary>
        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set
            {
                m_Keys.Clear();
                if (value != null)
                {
                    m_Keys.AddRange(value);
                    SortKeys();
                }
            }
        }

        public int length
        {
            get { return m_Keys.Count; }
        }

        /// <summary>
        /// The curve's value at time: 0 with no keys, the held end value outside the keys' range,
        /// otherwise the straight-line blend of the two keys around time.
        /// </summary>
        public float Evaluate(float time)
        {
            if (m_Keys.Count == 0)
            {
                return 0f;
            }

            Keyframe first = m_Keys[0];
            if (time <= first.time)
            {
                return first.value;
            }

            Keyframe last = m_Keys[m_Keys.Count - 1];
            if (time >= last.time)
            {
                return last.value;
            }

            for (int i = 1; i < m_Keys.Count; i++)
            {
                Keyframe next = m_Keys[i];
                if (time <= next.time)
                {
                    Keyframe previous = m_Keys[i - 1];
                    float span = next.time - previous.time;
                    if (span <= 0f)
                    {
                        return next.value;
                    }
                    float t = (time - previous.time) / span;
                    return previous.value + (next.value - previous.value) * t;
                }
            }

            return last.value;
        }

        private void SortKeys()
        {
            // A stable sort, so keys at the same time keep the order they were given in.
            List<Keyframe> sorted = new List<Keyframe>(m_Keys);
            m_Keys.Clear();
            foreach (Keyframe key in sorted.OrderBy(k => k.time))
            {
                m_Keys.Add(key);
            }
        }
    }
}
