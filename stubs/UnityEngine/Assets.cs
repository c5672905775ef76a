// Stand-in for the Unity engine's assets. An asset is a small JSON placeholder:
//   a GameObject (prefab): {"name", "active", "layer", "rect", "components": [{"type", "enabled",
//   "fields"}], "children": [...]}; any other object: {"type", "name", "fields"}.
// A field that holds an object of the same file is {"ref": "child/path"} ("" is the root); a
// component field takes that object's component of the field's type. Resources.Load reads
// <Application.dataPath>/Resources/<path>.json. An asset bundle file is a zip archive (from a byte
// offset) whose entries are placeholders named by their lower-case asset path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
    }

    public sealed class AssetBundleRequest : ResourceRequest { }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_Bundle;
        public AssetBundle assetBundle { get { return m_Bundle; } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (s_Cache.TryGetValue(path, out var cached) && cached) return cached;
            string file = Path.Combine(Application.dataPath, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            var obj = Placeholder.Read(File.ReadAllText(file), Path.GetFileName(path));
            s_Cache[path] = obj;
            return obj;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Placeholder.As<T>(Load(path));
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            if (assetToUnload is GameObject || assetToUnload is Component)
                throw new ArgumentException("only a loose asset can be unloaded");
            if (assetToUnload != null) assetToUnload.m_Destroyed = true;
        }
    }

    public sealed class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> m_Entries = new Dictionary<string, byte[]>();
        readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

        public static AssetBundle LoadFromFile(string path) { return LoadFromFile(path, 0, 0); }
        /// <summary>
        /// The crc argument is ignored, so no checksum is checked, unlike Unity, which fails the
        /// load when a nonzero crc does not match.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("no bundle file at " + path);
                return null;
            }
            var bytes = File.ReadAllBytes(path);
            return FromBytes(bytes, (long)offset, Path.GetFileName(path));
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc, ulong offset)
        {
            // The bundle is read right away, and only isDone waits until Player runs its pending
            // operations, whereas Unity reads the bundle in the background.
            var request = new AssetBundleCreateRequest { m_Bundle = LoadFromFile(path, crc, offset) };
            Player.s_PendingOps.Add(() => request.m_IsDone = true);
            return request;
        }

        internal static AssetBundle FromBytes(byte[] bytes, long offset, string name)
        {
            try
            {
                var bundle = new AssetBundle { name = name };
                using (var stream = new MemoryStream(bytes, (int)offset, bytes.Length - (int)offset))
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Read))
                {
                    foreach (var entry in zip.Entries)
                    {
                        using (var s = entry.Open())
                        using (var ms = new MemoryStream())
                        {
                            s.CopyTo(ms);
                            bundle.m_Entries[entry.FullName.ToLowerInvariant()] = ms.ToArray();
                        }
                    }
                }
                return bundle;
            }
            catch (Exception e) when (e is InvalidDataException || e is ArgumentException)
            {
                Debug.LogError("bundle " + name + " is unreadable: " + e.Message);
                return null;
            }
        }

        public string[] GetAllAssetNames() { return new List<string>(m_Entries.Keys).ToArray(); }

        string Resolve(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string lower = name.ToLowerInvariant();
            if (m_Entries.ContainsKey(lower)) return lower;
            foreach (var key in m_Entries.Keys)
                if (Path.GetFileNameWithoutExtension(key) == lower) return key;
            return null;
        }

        public Object LoadAsset(string name)
        {
            if (m_Destroyed) return null;
            var key = Resolve(name);
            if (key == null) return null;
            if (m_Loaded.TryGetValue(key, out var obj) && obj) return obj;
            obj = Placeholder.Read(System.Text.Encoding.UTF8.GetString(m_Entries[key]), Path.GetFileNameWithoutExtension(key));
            m_Loaded[key] = obj;
            return obj;
        }

        public T LoadAsset<T>(string name) where T : Object { return Placeholder.As<T>(LoadAsset(name)); }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            // The asset is loaded at once, before the request reports done.
            var request = new AssetBundleRequest { m_Asset = LoadAsset(name) };
            Player.s_PendingOps.Add(() => request.m_IsDone = true);
            return request;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (var obj in m_Loaded.Values) if (obj) Player.DestroyNow(obj);
            m_Loaded.Clear();
            m_Destroyed = true;
        }
    }

    /// <summary>Reads the JSON placeholder format written at the top of this file.</summary>
    internal static class Placeholder
    {
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() },
        };

        internal static T As<T>(Object obj) where T : Object
        {
            if (obj is T t) return t;
            if (obj is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) return (T)(Object)go.GetComponent(typeof(T));
            return null;
        }

        internal static Type FindType(string fullName)
        {
            if (s_Types.TryGetValue(fullName, out var type)) return type;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(fullName);
                if (type != null) break;
            }
            if (type == null) throw new InvalidDataException("placeholder names an unknown type: " + fullName);
            s_Types[fullName] = type;
            return type;
        }

        public static Object Read(string json, string defaultName)
        {
            using (var doc = JsonDocument.Parse(json))
            {
                var root = doc.RootElement;
                string typeName = root.TryGetProperty("type", out var t) ? t.GetString() : null;
                if (typeName != null && typeName != "UnityEngine.GameObject")
                {
                    var obj = (Object)Activator.CreateInstance(FindType(typeName), true);
                    obj.name = root.TryGetProperty("name", out var n) ? n.GetString() : defaultName;
                    if (root.TryGetProperty("fields", out var fields)) SetFields(obj, fields, null);
                    return obj;
                }
                var pending = new List<(Component, JsonElement)>();
                var go = Build(root, defaultName, pending);
                foreach (var (component, fields) in pending) SetFields(component, fields, go);
                return go;
            }
        }

        static GameObject Build(JsonElement e, string defaultName, List<(Component, JsonElement)> pending)
        {
            string name = e.TryGetProperty("name", out var n) ? n.GetString() : defaultName;
            bool rect = e.TryGetProperty("rect", out var r) && r.GetBoolean();
            var go = new GameObject(name, true, rect);
            if (e.TryGetProperty("active", out var a)) go.m_ActiveSelf = a.GetBoolean();
            if (e.TryGetProperty("layer", out var l)) go.layer = l.GetInt32();
            if (e.TryGetProperty("components", out var comps))
            {
                foreach (var c in comps.EnumerateArray())
                {
                    var component = go.AddComponent(FindType(c.GetProperty("type").GetString()));
                    if (c.TryGetProperty("enabled", out var en) && component is Behaviour b) b.m_Enabled = en.GetBoolean();
                    if (c.TryGetProperty("fields", out var fields)) pending.Add((component, fields));
                }
            }
            if (e.TryGetProperty("children", out var children))
                foreach (var child in children.EnumerateArray())
                    Build(child, "GameObject", pending).transform.SetParentInternal(go.transform);
            return go;
        }

        static void SetFields(object target, JsonElement fields, GameObject root)
        {
            var byName = new Dictionary<string, System.Reflection.FieldInfo>();
            foreach (var f in Cloner.SerializedFields(target.GetType())) byName[f.Name] = f;
            foreach (var prop in fields.EnumerateObject())
            {
                if (!byName.TryGetValue(prop.Name, out var field))
                    throw new InvalidDataException("placeholder sets no serialized field " + prop.Name + " of " + target.GetType());
                field.SetValue(target, Convert(prop.Value, field.FieldType, root));
            }
        }

        static object Convert(JsonElement value, Type type, GameObject root)
        {
            if (typeof(Object).IsAssignableFrom(type)) return Ref(value, type, root);
            Type element = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element != null && typeof(Object).IsAssignableFrom(element))
            {
                var items = new List<object>();
                foreach (var item in value.EnumerateArray()) items.Add(Ref(item, element, root));
                if (type.IsArray)
                {
                    var arr = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items) list.Add(item);
                return list;
            }
            return JsonSerializer.Deserialize(value.GetRawText(), type, s_Options);
        }

        static Object Ref(JsonElement value, Type type, GameObject root)
        {
            // Only references into the same prefab are resolved. A loose asset has no root, so its
            // object fields read as null, and no field can point to another file, unlike Unity
            // assets.
            if (value.ValueKind == JsonValueKind.Null || root == null) return null;
            string path = value.GetProperty("ref").GetString();
            var t = string.IsNullOrEmpty(path) ? root.transform : root.transform.Find(path);
            if (t == null) throw new InvalidDataException("placeholder refers to a missing child: " + path);
            if (type == typeof(GameObject)) return t.gameObject;
            return t.gameObject.GetComponent(type);
        }
    }
}
