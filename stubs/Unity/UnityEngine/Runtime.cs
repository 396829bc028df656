// Stand-in for Unity's API (UnityEngine): the console, the project folder, PlayerPrefs and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine(exception);
        }
    }

    public static class Application
    {
        // The project folder is the current folder.
        public static string dataPath => Directory.GetCurrentDirectory().Replace('\\', '/') + "/Assets";
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values are held only in memory for the running process, while Unity's PlayerPrefs keep
        /// them on disk between runs.
        /// </summary>
        private static readonly Dictionary<string, string> m_values = new Dictionary<string, string>();

        public static bool HasKey(string key)
        {
            return m_values.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return m_values.TryGetValue(key, out var value) ? value : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            m_values[key] = value;
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings m_settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver()
        };

        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, m_settings);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, m_settings);
        }

        // As the engine's serializer: the public fields and those marked [SerializeField], base class first.
        private class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var types = new Stack<Type>();
                for (var type = objectType; type != null && type != typeof(object); type = type.BaseType)
                {
                    types.Push(type);
                }

                // Readonly fields are kept and made writable, and field types need no
                // [Serializable], while Unity's serializer skips readonly fields and fields of
                // custom classes that lack that attribute.
                return types.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public
                        | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)))
                    .Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }
    }
}
