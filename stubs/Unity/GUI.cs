// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUISkin), Screen, Rect, Texture2D, Material
// and Cursor. Not Unity: nothing is rendered; GUI calls made during OnGUI are recorded in GUI.Drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public override string ToString() => $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
    }

    public static partial class Screen
    {
        /// <summary>The screen size in pixels; the driver sets it.</summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public enum FontStyle { Normal, Bold }
    public enum TextAnchor { MiddleLeft }

    public partial class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public partial class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
            normal.textColor = other.normal.textColor;
        }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    public partial class GUISkin
    {
        public GUIStyle label { get; } = new GUIStyle();
    }

    public static partial class GUI
    {
        /// <summary>What GUI.Label (text) and GUI.DrawTexture (text null) drew in this frame's OnGUI pass, with
        /// GUI.color at the time; cleared at the start of each pass.</summary>
        public static readonly List<(Rect rect, string text, Color color)> Drawn = new List<(Rect, string, Color)>();
        public static GUISkin skin { get; } = new GUISkin();
        public static Color color { get; set; } = Color.white;
        public static void Label(Rect position, string text, GUIStyle style) => Drawn.Add((position, text, color));
        public static void DrawTexture(Rect position, Texture image) => Drawn.Add((position, null, color));
        internal static void BeginPass() { Drawn.Clear(); color = Color.white; }
    }

    public partial class Texture : Object { }
    public partial class Texture2D : Texture
    {
        public static Texture2D whiteTexture { get; } = new Texture2D { name = "UnityWhite" };
    }

    public partial class Material : Object { }

    public static partial class Cursor { }
    public enum CursorLockMode { None }
}
