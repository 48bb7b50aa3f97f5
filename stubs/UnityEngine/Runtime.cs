// Stand-in for the Unity engine (UnityEngine): time, application, input, camera, log, clipboard,
// Resources and the plain assets it loads (text, views, sprites, clips). Only members the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        /// <summary>One frame of game time, scaled.</summary>
        public static float deltaTime => Engine.FrameSeconds * timeScale;
        public static float time { get; internal set; }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// This is a fixed value, where Unity gives the version set in the player settings.
        /// </summary>
        public static string version => "1.0";
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "card-game");
        public static void Quit() => Engine.QuitRequested = true;
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        internal static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
    }

    public class Camera : Behaviour
    {
        static Camera s_Main;
        public static Camera main => s_Main ??= new GameObject("Main Camera").AddComponent<Camera>();

        /// <summary>A plain projection: one world unit is 100 pixels from the screen centre.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(960 + p.x * 100, 540 + (p.y + p.z) * 100, p.z);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("[Log] " + message);
        public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
        public static void LogError(object message) => Console.WriteLine("[Error] " + message);
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = string.Empty;
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Texture : Object { }

    public static class ScreenCapture
    {
        /// <summary>
        /// The texture holds no pixels, only a name that includes the frame count.
        /// </summary>
        public static Texture CaptureScreenshotAsTexture() => new Texture { name = "Screenshot" + Engine.FrameCount };
    }

    public class Material : Object
    {
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        public Material() { name = "Default"; }
        public Material(Material source) { name = source.name; m_Floats = new Dictionary<string, float>(source.m_Floats); }
        public void SetFloat(string property, float value) => m_Floats[property] = value;
    }

    public class Canvas : Behaviour
    {
        /// <summary>
        /// Every canvas is given a fixed 1920×1080 size here, whereas Unity sizes a screen-space
        /// canvas to the screen.
        /// </summary>
        internal override void OnAttach() => ((RectTransform)transform).sizeDelta = new Vector2(1920, 1080);
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying becomes true whenever a clip is set and never turns false again. In Unity it
        /// turns false once a non-looping clip ends.
        /// </summary>
        public void Play() => isPlaying = clip != null;
    }

    /// <summary>Reads the Resources folder copied beside the build.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        static string[] Extensions(Type t)
        {
            if (t == typeof(TextAsset)) return new[] { ".json", ".txt" };
            if (t == typeof(GameObject)) return new[] { ".prefab" };
            if (t == typeof(Sprite)) return new[] { ".png" };
            if (t == typeof(AudioClip)) return new[] { ".wav" };
            return new string[0];
        }

        public static T Load<T>(string path) where T : Object
        {
            foreach (var ext in Extensions(typeof(T)))
            {
                var file = Path.Combine(Root, path + ext);
                if (File.Exists(file)) return (T)LoadFile(typeof(T), file);
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            var exts = Extensions(typeof(T));
            return Directory.GetFiles(dir).Where(f => exts.Contains(Path.GetExtension(f))).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (T)LoadFile(typeof(T), f)).ToArray();
        }

        static Object LoadFile(Type t, string file)
        {
            if (s_Cache.TryGetValue(file, out var cached)) return cached;
            var name = Path.GetFileNameWithoutExtension(file);
            Object o;
            if (t == typeof(TextAsset)) o = new TextAsset { text = File.ReadAllText(file) };
            else if (t == typeof(GameObject)) o = Prefab.Parse(File.ReadAllLines(file));
            else o = (Object)Activator.CreateInstance(t);
            o.name = name;
            return s_Cache[file] = o;
        }
    }

    /// <summary>
    /// The view outline: one object a line, two spaces deeper = child, "Name: Component Component".
    /// </summary>
    static class Prefab
    {
        internal static GameObject Parse(string[] lines)
        {
            GameObject root = null;
            var stack = new List<GameObject>();
            foreach (var line in lines)
            {
                if (line.Trim().Length == 0) continue;
                int depth = (line.Length - line.TrimStart(' ').Length) / 2;
                var text = line.Trim();
                int colon = text.LastIndexOf(':');
                var go = new GameObject(text.Substring(0, colon).Trim(), true);
                foreach (var comp in text.Substring(colon + 1).Split(' ', StringSplitOptions.RemoveEmptyEntries))
                {
                    var type = typeof(Prefab).Assembly.GetTypes().FirstOrDefault(x => x.Name == comp && typeof(Component).IsAssignableFrom(x))
                        ?? throw new InvalidDataException("Unknown component in view: " + comp);
                    go.Attach((Component)Activator.CreateInstance(type, true));
                }
                if (depth == 0) root = go;
                else go.transform.SetParent(stack[depth - 1].transform, false);
                if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
            }
            return root;
        }
    }
}
