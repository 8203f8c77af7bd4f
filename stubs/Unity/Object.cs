// Stand-in for Unity's UnityEngine core objects (Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour, Resources). Not Unity: a plain replacement so the plug-in can run without the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FindObjectsSortMode { None, InstanceID }
    public enum FindObjectsInactive { Exclude, Include }

    public partial class Object
    {
        private static int _nextId;
        private readonly int _id = ++_nextId;
        internal bool destroyed;
        /// <summary>Objects that are neither GameObjects nor components (fonts, materials, data assets): they live outside any scene until destroyed.</summary>
        internal static readonly List<Object> Assets = new List<Object>();

        public Object() { if (!(this is GameObject) && !(this is Component)) Assets.Add(this); }
        public string name { get; set; } = "";


        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override int GetHashCode() => _id;
        public override string ToString() => name;

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            if (t > 0f) { Loop.Later(t, () => Destroy(obj)); return; }
            Loop.Doomed.Add(obj);
        }
        internal virtual void DestroyNow() { destroyed = true; Assets.Remove(this); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsByType<T>(FindObjectsSortMode.None).FirstOrDefault();
        public static T FindFirstObjectByType<T>() where T : Object => FindObjectOfType<T>();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsByType<T>(FindObjectsSortMode.None);
        public static T[] FindObjectsByType<T>(FindObjectsSortMode mode) where T : Object => FindObjectsByType<T>(FindObjectsInactive.Exclude, mode);
        public static T[] FindObjectsByType<T>(FindObjectsInactive inactive, FindObjectsSortMode mode) where T : Object
        {
            var all = GameObject.All.Where(g => g && (inactive == FindObjectsInactive.Include || g.activeInHierarchy));
            if (typeof(GameObject).IsAssignableFrom(typeof(T))) return all.OfType<T>().ToArray();
            return all.SelectMany(g => g.components).OfType<T>().Where(c => c).ToArray();
        }

        /// <summary>
        /// The copy is placed at the origin with no rotation, while Unity's one-argument
        /// Instantiate keeps the original's position and rotation.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, Vector3.zero, Quaternion.identity);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            GameObject copy = src.Clone(position, rotation);
            if (original is GameObject) return copy as T;
            return copy.GetComponent(original.GetType()) as T;
        }
    }

    public partial class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroy;
        private bool _active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            All.Add(this);
            transform = new Transform { gameObject = this };
            this.components.Add(transform);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public SceneManagement.Scene scene => All.Contains(this) ? SceneManagement.SceneManager.GetActiveScene() : default;

        /// <summary>
        /// Only this object's own MonoBehaviours get OnEnable or OnDisable, disabled ones included;
        /// Unity also notifies active children and skips disabled behaviours.
        /// </summary>
        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            foreach (var mb in components.OfType<MonoBehaviour>().ToList())
                if (value) mb.SafeCall("OnEnable"); else mb.SafeCall("OnDisable");
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(transform)) return transform;
                // A RectTransform replaces the plain Transform, as in Unity.
                var t = (Transform)Activator.CreateInstance(type, true);
                t.gameObject = this;
                t.TakeOver(transform);
                components[components.IndexOf(transform)] = t;
                return transform = t;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) mb.Attach();
            return c;
        }
        public T GetComponent<T>() => components.Where(c => c).OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(c => c && type.IsInstanceOfType(c));
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.components.Where(c => c).OfType<T>());
            foreach (Transform child in go.transform.children.ToList()) Collect(child.gameObject, includeInactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
        public T[] GetComponents<T>() => components.Where(c => c).OfType<T>().ToArray();

        /// <summary>
        /// Only an exact name is matched here, while Unity's GameObject.Find also accepts a path
        /// with slashes.
        /// </summary>
        public static GameObject Find(string name) => All.FirstOrDefault(g => g && g.activeInHierarchy && g.name == name);
        public bool CompareTag(string t) => tag == t;

        internal GameObject Clone(Vector3 position, Quaternion rotation)
        {
            // Children are not copied here, while Unity's Instantiate clones the whole hierarchy
            // below the original.
            var copy = new GameObject(name + "(Clone)", transform.GetType()) { tag = tag, layer = layer };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Component c in components)
            {
                if (c is Transform || !c) continue;
                // This makes a shallow member copy, so the clone shares lists, arrays and other
                // referenced objects with the original; Unity copies serialized fields and gives
                // the clone its own lists and arrays.
                var n = (Component)c.CloneMember();
                n.gameObject = copy;
                copy.components.Add(n);
                if (n is MonoBehaviour mb) mb.Attach();
            }
            return copy;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToList()) child.gameObject.DestroyNow();
            foreach (Component c in components.ToList()) c.DestroyNow();
            transform.SetParent(null);
            destroyed = true;
            All.Remove(this);
        }
    }

    public partial class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public new string name { get => gameObject?.name ?? base.name; set { if (gameObject != null) gameObject.name = value; else base.name = value; } }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        internal object CloneMember() => MemberwiseClone();
        internal override void DestroyNow()
        {
            // Only OnDestroy is called here; Unity first calls OnDisable on an enabled behaviour
            // of an active object.
            if (destroyed) return;
            destroyed = true;
            if (this is MonoBehaviour mb) mb.SafeCall("OnDestroy");
            gameObject?.components.Remove(this);
        }
    }

    public partial class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled calls no method here; in Unity it triggers OnEnable or OnDisable on an
        /// active object.
        /// </summary>
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public partial class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal float waitUntil;
        internal bool done;
    }

    public partial class YieldInstruction { }
    public partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public partial class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float time) : base(time) { }
    }
    public partial class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// Awake runs here even when the object is inactive, while Unity waits until the object
        /// first becomes active.
        /// </summary>
        internal void Attach()
        {
            Loop.Behaviours.Add(this);
            SafeCall("Awake");
            if (gameObject.activeInHierarchy) SafeCall("OnEnable");
        }

        internal void SafeCall(string method)
        {
            var m = GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (m == null || m.GetParameters().Length != 0) return;
            try { m.Invoke(this, null); }
            catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Loop.Coroutines.Add(co);
            Loop.Advance(co);
            return co;
        }
        public void Invoke(string methodName, float time) => Loop.Later(time, () => { if (this) SafeCall(methodName); });
    }

    public partial class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void SetParent(Transform p) => SetParent(p, true);
        /// <summary>
        /// worldPositionStays is ignored and only world values are stored, so a new parent never
        /// moves the object; in Unity, passing false keeps the local values instead.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
        }
        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);
        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }
        internal void TakeOver(Transform old)
        {
            position = old.position; rotation = old.rotation; localScale = old.localScale;
            _parent = old._parent;
            if (_parent != null) _parent.children[_parent.children.IndexOf(old)] = this;
            foreach (Transform c in old.children) { c._parent = this; children.Add(c); }
            old._parent = null; old.children.Clear(); old.destroyed = true;
        }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public static partial class Resources
    {
        /// <summary>Every live object of type T: scene objects and components (active or not) and assets.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var scene = GameObject.All.Where(g => g).SelectMany(g => g.components.Cast<Object>().Prepend(g));
            return scene.Concat(Object.Assets).OfType<T>().Where(o => o).ToArray();
        }
    }
}
