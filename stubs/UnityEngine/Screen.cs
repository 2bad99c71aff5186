using System;

namespace UnityEngine
{
    /// <summary>
    /// The screen's size in pixels and the way it is turned: plain settable state, 1280x720 in
    /// landscape (left) to begin with. Setting orientation to AutoRotation keeps it as asked: with no
    /// device to turn, nothing reports a new orientation.
    /// </summary>
    public static class Screen
    {
        public const int DefaultWidth = 1280;
        public const int DefaultHeight = 720;

        private static readonly object Gate = new object();
        private static int currentWidth = DefaultWidth;
        private static int currentHeight = DefaultHeight;
        private static ScreenOrientation currentOrientation = ScreenOrientation.LandscapeLeft;

        public static int width
        {
            get
            {
                lock (Gate)
                {
                    return currentWidth;
                }
            }
            set
            {
                lock (Gate)
                {
                    currentWidth = value;
                }
            }
        }

        public static int height
        {
            get
            {
                lock (Gate)
                {
                    return currentHeight;
                }
            }
            set
            {
                lock (Gate)
                {
                    currentHeight = value;
                }
            }
        }

        public static ScreenOrientation orientation
        {
            get
            {
                lock (Gate)
                {
                    return currentOrientation;
                }
            }
            set
            {
                lock (Gate)
                {
                    currentOrientation = value;
                }
            }
        }

        /// <summary>
        /// Back to 1280x720, landscape left.
        /// </summary>
        public static void Reset()
        {
            lock (Gate)
            {
                currentWidth = DefaultWidth;
                currentHeight = DefaultHeight;
                currentOrientation = ScreenOrientation.LandscapeLeft;
            }
        }
    }
}
