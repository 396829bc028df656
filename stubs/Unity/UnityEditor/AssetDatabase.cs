// Stand-in for Unity's API (UnityEditor): the project's assets, their importers and package export.
// Paths are relative to the project folder, which is the current folder.
using System;
using System.Collections.Generic;
using System.Formats.Tar;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using StbImageSharp;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    [Flags]
    public enum ExportPackageOptions
    {
        Recurse = 2
    }

    public static class AssetDatabase
    {
        private static readonly Dictionary<string, (Object asset, DateTime time, long length)> m_loaded =
            new Dictionary<string, (Object, DateTime, long)>();
        private static readonly Dictionary<Object, string> m_paths = new Dictionary<Object, string>(ReferenceEqualityComparer.Instance);

        // The same object for the same path while its file is unchanged, as the engine keeps imported assets.
        public static T LoadAssetAtPath<T>(string assetPath) where T : Object
        {
            string path = assetPath.Replace('\\', '/').TrimEnd('/');
            string key = Path.GetFullPath(path);
            var file = new FileInfo(key);
            var time = file.Exists ? file.LastWriteTimeUtc : DateTime.MinValue;
            long length = file.Exists ? file.Length : 0;

            if (!m_loaded.TryGetValue(key, out var entry) || entry.time != time || entry.length != length)
            {
                var asset = Import(path);
                if (asset == null)
                {
                    return null;
                }

                asset.name = Path.GetFileNameWithoutExtension(path);
                entry = (asset, time, length);
                m_loaded[key] = entry;
                m_paths[asset] = path;
            }

            return entry.asset as T;
        }

        // The model importer is not rebuilt: a model is an empty GameObject, its geometry is not read.
        private static Object Import(string path)
        {
            if (Directory.Exists(path))
            {
                return new DefaultAsset();
            }

            if (!File.Exists(path))
            {
                return null;
            }

            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".png":
                case ".tga":
                    using (var stream = File.OpenRead(path))
                    {
                        var info = ImageInfo.FromStream(stream);
                        // Only the image header's width and height are read here, so the texture
                        // carries none of the file's pixels, where Unity imports the whole image.
                        return info == null ? null : new Texture2D(info.Value.Width, info.Value.Height);
                    }
                case ".fbx":
                    return GameObject.CreateAsset(Path.GetFileNameWithoutExtension(path));
                case ".anim":
                    return new AnimationClip();
                case ".mat":
                    return new Material();
                default:
                    // Any other extension loads as null in this stub, where Unity also imports
                    // other kinds of file, such as text as a TextAsset.
                    return null;
            }
        }

        public static string GetAssetPath(Object assetObject)
        {
            return assetObject is not null && m_paths.TryGetValue(assetObject, out var path) ? path : string.Empty;
        }

        // Files are imported again when they are next loaded, as LoadAssetAtPath compares them.
        public static void Refresh()
        {
        }

        // A .unitypackage: a gzipped tar holding <guid>/asset and <guid>/pathname for each file.
        public static void ExportPackage(string[] assetPathNames, string fileName, ExportPackageOptions flags)
        {
            var files = assetPathNames.SelectMany(p => Directory.Exists(p) && flags.HasFlag(ExportPackageOptions.Recurse)
                ? Directory.GetFiles(p, "*", SearchOption.AllDirectories) : new[] { p });

            using (var gzip = new GZipStream(File.Create(fileName), CompressionLevel.Optimal))
            using (var tar = new TarWriter(gzip, TarEntryFormat.Ustar))
            {
                foreach (var file in files)
                {
                    // Each file gets a new random GUID and no asset.meta entry, unlike Unity,
                    // which packs the asset's own GUID and .meta file with it.
                    string guid = Guid.NewGuid().ToString("N");
                    tar.WriteEntry(file, guid + "/asset");
                    tar.WriteEntry(new UstarTarEntry(TarEntryType.RegularFile, guid + "/pathname")
                    {
                        DataStream = new MemoryStream(Encoding.UTF8.GetBytes(file.Replace('\\', '/')))
                    });
                }
            }
        }
    }

    public class AssetImporter : Object
    {
        public static AssetImporter GetAtPath(string path)
        {
            // Only an existing .fbx gives an importer in this stub; Unity also returns importers,
            // such as TextureImporter, for other assets.
            return File.Exists(path) && Path.GetExtension(path).Equals(".fbx", StringComparison.OrdinalIgnoreCase)
                ? new ModelImporter()
                : null;
        }

        // The settings take no effect: the engine's importer is not rebuilt.
        public void SaveAndReimport()
        {
        }
    }

    public enum ModelImporterAnimationType
    {
        Legacy = 1
    }

    public enum ModelImporterAnimationCompression
    {
        KeyframeReduction = 1
    }

    public enum ModelImporterMaterialLocation
    {
        External = 0
    }

    public enum ModelImporterGenerateAnimations
    {
        InRoot = 3
    }

    public enum ModelImporterNormals
    {
        Import = 0
    }

    public class ModelImporter : AssetImporter
    {
        public ModelImporterAnimationType animationType { get; set; }
        public ModelImporterAnimationCompression animationCompression { get; set; }
        public bool removeConstantScaleCurves { get; set; }
        public ModelImporterMaterialLocation materialLocation { get; set; }
        public ModelImporterGenerateAnimations generateAnimations { get; set; }
        public WrapMode animationWrapMode { get; set; }
        public ModelImporterNormals importNormals { get; set; }
        public bool isReadable { get; set; }
        public float globalScale { get; set; } = 1f;
    }
}
