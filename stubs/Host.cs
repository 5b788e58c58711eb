// Stand-in for the engine's player loop (UnityEngine): what the host program calls to register
// the build, load a scene, step a frame and set the input, and what the stand-ins recorded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<string, Action>> build = new List<KeyValuePair<string, Action>>();
        internal static readonly Dictionary<string, Object[]> resources = new Dictionary<string, Object[]>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static List<MonoBehaviour> waking;
        internal static int activeScene = -1;
        static int pendingScene = -1;

        /// <summary>The fingers on the screen this frame, set by the host.</summary>
        public static Touch[] Touches = new Touch[0];
        /// <summary>The keys pressed this frame; cleared after each frame.</summary>
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static Vector3 Acceleration;
        /// <summary>Where Debug.Log and the scripts' exceptions are written.</summary>
        public static TextWriter Log = Console.Error;
        /// <summary>Each exception a script threw, with the script's name.</summary>
        public static readonly List<string> Exceptions = new List<string>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested;

        /// <summary>Every live object outside the assets, in the order they were made.</summary>
        public static IReadOnlyList<GameObject> Objects { get { return objects; } }

        public static void RegisterScene(string name, Action buildScene)
        {
            build.Add(new KeyValuePair<string, Action>(name, buildScene));
        }

        public static void AddResource(string path, params Object[] items) { resources[path] = items; }

        /// <summary>The data folder for the player's files and PlayerPrefs.</summary>
        public static void SetDataPath(string path)
        {
            Directory.CreateDirectory(path);
            Application.persistentDataPath = path;
            PlayerPrefs.Load();
        }

        /// <summary>Makes an object and its children an asset: never in a scene, never run.</summary>
        public static T Prefab<T>(T prefab) where T : Object
        {
            GameObject go = prefab as GameObject ?? ((Component)(Object)prefab).gameObject;
            objects.Remove(go);
            go.isAsset = true;
            foreach (Component c in go.components)
            {
                c.awoken = c.live = c.started = false;
                if (c is MonoBehaviour b) scripts.Remove(b);
            }
            foreach (Transform child in go.transform.children) Prefab(child.gameObject);
            return prefab;
        }

        /// <summary>Ends everything, as a new start of the program would.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            scripts.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            build.Clear();
            resources.Clear();
            activeScene = pendingScene = -1;
            Time.time = 0;
            Time.frameCount = 0;
            Touches = new Touch[0];
            KeysDown.Clear();
            Acceleration = Vector3.zero;
            Exceptions.Clear();
            OpenedUrls.Clear();
            QuitRequested = false;
        }

        public static void LoadScene(int index)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.keepOnLoad && !go.destroyed) DestroyNow(go);
            activeScene = index;
            waking = new List<MonoBehaviour>();
            try { build[index].Value(); }
            finally
            {
                List<MonoBehaviour> built = waking;
                waking = null;
                foreach (MonoBehaviour b in built) Wake(b);
            }
            SceneManager.RaiseLoaded(SceneManager.GetActiveScene());
        }

        internal static void RequestLoad(int index) { pendingScene = index; }

        /// <summary>One frame of 1/60 s: Start, Update, coroutines, then destroys and a scene load.</summary>
        public static void Step()
        {
            // Every frame here is exactly 1/60 s, unlike the engine, where deltaTime is the
            // measured length of the last frame.
            Time.deltaTime = 1f / 60f;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            MonoBehaviour[] now = scripts.ToArray();
            foreach (MonoBehaviour b in now)
                if (!b.started && Runs(b)) { b.started = true; Call(b, "Start"); }
            // Only Start, Update and coroutines run each frame here. FixedUpdate and LateUpdate,
            // which the engine also calls, are never called.
            foreach (MonoBehaviour b in now)
                if (b.started && Runs(b)) Call(b, "Update");
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else if (co.Ready) co.Advance();
            }
            coroutines.RemoveAll(co => co.done);
            EndOfFrame();
            KeysDown.Clear();
        }

        static void EndOfFrame()
        {
            Object[] queued = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (Object o in queued)
            {
                if (o.destroyed) continue;
                if (o is GameObject go) DestroyNow(go);
                else if (o is Component c) { Disable(c); c.destroyed = true; c.gameObject.components.Remove(c); scripts.Remove(c as MonoBehaviour); }
                else o.destroyed = true;
            }
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadScene(index);
            }
        }

        static bool Runs(MonoBehaviour b) { return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy; }

        /// <summary>
        /// Destroying here calls OnDisable on live scripts but never OnDestroy, which the engine
        /// calls on each destroyed script.
        /// </summary>
        static void DestroyNow(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            foreach (Component c in go.components)
            {
                Disable(c);
                c.destroyed = true;
                if (c is MonoBehaviour b) scripts.Remove(b);
            }
            go.transform.SetParent(null, false);
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            scripts.Add(b);
            if (waking != null) waking.Add(b);
            else if (!c.gameObject.isAsset && c.gameObject.activeInHierarchy) Wake(b);
        }

        // Awake and OnEnable for every script of a copy or a newly active object.
        internal static void Wake(GameObject go)
        {
            foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>())
            {
                if (!b.awoken && !scripts.Contains(b)) scripts.Add(b);
                if (waking != null) waking.Add(b); else Wake(b);
            }
        }

        static void Wake(MonoBehaviour b)
        {
            if (b.destroyed || b.gameObject.isAsset || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.live && !b.destroyed) { b.live = true; Call(b, "OnEnable"); }
        }

        static void Disable(Component c)
        {
            if (c.live) { c.live = false; Call((MonoBehaviour)c, "OnDisable"); }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (go.isAsset) return;
            if (active) Wake(go);
            else
            {
                var all = new List<Component>();
                go.CollectInChildren(typeof(MonoBehaviour), all, true);
                all.ForEach(Disable);
            }
        }

        internal static void EnableChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour m)) return;
            if (b.enabled) Wake(m); else Disable(m);
        }

        // Scripts' methods are found by name, private or public, as the engine does.
        static void Call(MonoBehaviour b, string method)
        {
            Type type = b.GetType();
            string key = type.FullName + "." + method;
            if (!methods.TryGetValue(key, out MethodInfo info))
            {
                info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                methods[key] = info;
            }
            if (info == null) return;
            // The returned value is dropped, so a Start or other message declared as IEnumerator
            // never runs its body. The engine runs such a Start as a coroutine.
            try { info.Invoke(b, null); }
            catch (TargetInvocationException e) { Report(b, method, e.InnerException); }
        }

        internal static void Report(MonoBehaviour b, string where, Exception e)
        {
            string line = (b == null ? "" : b.GetType().Name + ".") + where + (b == null ? "" : " on " + b.name) + ": " + e;
            Exceptions.Add(line);
            Log.WriteLine(line);
        }
    }
}
