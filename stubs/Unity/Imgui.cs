// Stand-in for Unity's immediate-mode GUI. Layout, fonts and drawing are not rebuilt: each frame
// runs a KeyDown pass per pressed key, a Layout pass (where the host's click or set takes effect)
// and a Repaint pass (where every control drawn is recorded for the host to read).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public enum EventType { MouseDown, MouseUp, KeyDown, KeyUp, Repaint, Layout, Used }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, MiddleLeft, MiddleCenter, MiddleRight }

    public sealed class Event
    {
        public static Event current { get; internal set; }
        public EventType type;
        public KeyCode keyCode;
        public void Use() { type = EventType.Used; }
    }

    /// <summary>One control drawn on screen: its kind, its text, and where, when placed by hand.</summary>
    public sealed class DrawnControl
    {
        public string Kind, Text;
        public Rect? At;
        public override string ToString() { return Kind + (At.HasValue ? " at " + At.Value : "") + ": " + Text; }
    }

    public sealed class GUIContent
    {
        public string text;
        public GUIContent(string text = "") { this.text = text; }
    }

    public sealed class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState(), onNormal = new GUIStyleState(), hover = new GUIStyleState(), onHover = new GUIStyleState(),
            active = new GUIStyleState(), onActive = new GUIStyleState(), focused = new GUIStyleState(), onFocused = new GUIStyleState();
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap, richText;
        public RectOffset padding = new RectOffset(0, 0, 0, 0), margin = new RectOffset(0, 0, 0, 0);

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
            wordWrap = other.wordWrap; richText = other.richText; padding = other.padding; margin = other.margin;
        }

        /// <summary>An estimate from the longest line and the font size.</summary>
        public Vector2 CalcSize(GUIContent content)
        {
            string[] lines = (content.text ?? "").Split('\n');
            float size = fontSize > 0 ? fontSize : 13;
            return new Vector2(lines.Max(l => l.Length) * size * 0.6f, lines.Length * size * 1.3f);
        }
    }

    public sealed class GUISkin
    {
        public GUIStyle window = new GUIStyle(), label = new GUIStyle(), button = new GUIStyle(), toggle = new GUIStyle(),
            horizontalSlider = new GUIStyle(), horizontalSliderThumb = new GUIStyle();
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        public delegate void WindowFunction(int id);
        public static GUISkin skin = new GUISkin();
        public static void Label(Rect position, GUIContent content, GUIStyle style) { Imgui.Label(content.text, position); }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DragWindow(Rect position) { }
    }

    public static class GUILayout
    {
        public static Rect Window(int id, Rect rect, GUI.WindowFunction func, string text, GUIStyle style)
        {
            Imgui.Record("window", text);
            func(id);
            return rect;
        }

        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { Imgui.Row = null; }
        public static void EndVertical() { Imgui.Row = null; }
        public static Vector2 BeginScrollView(Vector2 scroll, params GUILayoutOption[] options) { return scroll; }
        public static void EndScrollView() { }
        public static void Space(float pixels) { }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Imgui.Label(text, null); }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            Imgui.Record("button", text);
            return Imgui.TakeClick(text) || (Imgui.Row != null && Imgui.TakeClick(Imgui.Row));
        }

        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options)
        {
            Imgui.Record("toggle", text.Trim());
            return Imgui.TakeClick(text) ? !value : value;
        }

        public static float HorizontalSlider(float value, float min, float max, params GUILayoutOption[] options)
        {
            Imgui.Record("slider", Imgui.Row + " = " + value.ToString(CultureInfo.InvariantCulture) + "  [" + min + " .. " + max + "]");
            string set = Imgui.TakeSet();
            return set != null && float.TryParse(set, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? Mathf.Clamp(v, min, max) : value;
        }

        public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style)
        {
            Imgui.Record("grid", Imgui.Row + ": " + string.Join(" | ", texts.Select((t, i) => i == selected ? "[" + t + "]" : t)));
            for (int i = 0; i < texts.Length; i++) if (Imgui.TakeClick(texts[i])) return i;
            int at = Imgui.Set != null ? Array.IndexOf(texts, Imgui.Set.Value.Value) : -1;
            return at >= 0 && Imgui.TakeSet() != null ? at : selected;
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            Imgui.Record("text", Imgui.Row + " = \"" + text + "\"");
            return Imgui.TakeSet() ?? text;
        }
    }

    internal static class Imgui
    {
        internal static string Click;
        internal static (string Row, string Value)? Set;
        /// <summary>The label drawn just before, within the current row.</summary>
        internal static string Row;

        internal static void Frame(List<MonoBehaviour> guis, List<KeyCode> keys)
        {
            Engine.Drawn.Clear();
            foreach (KeyCode k in keys) Pass(guis, new Event { type = EventType.KeyDown, keyCode = k });
            Pass(guis, new Event { type = EventType.Layout });
            Pass(guis, new Event { type = EventType.Repaint });
            if (Click != null) Console.WriteLine("(nothing on screen shows \"" + Click + "\")");
            if (Set != null) Console.WriteLine("(no row \"" + Set.Value.Row + "\" takes \"" + Set.Value.Value + "\")");
            Click = null; Set = null;
        }

        private static void Pass(List<MonoBehaviour> guis, Event e)
        {
            Event.current = e;
            foreach (MonoBehaviour b in guis) if (!b.Destroyed && b.enabled) { Row = null; b.Send("OnGUI"); }
            Event.current = null;
        }

        internal static void Record(string kind, string text, Rect? at = null)
        {
            if (Event.current != null && Event.current.type == EventType.Repaint) Engine.Drawn.Add(new DrawnControl { Kind = kind, Text = text, At = at });
        }

        internal static void Label(string text, Rect? at)
        {
            Record("label", text, at);
            Row = text;
        }

        private static bool Interactive { get { return Event.current != null && Event.current.type == EventType.Layout; } }

        // A control shows the text when its text, trimmed, is the text or starts with it and a space.
        internal static bool TakeClick(string shown)
        {
            if (!Interactive || Click == null) return false;
            shown = shown.Trim();
            if (shown != Click && !shown.StartsWith(Click + " ", StringComparison.Ordinal)) return false;
            Click = null;
            return true;
        }

        internal static string TakeSet()
        {
            if (!Interactive || Set == null || Set.Value.Row != Row) return null;
            string v = Set.Value.Value;
            Set = null;
            return v;
        }
    }
}
