// Stand-in for the Unity player and editor (Unity engine, not available here): the host-only API that the start and
// the tests use to register scenes and resources, make prefabs, run frames and drive input, plus the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Every frame advances time by exactly this much and runs FixedUpdate exactly once,
        /// whereas Unity's frame length varies and FixedUpdate can run zero or several times in one
        /// frame.
        /// </summary>
        public const float FrameTime = 0.02f;

        static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        static bool building;
        static int requestedScene = -1;

        internal static double time;
        internal static int frameCount;
        internal static int activeScene = -1;

        /// <summary>Everything the game logged (Debug.Log, LogWarning, LogError), in order.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Exceptions thrown out of messages and coroutines; the loop goes on after each, as Unity's does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Addresses passed to Application.OpenURL (no browser here).</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>Whether the game's log lines are written to the console.</summary>
        public static bool Echo = true;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>What EventSystem.IsPointerOverGameObject answers.</summary>
        public static bool PointerOverUI { get; set; }
        public static int ActiveScene { get { return activeScene; } }

        // ---------- registration ----------
        public static void RegisterScene(int index, string name, Action build) { scenes[index] = new KeyValuePair<string, Action>(name, build); }
        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
        internal static Object LoadResource(string path) { return resources.TryGetValue(path, out var o) ? o : null; }
        public static void SetDataPath(string path) { Application.dataPathValue = path; PlayerPrefs.Reload(); Screen.Load(); }

        /// <summary>Turns a hierarchy into a prefab asset: outside the scene, no messages, found by no Find.</summary>
        public static T MakePrefab<T>(T root) where T : Object
        {
            var go = root as GameObject ?? (root as Component).gameObject;
            foreach (var g in Hierarchy(go))
            {
                g.isAsset = true;
                sceneObjects.Remove(g);
                foreach (var c in g.components) if (c is Behaviour b) behaviours.Remove(b);
            }
            return root;
        }

        /// <summary>Forgets the whole world: scenes, resources, objects, input, time, logs.</summary>
        public static void Reset()
        {
            foreach (var go in sceneObjects.ToList()) if (go.transform.parent == null) DestroyNow(go, false);
            scenes.Clear(); resources.Clear(); sceneObjects.Clear(); behaviours.Clear(); coroutines.Clear(); destroys.Clear();
            building = false; requestedScene = -1; activeScene = -1; time = 0; frameCount = 0;
            Log.Clear(); Exceptions.Clear(); OpenedUrls.Clear(); QuitRequested = false; PointerOverUI = false;
            Input.Reset();
            // Random is reseeded with the same value on every Reset, so each run draws the same
            // sequence, unlike a Unity player, which seeds it from an arbitrary value at startup.
            Random.InitState(12345);
            ResetHooks?.Invoke();
        }
        /// <summary>Other stand-in parts (physics, media, devices) clear their static state here.</summary>
        public static event Action ResetHooks;

        // ---------- input ----------
        public static void Press(string key) { Input.HostPress(key, true); }
        public static void Hold(string key) { Input.HostPress(key, false); }
        public static void Release(string key) { Input.HostRelease(key); }
        public static void MoveMouse(float x, float y) { Input.HostMoveMouse(new Vector3(x, y, 0)); }
        public static void Scroll(float amount) { Input.scroll += amount; }

        // ---------- running ----------
        public static void LoadScene(int index) { requestedScene = -1; LoadNow(index); }
        public static void Step(int frames = 1) { for (int i = 0; i < frames && !QuitRequested; i++) Frame(); }
        public static void Wait(float seconds) { Step(Math.Max(1, (int)Math.Round(seconds / FrameTime))); }

        internal static void RequestLoad(int index)
        {
            if (!scenes.ContainsKey(index)) { Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings"); return; }
            requestedScene = index;
        }
        internal static void RequestLoad(string name)
        {
            foreach (var s in scenes) if (s.Value.Key == name) { requestedScene = s.Key; return; }
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
        }

        static void LoadNow(int index)
        {
            foreach (var go in sceneObjects.ToList()) if (go.transform.parent == null) DestroyNow(go, true);
            sceneObjects.Clear(); behaviours.Clear(); coroutines.Clear(); destroys.Clear();
            activeScene = index;
            building = true;
            try { scenes[index].Value(); }
            finally { building = false; }
            foreach (var b in behaviours.ToList())
                if (!b.destroyed && !b.awoken && b.go.activeInHierarchy) { b.awoken = true; Send(b, "Awake"); }
            foreach (var b in behaviours.ToList())
                if (!b.destroyed && b.awoken && !b.enableSent && b.isActiveAndEnabled) { b.enableSent = true; Send(b, "OnEnable"); }
        }

        static void Frame()
        {
            frameCount++;
            time += FrameTime;
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && !b.started && b.awoken && b.isActiveAndEnabled) { b.started = true; Send(b, "Start"); }
            Each("FixedUpdate");
            Physics.HostStep();
            Physics.HostMouseMessages();
            Each("Update");
            foreach (var co in coroutines.ToArray())
                if (!co.done && !(co.waitingOn is WaitForEndOfFrame) && Ready(co)) Advance(co);
            Each("LateUpdate");
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.waitingOn is WaitForEndOfFrame) Advance(co);
            foreach (var d in destroys.ToArray())
                if (d.Value <= time + 1e-9) { destroys.Remove(d); if (d.Key) DestroyNow(d.Key, true); }
            coroutines.RemoveAll(c => c.done);
            Input.EndFrame();
            if (requestedScene >= 0) { int s = requestedScene; requestedScene = -1; LoadNow(s); }
        }

        static void Each(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.started && b.isActiveAndEnabled) Send(b, message);
        }

        // ---------- messages ----------
        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[key] = m;
        }

        /// <summary>Calls a message by name, public or private, as Unity does; an exception is logged and the loop goes on.</summary>
        public static void Send(Component target, string message, params object[] args)
        {
            var m = FindMethod(target.GetType(), message);
            if (m == null) return;
            try { m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { args.Length > 0 ? args[0] : null }); }
            catch (TargetInvocationException e) { Report(e.InnerException, target.GetType().Name + "." + message); }
        }

        /// <summary>Logs an exception as Unity's console would and keeps it in Exceptions; the game goes on.</summary>
        public static void Report(Exception e, string where)
        {
            Exceptions.Add(e);
            Debug.LogError(e.GetType().Name + " in " + where + ": " + e.Message + "\n" + e.StackTrace);
        }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var n = routine.GetType().Name;
            var co = new Coroutine { owner = owner, routine = routine, methodName = n.StartsWith("<") ? n.Substring(1, n.IndexOf('>') - 1) : n };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static bool Ready(Coroutine co)
        {
            if (co.waitingOn is WaitForSeconds) return co.waitFrame < frameCount && time + 1e-9 >= co.waitUntil;
            if (co.waitingOn is Coroutine other) return other.done;
            return co.waitFrame < frameCount;
        }

        static void Advance(Coroutine co)
        {
            if (!co.owner) { co.done = true; return; }
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Report(e, co.owner.GetType().Name + "." + co.methodName); more = false; }
            if (!more) { co.done = true; return; }
            co.waitingOn = co.routine.Current;
            co.waitFrame = frameCount;
            if (co.waitingOn is WaitForSeconds w) co.waitUntil = time + w.seconds;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines) if (co.owner == (object)owner && which(co)) co.done = true;
        }

        // ---------- objects ----------
        /// <summary>The root objects of the loaded scene, active or not, in creation order.</summary>
        public static GameObject[] Roots() { return sceneObjects.Where(g => !g.destroyed && g.transform.parent == null).ToArray(); }

        internal static IEnumerable<GameObject> SceneObjects() { return sceneObjects.Where(g => !g.destroyed).ToList(); }

        internal static IEnumerable<Object> FindInScene(Type type)
        {
            foreach (var go in sceneObjects.ToList())
                if (!go.destroyed && go.activeInHierarchy)
                {
                    if (type.IsInstanceOfType(go)) yield return go;
                    foreach (var c in go.components.ToList()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
                }
        }

        static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
                foreach (var g in Hierarchy(child.gameObject)) yield return g;
        }

        internal static void AddToScene(GameObject root)
        {
            foreach (var g in Hierarchy(root))
            {
                g.isAsset = false;
                if (!sceneObjects.Contains(g)) sceneObjects.Add(g);
                foreach (var c in g.components) if (c is Behaviour b && !behaviours.Contains(b)) behaviours.Add(b);
            }
        }

        // Awake and OnEnable for a new clone's active behaviours before Instantiate returns.
        internal static void ActivateNew(GameObject root)
        {
            if (building) return;
            foreach (var g in Hierarchy(root))
                foreach (var c in g.components.ToList())
                    if (c is Behaviour b && !b.destroyed && b.go.activeInHierarchy) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (!b.destroyed && b.isActiveAndEnabled && !b.enableSent) { b.enableSent = true; Send(b, "OnEnable"); }
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is Behaviour b) || c.go.isAsset) return;
            behaviours.Add(b);
            if (!building && c.go.activeInHierarchy) Wake(b);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (building || b.go == null || b.go.isAsset || !b.go.activeInHierarchy || !b.awoken) return;
            if (b.enabledFlag && !b.enableSent) { b.enableSent = true; Send(b, "OnEnable"); }
            else if (!b.enabledFlag && b.enableSent) { b.enableSent = false; Send(b, "OnDisable"); }
        }

        internal static void HierarchyActiveChanged(GameObject root, bool nowActive)
        {
            if (root.isAsset || building) return;
            var affected = new List<GameObject>();
            Collect(root, affected);
            foreach (var g in affected)
                foreach (var c in g.components.ToList())
                {
                    if (!(c is Behaviour b) || b.destroyed) continue;
                    if (nowActive) Wake(b);
                    else
                    {
                        if (b.enableSent) { b.enableSent = false; Send(b, "OnDisable"); }
                        if (b is MonoBehaviour mb) StopCoroutines(mb, co => true);
                    }
                }
        }

        // The objects whose activeInHierarchy follows the root's: the root and its active-self descendants.
        static void Collect(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (var child in g.transform.children.ToList())
                if (child.gameObject.activeSelf) Collect(child.gameObject, into);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroys.Add(new KeyValuePair<Object, double>(obj, time + Math.Max(0, t)));
        }

        internal static void DestroyNow(Object obj) { DestroyNow(obj, true); }

        static void DestroyNow(Object obj, bool messages)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = Hierarchy(go).ToList();
                if (messages && !go.isAsset)
                    foreach (var g in all)
                        foreach (var c in g.components.ToList())
                            if (c is Behaviour b && !b.destroyed && b.enableSent) { b.enableSent = false; Send(b, "OnDisable"); }
                if (messages && !go.isAsset)
                    foreach (var g in all)
                        foreach (var c in g.components.ToList())
                            if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken) Send(mb, "OnDestroy");
                if (go.transform.parent != null) go.transform.SetParentRaw(null);
                foreach (var g in all)
                {
                    g.destroyed = true;
                    sceneObjects.Remove(g);
                    foreach (var c in g.components) Forget(c);
                }
            }
            else if (obj is Component comp)
            {
                if (comp is Transform) { Debug.LogError("Can't destroy Transform component."); return; }
                if (messages && comp is Behaviour b && b.enableSent) { b.enableSent = false; Send(b, "OnDisable"); }
                if (messages && comp is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
                Forget(comp);
                comp.go.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is Behaviour b) behaviours.Remove(b);
            if (c is MonoBehaviour mb) StopCoroutines(mb, co => true);
        }
    }
}
