// Stand-in for Unity's API (UnityEditor): windows, play mode, scenes, dialogs, animation mode, drag and drop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MenuItem : Attribute
    {
        public string menuItem;

        public MenuItem(string itemName)
        {
            menuItem = itemName;
        }
    }

    public class EditorWindow : ScriptableObject
    {
        private static readonly List<EditorWindow> m_open = new List<EditorWindow>();

        public static EditorWindow focusedWindow { get; private set; }

        public Vector2 minSize { get; set; }

        // The first open window of that type, or a new one; shown and focused.
        public static T GetWindow<T>() where T : EditorWindow, new()
        {
            var window = m_open.OfType<T>().FirstOrDefault();
            if (window == null)
            {
                window = CreateInstance<T>();
                window.Show();
            }

            window.Focus();
            return window;
        }

        public void Show()
        {
            if (!m_open.Contains(this))
            {
                m_open.Add(this);
            }
        }

        public void Focus()
        {
            focusedWindow = this;
        }

        // The loop's next pass draws the window again.
        public void Repaint()
        {
        }

        public void Close()
        {
            m_open.Remove(this);
            if (focusedWindow == this)
            {
                focusedWindow = null;
            }

            SendMessage("OnDisable");
            SendMessage("OnDestroy");
            DestroyImmediate(this);
        }
    }

    public class SceneView : EditorWindow
    {
        public SceneView()
        {
            lastActiveSceneView = this;
        }

        public static SceneView lastActiveSceneView { get; private set; }

        public Vector3 pivot { get; set; }

        public Quaternion rotation { get; set; } = Quaternion.identity;

        public void LookAt(Vector3 point, Quaternion direction)
        {
            pivot = point;
            rotation = direction;
        }
    }

    public enum PlayModeStateChange
    {
        EnteredEditMode,
        EnteredPlayMode
    }

    public static class EditorApplication
    {
        private static bool m_isPlaying;

        public static event Action<PlayModeStateChange> playModeStateChanged;

        public static bool isPlaying
        {
            get => m_isPlaying;
            set
            {
                if (m_isPlaying != value)
                {
                    m_isPlaying = value;
                    playModeStateChanged?.Invoke(value ? PlayModeStateChange.EnteredPlayMode : PlayModeStateChange.EnteredEditMode);
                }
            }
        }
    }

    public static class EditorUtility
    {
        public static bool DisplayDialog(string title, string message, string ok)
        {
            Console.WriteLine(title + ": " + message);
            return true;
        }

        // The next input line is the chosen path; an empty line cancels.
        public static string OpenFilePanel(string title, string directory, string extension)
        {
            Console.WriteLine(title + " (" + extension + "):");
            string path = Console.ReadLine() ?? string.Empty;
            Console.WriteLine("> " + path);
            return path.Trim();
        }
    }

    public static class Undo
    {
        // The editor's undo history is not kept here.
        public static void RecordObject(Object objectToUndo, string name)
        {
        }
    }

    // The animation clips here carry no curves (no .anim is parsed), so sampling one moves nothing.
    public static class AnimationMode
    {
        private static bool m_inAnimationMode;

        public static bool InAnimationMode()
        {
            return m_inAnimationMode;
        }

        public static void StartAnimationMode()
        {
            m_inAnimationMode = true;
        }

        public static void StopAnimationMode()
        {
            m_inAnimationMode = false;
        }

        public static void BeginSampling()
        {
        }

        public static void EndSampling()
        {
        }

        public static void SampleAnimationClip(GameObject gameObject, AnimationClip clip, float time)
        {
        }
    }

    public class DefaultAsset : Object
    {
    }

    public enum DragAndDropVisualMode
    {
        Copy = 1
    }

    public static class DragAndDrop
    {
        public static Object[] objectReferences { get; set; } = new Object[0];

        public static DragAndDropVisualMode visualMode { get; set; }

        public static int activeControlID { get; set; }

        // The host's drop always completes, so there is nothing more to accept.
        public static void AcceptDrag()
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string path { get; internal set; }
    }
}

namespace UnityEditor.SceneManagement
{
    public enum OpenSceneMode
    {
        Single
    }

    public static class EditorSceneManager
    {
        public delegate void SceneOpenedCallback(UnityEngine.SceneManagement.Scene scene, OpenSceneMode mode);

        public static event SceneOpenedCallback sceneOpened;

        // No scene here has changes to save.
        public static bool SaveCurrentModifiedScenesIfUserWantsTo()
        {
            return true;
        }

        // The scene's file is not read: the objects of the scene before are removed, and whoever handles
        // sceneOpened puts in what the scene holds.
        public static UnityEngine.SceneManagement.Scene OpenScene(string scenePath)
        {
            GameObject.ClearScene();
            var scene = new UnityEngine.SceneManagement.Scene { path = scenePath };
            sceneOpened?.Invoke(scene, OpenSceneMode.Single);
            return scene;
        }
    }
}
