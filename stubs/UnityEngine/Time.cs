// Stand-in for Unity's Time: moved by a fixed step each frame by the EngineLoop.
namespace UnityEngine
{
    public static class Time
    {
        private static float scale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value; }
        }

        internal static void Advance(float step)
        {
            frameCount++;
            deltaTime = step * scale;
            time += deltaTime;
            // Moves by the fixed step, unlike Unity, where it follows the wall clock.
            realtimeSinceStartup += step;
        }

        internal static void Reset()
        {
            scale = 1f;
            time = 0f;
            deltaTime = 0f;
            frameCount = 0;
            realtimeSinceStartup = 0f;
        }
    }
}
