using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's random numbers, all drawn from one shared System.Random. Setting seed starts the
    /// sequence again from that seed, so a run can be repeated.
    /// </summary>
    public static class Random
    {
        private static readonly object Gate = new object();
        private static int currentSeed = Environment.TickCount;
        private static System.Random generator = new System.Random(currentSeed);

        /// <summary>
        /// The seed the shared generator last started from. Setting it restarts the sequence.
        /// </summary>
        public static int seed
        {
            get
            {
                lock (Gate)
                {
                    return currentSeed;
                }
            }
            set
            {
                lock (Gate)
                {
                    currentSeed = value;
                    generator = new System.Random(value);
                }
            }
        }

        /// <summary>
        /// A whole number from min up to but not including max; min itself when max equals min.
        /// When min is above max the two are swapped.
        /// </summary>
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            if (min > max)
            {
                int swap = min;
                min = max;
                max = swap;
            }
            lock (Gate)
            {
                return generator.Next(min, max);
            }
        }

        /// <summary>
        /// A number from min to max, both included.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>
        /// A number from 0 to 1, both included.
        /// </summary>
        public static float value
        {
            get
            {
                int draw;
                lock (Gate)
                {
                    draw = generator.Next();
                }
                // Next() gives 0..int.MaxValue - 1, so both ends of 0..1 can come out.
                return (float)(draw / (double)(int.MaxValue - 1));
            }
        }
    }
}
