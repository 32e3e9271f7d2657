// Stand-in for the Unity engine: the player loop. Engine is the host API (not Unity's): it runs
// frames, delivers pointer events and quit, and prints the active tree as the stand-in's screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> _roots = new List<GameObject>();
        static readonly List<Behaviour> _behaviours = new List<Behaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

        static int frameCount;

        class InvokeEntry { public MonoBehaviour owner; public string method; public float time; }

        internal static void AddRoot(GameObject go) { if (!_roots.Contains(go)) _roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { _roots.Remove(go); }
        internal static int RootIndex(GameObject go) { return _roots.IndexOf(go); }

        /// <summary>Every scene object, roots first, each tree in pre-order.</summary>
        internal static List<GameObject> AllSceneObjects()
        {
            var list = new List<GameObject>();
            foreach (var r in _roots.ToArray()) if (!r.isAsset && !r.destroyed) Walk(r, list);
            return list;
        }

        static void Walk(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var c in go._transform._children.ToArray()) Walk(c._go, list);
        }

        // ---- life cycle ----

        /// <summary>Brings every behaviour under go in line with its active state (Awake, OnEnable, OnDisable).</summary>
        internal static void Sync(GameObject go)
        {
            if (go.InAssetTree) return;
            var list = new List<GameObject>();
            Walk(go, list);
            foreach (var g in list)
                foreach (var c in g.components.ToArray())
                    SyncComponent(c);
        }

        internal static void SyncComponent(Component c)
        {
            var b = c as Behaviour;
            if (b == null || b.destroyed || b._go.InAssetTree) return;
            if (!b.awoken && b._go.activeInHierarchy)
            {
                b.awoken = true;
                _behaviours.Add(b);
                SendMessage(b, "Awake");
            }
            bool shouldLive = b.awoken && !b.destroyed && b.enabled && b._go.activeInHierarchy;
            if (shouldLive && !b.live)
            {
                b.live = true;
                b.OnLiveChanged(true);
                SendMessage(b, "OnEnable");
            }
            else if (!shouldLive && b.live)
            {
                b.live = false;
                if (!b._go.activeInHierarchy) StopCoroutines(b as MonoBehaviour, co => true);
                b.OnLiveChanged(false);
                SendMessage(b, "OnDisable");
            }
        }

        /// <summary>Finds a method by name at any access level up the type chain; paramCount -1 takes any.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            string key = type.FullName + ":" + name + ":" + paramCount;
            MethodInfo found;
            if (_methods.TryGetValue(key, out found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(flags))
                    if (m.Name == name && (paramCount < 0 || m.GetParameters().Length == paramCount)) { found = m; break; }
            _methods[key] = found;
            return found;
        }

        internal static void SendMessage(Component target, string message, params object[] args)
        {
            if (!(target is MonoBehaviour)) return;
            var m = FindMethod(target.GetType(), message, args.Length);
            if (m == null) return;
            Call(() => m.Invoke(target, args.Length == 0 ? null : args));
        }

        /// <summary>Runs a piece of game code; an exception is printed and the frame goes on, as in Unity.</summary>
        internal static void Call(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
        }

        // ---- the frame ----

        /// <summary>One frame: Starts, physics triggers, Update, coroutines, Invoke, animators, destroys, input reset.</summary>
        public static void Step(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;

            for (bool again = true; again;)
            {
                again = false;
                foreach (var b in _behaviours.ToArray())
                    if (b.live && !b.started && b is MonoBehaviour)
                    {
                        b.started = true;
                        again = true;
                        // Start is invoked and its return value is dropped, so the body of an
                        // IEnumerator Start() never runs, unlike Unity, which starts it as a
                        // coroutine.
                        SendMessage(b, "Start");
                    }
            }
            // Physics2D.Step is called exactly once per frame whatever deltaTime is, unlike Unity,
            // which steps physics on a fixed timestep that can run zero or several times in one
            // frame.
            Physics2D.Step();
            // Update is the only per-frame message in this loop; there is no LateUpdate pass,
            // which Unity runs after Update and coroutines.
            foreach (var b in _behaviours.ToArray())
                if (b.live && b.started) SendMessage(b, "Update");
            RunCoroutines();
            foreach (var inv in _invokes.ToArray())
            {
                if (Time.time < inv.time) continue;
                _invokes.Remove(inv);
                if (!inv.owner) continue;
                var m = FindMethod(inv.owner.GetType(), inv.method, 0);
                if (m != null) Call(() => m.Invoke(inv.owner, null));
            }
            foreach (var b in _behaviours.ToArray())
                if (b is Animator a && a.live) a.RunEvents();
            FlushDestroys();
            Input.EndFrame();
        }

        /// <summary>The player quits: OnApplicationQuit on every live behaviour.</summary>
        public static void Quit()
        {
            // Only OnApplicationQuit is sent; when Unity quits it also tears down the scene with
            // OnDisable and OnDestroy, which does not happen here.
            foreach (var b in _behaviours.ToArray())
                if (b.live) SendMessage(b, "OnApplicationQuit");
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, methodName = methodName };
            co.stack.Push(routine);
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            if (owner == null) return;
            foreach (var co in _coroutines.ToArray())
                if (co.owner == (object)owner && match(co)) { co.done = true; _coroutines.Remove(co); }
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved = false;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                // Any yielded value other than WaitForSeconds or an IEnumerator, including a
                // Coroutine or an AsyncOperation, resumes on the next frame. Unity instead waits
                // for that coroutine to finish or that operation to be done.
                co.waiting = y;
                co.waitFrame = frameCount;
                co.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds - 1e-5f : 0f;
                return;
            }
        }

        static void Finish(Coroutine co) { co.done = true; _coroutines.Remove(co); }

        static void RunCoroutines()
        {
            foreach (var co in _coroutines.ToArray())
            {
                if (co.done) continue;
                if (!co.owner) { Finish(co); continue; }
                bool ready;
                if (co.waiting is WaitForSeconds) ready = Time.time >= co.resumeAt;
                else ready = frameCount > co.waitFrame;
                if (ready) Advance(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            _invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + delay - 1e-5f });
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            _destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void FlushDestroys()
        {
            foreach (var e in _destroyQueue.ToArray())
                if (Time.time >= e.Value) { _destroyQueue.Remove(e); DestroyNow(e.Key); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                go.SetActiveQuiet(false);
                Sync(go);
                var list = new List<GameObject>();
                Walk(go, list);
                foreach (var g in list)
                    foreach (var c in g.components.ToArray()) DestroyComponent(c);
                foreach (var g in list) g.destroyed = true;
                var p = go._transform._parent;
                if (p != null) p._children.Remove(go._transform);
                else _roots.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                var b = c as Behaviour;
                if (b != null && b.live) { b.enabled = false; }
                DestroyComponent(c);
                c._go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            var b = c as Behaviour;
            if (b != null && b.awoken) SendMessage(b, "OnDestroy");
            if (b != null) _behaviours.Remove(b);
            if (c is MonoBehaviour mb) StopCoroutines(mb, co => true);
            c.destroyed = true;
        }

        // ---- input and pointer events ----

        /// <summary>Sets the mouse for Input: position, and the button pressed (down) or released (up) this frame.</summary>
        public static void Mouse(Vector2 position, bool? pressed = null)
        {
            Input.mousePosition = new Vector3(position.x, position.y, 0);
            if (pressed == true) Input.Press();
            else if (pressed == false) Input.Release();
        }

        /// <summary>
        /// No raycast is made. The event goes to the object passed in, or to its nearest parent
        /// handler, even if another object covers it, and it carries a PointerEventData built with
        /// its default constructor. Unity's EventSystem instead hits the topmost raycast target
        /// under the pointer.
        /// </summary>
        public static bool PointerDown(GameObject go) { return Deliver<IPointerDownHandler>(go, h => h.OnPointerDown(new PointerEventData())); }
        public static bool PointerUp(GameObject go) { return Deliver<IPointerUpHandler>(go, h => h.OnPointerUp(new PointerEventData())); }
        public static bool Click(GameObject go) { return Deliver<IPointerClickHandler>(go, h => h.OnPointerClick(new PointerEventData())); }

        /// <summary>Sends a pointer event to the object, or the nearest parent that handles it, when the object can be hit.</summary>
        static bool Deliver<T>(GameObject go, Action<T> send) where T : class
        {
            if (!go || !go.activeInHierarchy) return false;
            var graphic = go.GetComponent<UI.Graphic>();
            if (graphic != null && !graphic.raycastTarget) return false;
            for (var t = go._transform; t != null; t = t._parent)
            {
                bool handled = false;
                foreach (var c in t._go.components.ToArray())
                    if (c is T h && (!(c is Behaviour b) || b.live)) { handled = true; Call(() => send(h)); }
                if (handled) return true;
            }
            return false;
        }

        /// <summary>An object by its name, or by "Name/Child/..." below one; a name that several objects share takes the one active.</summary>
        public static GameObject FindObject(string path)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            var all = AllSceneObjects().FindAll(g => g.name == parts[0]);
            if (all.Count > 1) all = all.FindAll(g => g.activeInHierarchy);
            if (all.Count != 1) throw new ArgumentException((all.Count == 0 ? "no object " : "several objects named ") + parts[0]);
            var t = parts.Length == 1 ? all[0]._transform : all[0]._transform.Find(parts[1]);
            if (t == null) throw new ArgumentException("no object " + path);
            return t._go;
        }

        // ---- the screen ----

        /// <summary>The active tree under root, one object a line, with texts, values, sprites and sounds.</summary>
        public static string Dump(GameObject root)
        {
            var sb = new StringBuilder();
            if (root) Dump(root, 0, sb);
            return sb.ToString();
        }

        static void Dump(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeSelf) return;
            sb.Append(new string(' ', depth * 2)).Append(go.name);
            foreach (var c in go.components)
            {
                if (c is UI.Text t) sb.Append(" text=\"").Append((t.text ?? "").Replace("\n", "\\n")).Append('"');
                else if (c is UI.Slider s) sb.Append(" value=").Append(s.value).Append('/').Append(s.maxValue);
                else if (c is UI.InputField f) sb.Append(" input=\"").Append(f.text).Append('"');
                else if (c is UI.Image i && i.sprite) sb.Append(" sprite=").Append(i.sprite.name);
                else if (c is SpriteRenderer r && r.sprite) sb.Append(" sprite=").Append(r.sprite.name);
                else if (c is AudioSource a && a.clip) sb.Append(" sound=").Append(a.clip.name).Append(a.isPlaying ? "(playing)" : "(stopped)").Append(" volume=").Append(a.volume);
                else if (c is IHostView v && v.HostView != null) sb.Append(' ').Append(v.HostView);
            }
            sb.Append('\n');
            foreach (var child in go._transform._children.ToArray()) Dump(child._go, depth + 1, sb);
        }
    }

    /// <summary>Host use: a component that shows a state of its own on the stand-in's screen.</summary>
    public interface IHostView
    {
        string HostView { get; }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal int waitFrame;
        internal float resumeAt;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// The body is empty here, so there is no isDone, progress or completed, all of which Unity's
    /// AsyncOperation has.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
    }
}
