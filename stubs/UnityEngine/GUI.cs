// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUIStyle, GUIStyleState, TextAnchor):
// nothing is drawn; GUI.Label records the last label asked for.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>The text of the last Label call (not Unity API: what the screen would show).</summary>
        public static string lastLabel { get; private set; }

        /// <summary>Where the last label was placed.</summary>
        public static Rect lastLabelPosition { get; private set; }

        /// <summary>The style of the last label.</summary>
        public static GUIStyle lastLabelStyle { get; private set; }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            lastLabel = text;
            lastLabelPosition = position;
            lastLabelStyle = style;
        }
    }
}
