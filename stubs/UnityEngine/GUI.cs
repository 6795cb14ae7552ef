// Stand-in for Unity's IMGUI (GUI, GUIStyle, GUIContent, GUISkin, Event, GUIUtility, TextEditor; the
// Unity engine is not here). OnGUI runs once for each queued input event with Event.current set,
// then once for Repaint. Nothing is drawn: on Repaint, a label, text field or text area whose text
// changed is written to standard output. A focused TextField takes typed characters.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each frame replays the key events queued since the last frame and then a Repaint through
    /// OnGUI. Controls get ids from their call order, so they must be drawn in the same order on
    /// every pass, and text is printed only on Repaint.
    /// </summary>
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12, Ignore = 11 }

    public enum EventModifiers { None = 0, Shift = 1, Control = 2, Alt = 4, Command = 8 }

    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }


    public class Event
    {
        public static Event current { get; internal set; } = new Event { type = EventType.Layout };
        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 mousePosition { get; set; }
        public EventModifiers modifiers { get; set; }
        public bool control { get { return (modifiers & EventModifiers.Control) != 0; } }
        public bool shift { get { return (modifiers & EventModifiers.Shift) != 0; } }
        public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseDrag || type == EventType.MouseMove; } }
        public void Use() { type = EventType.Used; }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = Color.black;
    }

    public class RectOffset
    {
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }

    public class GUIStyle
    {
        public GUIStyle() { }

        /// <summary>
        /// Only these settings are copied, so the active state keeps its default, while Unity's
        /// copy constructor copies the whole style.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize; alignment = other.alignment; wordWrap = other.wordWrap; richText = other.richText;
            fontStyle = other.fontStyle; font = other.font;
            normal.background = other.normal.background; normal.textColor = other.normal.textColor;
            padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
        }

        public static GUIStyle none { get { return new GUIStyle(); } }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public RectOffset padding { get; set; } = new RectOffset();
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public Font font { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; }

        /// <summary>Line height of the font size; characters are taken as half as wide as a line is high.</summary>
        public float lineHeight { get { return (fontSize > 0 ? fontSize : 13) * 1.15f; } }

        /// <summary>The height of the content's lines, wrapped at the width when wordWrap is on.</summary>
        public float CalcHeight(GUIContent content, float width)
        {
            // Unity measures the font's glyphs, but here a character's width is fixed by the size,
            // with 13 standing in for 0. For size 0, width 100 and no padding: 6.5 per character
            // and 15 per line, so 20 characters wrap to 2 lines, 29.9 high.
            float charWidth = (fontSize > 0 ? fontSize : 13) * 0.5f;
            int perLine = Math.Max(1, (int)((width - padding.horizontal) / charWidth));
            int lines = 0;
            foreach (var line in (content.text ?? "").Split('\n'))
                lines += wordWrap ? Math.Max(1, (line.Length + perLine - 1) / perLine) : 1;
            return lines * lineHeight + padding.vertical;
        }

    }

    public class GUIContent
    {
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
        public string text { get; set; } = "";
        public Texture image { get; set; }
        public static GUIContent none { get { return new GUIContent(""); } }
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle box { get; set; } = new GUIStyle { fontSize = 13, richText = true };
        public GUIStyle label { get; set; } = new GUIStyle { fontSize = 13, wordWrap = true, richText = true };
        public GUIStyle textField { get; set; } = new GUIStyle { fontSize = 13 };
        public GUIStyle textArea { get; set; } = new GUIStyle { fontSize = 13, wordWrap = true };
        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
        public GUIStyle horizontalScrollbar { get; set; } = new GUIStyle();
        public Font font { get; set; }
    }

    public class TextEditor
    {
        public string text { get; set; } = "";
        public int cursorIndex { get; set; }
        public int selectIndex { get; set; }
        public void MoveTextEnd() { cursorIndex = selectIndex = text.Length; }
        public void MoveTextStart() { cursorIndex = selectIndex = 0; }
    }

    public static class GUIUtility
    {
        internal static readonly Dictionary<int, object> states = new Dictionary<int, object>();
        public static int keyboardControl { get; set; }
        public static string systemCopyBuffer { get; set; } = "";

        public static object GetStateObject(Type t, int controlID)
        {
            if (!states.TryGetValue(controlID, out object o) || !t.IsInstanceOfType(o)) states[controlID] = o = Activator.CreateInstance(t);
            return o;
        }

    }


    public static class GUI
    {
        static readonly Dictionary<string, int> namedControls = new Dictionary<string, int>();
        static readonly Dictionary<int, string> shown = new Dictionary<int, string>();
        static string pendingName;
        static string focusName;
        static int owner, index;

        public static GUISkin skin { get; set; } = (GUISkin)ScriptableObject.CreateInstance(typeof(GUISkin));
        public static int depth { get; set; }
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }

        /// <summary>Starts the control numbering of one behaviour's OnGUI call, so ids stay the same between events.</summary>
        internal static void BeginCall(int ownerId) { owner = ownerId; index = 0; pendingName = null; }

        internal static int NextControl()
        {
            // Ids come from call order within one owner's OnGUI rather than Unity's control ids.
            // Owner 3's second control gets 3002 and keeps it only while the same controls are
            // drawn in the same order.
            int id = owner * 1000 + ++index;
            if (pendingName != null)
            {
                namedControls[pendingName] = id;
                if (pendingName == focusName) GUIUtility.keyboardControl = id;
                pendingName = null;
            }
            return id;
        }

        static void Show(int id, string kind, string text, GUIStyle style)
        {
            if (Event.current.type != EventType.Repaint) return;
            // Rich-text tags for color, bold, italic and size are stripped before the text is
            // compared and printed.
            if (style != null && style.richText) text = System.Text.RegularExpressions.Regex.Replace(text, "</?(color|b|i|size)(=[^>]*)?>", "");
            if (shown.TryGetValue(id, out string old) && old == text) return;
            shown[id] = text;
            Console.Out.WriteLine("[gui " + kind + "] " + text);
        }

        public static void SetNextControlName(string name) { pendingName = name; }

        public static void FocusControl(string name)
        {
            focusName = name;
            GUIUtility.keyboardControl = name != null && namedControls.TryGetValue(name, out int id) ? id : 0;
        }

        public static string GetNameOfFocusedControl()
        {
            foreach (var p in namedControls) if (p.Value == GUIUtility.keyboardControl && GUIUtility.keyboardControl != 0) return p.Key;
            return "";
        }

        public static void Label(Rect position, string text) { Label(position, text, skin.label); }
        public static void Label(Rect position, string text, GUIStyle style) { int id = NextControl(); Show(id, "label", text, style); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { Label(position, content.text, style); }
        public static void Label(Rect position, Texture image) { NextControl(); }

        public static void Box(Rect position, string text) { Box(position, text, skin.box); }
        public static void Box(Rect position, string text, GUIStyle style) { int id = NextControl(); if (!string.IsNullOrEmpty(text)) Show(id, "box", text, style); }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { Box(position, content.text, style); }


        /// <summary>
        /// Buttons never report a click here, while Unity's returns true when the mouse is released
        /// over it.
        /// </summary>
        public static bool Button(Rect position, string text) { NextControl(); return false; }
        public static bool Button(Rect position, string text, GUIStyle style) { NextControl(); return false; }

        public static string TextField(Rect position, string text) { return TextField(position, text, skin.textField); }
        public static string TextField(Rect position, string text, GUIStyle style) { return Edit(NextControl(), text ?? "", false, "text field", style); }
        /// <summary>
        /// maxLength is ignored here, while Unity limits the typed text to it.
        /// </summary>
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return TextField(position, text, style); }

        public static string TextArea(Rect position, string text) { return TextArea(position, text, skin.textArea); }
        public static string TextArea(Rect position, string text, GUIStyle style) { return Edit(NextControl(), text ?? "", true, "text area", style); }

        /// <summary>A text control: the focused one edits its text from the key event, as Unity's editor does.</summary>
        static string Edit(int id, string text, bool multiline, string kind, GUIStyle style)
        {
            if (GUIUtility.keyboardControl == id)
            {
                var te = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), id);
                if (te.text != text) { te.text = text; te.cursorIndex = te.selectIndex = Math.Min(te.cursorIndex, text.Length); }
                var e = Event.current;
                if (e.type == EventType.KeyDown)
                {
                    int c = Math.Min(te.cursorIndex, text.Length);
                    // Edit moves the cursor and selection index together, so there is no selection
                    // to replace. A newline is accepted only by text areas.
                    if (e.character != '\0' && (e.character >= ' ' || (multiline && e.character == '\n')))
                    {
                        text = text.Insert(c, e.character.ToString());
                        te.cursorIndex = te.selectIndex = c + 1;
                        changed = true;
                    }
                    else if (e.keyCode == KeyCode.Backspace && c > 0) { text = text.Remove(c - 1, 1); te.cursorIndex = te.selectIndex = c - 1; changed = true; }
                    else if (e.keyCode == KeyCode.Delete && c < text.Length) { text = text.Remove(c, 1); changed = true; }
                    else if (e.keyCode == KeyCode.LeftArrow && c > 0) te.cursorIndex = te.selectIndex = c - 1;
                    else if (e.keyCode == KeyCode.RightArrow && c < text.Length) te.cursorIndex = te.selectIndex = c + 1;
                    else if (e.keyCode == KeyCode.Home) te.MoveTextStart();
                    else if (e.keyCode == KeyCode.End) te.cursorIndex = te.selectIndex = text.Length;
                    te.text = text;
                }
            }
            Show(id, kind, text, style);
            return text;
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { NextControl(); return scrollPosition; }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
        {
            NextControl();
            // Only the vertical position is clamped, between 0 and the amount the view is taller
            // than the area. For example, a view 500 high in an area 200 high allows at most 300.
            float max = Math.Max(0, viewRect.height - position.height);
            return new Vector2(scrollPosition.x, Mathf.Clamp(scrollPosition.y, 0, max));
        }

        public static void EndScrollView() { }

        // The IMGUI pass of a frame: each queued input event, then Repaint.
        static readonly List<Event> queued = new List<Event>();
        static EventModifiers modifiers;

        internal static void Install()
        {
            UnityStandIn.Engine.Gui = RunFrame;
            UnityStandIn.HostInput.KeyEvent = (key, ch, down) =>
            {
                if (key == KeyCode.LeftControl || key == KeyCode.RightControl) modifiers = down ? modifiers | EventModifiers.Control : modifiers & ~EventModifiers.Control;
                if (key == KeyCode.LeftShift || key == KeyCode.RightShift) modifiers = down ? modifiers | EventModifiers.Shift : modifiers & ~EventModifiers.Shift;
                queued.Add(new Event { type = down ? EventType.KeyDown : EventType.KeyUp, keyCode = key, character = ch, modifiers = modifiers });
                // Return also queues a newline character event, which only a focused text area
                // inserts.
                if (down && key == KeyCode.Return) queued.Add(new Event { type = EventType.KeyDown, character = '\n', modifiers = modifiers });
            };
        }

        static void RunFrame()
        {
            // The queue is copied and cleared first, so keys arriving during OnGUI wait for the
            // next frame.
            var events = new List<Event>(queued);
            queued.Clear();
            events.Add(new Event { type = EventType.Repaint, modifiers = modifiers });
            foreach (var e in events)
            {
                Event.current = e;
                UnityStandIn.Engine.CallOnGUI();
            }
            Event.current = new Event { type = EventType.Layout };
        }
    }
}
