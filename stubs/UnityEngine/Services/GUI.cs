// Stand-in for UnityEngine.GUI (immediate-mode GUI): nothing is drawn and no button is ever clicked.
namespace UnityEngine
{
    public static class GUI
    {
        public static void Box(Rect position, string text) { }
        public static bool Button(Rect position, string text) => false;
    }
}

namespace UnityEngine
{
    public enum FontStyle { Bold = 1 }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public FontStyle fontStyle;
    }
}
