using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A temporary project folder holding a copy of Assets/ObbeVo, made the current folder, in which the
// example's editor loop runs the window as the host does.
public sealed class Project : IDisposable
{
    public const string MENU = "menu ZennenixMaker/UGC Equipment Exporter";

    static readonly string m_repository = FindRepository();
    public readonly string Root = Directory.CreateTempSubdirectory("ugc").FullName;
    readonly StringWriter m_output = new StringWriter();
    int m_seen;

    public Project()
    {
        foreach (var file in Directory.GetFiles(Path.Combine(m_repository, "Assets/ObbeVo"), "*", SearchOption.AllDirectories))
        {
            var target = Path.Combine(Root, Path.GetRelativePath(m_repository, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }

        Directory.SetCurrentDirectory(Root);
    }

    static string FindRepository()
    {
        var dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "UgcEquipmentExporter.slnx")))
        {
            dir = Path.GetDirectoryName(dir);
        }

        return dir;
    }

    // Assets/<folder> with the files named (a .png gets a blank image of size, others are empty).
    public string Model(string folder, params string[] files)
    {
        Directory.CreateDirectory("Assets/" + folder);
        foreach (var file in files)
        {
            File.WriteAllBytes("Assets/" + folder + "/" + file, file.EndsWith(".png") ? Png(4, 4) : new byte[0]);
        }

        return "Assets/" + folder;
    }

    public static byte[] Png(int width, int height)
    {
        return new Texture2D(width, height).EncodeToPNG();
    }

    // Runs the loop over the steps: a string is a command line, an Action runs between two commands.
    // A failed Action ends the input (the loop then closes the window) and is thrown.
    public string Run(params object[] steps)
    {
        var script = new Script(steps);
        Program.Run(script, m_output);
        script.Failure?.Throw();
        return Printed();
    }

    // What the loop printed since the last call.
    public string Printed()
    {
        var text = m_output.ToString();
        var printed = text.Substring(m_seen);
        m_seen = text.Length;
        return printed;
    }

    // The model as the window shows it: the child of the preview's control object.
    public static GameObject Preview()
    {
        return GameObject.Find("PrefabPreviewObject").transform.Cast<Transform>().Single().gameObject;
    }

    public static string Clip(string character)
    {
        return GameObject.Find(character).GetComponent<Animation>().clip.name;
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(m_repository);
        Directory.Delete(Root, true);
    }

    class Script : TextReader
    {
        readonly Queue<object> m_steps;

        public Script(object[] steps)
        {
            m_steps = new Queue<object>(steps);
        }

        public ExceptionDispatchInfo Failure { get; private set; }

        public override string ReadLine()
        {
            while (Failure == null && m_steps.TryDequeue(out var step))
            {
                if (step is string line)
                {
                    return line;
                }

                try
                {
                    ((Action)step)();
                }
                catch (Exception e)
                {
                    Failure = ExceptionDispatchInfo.Capture(e);
                }
            }

            return null;
        }
    }
}
