// Stand-in for the Unity engine's API: Object, GameObject, Component, Behaviour, MonoBehaviour and coroutine yields.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        /// <summary>False for null and for destroyed objects.</summary>
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        /// <summary>Called when the object is really destroyed (end of frame for Destroy, at once for DestroyImmediate).</summary>
        internal virtual void OnDestroyInternal() { }

        /// <summary>Destroyed at the end of the current frame (Host.Step).</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) Host.pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }

        /// <summary>Keeps the object's root through single scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.sceneData = Host.ddolScene;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Host.Clone(original); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = (T)Host.Clone(original);
            Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        /// <summary>Components of type T on active objects (as a T[]).</summary>
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

        /// <summary>Components of the type on active objects; the array's runtime type is type[].</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Host.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            Array arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Host.SceneData sceneData;
        /// <summary>A prefab asset (Host.MakePrefab): in no scene, never active in the hierarchy.</summary>
        [NonSerialized] internal bool isPrefab;
        [NonSerialized] private bool _active = true;
        [NonSerialized] private Transform _transform;

        public int layer;
        public string tag = "Untagged";

        /// <summary>Sets activeSelf without messages (clones before their first frame).</summary>
        internal void SetActiveQuiet(bool value) { _active = value; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneData = Host.buildingScene ?? Host.activeScene;
            Host.objects.Add(this);
            AddComponent(typeof(Transform));
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return _transform; } }
        public bool activeSelf { get { return _active; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t.parent)
                {
                    GameObject go = t.gameObject;
                    if (!go._active || go.isPrefab || go.destroyed) return false;
                }
                return true;
            }
        }

        /// <summary>Fires OnEnable/OnDisable on the objects whose activeInHierarchy changes; deactivation stops their coroutines.</summary>
        public void SetActive(bool value)
        {
            if (_active == value) return;
            List<GameObject> tree = new List<GameObject>();
            Host.Collect(this, tree);
            bool[] was = new bool[tree.Count];
            for (int i = 0; i < tree.Count; i++) was[i] = tree[i].activeInHierarchy;
            _active = value;
            for (int i = 0; i < tree.Count; i++)
            {
                GameObject go = tree[i];
                bool now = go.activeInHierarchy;
                if (was[i] == now) continue;
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.destroyed) continue;
                    if (now) Host.Activate(mb);
                    else
                    {
                        Host.StopCoroutines(mb);
                        if (mb.awoken && mb.enabled) Host.Send(mb, "OnDisable");
                    }
                }
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>Creates any Component type with a parameterless constructor; a Transform type replaces the object's transform.</summary>
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            if (c is Transform)
            {
                Transform nt = (Transform)c, old = _transform;
                _transform = nt;
                if (old != null)
                {
                    nt.CopyFrom(old);
                    components[components.IndexOf(old)] = nt;
                    old.destroyed = true;
                    return nt;
                }
            }
            components.Add(c);
            c.OnAddedInternal();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T && !c.destroyed) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        /// <summary>The first active object with this name.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Host.objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>
        /// Calls the message method (as many parameters as args) on every MonoBehaviour of this object, disabled ones
        /// included (phys's trigger dispatch uses it for OnTriggerEnter/Stay/Exit, the Animator for its clips' events).
        /// </summary>
        internal void SendMessageToAll(string methodName, params object[] args)
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed) Host.Send(mb, methodName, args);
            }
        }
    }

    public class Component : Object
    {
        [NonSerialized] private GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; } }
        public Transform transform { get { return _gameObject.transform; } }
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }

        /// <summary>Called once the component is attached to its gameObject (AddComponent and Instantiate).</summary>
        internal virtual void OnAddedInternal() { }

        public bool CompareTag(string t) { return _gameObject.tag == t; }
        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        /// <summary>Gates Update/FixedUpdate only; toggling it fires OnEnable/OnDisable on an active object.</summary>
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb == null || destroyed || !gameObject.activeInHierarchy) return;
                if (value) Host.Activate(mb);
                else if (mb.awoken) Host.Send(mb, "OnDisable");
            }
        }

        internal bool isActiveAndEnabled { get { return _enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Went through an Awake phase of the host (awake or skipped as inactive).</summary>
        [NonSerialized] internal bool seen;
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        /// <summary>Runs the routine up to its first yield now; null if the object is inactive.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Host.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines() { Host.StopCoroutines(this); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object wait;
        internal float resumeAt;
        internal int yieldFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
