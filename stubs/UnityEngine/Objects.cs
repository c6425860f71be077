// Stands in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int _lastId;
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] readonly int _id = ++_lastId;
        string _name = "";

        public virtual string name { get => _name; set => _name = value; }
        public int GetInstanceID() => _id;
        public override string ToString() => Dead(this) ? "null" : name + " (" + GetType().FullName + ")";
        public override int GetHashCode() => _id;
        public override bool Equals(object o) => o is Object u ? this == u : o is null && _destroyed;
        static bool Dead(Object o) => o is null || o._destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, null, false, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!Dead(obj)) HostLoop.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) => Lifecycle.DestroyNow(obj);
        /// <summary>
        /// The body is empty here. Unity moves the object into a separate scene so that it survives
        /// scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> _components = new List<Component>();
        [NonSerialized] internal bool _activeSelf = true;
        [NonSerialized] internal bool _isAsset;
        [NonSerialized] Transform _transform;
        /// <summary>
        /// Any int is accepted here, while Unity's layer setter reports an error for values outside
        /// 0 to 31.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string is accepted, and CompareTag only compares text. Unity reports an error for a
        /// tag that is not defined in the project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false) { }
        internal GameObject(string name, bool asset, bool rect)
        {
            this.name = name;
            _isAsset = asset;
            _transform = rect ? new RectTransform() : new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            if (!asset) SceneManager.roots.Add(this);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && !_destroyed && (_transform._parent is null || _transform._parent._gameObject.activeInHierarchy);
        internal bool live => !_isAsset && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            Lifecycle.Changed(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return MakeRect();
            if (typeof(Transform).IsAssignableFrom(type)) { Debug.LogError("Can't add a second Transform to " + name); return null; }
            var c = (Component)Cloner.Create(type);
            c._gameObject = this;
            _components.Add(c);
            if (c is MonoBehaviour mb && live) mb.Wake();
            return c;
        }

        internal RectTransform MakeRect()
        {
            if (_transform is RectTransform r) return r;
            var old = _transform;
            r = new RectTransform { _gameObject = this };
            r.CopyFrom(old);
            r._parent = old._parent;
            if (!(old._parent is null)) old._parent._children[old._parent._children.IndexOf(old)] = r;
            foreach (var ch in old._children) { ch._parent = r; r._children.Add(ch); }
            _components[_components.IndexOf(old)] = r;
            old._destroyed = true;
            _transform = r;
            return r;
        }

        public T GetComponent<T>() => GetComponent(typeof(T)) is T t ? t : default;
        public Component GetComponent(Type type)
        {
            foreach (var c in _components) if (!c._destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() => Cast<T>(GetComponents(typeof(T)));
        public Component[] GetComponents(Type type) => _components.FindAll(c => !c._destroyed && type.IsInstanceOfType(c)).ToArray();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(type, includeInactive, list, false);
            return list.ToArray();
        }
        public T GetComponentInParent<T>() => GetComponentInParent(typeof(T)) is T t ? t : default;
        public Component GetComponentInParent(Type type)
        {
            for (var t = _transform; !(t is null); t = t._parent)
            {
                var c = t._gameObject.GetComponent(type);
                if (!(c is null)) return c;
            }
            return null;
        }

        bool Collect(Type type, bool includeInactive, List<Component> into, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy) return false;
            foreach (var c in _components)
            {
                if (c._destroyed || !type.IsInstanceOfType(c)) continue;
                into.Add(c);
                if (firstOnly) return true;
            }
            foreach (var ch in _transform._children)
                if (ch._gameObject.Collect(type, includeInactive, into, firstOnly) && firstOnly) return true;
            return false;
        }

        static T[] Cast<T>(Component[] a)
        {
            var r = new T[a.Length];
            for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i];
            return r;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;
        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;
        public override string name { get => _gameObject?.name; set { if (!(_gameObject is null)) _gameObject.name = value; } }
        public bool CompareTag(string t) => _gameObject.tag == t;
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; if (this is MonoBehaviour mb) mb.EnabledChanged(); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _awoken, _live, _started;

        internal void Wake()
        {
            if (!_awoken)
            {
                _awoken = true;
                HostLoop.Register(this);
                Messages.Send(this, "Awake");
            }
            if (enabled && !_live && !_destroyed && gameObject.live)
            {
                _live = true;
                Messages.Send(this, "OnEnable");
            }
        }

        internal void EnabledChanged()
        {
            if (!_awoken || _destroyed) return;
            if (enabled && !_live && gameObject.live) { _live = true; Messages.Send(this, "OnEnable"); }
            else if (!enabled && _live) { _live = false; Messages.Send(this, "OnDisable"); }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (_destroyed || !gameObject.live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
