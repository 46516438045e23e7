// Stand-in for the Unity engine's application services (Application, Debug, Input, Screen, Camera,
// PlayerPrefs, Gizmos, attributes): plain, for a program without a window.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static bool isPlaying => true;
        /// <summary>
        /// Gives the working folder, unlike Unity, which gives a data folder set aside for the app
        /// on each device.
        /// </summary>
        public static string persistentDataPath => Directory.GetCurrentDirectory();
        /// <summary>
        /// Always reports Android, unlike Unity, which reports the platform the game actually runs
        /// on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// Only logs the address, unlike Unity, which opens it in a browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("[Application] OpenURL " + url);
        public static void Quit()
        {
            Debug.Log("[Application] Quit");
            EngineLoop.Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
            EngineLoop.QuitRequested = true;
        }
    }

    public enum RuntimePlatform { Android, IPhonePlayer, WindowsEditor }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
    }

    public enum KeyCode { None, Escape, Space, Return }

    public static class Input
    {
        static readonly HashSet<KeyCode> upThisFrame = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> upNextFrame = new HashSet<KeyCode>();
        static Input() { EngineLoop.FrameEnd += () => { upThisFrame.Clear(); upThisFrame.UnionWith(upNextFrame); upNextFrame.Clear(); }; }
        /// <summary>The key is released: GetKeyUp is true during the next frame only.</summary>
        public static void PressKey(KeyCode key) { upThisFrame.Add(key); }
        public static bool GetKeyUp(KeyCode key) => upThisFrame.Contains(key);
        /// <summary>
        /// Reads the same released set as GetKeyUp, so both are true in the same frame, unlike
        /// Unity, where a key is down in the frame it is pressed and up in a later one.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => upThisFrame.Contains(key);
        internal static void Reset() { upThisFrame.Clear(); upNextFrame.Clear(); }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1920 by 1080, unlike Unity, which reports the real window or
        /// display size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;
        /// <summary>
        /// Returns any camera found, unlike Unity, which returns the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    /// <summary>PlayerPrefs kept in a JSON file in the working folder (tests point FilePath at a temporary one).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string filePath = Path.Combine(Directory.GetCurrentDirectory(), "saved.prefs.json");
        public static string FilePath { get => filePath; set { filePath = value; values = null; } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(filePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(filePath)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = (long)value;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is double d ? (float)d : defaultValue;
        public static void SetFloat(string key, float value) => Values[key] = (double)value;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;
        public static void Save() => File.WriteAllText(filePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
    }

    [AttributeUsage(AttributeTargets.Field)] public abstract class PropertyAttribute : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class SerializeField : Attribute { }
    /// <summary>
    /// The text passed in is dropped, unlike Unity, where Header, Tooltip, Space and Range keep
    /// their arguments in public fields.
    /// </summary>
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height = 8) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    /// <summary>
    /// The type passed in is ignored, unlike Unity, which adds the named component when this script
    /// is added.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
}
