// Stand-in for the Unity engine's player loop: the frame loop, message dispatch, coroutines, scenes and input feed a host program drives.
//
// Host API (public):
//   Host.BuildScenes : string[]        scene names by build index (SceneManager loads by name or index; a name not listed is
//                                      logged, not loaded).
//   Host.SceneBuilder : Action<string> called with the scene name when a scene loads; GameObjects created during the call belong to it.
//   Host.Step(float deltaTime = 0.02f) one frame: Time.time advances by deltaTime; pending scene loads (LoadScene; LoadSceneAsync reaches
//                                      progress 0.9, then loads once allowSceneActivation); Awake (+OnEnable) on every new MonoBehaviour
//                                      of an active object, all before any Start; Start (an IEnumerator Start runs as a coroutine);
//                                      FixedUpdate + Physics.Simulate(Time.fixedDeltaTime = 0.02) once per elapsed fixed step; Update;
//                                      coroutines (yield null / WaitForSeconds / AsyncOperation / Coroutine / IEnumerator, resumed
//                                      from the next frame on; one waiting on a Coroutine as soon as it ends); active Animators
//                                      play their controllers' states (see Animator) and active Animations their clips;
//                                      deferred Destroy; then this frame's keys become the previous frame's.
//   Host.Reset()                       drops every object, scene, coroutine, fed input, time, PlayerPrefs cache (the file stays), screen
//                                      setting, error, Pads, BuildScenes, SceneBuilder and Played; leaves one empty untitled scene active;
//                                      Random restarts from seed 0.
//   Host.SetKeys(IEnumerable<KeyCode>) the keys held from the next Step on, until changed; GetKeyDown/GetKeyUp/GetButtonDown/GetButtonUp
//                                      are true during the first Step where a key is held / no longer held.
//   Host.SetAxis(string axis, float v) value of an Input Manager axis of kind "fed" (pad sticks/triggers, mouse); kept until changed;
//                                      false (nothing set) if no axis of that name is of kind "fed".
//   Host.Pads : string[]               connected joystick names (Input.GetJoystickNames).
//   Host.MakePrefab(GameObject go)     turns go into a prefab asset: in no scene, never active in the hierarchy (no messages, not found);
//                                      Object.Instantiate of it makes live copies in the active (or building) scene.
//   Host.Played : Action<AudioSource>  called with the source whenever an AudioSource starts playing (Play, PlayDelayed).
//   Host.QuitRequested : bool          set by Application.Quit().
//   Host.Errors : List<Exception>      exceptions thrown by game messages/coroutines; each is also written to Console.Error and
//                                      the frame goes on.
//   Unity calls the host also uses: SceneManager.LoadScene(0) for the first scene; Animator.runtimeAnimatorController set to a
//   RuntimeAnimatorController.Load(path, name) of a data file, in place of the animation assets.
//
// Rules kept: messages are looked up on the most-derived type, then its bases, private included. enabled gates Update/FixedUpdate/Start
// only; toggling it, and SetActive, fire OnEnable/OnDisable (a behaviour inactive at its Awake phase wakes when activated);
// SetActive(false) stops the coroutines of the object and its children. Destroy happens at the end of the Step (OnDisable, OnDestroy);
// until then the object is not null. A single scene load destroys the objects of all loaded scenes except DontDestroyOnLoad roots.
//
// For the engine's other parts (internal):
//   GameObject.SendMessageToAll(string name, params object[] args) calls the message on every MonoBehaviour of the object, disabled
//       ones included (trigger dispatch: OnTriggerEnter/Stay/Exit(Collider); animation events).
//   Host.Send(MonoBehaviour mb, string name, params object[] args) one message; an IEnumerator result runs as a coroutine; exceptions go
//       to Errors.
//   Host.objects: every live GameObject (prefabs included), in creation order.
//   Component.OnAddedInternal() after AddComponent / Instantiate (fields already copied); Object.OnDestroyInternal() on real destruction.
//   Instantiate copies, for engine types, every instance field not [NonSerialized]; for game types, public and [SerializeField] ones;
//       references to objects inside the copied hierarchy (also in arrays) point to the copies. Keep runtime-only state [NonSerialized].
//   Colliders and the like should count only while gameObject.activeInHierarchy (prefabs and inactive objects never are).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal sealed class SceneData
        {
            public string name;
            public int buildIndex;
            public bool loaded;
        }

        private sealed class LoadRequest
        {
            public string name;
            public LoadSceneMode mode;
            public AsyncOperation op;
        }

        public static string[] BuildScenes;
        public static Action<string> SceneBuilder;
        public static string[] Pads = new string[0];
        public static Action<AudioSource> Played;
        public static bool QuitRequested { get; internal set; }
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData activeScene, buildingScene;
        internal static readonly SceneData ddolScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
        private static readonly List<LoadRequest> pendingLoads = new List<LoadRequest>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static int frame;
        private static float fixedAccum;

        static Host() { Reset(); }

        public static void Reset()
        {
            objects.Clear();
            pendingDestroy.Clear();
            scenes.Clear();
            pendingLoads.Clear();
            coroutines.Clear();
            Errors.Clear();
            activeScene = new SceneData { name = "", buildIndex = -1, loaded = true };
            scenes.Add(activeScene);
            buildingScene = null;
            BuildScenes = null;
            SceneBuilder = null;
            Played = null;
            Pads = new string[0];
            QuitRequested = false;
            frame = 0;
            fixedAccum = 0;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Screen.Reset();
            Random.InitState(0);
        }

        public static void SetKeys(IEnumerable<KeyCode> keys) { Input.held = new HashSet<KeyCode>(keys); }

        public static bool SetAxis(string name, float value)
        {
            if (!Input.IsFed(name)) return false;
            Input.fed[name] = value;
            return true;
        }

        public static void MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            go.sceneData = null;
        }

        public static void Step(float deltaTime = 0.02f)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += Time.deltaTime;

            ProcessSceneLoads();

            // Awake (and OnEnable) for every new behaviour, also those created meanwhile, before any Start.
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (mb.awoken || mb.destroyed) continue;
                    if (!mb.seen) { mb.seen = true; any = true; }
                    if (mb.gameObject.activeInHierarchy) { Activate(mb); any = true; }
                }
            }

            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.awoken && !mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }

            float frameDelta = Time.deltaTime;
            fixedAccum += frameDelta;
            while (fixedAccum >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in Behaviours())
                    if (mb.started && mb.isActiveAndEnabled) Send(mb, "FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;

            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.isActiveAndEnabled) Send(mb, "Update");

            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (Object.IsNull(c.owner)) { c.done = true; coroutines.Remove(c); continue; }
                if (c.yieldFrame < frame && Ready(c)) Advance(c);
            }

            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if ((c is Animator || c is Animation) && ((Behaviour)c).isActiveAndEnabled)
                    {
                        try { if (c is Animator) ((Animator)c).UpdateStates(); else ((Animation)c).UpdateClips(); }
                        catch (Exception e) { Fail(e); }
                    }

            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }

            Input.previous = new HashSet<KeyCode>(Input.held);
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            return list;
        }

        /// <summary>The behaviour's object became active or the behaviour enabled: Awake if due, then OnEnable.</summary>
        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                if (!mb.seen) return;
                mb.awoken = true;
                Send(mb, "Awake");
                if (mb.destroyed || !mb.isActiveAndEnabled) return;
            }
            else if (!mb.enabled) return;
            Send(mb, "OnEnable");
        }

        /// <summary>Calls a message method if the behaviour's type (or a base) declares one with args.Length parameters.</summary>
        internal static void Send(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null) return;
            object result;
            try { result = m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Fail(e.InnerException); return; }
            IEnumerator routine = result as IEnumerator;
            if (routine != null) mb.StartCoroutine(routine);
        }

        private static MethodInfo FindMethod(Type type, string name, int argc)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, name, argc), out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && m.GetParameters().Length == argc) { found = m; break; }
            methods[(type, name, argc)] = found;
            return found;
        }

        private static void Fail(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        // ---- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)owner) { c.done = true; coroutines.Remove(c); }
        }

        private static bool Ready(Coroutine c)
        {
            if (c.wait is WaitForSeconds) return Time.time >= c.resumeAt - 1e-5f;
            if (c.wait is AsyncOperation) return ((AsyncOperation)c.wait).isDone;
            if (c.wait is Coroutine) return ((Coroutine)c.wait).done;
            return true;
        }

        private static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Fail(e); more = false; }
            if (!more)
            {
                c.done = true;
                coroutines.Remove(c);
                foreach (Coroutine w in coroutines.ToArray())
                    if (w.wait == (object)c && !w.done) Advance(w);
                return;
            }
            c.wait = c.routine.Current;
            c.yieldFrame = frame;
            if (c.wait is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)c.wait).seconds;
            else if (c.wait is IEnumerator) c.wait = StartCoroutine(c.owner, (IEnumerator)c.wait);
        }

        // ---- objects

        /// <summary>go and all its descendants.</summary>
        internal static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, into);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                List<GameObject> tree = new List<GameObject>();
                Collect(go, tree);
                foreach (GameObject g in tree)
                    if (g.activeInHierarchy)
                        foreach (Component c in g.components.ToArray())
                            if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && ((MonoBehaviour)c).enabled) Send((MonoBehaviour)c, "OnDisable");
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray()) Dispose(c);
                    g.OnDestroyInternal();
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.Detach();
            }
            else if (comp != null)
            {
                if (comp is Transform) return;
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null && mb.awoken && mb.isActiveAndEnabled) Send(mb, "OnDisable");
                Dispose(comp);
                comp.gameObject.components.Remove(comp);
            }
            else
            {
                obj.OnDestroyInternal();
                obj.destroyed = true;
            }
        }

        private static void Dispose(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                StopCoroutines(mb);
                if (mb.awoken) Send(mb, "OnDestroy");
            }
            c.OnDestroyInternal();
            c.destroyed = true;
        }

        /// <summary>Instantiate: copies the object's whole hierarchy with its components and fields.</summary>
        internal static Object Clone(Object original)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            GameObject copy = CloneTree(src, null, map, sources);
            copy.name = src.name + "(Clone)";
            foreach (Component s in sources) CopyFields(s, (Component)map[s], map);
            copy.transform.position = src.transform.position;
            copy.transform.rotation = src.transform.rotation;
            foreach (Component s in sources) ((Component)map[s]).OnAddedInternal();
            return map[original];
        }

        private static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<Object, Object> map, List<Component> sources)
        {
            GameObject go = new GameObject(src.name);
            go.layer = src.layer;
            go.tag = src.tag;
            go.SetActiveQuiet(src.activeSelf);
            map[src] = go;
            if (src.transform.GetType() != typeof(Transform)) go.AddComponent(src.transform.GetType());
            if (parent != null) parent.transform.AttachChild(go.transform);
            foreach (Component c in src.components)
            {
                Component n;
                if (c is Transform) n = go.transform;
                else
                {
                    n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.gameObject = go;
                    go.components.Add(n);
                }
                map[c] = n;
                if (!(c is Transform)) sources.Add(c);
                else sources.Insert(0, c);
            }
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, go, map, sources);
            return go;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Assembly engine = typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                    if (t.Assembly != engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            Object mapped;
            if (o != null && map.TryGetValue(o, out mapped)) return mapped;
            Array arr = value as Array;
            if (arr != null && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
            {
                Array copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }

        // ---- scenes

        internal static int BuildIndex(string name) { return BuildScenes == null ? -1 : Array.IndexOf(BuildScenes, name); }

        internal static string SceneName(int buildIndex)
        {
            return BuildScenes != null && buildIndex >= 0 && buildIndex < BuildScenes.Length ? BuildScenes[buildIndex] : null;
        }

        /// <summary>Queues a load for the next Step; false (logged) if the scene is not in BuildScenes.</summary>
        internal static bool QueueLoad(string name, LoadSceneMode mode, AsyncOperation op)
        {
            if (name == null || BuildIndex(name) < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings (Host.BuildScenes).");
                return false;
            }
            pendingLoads.Add(new LoadRequest { name = name, mode = mode, op = op });
            return true;
        }

        private static void ProcessSceneLoads()
        {
            while (pendingLoads.Count > 0)
            {
                LoadRequest r = pendingLoads[0];
                if (r.op != null)
                {
                    if (r.op.progress < 0.9f) r.op.progress = 0.9f;
                    if (!r.op.allowSceneActivation) return;
                }
                pendingLoads.RemoveAt(0);
                LoadNow(r.name, r.mode);
                if (r.op != null)
                {
                    r.op.progress = 1;
                    r.op.isDone = true;
                }
            }
        }

        private static void LoadNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (SceneData s in scenes.ToArray()) UnloadNow(s);
            SceneData sd = new SceneData { name = name, buildIndex = BuildIndex(name) };
            scenes.Add(sd);
            if (mode == LoadSceneMode.Single || activeScene == null) activeScene = sd;
            buildingScene = sd;
            try
            {
                if (SceneBuilder != null) SceneBuilder(name);
            }
            finally
            {
                buildingScene = null;
            }
            sd.loaded = true;
        }

        internal static void UnloadNow(SceneData s)
        {
            scenes.Remove(s);
            s.loaded = false;
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && go.sceneData == s) DestroyNow(go);
            if (activeScene == s) activeScene = scenes.Count > 0 ? scenes[0] : null;
        }
    }
}
