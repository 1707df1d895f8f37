// Stand-in for the Unity player loop (EngineHost is host side, not Unity API): the object
// registry, messages by reflection, activation, destruction, and the frame the host drives
// (Start, FixedUpdate, triggers, Update, coroutines, Invoke, LateUpdate, end of frame, Destroy
// queue). Also UnityEngine's Time (advanced by the frames) and Debug (Log only with the
// UNITY_STUB_LOG environment variable; errors always to stderr).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static int loading;

        internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

        /// <summary>Messages (LogError/LogException) written since the last Reset.</summary>
        public static readonly List<string> Errors = new List<string>();

        public static IEnumerable<GameObject> AllGameObjects { get { return SceneObjects().ToArray(); } }
        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.mDestroyed && !g.IsAsset); }

        /// <summary>Marks a GameObject (and its children) as a prefab asset: it is not in any scene,
        /// gets no messages and is not found by lookups; Instantiate makes live copies.</summary>
        public static GameObject Prefab(GameObject go) { go.mAsset = true; return go; }

        /// <summary>Runs build with Awake/OnEnable held back (as while Unity loads a scene), then
        /// wakes every active object in creation order.</summary>
        public static void Load(Action build)
        {
            loading++;
            try { build(); }
            finally { loading--; }
            if (loading == 0) foreach (var go in objects.ToArray()) Wake(go, false);
        }

        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            Input.NextFrame();
            SceneManagement.SceneManager.ProcessPending();
            bool again = true;
            while (again)
            {
                again = false;
                foreach (var b in behaviours.ToArray())
                    if (b.mEnableCalled && !b.mStarted && !b.mDestroyed) { b.mStarted = true; Send(b, "Start"); again = true; }
            }
            // FixedUpdate runs once per frame here, with that frame's step, while Unity runs it
            // zero or more times per frame at Time.fixedDeltaTime.
            Broadcast("FixedUpdate");
            Physics.StepTriggers();
            Broadcast("Update");
            StepCoroutines(false);
            foreach (var inv in invokes.ToArray())
            {
                if (Time.time < inv.at || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (Object.Alive(inv.owner) && !Send(inv.owner, inv.method))
                    Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
            }
            Broadcast("LateUpdate");
            StepCoroutines(true);
            foreach (var d in destroyQueue.ToArray())
                if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
            objects.RemoveAll(g => g.mDestroyed);
            behaviours.RemoveAll(b => b.mDestroyed);
            coroutines.RemoveAll(c => c.mDone);
        }

        public static void RunFor(float seconds, float deltaTime = 1f / 60f)
        {
            float end = Time.unscaledTime + seconds - 1e-4f;
            while (Time.unscaledTime < end) Frame(deltaTime);
        }

        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (!go.mDestroyed && go.transform.mParent == null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); Errors.Clear();
            loading = 0;
            Physics.Reset();
            Resources.Reset();
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.Reset();
            Input.Reset();
            Time.Reset();
            Application.lastOpenedURL = null;
            Application.quitRequested = false;
        }

        static void Broadcast(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.mStarted && b.mEnableCalled && !b.mDestroyed) Send(b, message);
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
                if (!c.mDone && c.Ready(endOfFrame)) c.Step();
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methods.TryGetValue(key, out var m)) return m;
            for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= argc && (m == null || mi.GetParameters().Length > m.GetParameters().Length)) m = mi;
            return methods[key] = m;
        }

        /// <summary>Calls a message on a behaviour if it has it (an IEnumerator result runs as a coroutine).</summary>
        internal static bool Send(Behaviour b, string name, object[] args = null)
        {
            var m = FindMethod(b.GetType(), name, args == null ? 0 : args.Length);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
                if (r is IEnumerator e && b is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return true;
        }

        // ---- activation ----
        internal static void WakeBehaviour(Behaviour b)
        {
            if (loading > 0 || b.mDestroyed || !b.gameObject.activeInHierarchy || b.gameObject.IsAsset) return;
            if (!b.mAwoken) { b.mAwoken = true; Send(b, "Awake"); }
            if (b.mEnabled && !b.mEnableCalled && !b.mDestroyed && b.gameObject.activeInHierarchy)
            {
                b.mEnableCalled = true;
                Send(b, "OnEnable");
            }
        }

        internal static void Wake(GameObject go) { Wake(go, true); }
        static void Wake(GameObject go, bool children)
        {
            if (loading > 0 || go.mDestroyed || !go.activeInHierarchy || go.IsAsset) return;
            foreach (var c in go.mComponents.ToArray()) if (c is Behaviour b) WakeBehaviour(b);
            if (children) foreach (var ch in go.transform.mChildren.ToArray()) Wake(ch.gameObject, true);
        }

        internal static void Sleep(GameObject go)
        {
            foreach (var c in go.mComponents.ToArray())
            {
                if (c is Behaviour b && b.mEnableCalled) { b.mEnableCalled = false; Send(b, "OnDisable"); }
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            foreach (var ch in go.transform.mChildren.ToArray()) if (ch.gameObject.mActiveSelf) Sleep(ch.gameObject);
        }

        // ---- destruction ----
        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Sleep(go);
                go.transform.Unlink();
                DestroyTree(go);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.mEnableCalled) { b.mEnableCalled = false; Send(b, "OnDisable"); }
                c.gameObject.mComponents.RemoveAll(x => ReferenceEquals(x, c));
                Gone(c);
            }
            else obj.mDestroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var ch in go.transform.mChildren.ToArray()) DestroyTree(ch.gameObject);
            foreach (var c in go.mComponents.ToArray()) Gone(c);
            go.mDestroyed = true;
        }

        static void Gone(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                invokes.RemoveAll(i => i.owner == (object)mb);
                if (mb.mAwoken) Send(mb, "OnDestroy");
            }
            c.mDestroyed = true;
        }

        /// <summary>Sends OnApplicationPause(paused) to every active behaviour (as when the app goes to the background).</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in behaviours.ToArray()) if (b.mEnableCalled && !b.mDestroyed) Send(b, "OnApplicationPause", new object[] { paused });
        }
        internal static void Quit()
        {
            foreach (var b in behaviours.ToArray()) if (b.mAwoken && !b.mDestroyed) Send(b, "OnApplicationQuit");
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // The step is not capped here, while Unity limits deltaTime to Time.maximumDeltaTime.
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Debug
    {
        static readonly bool verbose = Environment.GetEnvironmentVariable("UNITY_STUB_LOG") != null;
        /// <summary>
        /// Warnings are silent unless UNITY_STUB_LOG is set, while Unity always logs them.
        /// </summary>
        public static void LogWarning(object message) { if (verbose) Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { EngineHost.Errors.Add("" + message); Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { EngineHost.Errors.Add(exception.ToString()); Console.Error.WriteLine(exception); }
    }
}
