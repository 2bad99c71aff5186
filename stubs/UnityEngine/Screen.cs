// Stand-in for Unity's Screen: plain state, 1280x720 in landscape to begin with; with no device to
// turn, the orientation stays as it was last set.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        internal static void Reset()
        {
            orientation = ScreenOrientation.LandscapeLeft;
        }
    }
}
