// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Transform,
// MonoBehaviour) and the plain assets. No rendering; the life cycle runs in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        internal bool destroyed;
        internal string _name;
        readonly int _id = ++_nextId;

        public string name
        {
            get { return this is Component c ? c._go._name : _name; }
            set { if (this is Component c) c._go._name = value; else _name = value; }
        }

        public int GetInstanceID() { return _id; }

        /// <summary>
        /// Gives the short type name, e.g. "Cube (GameObject)", where Unity gives the full one,
        /// "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return _id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Engine.AllSceneObjects())
                foreach (var c in go.components)
                    if (c is T t && go.activeInHierarchy) return t;
            return null;
        }

        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent, false, null, null); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, null, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Instantiate(original, parent, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }
    }

    public sealed class GameObject : Object
    {
        internal Transform _transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        bool _activeSelf = true;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            _name = name;
            isAsset = asset;
            _transform = new Transform();
            _transform._go = this;
            components.Add(_transform);
            if (!asset) Engine.AddRoot(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf || destroyed) return false;
                var p = _transform._parent;
                return p == null ? !isAsset : p._go.activeInHierarchy;
            }
        }

        internal bool InAssetTree
        {
            get { var t = _transform; while (t._parent != null) t = t._parent; return t._go.isAsset; }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            Engine.Sync(this);
        }

        internal void SetActiveQuiet(bool value) { _activeSelf = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return _transform;
            if (type == typeof(RectTransform))
            {
                if (!(_transform is RectTransform)) _transform.ConvertToRect();
                return _transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            AttachComponent(c);
            return c;
        }

        internal void AttachComponent(Component c)
        {
            c._go = this;
            components.Add(c);
            Engine.SyncComponent(c);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            Collect(this, includeInactive, result);
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.components) if (c is T t && !c.destroyed) result.Add(t);
            foreach (var child in go._transform._children.ToArray()) Collect(child._go, includeInactive, result);
        }

        /// <summary>Finds an active object by name, or by a path of names ("A/B/C").</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (var go in Engine.AllSceneObjects())
            {
                if (!go.activeInHierarchy || go._name != parts[parts.Length - 1]) continue;
                var t = go._transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t._parent;
                    ok = t != null && t._go._name == parts[i];
                }
                if (ok && (!name.StartsWith("/") || t._parent == null)) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject _go;

        public GameObject gameObject { get { return _go; } }
        public Transform transform { get { return _go._transform; } }
        public string tag { get { return _go.tag; } set { _go.tag = value; } }

        public T GetComponent<T>() { return _go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _go.GetComponent(type); }
        public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return _go.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return _go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return _go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _go.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { _go.GetComponentsInChildren(includeInactive, result); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool awoken, started, live;

        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; Engine.SyncComponent(this); }
        }

        /// <summary>Called by the engine when the component goes live (true) or stops (false).</summary>
        internal virtual void OnLiveChanged(bool isLive) { }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value == null ? -1 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> _children = new List<Transform>();
        Vector3 _localPosition;
        Vector3 _localScale = Vector3.one;
        Quaternion _localRotation = Quaternion.identity;

        internal void ConvertToRect()
        {
            var rt = new RectTransform();
            rt._go = _go;
            rt._parent = _parent;
            rt._children = _children;
            rt._localPosition = _localPosition;
            rt._localScale = _localScale;
            rt._localRotation = _localRotation;
            foreach (var c in _children) c._parent = rt;
            if (_parent != null) _parent._children[_parent._children.IndexOf(this)] = rt;
            _go.components[_go.components.IndexOf(this)] = rt;
            _go._transform = rt;
            destroyed = true;
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            Vector3 worldScale = lossyScale;
            if (_parent != null) _parent._children.Remove(this);
            else Engine.RemoveRoot(_go);
            _parent = p;
            if (p != null) p._children.Add(this);
            else Engine.AddRoot(_go);
            if (worldPositionStays)
            {
                position = world;
                var ps = p == null ? Vector3.one : p.lossyScale;
                _localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            Engine.Sync(_go);
        }

        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public int childCount { get { return _children.Count; } }
        public Transform GetChild(int index) { return _children[index]; }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                Transform found = null;
                foreach (var c in t._children) if (c._go._name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public int GetSiblingIndex() { return _parent == null ? Engine.RootIndex(_go) : _parent._children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place here, while Unity reorders root objects in the scene.
            if (_parent == null) return;
            var list = _parent._children;
            list.Remove(this);
            if (index < 0) index = 0;
            if (index > list.Count) index = list.Count;
            list.Insert(index, this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
        /// <summary>
        /// Gives the local rotation, unlike Unity, whose rotation is the world rotation combined
        /// from all parents.
        /// </summary>
        public Quaternion rotation { get { return _localRotation; } set { _localRotation = value; } }

        public Vector3 lossyScale
        {
            get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public Vector3 position
        {
            // Uses only parent position and scale, so rotation never turns a child's offset as it
            // would in Unity. Example: a parent at (1,0,0) with scale (2,2,2) puts a local
            // position of (1,1,0) at world (3,2,0), whatever the parent's rotation.
            get { return _parent == null ? _localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, _localPosition); }
            set
            {
                if (_parent == null) { _localPosition = value; return; }
                var s = _parent.lossyScale;
                var d = value - _parent.position;
                _localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }

        /// <summary>
        /// Moves along world axes, while Unity's default Space.Self moves along the object's
        /// rotated local axes.
        /// </summary>
        public void Translate(Vector3 translation) { position = position + translation; }

        public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            // Reads the local position directly, ignoring the anchors and pivot that Unity's
            // anchoredPosition is measured from.
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the object, while Unity's CreateInstance also calls Awake and OnEnable.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; bytes = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] data) { bytes = data; text = System.Text.Encoding.UTF8.GetString(data); }
        public string text { get; private set; }
        public byte[] bytes { get; private set; }
        public override string ToString() { return text; }
    }

    /// <summary>A blank placeholder image: only its name.</summary>
    public sealed class Sprite : Object
    {
        static readonly Dictionary<string, Sprite> _named = new Dictionary<string, Sprite>();
        internal static Sprite Named(string n)
        {
            Sprite s;
            if (!_named.TryGetValue(n, out s)) { s = new Sprite { name = n }; _named[n] = s; }
            return s;
        }
    }

    public class Material : Object
    {
        static readonly Dictionary<string, Material> _named = new Dictionary<string, Material>();
        public Color color = Color.white;
        internal static Material Named(string n)
        {
            Material m;
            if (!_named.TryGetValue(n, out m)) { m = new Material { name = n }; _named[n] = m; }
            return m;
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }
}
