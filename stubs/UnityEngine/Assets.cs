// Stand-in for the Unity engine's assets and simple components (ScriptableObject, Sprite, Texture,
// Material, AudioClip, renderers, AudioSource, CanvasGroup) and for Resources and JsonUtility.
// Nothing is drawn or heard; the values are kept so the game can read them back.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialized.FillDefaults(so);
            return so;
        }
    }

    public class Texture : Object { public int width = 4, height = 4; }
    public sealed class Texture2D : Texture { }
    public sealed class AudioClip : Object { public float length = 1f; }

    public sealed class Sprite : Object
    {
        public Rect rect = new Rect(0, 0, 100, 100);
        public Texture2D texture;
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Material() { }
        public Material(Material source) { mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale; }
        public void SetTextureOffset(string propertyName, Vector2 value) => offsets[propertyName] = value;
        public Vector2 GetTextureOffset(string propertyName) => offsets.TryGetValue(propertyName, out var v) ? v : Vector2.zero;
    }

    public class Renderer : Component
    {
        Material _material;
        public bool enabled = true;
        public int sortingOrder;
        public Material material { get => _material ?? (_material = new Material()); set => _material = value; }
        public Material sharedMaterial { get => material; set => material = value; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite = new Sprite();
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }

    /// <summary>Plays nothing; it keeps the clip, volume and the playing and mute states the game sets and reads.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute, playOnAwake;
        public float volume = 1f, pitch = 1f;
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public void Play() { isPlaying = true; isPaused = false; PlayCount++; }
        public void PlayOneShot(AudioClip c) { PlayCount++; }
        public void Stop() { isPlaying = false; isPaused = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; isPaused = true; } }
        public void UnPause() { if (isPaused) { isPlaying = true; isPaused = false; } }
        /// <summary>How often Play was called (what a listener would have heard, unless muted).</summary>
        public int PlayCount { get; private set; }
        /// <summary>True when the source is playing and not muted, so sound would come out.</summary>
        public bool Audible => isPlaying && !mute && volume > 0f;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        /// <summary>The folder that holds the game's Resources (src/Resources, copied beside the built game).</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (!cache.TryGetValue(path, out var asset) || asset == null)
            {
                var file = Path.Combine(Root, path + ".json");
                if (File.Exists(file)) asset = AssetLoader.Load(path, File.ReadAllText(file));
                else asset = Blank(path, type);
                if (asset != null) cache[path] = asset;
            }
            if (asset is GameObject prefab && typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
            return asset != null && type.IsInstanceOfType(asset) ? asset : null;
        }

        /// <summary>Missing art is a blank placeholder; any other missing asset is not there (null).</summary>
        static Object Blank(string path, Type type)
        {
            Object o = type == typeof(Sprite) ? new Sprite() : type == typeof(Texture2D) ? new Texture2D()
                : type == typeof(AudioClip) ? new AudioClip() : type == typeof(Material) ? (Object)new Material() : null;
            if (o != null) o.name = Path.GetFileName(path);
            return o;
        }

        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { progress = 1f, isDone = true };
        internal static void ClearCache() => cache.Clear();
    }

    /// <summary>Hands on to Newtonsoft.Json.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj);
        public static string ToJson(object obj, bool prettyPrint) => JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
        public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite);
    }
}
