using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's immediate-mode GUI. Nothing is drawn: the colour and skin are kept as plain state.
    /// </summary>
    public static class GUI
    {
        private static readonly object Gate = new object();
        private static Color currentColor = Color.white;
        private static GUISkin currentSkin;

        /// <summary>
        /// The tint for what is drawn next; white to begin with.
        /// </summary>
        public static Color color
        {
            get
            {
                lock (Gate)
                {
                    return currentColor;
                }
            }
            set
            {
                lock (Gate)
                {
                    currentColor = value;
                }
            }
        }

        public static GUISkin skin
        {
            get
            {
                lock (Gate)
                {
                    return currentSkin;
                }
            }
            set
            {
                lock (Gate)
                {
                    currentSkin = value;
                }
            }
        }

        /// <summary>
        /// A box with text at position: nothing is drawn.
        /// </summary>
        public static void Box(Rect position, string text)
        {
        }

        /// <summary>
        /// Back to white and no skin.
        /// </summary>
        public static void ResetState()
        {
            lock (Gate)
            {
                currentColor = Color.white;
                currentSkin = null;
            }
        }
    }
}
