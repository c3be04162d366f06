// Stand-in for UnityEngine's Resources (the Resources folder beside the program: prefabs, ScriptableObject JSON, text; art as placeholders), TextAsset and JsonUtility.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;
        public TextAsset() : this(string.Empty) { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? string.Empty); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text => Encoding.UTF8.GetString(m_Bytes);
        public byte[] bytes => (byte[])m_Bytes.Clone();
        public override string ToString() => text;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static void Reset() { cache.Clear(); }

        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        // Art is not shipped: these load as blank placeholders named after their path.
        internal static bool IsArt(Type t) =>
            typeof(Sprite).IsAssignableFrom(t) || typeof(Texture).IsAssignableFrom(t) || typeof(AudioClip).IsAssignableFrom(t)
            || typeof(Material).IsAssignableFrom(t) || typeof(Mesh).IsAssignableFrom(t) || typeof(RuntimeAnimatorController).IsAssignableFrom(t)
            || typeof(AnimationClip).IsAssignableFrom(t) || typeof(PhysicMaterial).IsAssignableFrom(t) || typeof(TMPro.TMP_FontAsset).IsAssignableFrom(t);

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            path = path.Replace('\\', '/').Trim('/');
            Type type = systemTypeInstance ?? typeof(Object);
            bool component = typeof(Component).IsAssignableFrom(type);
            string kind = component || type == typeof(GameObject) ? "prefab" : IsArt(type) ? "art:" + type.FullName : type.FullName;
            string key = path + "|" + kind;
            if (cache.TryGetValue(key, out Object hit) && hit != null)
                return component ? ((GameObject)hit).GetComponent(type) : hit;

            Object loaded = null;
            if (kind == "prefab") loaded = LoadPrefab(path, key);
            else if (IsArt(type)) loaded = Placeholder(path, type);
            else if (typeof(ScriptableObject).IsAssignableFrom(type)) loaded = LoadScriptable(path, type, key);
            else if (type == typeof(TextAsset)) loaded = LoadText(path);
            else if (type == typeof(Object))
            {
                // Unity returns whatever asset is at the path when the type is Object; this stub
                // tries only a prefab and then a text file, so a ScriptableObject stored as .json
                // comes back as a TextAsset, one stored as .asset.json is not found, and art gives
                // null.
                if (cache.TryGetValue(path + "|prefab", out hit) && hit != null) return hit;
                loaded = LoadPrefab(path, path + "|prefab");
                if (loaded != null) kind = "prefab";
                else loaded = LoadText(path);
                key = path + "|" + kind;
            }
            if (loaded == null) return null;
            cache[key] = loaded;
            return component ? ((GameObject)loaded).GetComponent(type) : loaded;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            foreach (var o in LoadAll(path, typeof(T))) if (o is T t) list.Add(t);
            return list.ToArray();
        }
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        // Every asset of the type in the folder and its subfolders, in path order.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = (path ?? string.Empty).Replace('\\', '/').Trim('/');
            string dir = Path.Combine(Root, path);
            var result = new List<Object>();
            if (!Directory.Exists(dir)) return result.ToArray();
            var names = new SortedSet<string>(StringComparer.Ordinal);
            foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
            {
                string rel = Path.GetRelativePath(Root, file).Replace('\\', '/');
                if (rel.EndsWith(".prefab.json")) names.Add(rel.Substring(0, rel.Length - ".prefab.json".Length));
                else if (rel.EndsWith(".asset.json")) names.Add(rel.Substring(0, rel.Length - ".asset.json".Length));
                else if (rel.EndsWith(".meta")) continue;
                else names.Add(rel.Substring(0, rel.Length - Path.GetExtension(rel).Length));
            }
            foreach (var name in names)
            {
                Object o = Load(name, systemTypeInstance);
                if (o != null) result.Add(o);
            }
            return result.ToArray();
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // Unity finishes this load in the background over later frames; this stub loads
            // synchronously, so the request is already complete, with its asset set, when it is
            // returned.
            var r = new ResourceRequest { m_Asset = Load(path, type) };
            r.Complete();
            return r;
        }


        private static string Existing(params string[] candidates)
        {
            foreach (var c in candidates) if (File.Exists(c)) return c;
            return null;
        }

        // The asset is cached as soon as it exists, before its fields are read, so assets that refer to each other load once.
        private static GameObject LoadPrefab(string path, string key)
        {
            string basePath = Path.Combine(Root, path);
            string file = Existing(basePath + ".prefab.json");
            if (file == null)
            {
                file = Existing(basePath + ".json");
                if (file == null) return null;
                using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                    if (!Prefabs.LooksLikePrefab(doc.RootElement)) return null;
            }
            return Prefabs.Parse(File.ReadAllText(file), "Resources/" + path, root => cache[key] = root);
        }

        private static TextAsset LoadText(string path)
        {
            string basePath = Path.Combine(Root, path);
            string file = Existing(basePath + ".txt", basePath + ".json", basePath + ".bytes", basePath + ".csv", basePath + ".xml", basePath + ".html", basePath + ".yaml");
            if (file == null) return null;
            return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
        }

        // {"field": value, ...} for the requested type, or {"type": "ConcreteType", "fields": {...}}.
        private static ScriptableObject LoadScriptable(string path, Type type, string key)
        {
            string file = Existing(Path.Combine(Root, path) + ".asset.json", Path.Combine(Root, path) + ".json");
            if (file == null) return null;
            using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                JsonElement root = doc.RootElement;
                if (root.ValueKind != JsonValueKind.Object || Prefabs.LooksLikePrefab(root)) return null;
                Type concrete = type;
                JsonElement fields = root;
                if (root.TryGetProperty("type", out JsonElement t) && t.ValueKind == JsonValueKind.String && root.TryGetProperty("fields", out JsonElement f))
                {
                    concrete = TypeFinder.Find(t.GetString());
                    fields = f;
                    if (concrete == null || !type.IsAssignableFrom(concrete)) return null;
                }
                if (concrete.IsAbstract) return null;
                var reader = new ValueReader(null, "Resources/" + path);
                var so = ScriptableObject.CreateInstance(concrete, s =>
                {
                    s.name = Path.GetFileName(path);
                    cache[key] = s;
                    reader.ApplyFields(s, fields);
                });
                return so;
            }
        }

        /// <summary>
        /// Unity returns the real asset, or null when nothing exists at the path. This stub reads
        /// no file and returns a blank instance of the requested type for any path, named after its
        /// last segment. Texture and abstract texture types are made as Texture2D, and other
        /// abstract types give null.
        /// </summary>
        private static Object Placeholder(string path, Type type)
        {
            Type t = type.IsAbstract || type == typeof(Texture) ? (typeof(Texture).IsAssignableFrom(type) ? typeof(Texture2D) : type) : type;
            if (t.IsAbstract) return null;
            var o = (Object)Activator.CreateInstance(t, true);
            o.name = Path.GetFileName(path);
            return o;
        }
    }

    // Unity's JsonUtility rules: public and [SerializeField] fields; Object references are not written.
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return string.Empty;
            Type t = obj.GetType();
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || t.IsArray || Serial.IsList(t)) return "{}";
            using (var ms = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint }))
                    WriteObject(w, obj, 0);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        private static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            foreach (var f in Serial.Fields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
            }
            w.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter w, object v, Type type, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", v is Object o && o != null ? o.GetInstanceID() : 0);
                w.WriteEndObject();
                return;
            }
            if (type == typeof(string)) { w.WriteStringValue((string)v ?? string.Empty); return; }
            if (type == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
            if (type.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture)); return; }
            if (type == typeof(float)) { w.WriteRawValue(FormatFloat((float)v)); return; }
            if (type == typeof(double)) { w.WriteRawValue(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (type.IsPrimitive) { w.WriteRawValue(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            Type element = Serial.ElementType(type);
            if (element != null)
            {
                w.WriteStartArray();
                if (v != null) foreach (var x in (System.Collections.IEnumerable)v) WriteValue(w, x, element, depth + 1);
                w.WriteEndArray();
                return;
            }
            // Unity keeps no null serializable objects: a null one is written as a new one with its defaults.
            if (v == null && depth <= 10) { v = Serial.New(type); Serial.Normalize(v); }
            if (depth > 10 || v == null) { w.WriteStartObject(); w.WriteEndObject(); return; }
            if (type.IsValueType && (type.Namespace ?? "").StartsWith("UnityEngine") && type.Assembly == typeof(Object).Assembly)
            {
                w.WriteStartObject();
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(v), f.FieldType, depth + 1);
                }
                w.WriteEndObject();
                return;
            }
            WriteObject(w, v, depth);
        }

        private static string FormatFloat(float f)
        {
            if (float.IsNaN(f) || float.IsInfinity(f)) return "0.0";
            string s = f.ToString("R", CultureInfo.InvariantCulture);
            return s.Contains(".") || s.Contains("E") ? s : s + ".0";
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type.IsPrimitive || type == typeof(string) || type.IsEnum || type.IsArray || Serial.IsList(type) || type.IsAbstract)
                throw new ArgumentException("JSON must represent an object type.");
            if (typeof(MonoBehaviour).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object obj = Serial.New(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            using (var doc = JsonDocument.Parse(json))
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                new ValueReader(null, "JsonUtility", false).ApplyFields(objectToOverwrite, doc.RootElement);
            }
        }
    }
}
