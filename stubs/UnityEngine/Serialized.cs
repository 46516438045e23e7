// Stand-in for the Unity engine's serialisation: what the editor would have stored in scenes, prefabs
// and assets. Prefabs and ScriptableObject assets are JSON files under Resources; a component's unset
// fields get what the engine gives them (empty arrays and strings, blank placeholder objects), and
// Instantiate copies a GameObject tree with its serialised fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class Serialized
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsEngineBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);

        /// <summary>The fields the engine would store: public or [SerializeField] ones of the game's types; every field of a stand-in's own type.</summary>
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && !IsEngineBase(t) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                {
                    if (f.IsNotSerialized || f.IsInitOnly && t.Assembly != engine) continue;
                    if (t.Assembly == engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
        }

        static bool IsSerializableClass(Type t) =>
            t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && t.IsSerializable && t.Namespace?.StartsWith("System") != true && !t.IsArray && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;

        /// <summary>Fills the unset fields of a game component or asset as the engine would have left them.</summary>
        internal static void FillDefaults(Object target)
        {
            if (target.GetType().Assembly == engine) return;
            FillData(target, 0);
            if (target is Component c && c.gameObject != null)
                foreach (var f in Fields(c.GetType()))
                    if (f.GetValue(c) == null && !f.IsDefined(typeof(HideInInspector), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    {
                        // Unity leaves a reference nothing set unassigned, so it compares equal to
                        // null, but here a blank child object, component or art object is made
                        // under the owner and stored in the field.
                        var placeholder = Placeholder(c.gameObject, f.Name, f.FieldType);
                        if (placeholder != null) f.SetValue(c, placeholder);
                    }
        }

        static void FillData(object target, int depth)
        {
            // Nested serialisable classes deeper than six levels are left as they are here, while
            // Unity's own serialisation goes ten levels down.
            if (depth > 6) return;
            foreach (var f in Fields(target.GetType()))
            {
                if (f.FieldType.Assembly == engine && !f.FieldType.IsArray) continue;
                var v = f.GetValue(target);
                var t = f.FieldType;
                if (v == null)
                {
                    if (t == typeof(string)) f.SetValue(target, "");
                    else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                    else if (IsSerializableClass(t) && t != target.GetType())
                    {
                        var inner = Activator.CreateInstance(t);
                        FillData(inner, depth + 1);
                        f.SetValue(target, inner);
                    }
                }
                else if (IsSerializableClass(t)) FillData(v, depth + 1);
                else if (v is Array arr && IsSerializableClass(t.GetElementType()))
                    foreach (var item in arr) if (item != null) FillData(item, depth + 1);
            }
        }

        [ThreadStatic] static int depth;

        /// <summary>A blank stand-in for a reference nothing set: a child object (with the component asked for), or blank art.</summary>
        static Object Placeholder(GameObject owner, string name, Type type)
        {
            if (type.IsAbstract || type.IsInterface) return null;
            if (type == typeof(Sprite)) return new Sprite { name = name };
            if (type == typeof(Texture2D)) return new Texture2D { name = name };
            if (type == typeof(Material)) return new Material { name = name };
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            bool isObject = type == typeof(GameObject) || type == typeof(Transform) || type == typeof(RectTransform);
            if (!isObject && (!typeof(Component).IsAssignableFrom(type) || typeof(Collider2D).IsAssignableFrom(type) || type == typeof(Camera))) return null;
            if (depth > 3 || !isObject && owner.GetComponent(type) != null) return null;
            var child = new GameObject(name, owner.isAsset);
            child.transform.SetParent(owner.transform, false);
            if (type == typeof(GameObject)) return child;
            if (isObject) return child.transform;
            depth++;
            try
            {
                var c = child.AddComponent(type);
                if (owner.isAsset) FillDefaults(c);
                return c;
            }
            finally { depth--; }
        }
    }

    /// <summary>Reads a prefab or ScriptableObject asset from its JSON file.</summary>
    internal static class AssetLoader
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null)
                ?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return Type.EmptyTypes; } })
                    .FirstOrDefault(x => x.Name == name && (typeof(Object).IsAssignableFrom(x)));
            return types[name] = t;
        }

        internal static Object Load(string path, string json)
        {
            var root = JObject.Parse(json);
            if (root["$type"] != null)
            {
                var type = FindType((string)root["$type"]) ?? throw new Exception("Unknown asset type in " + path);
                root.Remove("$type");
                var asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
                asset.name = System.IO.Path.GetFileName(path);
                using (var reader = root.CreateReader()) Serializer(null).Populate(reader, asset);
                Serialized.FillDefaults(asset);
                return asset;
            }
            var pending = new List<(Component, JObject)>();
            var go = Build(root, null, System.IO.Path.GetFileName(path), pending);
            var serializer = Serializer(go);
            foreach (var (c, fields) in pending)
            {
                foreach (var p in fields.Properties())
                {
                    if (p.Name == "type") continue;
                    var f = Serialized.Fields(c.GetType()).FirstOrDefault(x => x.Name == p.Name);
                    var prop = f == null ? c.GetType().GetProperty(p.Name) : null;
                    if (f != null) f.SetValue(c, p.Value.ToObject(f.FieldType, serializer));
                    else if (prop != null && prop.CanWrite) prop.SetValue(c, p.Value.ToObject(prop.PropertyType, serializer));
                    else Debug.LogWarning($"[Resources] {path}: {c.GetType().Name} has no field {p.Name}");
                }
            }
            foreach (var (c, _) in pending) Serialized.FillDefaults(c);
            return go;
        }

        static GameObject Build(JObject node, Transform parent, string defaultName, List<(Component, JObject)> pending)
        {
            var go = new GameObject((string)node["name"] ?? defaultName, true);
            if (parent != null) go.transform.SetParent(parent, false);
            go.activeSelfFlag = (bool?)node["active"] ?? true;
            go.tag = (string)node["tag"] ?? "Untagged";
            go.layer = (int?)node["layer"] ?? 0;
            if (node["position"] is JArray p) go.transform.localPosition = new Vector3((float)p[0], (float)p[1], p.Count > 2 ? (float)p[2] : 0);
            if (node["scale"] is JArray s) go.transform.localScale = new Vector3((float)s[0], (float)s[1], s.Count > 2 ? (float)s[2] : 1);
            if (node["rotation"] != null) go.transform.localRotation = Quaternion.Euler(0, 0, (float)node["rotation"]);
            foreach (var entry in node["components"] ?? new JArray())
            {
                var fields = entry as JObject ?? new JObject { ["type"] = entry };
                var typeName = (string)fields["type"];
                var type = FindType(typeName) ?? throw new Exception("Unknown component type " + typeName);
                var c = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponent(type);
                pending.Add((c, fields));
            }
            foreach (var child in node["children"] ?? new JArray()) Build((JObject)child, go.transform, "GameObject", pending);
            return go;
        }

        static JsonSerializer Serializer(GameObject root) =>
            JsonSerializer.Create(new JsonSerializerSettings { Converters = { new ReferenceConverter(root) } });

        /// <summary>An object reference in an asset: "res:path" for another asset, else a path inside the same prefab ("" is its root).</summary>
        sealed class ReferenceConverter : JsonConverter
        {
            readonly GameObject root;
            public ReferenceConverter(GameObject root) { this.root = root; }
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
            public override bool CanWrite => false;
            public override void WriteJson(JsonWriter w, object v, JsonSerializer s) => throw new NotSupportedException();
            public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer s)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                var text = (string)reader.Value;
                if (text.StartsWith("res:")) return Resources.Load(text.Substring(4), t);
                var target = text == "" || text == "." ? root?.transform : root?.transform.Find(text);
                if (target == null) throw new Exception("No object at path '" + text + "'");
                if (t == typeof(GameObject)) return target.gameObject;
                return t == typeof(Transform) ? target : target.gameObject.GetComponent(t);
            }
        }
    }

    /// <summary>Instantiate: copies a GameObject tree with its components and their serialised fields.</summary>
    internal static class Cloner
    {
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var clone = CopyTree(original, null, map, true);
            foreach (var pair in map.ToList())
                if (pair.Key is Component src && !(src is Transform))
                    CopyFields(src, pair.Value, map);
            if (clone.activeInHierarchy) EngineLoop.PropagateActive(clone, true);
            return clone;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, bool isRoot)
        {
            var go = new GameObject(isRoot ? src.name + "(Clone)" : src.name);
            go.activeSelfFlag = false;
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            ((RectTransform)go.transform).sizeDelta = ((RectTransform)src.transform).sizeDelta;
            go.tag = src.tag;
            go.layer = src.layer;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                go.components.Add(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            foreach (var child in src.transform.children.ToList()) CopyTree(child.gameObject, go.transform, map, false);
            go.activeSelfFlag = src.activeSelfFlag;
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Serialized.Fields(src.GetType()))
            {
                if (f.IsInitOnly) continue;
                if (TryCopy(f.GetValue(src), f.FieldType, map, out var v)) f.SetValue(dst, v);
            }
        }

        static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            if (value == null || value is string || type.IsPrimitive || type.IsEnum || value is ValueType) return true;
            if (value is Object o) { copy = map.TryGetValue(o, out var m) ? m : o; return true; }
            if (value is Array arr)
            {
                var et = type.GetElementType() ?? value.GetType().GetElementType();
                var res = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) { if (TryCopy(arr.GetValue(i), et, map, out var e)) res.SetValue(e, i); }
                copy = res;
                return true;
            }
            var vt = value.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = vt.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(vt);
                foreach (var item in (IList)value) { TryCopy(item, et, map, out var e); list.Add(e); }
                copy = list;
                return true;
            }
            if (vt.IsSerializable && vt.GetConstructor(Type.EmptyTypes) != null && !(value is Delegate))
            {
                var inner = Activator.CreateInstance(vt);
                CopyFields(value, inner, map);
                copy = inner;
                return true;
            }
            return false;
        }

        internal static ScriptableObject CloneAsset(ScriptableObject so)
        {
            var copy = ScriptableObject.CreateInstance(so.GetType());
            CopyFields(so, copy, new Dictionary<Object, Object>());
            copy.name = so.name + "(Clone)";
            return copy;
        }
    }
}
