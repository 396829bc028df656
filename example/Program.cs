// The host's part: what the Unity Editor does for the UGC Equipment Exporter, and no more. It answers the
// opening of the plug-in's scene with the objects that scene holds, then runs the editor loop over typed
// commands (see README), on the Unity stand-in in stubs/Unity.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    const string SCENE_PATH = "Assets/ObbeVo/UgcEquipmentExporter.unity";

    static readonly string[] m_bones =
    {
        "ch1:head", "ch1:waist", "ch1:item_Hand_0_R", "ch1:item_Hand_0_L", "ch1:forearm_R", "ch1:forearm_L"
    };

    public static void Main()
    {
        Run(Console.In, Console.Out);
    }

    /// <summary>
    /// Runs the editor loop over the commands that input holds, one a line, and prints to output.
    /// A window still open when the input ends is closed, as when the editor quits.
    /// </summary>
    public static void Run(TextReader input, TextWriter output)
    {
        Console.SetIn(input);
        Console.SetOut(output);
        EditorSceneManager.sceneOpened -= OnSceneOpened;
        EditorSceneManager.sceneOpened += OnSceneOpened;

        EditorWindow window = null;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (line.Trim() == "quit")
            {
                break;
            }

            window = Execute(window, line);
            for (int i = 0; i < 3 && window != null; i++)
            {
                Catch(() => window.SendMessage("Update"));
            }
        }

        if (window != null)
        {
            Catch(window.Close);
        }
    }

    static EditorWindow Execute(EditorWindow window, string line)
    {
        string command = Next(ref line);
        if (command == "menu")
        {
            var method = typeof(UgcEquipmentExporter).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .FirstOrDefault(m => m.GetCustomAttribute<MenuItem>()?.menuItem == line);
            if (method == null)
            {
                Console.WriteLine("No menu item " + line);
                return window;
            }

            Catch(() => method.Invoke(null, null));
            return (EditorWindow)Resources.FindObjectsOfTypeAll(method.DeclaringType).FirstOrDefault();
        }

        if (window == null)
        {
            Console.WriteLine("No window is open.");
            return null;
        }

        if (command == "close")
        {
            Catch(window.Close);
            return null;
        }

        if (command == "screen")
        {
            Pass(window, new Event { type = EventType.Repaint });
            GUIPass.controls.ForEach(Console.WriteLine);
            return window;
        }

        // The other commands aim at one control: a layout pass numbers the controls first, as in the editor.
        Pass(window, new Event());
        string name = Next(ref line);
        var control = GUIPass.controls.FirstOrDefault(c => c.number != 0
            && (name.StartsWith("\"") ? c.label.Contains(name.Trim('"')) : c.number.ToString() == name));
        if (control == null)
        {
            Console.WriteLine("No control " + name);
            return window;
        }

        var point = control.rect.center;
        switch (command)
        {
            case "click":
            case "type":
            case "toggle":
            case "pick":
                Pass(window, new Event(), control.number, command, line);
                break;
            case "drop":
                var asset = AssetDatabase.LoadAssetAtPath<Object>(line);
                DragAndDrop.objectReferences = asset == null ? new Object[0] : new[] { asset };
                Pass(window, new Event { type = EventType.DragUpdated, mousePosition = point });
                Pass(window, new Event { type = EventType.DragPerform, mousePosition = point });
                DragAndDrop.objectReferences = new Object[0];
                break;
            case "drag":
                string[] args = line.Split(' ');
                Pass(window, new Event
                {
                    type = EventType.MouseDrag, mousePosition = point, button = int.Parse(args[0]),
                    delta = new Vector2(Number(args[1]), Number(args[2])), control = args.Contains("ctrl")
                });
                break;
            case "scroll":
                Pass(window, new Event { type = EventType.ScrollWheel, mousePosition = point, delta = new Vector2(0f, Number(line)) });
                break;
            default:
                Console.WriteLine("Unknown command " + command);
                break;
        }

        return window;
    }

    // One OnGUI pass of the window with that event, its input going to control number target.
    static void Pass(EditorWindow window, Event e, int target = 0, string action = null, string input = null)
    {
        GUIPass.Begin(e, target, action, input);
        Catch(() => window.SendMessage("OnGUI"));
    }

    // An exception out of the plug-in's code is printed and the loop goes on, as in the editor.
    static void Catch(Action action)
    {
        try
        {
            action();
        }
        catch (TargetInvocationException e)
        {
            Console.WriteLine(e.InnerException);
        }
    }

    // The first word of rest, or a "quoted label" whole; rest keeps what follows the space after it.
    static string Next(ref string rest)
    {
        int end = rest.StartsWith("\"") ? rest.IndexOf('"', 1) + 1 : rest.IndexOf(' ');
        if (end <= 0)
        {
            end = rest.Length;
        }

        string word = rest.Substring(0, end);
        rest = rest.Substring(Math.Min(end + 1, rest.Length));
        return word;
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static void OnSceneOpened(UnityEngine.SceneManagement.Scene scene, OpenSceneMode mode)
    {
        if (scene.path != SCENE_PATH)
        {
            return;
        }

        CreateCharacter("pc01_f_prefab", new Vector3(-20f, 0f, 0f));
        CreateCharacter("pc01_m_prefab", new Vector3(20f, 0f, 0f));
        new GameObject("PrefabPreviewCamera").AddComponent<Camera>();
    }

    static void CreateCharacter(string name, Vector3 position)
    {
        var character = new GameObject(name);
        character.transform.position = position;

        var clip = new AnimationClip { name = name + "_take" };
        var animation = character.AddComponent<Animation>();
        animation.AddClip(clip, clip.name);
        animation.clip = clip;

        foreach (string part in new[] { "ch1:body", "ch1:leg" })
        {
            var renderer = new GameObject(part).AddComponent<SkinnedMeshRenderer>();
            renderer.transform.parent = character.transform;
            renderer.sharedMesh = new Mesh { name = part };
            renderer.sharedMaterial = new Material { name = part };
        }

        foreach (string bone in m_bones)
        {
            new GameObject(bone).transform.parent = character.transform;
        }
    }
}
