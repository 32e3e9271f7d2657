// Stand-in for the Unity engine: Resources (files under dataPath/Resources: .prefab.json views,
// .asset.json ScriptableObjects, text, .wav, .png), the view loader, Instantiate's copy,
// JsonUtility, WWW and the zip AssetBundle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
        static readonly string[] _textExtensions = { ".json", ".txt", ".csv", ".bytes" };

        static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(Sprite)) return Cached(path + ".png", f => Sprite.Named(Path.GetFileNameWithoutExtension(path)));
            var asset = LoadAny(path);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        /// <summary>
        /// The load runs at once, so asset is already set when the request is returned, unlike
        /// Unity, where LoadAsync finishes over later frames.
        /// </summary>
        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Load(path) }; }
        public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { asset = Load(path, type) }; }

        static Object LoadAny(string path)
        {
            return Cached(path + ".prefab.json", f => Serialization.LoadPrefab(f))
                ?? Cached(path + ".asset.json", f => Serialization.LoadAsset(f))
                ?? LoadText(path)
                ?? Cached(path + ".wav", f => new AudioClip { name = Path.GetFileNameWithoutExtension(path), length = WavLength(f) })
                ?? Cached(path + ".png", f => Sprite.Named(Path.GetFileNameWithoutExtension(path)));
        }

        static Object LoadText(string path)
        {
            foreach (var ext in _textExtensions)
            {
                var asset = Cached(path + ext, f => new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(path) });
                if (asset != null) return asset;
            }
            return null;
        }

        static Object Cached(string relative, Func<string, Object> load)
        {
            Object asset;
            if (_cache.TryGetValue(relative, out asset)) return asset;
            string file = Path.Combine(Root, relative);
            if (!File.Exists(file)) return null;
            asset = load(file);
            _cache[relative] = asset;
            return asset;
        }

        /// <summary>Seconds of sound in a RIFF/WAVE file: the data chunk's size over the byte rate.</summary>
        static float WavLength(string file)
        {
            var b = File.ReadAllBytes(file);
            int byteRate = 0, dataSize = 0;
            for (int i = 12; i + 8 <= b.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, i, 4);
                int size = BitConverter.ToInt32(b, i + 4);
                if (id == "fmt ") byteRate = BitConverter.ToInt32(b, i + 16);
                if (id == "data") { dataSize = size; break; }
                i += 8 + size + (size & 1);
            }
            return byteRate > 0 ? (float)dataSize / byteRate : 0f;
        }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            using (var doc = JsonDocument.Parse(json))
                return Serialization.Convert(doc.RootElement, type, new Serialization.Context { file = "JSON", strict = false });
        }
    }

    /// <summary>Reads views and assets, and converts JSON values to the declared type of a member.</summary>
    internal static class Serialization
    {
        internal sealed class Context
        {
            public string file;
            public GameObject root;
            public bool strict = true;
        }

        static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        static Type ResolveType(string name, string file)
        {
            Type t;
            if (_types.TryGetValue(name, out t)) return t;
            foreach (var extra in new[] { "Program", "DragonBones" })
                try { Assembly.Load(extra); } catch (Exception) { }
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                if ((t = asm.GetType(name)) != null) break;
            if (t == null) throw new InvalidDataException(file + ": unknown type " + name);
            return _types[name] = t;
        }

        internal static GameObject LoadPrefab(string file)
        {
            using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                var pending = new List<KeyValuePair<Component, JsonElement>>();
                var root = Build(doc.RootElement.Clone(), null, file, pending);
                var ctx = new Context { file = file, root = root };
                foreach (var p in pending)
                    foreach (var prop in p.Value.EnumerateObject())
                        if (prop.Name != "type") SetMember(p.Key, prop.Name, prop.Value, ctx);
                return root;
            }
        }

        static GameObject Build(JsonElement e, GameObject parent, string file, List<KeyValuePair<Component, JsonElement>> pending)
        {
            var go = new GameObject(e.GetProperty("name").GetString(), true);
            if (parent != null)
            {
                go._transform._parent = parent._transform;
                parent._transform._children.Add(go._transform);
            }
            JsonElement v;
            if (e.TryGetProperty("active", out v)) go.SetActiveQuiet(v.GetBoolean());
            if (e.TryGetProperty("layer", out v)) go.layer = v.ValueKind == JsonValueKind.Number ? v.GetInt32() : LayerMask.NameToLayer(v.GetString());
            if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
            var ctx = new Context { file = file };
            if (e.TryGetProperty("position", out v)) go._transform.localPosition = (Vector3)Convert(v, typeof(Vector3), ctx);
            if (e.TryGetProperty("scale", out v)) go._transform.localScale = (Vector3)Convert(v, typeof(Vector3), ctx);
            if (e.TryGetProperty("components", out v))
                foreach (var ce in v.EnumerateArray())
                {
                    var type = ResolveType(ce.GetProperty("type").GetString(), file);
                    Component c;
                    if (type == typeof(RectTransform)) { go._transform.ConvertToRect(); c = go._transform; }
                    else if (type == typeof(Transform)) c = go._transform;
                    else
                    {
                        c = (Component)Activator.CreateInstance(type, true);
                        c._go = go;
                        go.components.Add(c);
                    }
                    pending.Add(new KeyValuePair<Component, JsonElement>(c, ce));
                }
            if (e.TryGetProperty("children", out v))
                foreach (var child in v.EnumerateArray()) Build(child, go, file, pending);
            return go;
        }

        internal static ScriptableObject LoadAsset(string file)
        {
            using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                var type = ResolveType(doc.RootElement.GetProperty("type").GetString(), file);
                var asset = ScriptableObject.CreateInstance(type);
                asset.name = Path.GetFileName(file).Replace(".asset.json", "");
                var ctx = new Context { file = file };
                foreach (var prop in doc.RootElement.EnumerateObject())
                    if (prop.Name != "type") SetMember(asset, prop.Name, prop.Value, ctx);
                return asset;
            }
        }

        /// <summary>Public fields, settable properties and [SerializeField] fields, the most derived first.</summary>
        static void SetMember(object target, string name, JsonElement value, Context ctx)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                var f = t.GetField(name, flags);
                if (f != null && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                {
                    f.SetValue(target, Convert(value, f.FieldType, ctx));
                    return;
                }
                var p = t.GetProperty(name, flags);
                // GetSetMethod gives only a public setter, so settable public properties are
                // filled as well as fields, unlike Unity's serializer and JsonUtility, which read
                // fields only.
                if (p != null && p.GetSetMethod() != null)
                {
                    p.SetValue(target, Convert(value, p.PropertyType, ctx));
                    return;
                }
            }
            if (ctx.strict) throw new InvalidDataException(ctx.file + ": " + target.GetType().FullName + " has no member " + name);
        }

        internal static object ConvertText(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type == typeof(int)) return int.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(float)) return float.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(bool)) return bool.Parse(text);
            if (type.IsEnum) return Enum.Parse(type, text);
            throw new InvalidDataException("cannot pass \"" + text + "\" as " + type.Name);
        }

        internal static object Convert(JsonElement v, Type type, Context ctx)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return v.GetString();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type == typeof(int)) return v.GetInt32();
            if (type == typeof(long)) return v.GetInt64();
            if (type == typeof(float)) return v.GetSingle();
            if (type == typeof(double)) return v.GetDouble();
            if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
            if (type == typeof(Vector2)) return new Vector2(Num(v, 0), Num(v, 1));
            if (type == typeof(Vector3)) return new Vector3(Num(v, 0), Num(v, 1), Num(v, 2));
            if (type == typeof(Color)) return new Color(Num(v, 0), Num(v, 1), Num(v, 2), v.GetArrayLength() > 3 ? Num(v, 3) : 1f);
            if (type.IsArray)
            {
                var list = new List<object>();
                foreach (var item in v.EnumerateArray()) list.Add(Convert(item, type.GetElementType(), ctx));
                var array = Array.CreateInstance(type.GetElementType(), list.Count);
                for (int i = 0; i < list.Count; i++) array.SetValue(list[i], i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in v.EnumerateArray()) list.Add(Convert(item, type.GetGenericArguments()[0], ctx));
                return list;
            }
            if (typeof(Events.UnityEventBase).IsAssignableFrom(type))
            {
                var evt = (Events.UnityEventBase)Activator.CreateInstance(type, true);
                foreach (var call in v.EnumerateArray())
                {
                    JsonElement arg;
                    evt.m_Calls.Add(new Events.PersistentCall
                    {
                        target = FindPath(call.GetProperty("target").GetString(), ctx),
                        method = call.GetProperty("method").GetString(),
                        arg = call.TryGetProperty("arg", out arg) ? (arg.ValueKind == JsonValueKind.String ? arg.GetString() : arg.GetRawText()) : null
                    });
                }
                return evt;
            }
            if (typeof(Object).IsAssignableFrom(type)) return ObjectRef(v.GetString(), type, ctx);
            if (v.ValueKind == JsonValueKind.Object)
            {
                var obj = Activator.CreateInstance(type, true);
                foreach (var prop in v.EnumerateObject()) SetMember(obj, prop.Name, prop.Value, ctx);
                return obj;
            }
            throw new InvalidDataException(ctx.file + ": cannot read " + v.GetRawText() + " as " + type.Name);
        }

        static float Num(JsonElement v, int i) { return v[i].GetSingle(); }

        static Object ObjectRef(string text, Type type, Context ctx)
        {
            if (text.StartsWith("res:"))
            {
                var asset = Resources.Load(text.Substring(4), type);
                if (asset == null) throw new InvalidDataException(ctx.file + ": no " + type.Name + " at Resources/" + text.Substring(4));
                return asset;
            }
            if (type == typeof(Sprite)) return Sprite.Named(text);
            if (type == typeof(Material)) return Material.Named(text);
            var go = FindPath(text, ctx);
            if (type == typeof(GameObject) || type == typeof(Object)) return go;
            var c = go.GetComponent(type);
            if (c == null) throw new InvalidDataException(ctx.file + ": \"" + text + "\" has no " + type.Name);
            return c;
        }

        static GameObject FindPath(string path, Context ctx)
        {
            var t = ctx.root == null ? null : path == "" ? ctx.root._transform : ctx.root._transform.Find(path);
            if (t == null) throw new InvalidDataException(ctx.file + ": no object at \"" + path + "\"");
            return t._go;
        }
    }

    /// <summary>Instantiate: copies an object tree with its components' serialized fields.</summary>
    static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            var copy = CloneTree(src, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), map);
            copy._name = src._name + "(Clone)";
            var t = copy._transform;
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
                if (worldSpace && !position.HasValue && !src.InAssetTree) t.position = src._transform.position;
            }
            if (position.HasValue) t.position = position.Value;
            // The rotation is set as local rotation even when a parent is given, unlike Unity,
            // where Instantiate with a rotation sets the world rotation, so the two differ under a
            // rotated parent.
            if (rotation.HasValue) t.localRotation = rotation.Value;
            foreach (var o in map.Values) if (o is GameObject g) g.isAsset = false;
            if (parent == null) Engine.AddRoot(copy);
            Engine.Sync(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src._name, true) { layer = src.layer, tag = src.tag };
            go.SetActiveQuiet(src.activeSelf);
            map[src] = go;
            var st = src._transform;
            if (st is RectTransform srt) { go._transform.ConvertToRect(); ((RectTransform)go._transform).sizeDelta = srt.sizeDelta; }
            go._transform.localPosition = st.localPosition;
            go._transform.localScale = st.localScale;
            go._transform.localRotation = st.localRotation;
            map[st] = go._transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._go = go;
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in st._children)
            {
                var cc = CloneTree(child._go, map, pairs);
                cc._transform._parent = go._transform;
                go._transform._children.Add(cc._transform);
            }
            return go;
        }

        static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                && !typeof(Delegate).IsAssignableFrom(f.FieldType);
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(flags))
                {
                    if (!Serialized(f)) continue;
                    object v = f.GetValue(src);
                    if (CanCopy(v)) f.SetValue(dst, CopyValue(v, map));
                }
        }

        static bool CanCopy(object v)
        {
            if (v == null || v is Object || v is string || v.GetType().IsValueType) return true;
            var t = v.GetType();
            if (t.IsArray) return true;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return true;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            if (v is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            var obj = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, obj, v.GetType(), map);
            return obj;
        }
    }

    public class WWW : AsyncOperation
    {
        readonly string _path;
        public WWW(string url) { _path = url.StartsWith("file://") ? url.Substring(7) : url; }
        public byte[] bytes { get { return File.ReadAllBytes(_path); } }
        public string text { get { return File.ReadAllText(_path); } }
        public AssetBundle assetBundle { get { return AssetBundle.LoadFromMemory(bytes); } }
        /// <summary>
        /// Does nothing here, since no download is held open, unlike Unity, where Dispose releases
        /// the request.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>A bundle here is a zip file; each entry becomes a TextAsset.</summary>
    public sealed class AssetBundle : Object
    {
        readonly List<Object> _assets = new List<Object>();

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try
            {
                var bundle = new AssetBundle();
                using (var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                    foreach (var entry in zip.Entries)
                    {
                        if (entry.FullName.EndsWith("/")) continue;
                        var ms = new MemoryStream();
                        using (var s = entry.Open()) s.CopyTo(ms);
                        bundle._assets.Add(new TextAsset(ms.ToArray()) { name = Path.GetFileNameWithoutExtension(entry.Name) });
                    }
                return bundle;
            }
            catch (InvalidDataException) { return null; }
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            // The bundle is built at once, so assetBundle is set before the request is returned,
            // unlike Unity, where the bundle loads over later frames.
            return new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary) };
        }

        public Object[] LoadAllAssets() { return _assets.ToArray(); }

        /// <summary>Releases the bundle; assets already loaded from it stay.</summary>
        public void Unload(bool unloadAllLoadedObjects) { _assets.Clear(); }

        public T[] LoadAllAssets<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var a in _assets) if (a is T t) list.Add(t);
            return list.ToArray();
        }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }
}
