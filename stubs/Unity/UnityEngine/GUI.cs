// Stand-in for Unity's API (UnityEngine): immediate-mode GUI (IMGUI) on the console.
// Nothing is drawn: each OnGUI pass numbers the interactive controls in the order they are called and
// records them with what is only shown (labels, images); GUIPass is how the host's editor loop reads
// them and aims its input at one control.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum EventType
    {
        MouseDrag,
        ScrollWheel,
        Repaint,
        Layout,
        DragUpdated,
        DragPerform,
        Used
    }

    public class Event
    {
        public static Event current { get; set; } = new Event();

        public EventType type { get; set; } = EventType.Layout;

        public Vector2 mousePosition { get; set; } = new Vector2(-1f, -1f);

        public int button { get; set; }

        public bool control { get; set; }

        public Vector2 delta { get; set; }

        public void Use()
        {
            type = EventType.Used;
        }
    }

    // Not one of Unity's types: a control as one OnGUI pass called it.
    public class GUIControl
    {
        public int number;
        public string kind;
        public string label;
        public string value;
        public bool disabled;
        public Rect rect;

        internal bool Takes(string action)
        {
            return number == GUIPass.target && action == GUIPass.action && !disabled;
        }

        public override string ToString()
        {
            if (number == 0)
            {
                return "    " + label;
            }

            return "[" + number + "] " + kind + " \"" + label + "\"" + (value == null ? "" : " = " + value)
                + (disabled ? " (disabled)" : "");
        }
    }

    // Not one of Unity's types: what the editor's GUI loop holds for one OnGUI pass.
    public static class GUIPass
    {
        public static readonly List<GUIControl> controls = new List<GUIControl>();
        private static int m_count;
        public static int target { get; private set; }
        public static string action { get; private set; }
        public static string input { get; private set; }

        // Starts a pass whose input (click, type, toggle, pick; with input's text) goes to control number target.
        public static void Begin(Event e, int target = 0, string action = null, string input = null)
        {
            controls.Clear();
            m_count = 0;
            Event.current = e;
            GUIPass.target = target;
            GUIPass.action = action;
            GUIPass.input = input;
            GUI.changed = false;
            GUI.enabled = true;
        }

        // A control of that kind, numbered; with no kind, a label only shown (and not at all when empty).
        internal static GUIControl Add(string kind, string label, string value = null)
        {
            var control = new GUIControl { kind = kind, label = Plain(label), value = value, disabled = !GUI.enabled };
            if (kind != null)
            {
                control.number = ++m_count;
            }

            if (kind != null || control.label != "")
            {
                controls.Add(control);
            }

            return control;
        }

        // Rich text tags and line breaks left out.
        internal static string Plain(string text)
        {
            return Regex.Replace(text, "<[^>]*>|\n", "");
        }

        // The area that one rect belongs to, if any.
        internal static GUIControl AreaAt(Rect rect)
        {
            return controls.FirstOrDefault(c => c.kind == "area" && c.rect.Equals(rect));
        }
    }

    public class GUIContent
    {
        public GUIContent()
        {
        }

        public GUIContent(string text)
        {
            this.text = text;
        }

        public GUIContent(string text, Texture image)
        {
            this.text = text;
            this.image = image;
        }

        public string text { get; set; } = string.Empty;

        public Texture image { get; set; }
    }

    public class RectOffset
    {
        public int left { get; set; }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            richText = other.richText;
            padding = new RectOffset { left = other.padding.left };
        }

        public GUIStyleState normal { get; } = new GUIStyleState();

        public bool richText { get; set; }

        public RectOffset padding { get; private set; } = new RectOffset { left = 2 };

        // A fixed-width font: 7 pixels a character, 18 high, plus the padding on both sides.
        public Vector2 CalcSize(GUIContent content)
        {
            return new Vector2(content.text.Length * 7f + padding.left * 2, 18f);
        }
    }

    public class GUISkin
    {
        public GUIStyle label { get; } = new GUIStyle();
        public GUIStyle button { get; } = new GUIStyle();
        public GUIStyle box { get; } = new GUIStyle();
        public GUIStyle textField { get; } = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUI
    {
        public static GUISkin skin { get; } = new GUISkin();

        public static Color backgroundColor { get; set; } = Color.white;

        public static bool changed { get; set; }

        public static bool enabled { get; set; } = true;

        public abstract class Scope : IDisposable
        {
            public void Dispose()
            {
            }
        }

        // A box drawn on an area names it.
        public static void Box(Rect position, string text, GUIStyle style)
        {
            var area = GUIPass.AreaAt(position);
            if (area != null)
            {
                area.label = GUIPass.Plain(text);
            }
            else
            {
                GUIPass.Add(null, text);
            }
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            DrawTexture(position, image, ScaleMode.StretchToFill);
        }

        // An image drawn on an area is shown as its value.
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            var area = GUIPass.AreaAt(position);
            if (area != null)
            {
                area.value = "image " + (image.name == "" ? "" : image.name + " ") + image.width + "x" + image.height;
            }
        }
    }

    public static class GUILayout
    {
        public class HorizontalScope : GUI.Scope
        {
            public HorizontalScope(params GUILayoutOption[] options)
            {
            }
        }

        public class VerticalScope : GUI.Scope
        {
            public VerticalScope(params GUILayoutOption[] options)
            {
            }
        }

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption();
        }

        public static GUILayoutOption ExpandWidth(bool expand)
        {
            return new GUILayoutOption();
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            GUIPass.Add(null, text);
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            GUIPass.Add(null, text);
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return GUIPass.Add("button", text).Takes("click");
        }

        public static bool Button(GUIContent content, params GUILayoutOption[] options)
        {
            return Button(content.text, options);
        }

        public static void Space(float pixels)
        {
        }

        public static void FlexibleSpace()
        {
        }
    }

    public static class GUILayoutUtility
    {
        // Each area gets a rect of its own, 1000 pixels below the one before.
        public static Rect GetRect(float width, float height, params GUILayoutOption[] options)
        {
            var area = GUIPass.Add("area", "");
            area.rect = new Rect(0f, area.number * 1000f, Math.Max(width, 1f), Math.Max(height, 1f));
            return area.rect;
        }
    }
}
