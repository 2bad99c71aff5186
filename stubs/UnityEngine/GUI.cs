// Stand-in for Unity's immediate-mode GUI: nothing is drawn; colour and skin are plain state.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static GUISkin skin { get; set; }

        public static void Box(Rect position, string text)
        {
        }
    }
}
