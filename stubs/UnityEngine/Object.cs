// Stand-in for the Unity engine (UnityEngine.dll): objects, game objects, components and transforms,
// with Unity's lifecycle rules where the game relies on them. Not the engine: no rendering, no editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        /// <summary>Destroyed at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj) { Engine.Destroy(obj); }
        public static void DestroyObject(Object obj) { Engine.Destroy(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.scene = Engine.DontDestroyScene;
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.Objects.ToList())
            {
                if (!go.activeInHierarchy) continue;
                if (typeof(GameObject) == typeof(T)) return go as T;
                T c = go.GetComponent<T>();
                if (c) return c;
            }
            return null;
        }
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>();
            GameObject clone = original.CloneHierarchy(map);
            clone.name = original.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Value is Component c) Engine.RemapFields(c, map);
            clone.transform.SetParent(parent, false);
            Engine.Awaken(clone);
            return clone;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal int scene;
        /// <summary>
        /// Any string is accepted here, and CompareTag is a plain string comparison; Unity throws
        /// when a tag that is not defined in the project is assigned.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            if (register) Engine.Register(this);
        }

        void Attach(Component c) { c.gameObject = this; components.Add(c); }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !active || scene == Engine.PrefabScene) return false;
                Transform p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Engine.Awaken(this);
            if (was && !activeInHierarchy) Engine.Deactivated(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.name = name;
            Attach(c);
            if (activeInHierarchy) Engine.Awaken(c);
            return c;
        }
        internal void RemoveComponent(Component c) { components.Remove(c); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>Finds an active object by name, in every loaded scene.</summary>
        public static GameObject Find(string name)
        {
            // The name is matched whole, so a path such as "Parent/Child" finds nothing here,
            // whereas Unity follows such a path down the hierarchy.
            return Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal GameObject CloneHierarchy(Dictionary<object, object> map)
        {
            var clone = new GameObject(name, false) { tag = tag, active = active };
            map[this] = clone;
            clone.components.Clear();
            foreach (Component c in components.Where(c => !c.destroyed))
            {
                Component copy = c.Clone();
                map[c] = copy;
                if (c is Transform t) { clone.transform = (Transform)copy; ((Transform)copy).ResetHierarchy(); }
                clone.Attach(copy);
            }
            Engine.Register(clone);
            foreach (Transform child in transform.ToList())
                child.gameObject.CloneHierarchy(map).transform.SetParent(clone.transform, false);
            return clone;
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public bool CompareTag(string t) { return gameObject.CompareTag(t); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        internal Component Clone()
        {
            var c = (Component)MemberwiseClone();
            c.awoken = c.started = false;
            c.CloneState();
            return c;
        }
        internal virtual void CloneState() { }
        /// <summary>Called by the engine once a frame for built-in components (audio, UI).</summary>
        internal virtual void EngineTick(float dt) { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        /// <summary>
        /// Setting enabled only flips the flag; Unity also calls OnEnable or OnDisable on the
        /// script when the value changes.
        /// </summary>
        public bool enabled { get { return _enabled; } set { _enabled = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
    }

    public class Transform : Component, IEnumerable
    {
        Vector3 _local;
        Transform _parent;
        List<Transform> _children = new List<Transform>();
        /// <summary>
        /// A plain field that Rotate and Rigidbody2D add to without wrapping, so angles can pass
        /// 360 or go negative; Unity derives eulerAngles from the rotation and gives each angle in
        /// the range 0 to 360.
        /// </summary>
        public Vector3 eulerAngles;

        internal void ResetHierarchy() { _parent = null; _children = new List<Transform>(); }
        public Transform parent { get { return _parent; } }
        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public int childCount { get { return _children.Count; } }
        public Transform GetChild(int index) { return _children[index]; }
        public IEnumerator GetEnumerator() { return _children.ToList().GetEnumerator(); }
        internal List<Transform> ToList() { return _children.ToList(); }
        internal void RemoveChild(Transform t) { _children.Remove(t); }

        public Vector3 localPosition { get { return _local; } set { _local = value; } }
        /// <summary>
        /// World position is the parent's position plus the local one, with no rotation or scale
        /// applied; Unity transforms the local position by each parent's rotation and scale. With a
        /// parent at (2, 0, 0) rotated 90 degrees, local (1, 0, 0) is (3, 0, 0) here.
        /// </summary>
        public Vector3 position
        {
            get { return _parent == null ? _local : _parent.position + _local; }
            set { _local = _parent == null ? value : value - _parent.position; }
        }
        public void Rotate(Vector3 euler) { eulerAngles += euler; }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            if (_parent != null) _parent._children.Remove(this);
            _parent = p;
            if (p != null)
            {
                p._children.Add(this);
                gameObject.scene = p.gameObject.scene;
            }
            if (worldPositionStays) position = world;
            if (was && !gameObject.activeInHierarchy) Engine.Deactivated(gameObject);
            if (!was && gameObject.activeInHierarchy) Engine.Awaken(gameObject);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T so = (T)Activator.CreateInstance(typeof(T), true);
            so.name = typeof(T).Name;
            return so;
        }
    }

    public class TextAsset : Object
    {
        readonly string _text;
        public TextAsset(string text) { _text = text; }
        public string text { get { return _text; } }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
}
