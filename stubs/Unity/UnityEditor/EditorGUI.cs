// Stand-in for Unity's API (UnityEditor): the editor's IMGUI controls, numbered as in UnityEngine's GUI.cs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEditor
{
    public static class EditorStyles
    {
        public static GUIStyle boldLabel { get; } = new GUIStyle();
    }

    public static class EditorGUIUtility
    {
        public static float labelWidth { get; set; } = 150f;

        // No editor icons are had here: the content is empty.
        public static GUIContent IconContent(string name)
        {
            return new GUIContent();
        }
    }

    public static class EditorGUI
    {
        private static readonly Stack<bool> m_enabled = new Stack<bool>();
        private static readonly Stack<bool> m_changed = new Stack<bool>();

        public static int indentLevel { get; set; }

        public static void BeginDisabledGroup(bool disabled)
        {
            m_enabled.Push(GUI.enabled);
            GUI.enabled = GUI.enabled && !disabled;
        }

        public static void EndDisabledGroup()
        {
            GUI.enabled = m_enabled.Pop();
        }

        public static void BeginChangeCheck()
        {
            m_changed.Push(GUI.changed);
            GUI.changed = false;
        }

        public static bool EndChangeCheck()
        {
            bool changed = GUI.changed;
            GUI.changed = m_changed.Pop() || changed;
            return changed;
        }
    }

    public static class EditorGUILayout
    {
        public class HorizontalScope : GUI.Scope
        {
        }

        public class VerticalScope : GUI.Scope
        {
        }

        /// <summary>
        /// Scrolling never moves the view in this stub, which returns the position unchanged,
        /// whereas Unity changes it on scroll-wheel and drag input.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        public static void Space(float width)
        {
        }

        public static string TextField(string label, string text, params GUILayoutOption[] options)
        {
            var control = GUIPass.Add("text", label, "\"" + text + "\"");
            if (!control.Takes("type") || GUIPass.input == text)
            {
                return text;
            }

            GUI.changed = true;
            return GUIPass.input;
        }

        public static bool ToggleLeft(string label, bool value)
        {
            if (!GUIPass.Add("toggle", label, value ? "on" : "off").Takes("toggle"))
            {
                return value;
            }

            GUI.changed = true;
            return !value;
        }

        public static int Popup(string label, int selectedIndex, string[] displayedOptions)
        {
            var control = GUIPass.Add("popup", label, displayedOptions[selectedIndex] + " ("
                + string.Join(", ", displayedOptions.Select((o, i) => i + " " + o)) + ")");
            if (!control.Takes("pick") || !int.TryParse(GUIPass.input, out int index)
                || index < 0 || index >= displayedOptions.Length || index == selectedIndex)
            {
                return selectedIndex;
            }

            GUI.changed = true;
            return index;
        }
    }
}
