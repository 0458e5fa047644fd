// Stand-in for the Unity engine's player loop, scene loading and prefab instantiation, with the
// host-side calls that example/ and the tests make: register scenes and assets, load a scene,
// step frames, press keys, send messages and contacts, set reachability, list an object's children
// and reset the whole world.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// Drives a simulated world frame by frame. The host registers scene builders and assets, loads
    /// a scene, then calls Step or Run. Each Step loads any pending scene and advances time, then
    /// runs Start on new behaviours, FixedUpdate, Update, due Invokes, coroutines, LateUpdate,
    /// end-of-frame coroutines and due destroys, in that order. Objects made while a scene is being
    /// built stay asleep until the build finishes, and then their roots wake. All state is static,
    /// so Reset must run between independent runs.
    /// </summary>
    public static class Engine
    {
        public const float FrameStep = 0.02f;
        public static readonly List<string> log = new List<string>();
        public static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static string activeScene = "";
        static HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        static List<GameObject> building;
        static bool makingAsset, inEndOfFrame;
        static string pendingScene;
        static int frameCount;

        // ---- host side ----
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Makes an asset outside every scene: no lifecycle, kept across loads, found by Resources.Load(path).</summary>
        public static GameObject Asset(string path, Func<GameObject> make)
        {
            makingAsset = true;
            try { return assets[path] = make(); }
            finally { makingAsset = false; }
        }

        internal static Object Asset(string path) => assets.TryGetValue(path, out var asset) ? asset : null;

        /// <summary>Loads a scene at once, as the engine does for the first scene.</summary>
        public static void Load(string name) { pendingScene = name; LoadPending(); }

        public static void Step()
        {
            if (pendingScene != null) LoadPending();
            frameCount++;
            (down, nextDown) = (nextDown, new HashSet<KeyCode>());
            (up, nextUp) = (nextUp, new HashSet<KeyCode>());
            // Every frame lasts exactly FrameStep scaled by timeScale, whereas in Unity deltaTime
            // follows the real time each frame took.
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var mb in Live().Where(b => !b.started)) { mb.started = true; Lifecycle(mb, "Start"); }
            // FixedUpdate runs exactly once per stepped frame while timeScale is above zero,
            // whereas Unity runs it zero or more times per frame on its own fixed timestep.
            if (Time.timeScale > 0) foreach (var mb in Live().Where(b => b.started)) Lifecycle(mb, "FixedUpdate");
            foreach (var mb in Live().Where(b => b.started)) Lifecycle(mb, "Update");
            foreach (var inv in invokes.Where(i => Time.time >= i.due).ToList())
            {
                invokes.Remove(inv);
                if (!inv.owner) continue;
                // As the engine does, a method that isn't there is one error line, without an exception.
                if (Method(inv.owner.GetType(), inv.method) == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                else Guard(() => Call(inv.owner, inv.method, null));
            }
            ResumeCoroutines(false);
            foreach (var mb in Live().Where(b => b.started)) Lifecycle(mb, "LateUpdate");
            ResumeCoroutines(true);
            foreach (var d in destroys.Where(d => Time.time >= d.due).ToList()) { destroys.Remove(d); DestroyNow(d.obj); }
        }

        public static void Run(float seconds) { for (int i = 0, n = (int)Math.Round(seconds / FrameStep); i < n; i++) Step(); }
        public static void Press(KeyCode key) { held.Add(key); nextDown.Add(key); }
        public static void Release(KeyCode key) { held.Remove(key); nextUp.Add(key); }

        /// <summary>Sends a physics contact (OnTriggerEnter, OnCollisionEnter) or any message, as the engine's physics and
        /// SendMessage would (a method that returns IEnumerator runs as a coroutine); false when no script has that method.</summary>
        public static bool Send(GameObject target, string methodName, object value)
        {
            var receivers = target.components.OfType<MonoBehaviour>().Where(mb => Method(mb.GetType(), methodName) != null).ToList();
            foreach (var mb in receivers) CallOrStart(mb, methodName, value);
            return receivers.Count > 0;
        }

        /// <summary>An object's children, in order, for printing the screen.</summary>
        public static IEnumerable<GameObject> Children(GameObject go) => go.transform.children.Select(child => child.gameObject);

        public static void Reset()
        {
            foreach (var go in objects.ToList()) DestroyNow(go);
            scenes.Clear(); assets.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); log.Clear();
            held.Clear(); down.Clear(); up.Clear(); nextDown.Clear(); nextUp.Clear();
            PlayerPrefs.prefs.Clear();
            Time.time = Time.deltaTime = 0; Time.timeScale = 1;
            frameCount = 0; activeScene = ""; pendingScene = null; building = null;
            reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            QualitySettings.level = 0; AudioListener.volume = 1;
            Physics.ignored.Clear();
            Social.Active = null;
            Purchasing.StoreState.Reset();
            GooglePlayGames.PlayGamesPlatform.Instance = null;
        }

        // ---- engine side ----
        internal static void LoadScene(string name) => pendingScene = name;

        static void LoadPending()
        {
            string name = pendingScene;
            pendingScene = null;
            if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered"); return; }
            foreach (var go in objects.Where(g => !g.transform.root.gameObject.kept).ToList()) DestroyNow(go);
            activeScene = name;
            Debug.Log("Loaded scene " + name);
            building = new List<GameObject>();
            Guard(build);
            var made = building;
            building = null;
            foreach (var go in made.Where(g => !g.destroyed && ReferenceEquals(g.transform.parent, null))) Wake(go);
        }

        internal static void Register(GameObject go)
        {
            if (makingAsset) { go.asset = true; return; }
            objects.Add(go);
            building?.Add(go);
        }

        internal static Component Attach(GameObject go, Component c)
        {
            c.gameObject = go;
            c.name = go.name;
            go.components.Add(c);
            if (c is MonoBehaviour mb && !go.asset)
            {
                behaviours.Add(mb);
                if (building == null && go.activeInHierarchy) WakeBehaviour(mb);
            }
            return c;
        }

        internal static void Wake(GameObject go)
        {
            if (building != null || go.asset) return;
            foreach (var g in go.Tree().Where(g => g.activeInHierarchy).ToList())
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList()) WakeBehaviour(mb);
        }

        static void WakeBehaviour(MonoBehaviour mb)
        {
            if (!mb) return;
            if (!mb.awoken) { mb.awoken = true; Lifecycle(mb, "Awake"); }
            if (mb.enabled && mb) Lifecycle(mb, "OnEnable");
        }

        internal static void Enabled(MonoBehaviour mb)
        {
            if (mb.awoken && mb.gameObject.activeInHierarchy) Lifecycle(mb, "OnEnable");
        }

        static List<MonoBehaviour> Live() => behaviours.Where(b => b && b.awoken && b.enabled && b.gameObject.activeInHierarchy).ToList();

        static void Lifecycle(MonoBehaviour mb, string name)
        {
            if (!mb || Method(mb.GetType(), name) == null) return;
            CallOrStart(mb, name, null);
        }

        static void CallOrStart(MonoBehaviour mb, string name, object value) =>
            Guard(() => { if (Call(mb, name, value) is IEnumerator routine) StartCoroutine(mb, routine, null); });

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a method by name, converting the value to its parameter's type (a float to an int too).</summary>
        internal static object Call(MonoBehaviour target, string name, object value)
        {
            var m = Method(target.GetType(), name) ?? throw new MissingMethodException(target.GetType().Name + "." + name + " couldn't be called.");
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null
                : new[] { value == null || ps[0].ParameterType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, ps[0].ParameterType) };
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = owner, name = name };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && c.name == name)) co.done = true;
        }

        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                bool more = false;
                Guard(() => more = co.stack.Peek().MoveNext());
                if (!more) { co.stack.Pop(); continue; }
                object yielded = co.stack.Peek().Current;
                if (yielded is IEnumerator inner) { co.stack.Push(inner); continue; }
                co.wait = yielded; co.since = Time.time; co.frame = frameCount; co.atEndOfFrame = inEndOfFrame;
                return;
            }
            co.done = true;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            inEndOfFrame = endOfFrame;
            foreach (var co in coroutines.ToList())
            {
                if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                bool due = co.wait switch
                {
                    WaitForEndOfFrame _ => endOfFrame && (co.frame < frameCount || !co.atEndOfFrame),
                    WaitForSeconds w => !endOfFrame && co.frame < frameCount && Time.time >= co.since + w.seconds,
                    Coroutine other => !endOfFrame && other.done,
                    _ => !endOfFrame && co.frame < frameCount,
                };
                if (due) Advance(co);
            }
            inEndOfFrame = false;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, Time.time + delay));

        internal static void Destroy(Object obj, float delay) { if (obj) destroys.Add((obj, Time.time + delay)); }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (var g in go.Tree().ToList())
                {
                    foreach (var c in g.components.ToList()) DestroyNow(c);
                    g.destroyed = g.transform.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.parent = null;
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour mb) behaviours.Remove(mb);
            }
            else obj.destroyed = true;
        }

        /// <summary>Clones an asset or a scene object with its children and components; references into the
        /// cloned hierarchy point at the clones. The clone joins the scene at the given place and wakes at once.</summary>
        internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject Clone(GameObject g, Transform parent)
            {
                var c = new GameObject(g.name) { tag = g.tag, active = g.active };
                c.transform.parent = parent;
                c.transform.localPosition = g.transform.localPosition;
                c.transform.localScale = g.transform.localScale;
                c.transform.rotation = g.transform.rotation;
                map[g] = c;
                map[g.transform] = c.transform;
                foreach (var comp in g.components)
                {
                    var copy = (Component)Activator.CreateInstance(comp.GetType(), true);
                    copy.gameObject = c;
                    c.components.Add(copy);
                    if (copy is MonoBehaviour mb) behaviours.Add(mb);
                    map[comp] = copy;
                    pairs.Add((comp, copy));
                }
                foreach (var child in g.transform.children) Clone(child.gameObject, c.transform);
                return c;
            }
            var root = Clone(source, null);
            object Remap(object v)
            {
                if (v is Object o && map.TryGetValue(o, out var mapped)) return mapped;
                if (v is Array a && !a.GetType().GetElementType().IsPrimitive)
                {
                    var copy = (Array)a.Clone();
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i)), i);
                    return copy;
                }
                return v;
            }
            foreach (var (from, to) in pairs)
                for (var t = from.GetType(); t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!Attribute.IsDefined(f, typeof(NonSerializedAttribute)) && !f.IsInitOnly) f.SetValue(to, Remap(f.GetValue(from)));
            root.name = source.name + "(Clone)";
            root.transform.localPosition = position;
            root.transform.rotation = rotation;
            Wake(root);
            return root;
        }
    }
}
