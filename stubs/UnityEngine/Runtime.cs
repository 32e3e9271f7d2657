// Stand-in for the Unity engine: time, screen, folders, PlayerPrefs, logging, input, layers,
// camera, 2D physics, renderers, particles, audio (no sound output) and the Animator.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        static readonly System.Diagnostics.Stopwatch _sinceStartup = System.Diagnostics.Stopwatch.StartNew();
        /// <summary>The real time since the start, however fast the host runs frames.</summary>
        public static float realtimeSinceStartup { get { return (float)_sinceStartup.Elapsed.TotalSeconds; } }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, settable defaults for a portrait screen, whereas in Unity they are
        /// read-only and follow the real window or display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class Application
    {
        /// <summary>
        /// These are plain settable strings with relative defaults, unlike Unity, where these paths
        /// are read-only and set by the platform.
        /// </summary>
        public static string persistentDataPath { get; set; } = ".";
        public static string streamingAssetsPath { get; set; } = "StreamingAssets";
        public static string dataPath { get; set; } = ".";
        public static string version { get; set; } = "1.0";
    }

    /// <summary>Kept in persistentDataPath/prefs.json, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> _values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (_values == null)
                    _values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                return _values;
            }
        }

        /// <summary>Ints are stored as JSON integers, floats as {"f": value}, strings as strings.</summary>
        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, new Dictionary<string, float> { { "f", value } }); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Object ? e.GetProperty("f").GetSingle() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }


        /// <summary>Host use: every key with its value, one a line, sorted.</summary>
        public static string Dump()
        {
            var keys = new List<string>(Values.Keys);
            keys.Sort(StringComparer.Ordinal);
            var sb = new System.Text.StringBuilder();
            foreach (var k in keys)
            {
                var e = Values[k];
                string v = e.ValueKind == JsonValueKind.Object ? e.GetProperty("f").GetSingle().ToString(CultureInfo.InvariantCulture)
                    : e.ValueKind == JsonValueKind.String ? "\"" + e.GetString() + "\"" : e.ToString();
                sb.Append(k).Append('=').Append(v).Append('\n');
            }
            return sb.ToString();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public enum KeyCode { None = 0, Mouse0 = 323 }

    public static class Input
    {
        static bool _down, _up;

        public static Vector3 mousePosition { get; internal set; }

        internal static void Press() { _down = true; }
        internal static void Release() { _up = true; }
        internal static void EndFrame() { _down = false; _up = false; }

        /// <summary>
        /// Only button 0 and KeyCode.Mouse0 are tracked, and every other button or key gives false,
        /// unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && _down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && _up; }
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Mouse0 && _down; }
        public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Mouse0 && _up; }
    }

    public struct LayerMask
    {
        static readonly List<string> _names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public int value;

        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }

        /// <summary>Unity's built-in layers; any other name takes the next number from 8 on its first use.</summary>
        public static int NameToLayer(string layerName)
        {
            // Unknown names are added rather than giving -1 as Unity's NameToLayer does.
            int i = _names.IndexOf(layerName);
            if (i >= 0 && layerName != "") return i;
            _names.Add(layerName);
            return _names.Count - 1;
        }
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (var go in Engine.AllSceneObjects())
                    if (go.activeInHierarchy && go.tag == "MainCamera")
                    {
                        var c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

        /// <summary>
        /// This assumes an orthographic camera without rotation and a full-screen viewport, and z
        /// passes through unchanged, whereas Unity takes it as the distance from the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            // z is always 0 here, while Unity returns the depth in front of the camera.
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, 0);
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal virtual bool Box(out Vector2 min, out Vector2 max) { min = max = Vector2.zero; return false; }

        internal bool Contains(Vector2 p)
        {
            Vector2 min, max;
            return Box(out min, out max) && p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// The box stays axis-aligned because rotation is ignored, unlike Unity's BoxCollider2D,
        /// which turns with its transform.
        /// </summary>
        internal override bool Box(out Vector2 min, out Vector2 max)
        {
            var s = transform.lossyScale;
            var c = transform.position;
            float cx = c.x + offset.x * s.x, cy = c.y + offset.y * s.y;
            float hx = Math.Abs(size.x * s.x) / 2f, hy = Math.Abs(size.y * s.y) / 2f;
            min = new Vector2(cx - hx, cy - hy);
            max = new Vector2(cx + hx, cy + hy);
            return true;
        }

        /// <summary>Host use: the world centre of the box.</summary>
        public Vector2 Center { get { Vector2 min, max; Box(out min, out max); return (min + max) * 0.5f; } }
    }

    public sealed class Rigidbody2D : Component { }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>The first live collider in the mask whose box holds the origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // direction and distance are ignored, so only a box holding the origin is found,
            // unlike Unity, which casts along direction up to distance.
            foreach (var go in Engine.AllSceneObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (var c in go.components)
                    if (c is Collider2D col && col.enabled && col.Contains(origin))
                        return new RaycastHit2D { collider = col };
            }
            return new RaycastHit2D();
        }

        static readonly Dictionary<long, KeyValuePair<Collider2D, Collider2D>> _touching = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();

        /// <summary>Trigger enter, stay and exit between overlapping boxes where one side has a Rigidbody2D.</summary>
        internal static void Step()
        {
            // With no isTrigger flag, every overlap sends trigger messages and no collision is
            // resolved, unlike Unity, where non-trigger colliders collide instead.
            var live = new List<Collider2D>();
            foreach (var go in Engine.AllSceneObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is Collider2D col && col.enabled) live.Add(col);
            var now = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
            foreach (var a in live)
            {
                if (a.GetComponent<Rigidbody2D>() == null) continue;
                Vector2 amin, amax;
                a.Box(out amin, out amax);
                foreach (var b in live)
                {
                    if (b == a || b.gameObject == a.gameObject) continue;
                    bool bBody = b.GetComponent<Rigidbody2D>() != null;
                    if (bBody && b.GetInstanceID() < a.GetInstanceID()) continue;
                    Vector2 bmin, bmax;
                    b.Box(out bmin, out bmax);
                    if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y) continue;
                    now[((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID()] = new KeyValuePair<Collider2D, Collider2D>(a, b);
                }
            }
            foreach (var kv in now)
                Notify(kv.Value, _touching.ContainsKey(kv.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var kv in _touching)
                if (!now.ContainsKey(kv.Key)) Notify(kv.Value, "OnTriggerExit2D");
            _touching.Clear();
            foreach (var kv in now) _touching[kv.Key] = kv.Value;
        }

        static void Notify(KeyValuePair<Collider2D, Collider2D> pair, string message)
        {
            Send(pair.Key, pair.Value, message);
            Send(pair.Value, pair.Key, message);
        }

        static void Send(Collider2D self, Collider2D other, string message)
        {
            if (!self || !other) return;
            foreach (var c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && mb.live) Engine.SendMessage(mb, message, other);
        }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class ParticleSystem : Component
    {
        public float duration = 1f;
        float _start = float.NegativeInfinity;

        public void Play() { if (gameObject.activeInHierarchy) _start = Time.time; }
        public void Stop() { _start = float.NegativeInfinity; }
        public bool isPlaying { get { return gameObject.activeInHierarchy && Time.time - _start < duration; } }
    }

    /// <summary>Plays nothing aloud: a clip counts as playing until its length passes, or for ever when looping.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        bool _playing;
        float _start;

        public void Play() { _playing = clip != null && enabled; _start = Time.time; }
        public void Stop() { _playing = false; }

        public bool isPlaying
        {
            get { return _playing && live && clip != null && (loop || Time.time - _start < clip.length); }
        }

        internal override void OnLiveChanged(bool isLive) { if (!isLive) _playing = false; }
    }

    /// <summary>
    /// Integer parameters and states. The events Unity's clips raise come from the prefab: entering
    /// "param=value" or a state schedules them, and each calls its method after its delay.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        [Serializable]
        public class ClipEvent
        {
            public string on;
            public float after;
            public string call;
            public string arg;
        }

        public List<ClipEvent> events = new List<ClipEvent>();
        readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
        readonly List<KeyValuePair<ClipEvent, float>> _pending = new List<KeyValuePair<ClipEvent, float>>();

        public void SetInteger(string name, int value)
        {
            if (GetInteger(name) == value) return;
            _ints[name] = value;
            Enter(name + "=" + value);
        }

        public int GetInteger(string name)
        {
            int v;
            return _ints.TryGetValue(name, out v) ? v : 0;
        }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { Enter(stateName); }

        void Enter(string on)
        {
            if (!live) return;
            _pending.RemoveAll(p => p.Key.on == on);
            foreach (var e in events)
                if (e.on == on) _pending.Add(new KeyValuePair<ClipEvent, float>(e, Time.time + e.after - 1e-5f));
        }

        internal void RunEvents()
        {
            foreach (var p in _pending.ToArray())
            {
                if (!live) return;
                if (Time.time < p.Value || !_pending.Remove(p)) continue;
                foreach (var c in gameObject.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    var m = Engine.FindMethod(c.GetType(), p.Key.call, p.Key.arg == null ? 0 : 1);
                    if (m == null) continue;
                    var args = p.Key.arg == null ? null : new[] { Serialization.ConvertText(p.Key.arg, m.GetParameters()[0].ParameterType) };
                    Engine.Call(() => m.Invoke(mb, args));
                }
            }
        }

        internal override void OnLiveChanged(bool isLive)
        {
            if (isLive) return;
            _pending.Clear();
            _ints.Clear();
        }
    }
}
