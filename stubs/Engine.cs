// Stand-in for the rest of the engine the game calls (UnityEngine): camera, input, time, screen,
// application, data, resources, and the components that only hold state for the game to read back
// (animators, audio, renderers, sprites). It renders and plays nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.objects)
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                        foreach (Camera c in go.GetComponents<Camera>())
                            if (c.enabled) return c;
                return null;
            }
        }

        /// <summary>
        /// Treats every camera as orthographic and unrotated, unlike Unity, which also applies
        /// rotation and perspective. With the 1080 by 1920 screen and a size of 5 (aspect 0.5625),
        /// pixel (0, 0) lands 2.8125 left of the camera and 5 below it.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 at = transform.position;
            return new Vector3(
                at.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                at.y + (p.y / Screen.height * 2 - 1) * orthographicSize,
                at.z + p.z);
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, Escape }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static int touchCount { get { return Host.Touches.Length; } }
        public static Touch GetTouch(int index) { return Host.Touches[index]; }
        public static Vector3 acceleration { get { return Host.Acceleration; } }
        public static bool GetKeyDown(KeyCode key) { return Host.KeysDown.Contains(key); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = ".";
        public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }
        public static void Quit() { Host.QuitRequested = true; }
    }

    public static class SystemInfo
    {
        public static string deviceModel = "Stand-in phone";
    }

    public static class Debug
    {
        public static bool isDebugBuild = true;
        public static void Log(object message) { Host.Log.WriteLine(message); }
        public static void LogError(object message) { Host.Log.WriteLine("Error: " + message); }
    }

    /// <summary>Strings kept across runs in a file in the data folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        internal static void Load()
        {
            values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        public static string GetString(string key) { return values.TryGetValue(key, out string v) ? v : ""; }

        /// <summary>
        /// Each call rewrites the whole file at once, while Unity keeps changes in memory until
        /// PlayerPrefs.Save or a normal quit.
        /// </summary>
        public static void SetString(string key, string value)
        {
            values[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// System.Text.Json writes public properties as well as fields, unlike Unity's JsonUtility,
        /// which skips properties.
        /// </summary>
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }

        public static T FromJson<T>(string json)
        {
            try { return JsonSerializer.Deserialize<T>(json, options); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }
    }

    /// <summary>Returns what the host registered under a path, nothing otherwise.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            T[] all = LoadAll<T>(path);
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new List<T>();
            if (Host.resources.TryGetValue(path, out Object[] items))
                foreach (Object o in items)
                    if (o is T t) found.Add(t);
            return found.ToArray();
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    /// <summary>Art without pixels.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public float startWidth, endWidth;
        public Color startColor, endColor;

        public int positionCount { get { return positions.Length; } set { Array.Resize(ref positions, value); } }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class Canvas : Behaviour { }

    /// <summary>Parameters only; the host reads them back to show what would animate.</summary>
    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        public IReadOnlyDictionary<string, object> Parameters { get { return parameters; } }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        /// <summary>
        /// A trigger stays true until ResetTrigger, since nothing here consumes it. In Unity, a
        /// transition that uses the trigger clears it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters[name] = false; }

        internal override void CopyState(Dictionary<Object, Object> map)
        {
            parameters = new Dictionary<string, object>(parameters);
        }
    }

    /// <summary>A silent clip with a length.</summary>
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public static class AudioSettings
    {
        /// <summary>
        /// Here this is Time.time, so it moves 1/60 per Host.Step, while Unity's comes from the
        /// audio system's own clock.
        /// </summary>
        public static double dspTime { get { return Time.time; } }
    }

    /// <summary>Plays nothing; its time runs on with the game's time while it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float level = 1f;
        float offset, since;

        public bool isPlaying { get; private set; }
        public float volume { get { return level; } set { level = Mathf.Clamp01(value); } }

        public float time
        {
            get
            {
                float t = offset + (isPlaying ? Time.time - since : 0);
                return clip != null && clip.length > 0 ? t % clip.length : t;
            }
            set { offset = value; since = Time.time; }
        }

        /// <summary>Without a clip nothing plays.</summary>
        public void Play() { isPlaying = clip != null; since = Time.time; }
        /// <summary>
        /// The requested time is ignored and the clip starts at once, while Unity waits until
        /// dspTime reaches it.
        /// </summary>
        public void PlayScheduled(double time) { Play(); }
        public void Stop() { offset = 0; isPlaying = false; }
    }
}
