/*
 * Thin static wrappers over Resources loading, JSON reading and writing with Newtonsoft.Json, and
 * the Unity console. Each out overload only forwards to the overload that returns a value. Both
 * JSON readers return default(T) when the source is absent instead of throwing.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
namespace MyCore
{
    /// <summary>
    /// 资源读取、存档与日志
    /// </summary>
    public static class CoreTool
    {
        public static T Load<T>(string path) where T : Object
        {
            return Resources.Load<T>(path);
        }
        public static void Load<T>(out T obj, string path) where T : Object
        {
            obj = Load<T>(path);
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Resources.LoadAll<T>(path);
        }
        /// <summary>
        /// 读取Resources中的Json，不存在时为null
        /// </summary>
        public static T JsonDeserializeFromResources<T>(string path)
        {
            // Resources.Load gives null when no asset of that type is at the path, and the check
            // below turns that case into default(T).
            TextAsset text = Load<TextAsset>(path);
            if (text == null)
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(text.text);
        }
        public static void JsonDeserializeFromResources<T>(out T obj, string path)
        {
            obj = JsonDeserializeFromResources<T>(path);
        }
        /// <summary>
        /// 读取存档，不存在时为null
        /// </summary>
        public static T JsonDeserialize<T>(string file)
        {
            // Only a missing file is tolerated: unreadable or malformed content still throws out
            // of ReadAllText or DeserializeObject.
            if (!File.Exists(file))
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(file));
        }
        public static void Save(string file, object obj)
        {
            // CreateDirectory does nothing for folders that already exist, so a save into a new
            // subfolder works on its first call.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // Indented output keeps save files readable, and WriteAllText replaces any earlier
            // content of the file.
            File.WriteAllText(file, JsonConvert.SerializeObject(obj, Formatting.Indented));
        }
        public static void Log(object msg)
        {
            Debug.Log(msg);
        }
        public static void LogWarning(object msg)
        {
            Debug.LogWarning(msg);
        }
        public static void LogError(object msg)
        {
            Debug.LogError(msg);
        }
    }
}
