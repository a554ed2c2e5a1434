// Stand-in for the Unity engine, not the engine: immediate-mode GUI with no layout maths. Each
// call is recorded for the frame (kind, style, text); a button is true in the frame the host
// presses it by its style name or its text.

namespace UnityEngine
{
    public class GUIStyle
    {
        public string name = "";
        public int fontSize;
        public float fixedWidth;
        public Vector2 contentOffset;

        public GUIStyle()
        {
        }

        internal GUIStyle(string name)
        {
            this.name = name;
        }

        // A style named in a call is looked up in the current skin.
        public static implicit operator GUIStyle(string styleName)
        {
            foreach (GUIStyle s in GUI.skin.customStyles)
            {
                if (s != null && s.name == styleName)
                {
                    return s;
                }
            }
            return new GUIStyle(styleName);
        }
    }

    public class GUISkin : Object
    {
        public GUIStyle box = new GUIStyle("box");
        public GUIStyle button = new GUIStyle("button");
        public GUIStyle label = new GUIStyle("label");
        public GUIStyle verticalScrollbar = new GUIStyle("verticalscrollbar");
        public GUIStyle verticalScrollbarThumb = new GUIStyle("verticalscrollbarthumb");
        public GUIStyle[] customStyles = new GUIStyle[0];
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        // A blank placeholder.
        public static Texture2D whiteTexture { get; } = new Texture2D { name = "white" };
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        public static int depth;
        public static Color color = Color.white;

        public static void Box(Rect position, string text) { Host.Draw("Box", skin.box, text); }
        public static void Box(Rect position, string text, GUIStyle style) { Host.Draw("Box", style, text); }
        public static void Label(Rect position, string text) { Host.Draw("Label", skin.label, text); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Host.Draw("Button", style, text); }
        public static void DrawTexture(Rect position, Texture image) { Host.Draw("Texture", new GUIStyle(image.name), color.ToString()); }
    }

    public static class GUILayout
    {
        /// <summary>
        /// Sizes and areas are ignored: the options carry no value, and the Begin and End calls do
        /// nothing, unlike Unity's layout.
        /// </summary>
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static void Space(float pixels) { }
        /// <summary>
        /// Returns the position unchanged, so the view never scrolls, unlike Unity, where dragging
        /// moves it.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { Host.Draw("Box", style, text); }
        public static void Label(string text, params GUILayoutOption[] options) { Host.Draw("Label", GUI.skin.label, text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Host.Draw("Button", style, text); }
        public static bool Button(string text, params GUILayoutOption[] options) { return Host.Draw("Button", GUI.skin.button, text); }
    }
}
