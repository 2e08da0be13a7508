// Stand-in for the engine: Debug, Application, Screen, Input, PlayerPrefs (a JSON file), Resources (JSON beside the program), SceneManager, AudioSource and the attributes.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    /// <summary>
    /// Only a few keys, numbered from zero in order, unlike Unity's KeyCode, whose values follow
    /// character codes (Space is 32 there).
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Debug
    {
        static void Emit(object message, LogType type, string prefix)
        {
            string text = message == null ? "Null" : message.ToString();
            Engine.Write(prefix + text);
            Application.Raise(text, type);
        }

        public static void Log(object message) => Emit(message, LogType.Log, "");
        public static void LogWarning(object message) => Emit(message, LogType.Warning, "Warning: ");
        public static void LogError(object message) => Emit(message, LogType.Error, "Error: ");
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// The stack trace is always empty here; Unity passes one.
        /// </summary>
        internal static void Raise(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);

        public static RuntimePlatform platform => Engine.Platform;
        /// <summary>
        /// Always true; Unity gives false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying => true;
        /// <summary>
        /// Only writes the URL out; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Engine.Write("open url: " + url);
        public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
    }

    public static class Screen
    {
        public static int width => Engine.ScreenWidth;
        public static int height => Engine.ScreenHeight;
        public static float dpi => Engine.ScreenDpi;
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.KeyDown(key);
        public static float GetAxis(string axisName) => Engine.Axis(axisName);
    }

    /// <summary>Saved data, kept in PLAYERPREFS_FILE (else PlayerPrefs.json in the working directory): read at first use, written by Save.</summary>
    public static class PlayerPrefs
    {
        static JObject data;

        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is string p && p.Length > 0 ? p : "PlayerPrefs.json";

        static JObject Data
        {
            get
            {
                if (data == null)
                    data = File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
                return data;
            }
        }

        internal static void Reload() => data = null;

        static T Get<T>(string key, T defaultValue, JTokenType type)
        {
            return Data.TryGetValue(key, out var v) && v.Type == type ? v.ToObject<T>() : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue, JTokenType.Integer);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue, JTokenType.Float);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue, JTokenType.String);
        public static void SetInt(string key, int value) => Data[key] = value;
        public static void SetFloat(string key, float value) => Data[key] = new JValue((double)value);
        public static void SetString(string key, string value) => Data[key] = value;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) => Data.Remove(key);
        public static void DeleteAll() => Data.RemoveAll();
        public static void Save() => File.WriteAllText(FilePath, Data.ToString());
    }

    /// <summary>Loads Resources/&lt;path&gt;.json beside the program: a ScriptableObject filled from it, or a TextAsset with its text.</summary>
    public static class Resources
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
                return null;
            string text = File.ReadAllText(file);
            if (typeof(T) == typeof(TextAsset))
                return (T)(Object)new TextAsset(text) { name = Path.GetFileName(path) };
            var so = ScriptableObject.CreateInstance(typeof(T));
            JsonConvert.PopulateObject(text, so, settings);
            so.name = Path.GetFileName(path);
            return (T)(Object)so;
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool loop;
        public float clipLength = 1f;
        [NonSerialized] bool playing;
        [NonSerialized] float startedAt;

        public void Play()
        {
            playing = true;
            startedAt = Time.unscaledTime;
            // No audio plays, unlike Unity; only the source's name is written out.
            Engine.Write("sound: " + name);
        }

        public void Stop() => playing = false;

        /// <summary>
        /// Ends after the clipLength field, not after the length of an assigned clip as in Unity.
        /// </summary>
        public bool isPlaying => playing && (loop || Time.unscaledTime - startedAt < clipLength);
    }

    public class Camera : Behaviour { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height = 8) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// Only the one-type constructor; Unity's RequireComponent also takes two or three types.
        /// </summary>
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene loads at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
    }
}
