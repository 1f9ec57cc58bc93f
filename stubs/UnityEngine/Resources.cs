// Stand-in for the Unity engine's asset loading: Resources over the game's Resources folder
// (copied next to the program) and the prefabs the host registers, JsonUtility, and the plain
// asset types TextAsset, Sprite, Texture2D and AudioClip.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Answers Resources.Load from host-registered prefabs first, then from a cache, then from
    /// files found once under Folder and keyed by their path without extension. Images become
    /// Sprites, WAV files AudioClips, JSON files with an m_Script property ScriptableObjects, and
    /// all other files TextAssets. JsonUtility reads and writes the serialized fields that these
    /// assets and the scripts share.
    /// </summary>
    public static class Resources
    {
        /// <summary>The folder the assets are read from; by default Resources beside the program.</summary>
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static Dictionary<string, string> files;

        internal static void Clear() { loaded.Clear(); files = null; }

        static Dictionary<string, string> Files()
        {
            if (files != null) return files;
            files = new Dictionary<string, string>();
            if (Directory.Exists(Folder))
                foreach (var f in Directory.GetFiles(Folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    var rel = Path.GetRelativePath(Folder, f).Replace('\\', '/');
                    var key = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                    if (!files.ContainsKey(key)) files[key] = f;
                }
            return files;
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            var o = LoadPath(path);
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(o) ? o : null;
        }

        static Object LoadPath(string path)
        {
            if (Engine.prefabs.TryGetValue(path, out var prefab)) return prefab;
            if (loaded.TryGetValue(path, out var cached)) return cached;
            if (!Files().TryGetValue(path, out var file)) return null;
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".png":
                    var bytes = File.ReadAllBytes(file);
                    int w = ReadInt(bytes, 16), h = ReadInt(bytes, 20);
                    // The texture takes its size from the PNG header but holds no pixel data,
                    // unlike Unity, which loads the image itself.
                    var tex = new Texture2D(w, h) { name = name };
                    // An image is cached only as a Sprite, so asking for a Texture2D at this path
                    // gives null here, while Unity can return the texture.
                    return loaded[path] = Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 100, name);
                case ".wav":
                    return loaded[path] = new AudioClip(name, WavLength(File.ReadAllBytes(file)));
                case ".json":
                    string text = File.ReadAllText(file);
                    using (var doc = JsonDocument.Parse(text))
                    {
                        // A JSON file with m_Script becomes a ScriptableObject in this stub, while
                        // Unity loads any JSON file under Resources as a TextAsset.
                        if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("m_Script", out var script))
                        {
                            var type = FindType(script.GetString());
                            var asset = ScriptableObject.New(type);
                            asset.name = name;
                            loaded[path] = asset;
                            Engine.CallOptional(asset, "Awake");
                            JsonUtility.Fill(asset, doc.RootElement);
                            Engine.CallOptional(asset, "OnEnable");
                            return asset;
                        }
                    }
                    return loaded[path] = new TextAsset(text) { name = name };
                default:
                    return loaded[path] = new TextAsset(File.ReadAllText(file)) { name = name };
            }
        }

        static int ReadInt(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];

        static float WavLength(byte[] b)
        {
            int channels = BitConverter.ToInt16(b, 22), rate = BitConverter.ToInt32(b, 24), bits = BitConverter.ToInt16(b, 34);
            for (int i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4))
                if (Encoding.ASCII.GetString(b, i, 4) == "data")
                    return BitConverter.ToInt32(b, i + 4) / (float)(rate * channels * bits / 8);
            return 0;
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null)
                ?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                    .FirstOrDefault(x => x.Name == name && typeof(ScriptableObject).IsAssignableFrom(x));
            if (t == null) throw new InvalidOperationException("No ScriptableObject type named " + name);
            return types[name] = t;
        }

        static IEnumerable<string> Under(string folder)
        {
            folder = folder.Trim('/');
            var prefix = folder.Length == 0 ? "" : folder + "/";
            return Files().Keys.Concat(Engine.prefabs.Keys).Distinct().Where(k => k.StartsWith(prefix, StringComparison.Ordinal))
                .OrderBy(k => k, StringComparer.Ordinal);
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        /// <summary>
        /// Only keys under the folder path plus a slash are returned, so a path that names a single
        /// file gives an empty array, while Unity returns that asset.
        /// </summary>
        public static Object[] LoadAll(string path, Type type) =>
            Under(path).Select(k => Load(k, type)).Where(o => o != null).ToArray();

        /// <summary>Every loaded asset, registered prefab and scene object of the type, inactive ones too.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            IEnumerable<GameObject> gos = Engine.prefabs.Values.Cast<GameObject>().SelectMany(g => g.transform.Hierarchy())
                .Concat(Engine.SceneObjects(true));
            IEnumerable<Object> all = loaded.Values.Concat(gos).Concat(gos.SelectMany(g => g.AllComponents()));
            return all.OfType<T>().Distinct().ToArray();
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        readonly Color[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
        public void SetPixel(int x, int y, Color c) => pixels[y * width + x] = c;
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100, string name = null) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = name ?? texture.name };
    }

    public class AudioClip : Object
    {
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            var o = type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
            using (var doc = JsonDocument.Parse(json)) o = Fill(o, doc.RootElement);
            return o;
        }
        public static void FromJsonOverwrite(string json, object target)
        {
            using (var doc = JsonDocument.Parse(json)) Fill(target, doc.RootElement);
        }

        /// <summary>
        /// prettyPrint is ignored in this stub, while Unity indents the output when it is true.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            var sb = new StringBuilder();
            Write(sb, obj);
            return sb.ToString();
        }

        static void Write(StringBuilder sb, object v)
        {
            switch (v)
            {
                case null: sb.Append("null"); return;
                case string s: sb.Append(JsonSerializer.Serialize(s)); return;
                case bool b: sb.Append(b ? "true" : "false"); return;
                case Enum e: sb.Append(Convert.ToInt64(e)); return;
                case float f: sb.Append(f.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); return;
                case double d: sb.Append(d.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); return;
                case IConvertible c when v.GetType().IsPrimitive: sb.Append(c.ToString(System.Globalization.CultureInfo.InvariantCulture)); return;
                // An asset reference is written as the asset's name, while Unity writes an object
                // reference as an instanceID.
                case Object o: sb.Append(JsonSerializer.Serialize(o.name)); return;
                case IList l:
                    sb.Append('[');
                    for (int i = 0; i < l.Count; i++) { if (i > 0) sb.Append(','); Write(sb, l[i]); }
                    sb.Append(']');
                    return;
            }
            sb.Append('{');
            bool first = true;
            foreach (var f in Serialized(v.GetType()))
            {
                if (!first) sb.Append(',');
                first = false;
                sb.Append('"').Append(f.Name).Append("\":");
                Write(sb, f.GetValue(v));
            }
            sb.Append('}');
        }

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType);

        static bool IsSerializableType(Type t)
        {
            if (t.IsArray) return IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            return !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] Serialized(Type type)
        {
            if (cache.TryGetValue(type, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(IsSerialized));
            return cache[type] = list.ToArray();
        }

        internal static object Fill(object target, JsonElement e)
        {
            foreach (var f in Serialized(target.GetType()))
            {
                if (!e.TryGetProperty(f.Name, out var v))
                {
                    var old = f.GetCustomAttribute<FormerlySerializedAsAttribute>();
                    if (old == null || !e.TryGetProperty(old.oldName, out v)) continue;
                }
                f.SetValue(target, Read(v, f.FieldType, f.GetValue(target)));
            }
            return target;
        }

        static object Read(JsonElement v, Type t, object current)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.GetString();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return Enum.ToObject(t, v.ValueKind == JsonValueKind.String ? (object)Enum.Parse(t, v.GetString()) : v.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(v.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
            // An asset field is read as a Resources path and loaded from it, while Unity's
            // JsonUtility expects an instanceID here.
            if (typeof(Object).IsAssignableFrom(t))
            {
                var path = v.GetString();
                var o = string.IsNullOrEmpty(path) ? null : Resources.Load(path, t);
                if (o == null && !string.IsNullOrEmpty(path)) Debug.LogError("Missing asset " + path + " (" + t.Name + ")");
                return o;
            }
            if (t.IsArray)
            {
                var et = t.GetElementType();
                var items = v.EnumerateArray().Select(x => Read(x, et, null)).ToArray();
                var arr = Array.CreateInstance(et, items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in v.EnumerateArray()) list.Add(Read(x, t.GetGenericArguments()[0], null));
                return list;
            }
            var obj = current ?? (t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true));
            return Fill(obj, v);
        }
    }
}
