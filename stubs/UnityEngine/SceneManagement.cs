// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and
// AsyncOperation: scenes are builders the host registers; loading runs at the start of the next
// frame; Single mode first destroys every object not kept by DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool mDone;
        public bool isDone { get { return mDone; } }
        /// <summary>
        /// Progress reads 0.9 until the load runs and 1 after; Unity's progress starts near 0 and
        /// climbs, stopping at 0.9 only while activation is held back.
        /// </summary>
        public float progress { get { return mDone ? 1f : 0.9f; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly string mName;
        internal Scene(string name) { mName = name; }
        public string name { get { return mName; } }
        public static bool operator ==(Scene a, Scene b) { return a.mName == b.mName; }
        public static bool operator !=(Scene a, Scene b) { return a.mName != b.mName; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return mName == null ? 0 : mName.GetHashCode(); }
    }

    public static class SceneManager
    {
        internal const string DontDestroyScene = "DontDestroyOnLoad";
        internal static readonly List<string> names = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static Scene mActive = new Scene("");
        static readonly List<KeyValuePair<AsyncOperation, Action>> pending = new List<KeyValuePair<AsyncOperation, Action>>();

        /// <summary>Host side: a scene's builder (its build index is the registration order).</summary>
        public static void RegisterScene(string name, Action build)
        {
            if (!names.Contains(name)) names.Add(name);
            builders[name] = build;
        }
        internal static void Reset()
        {
            names.Clear(); builders.Clear(); pending.Clear();
            mActive = new Scene("");
        }


        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Queue(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Queue(sceneName, mode); }

        static AsyncOperation Queue(string name, LoadSceneMode mode)
        {
            if (!builders.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings."); return null; }
            var op = new AsyncOperation();
            pending.Add(new KeyValuePair<AsyncOperation, Action>(op, () => Load(name, mode)));
            return op;
        }

        /// <summary>
        /// Every queued load runs whole inside this one call, so an async load is done by the next
        /// frame, while Unity may spread it over several frames.
        /// </summary>
        internal static void ProcessPending()
        {
            foreach (var p in pending.ToArray())
            {
                pending.Remove(p);
                p.Value();
                p.Key.mDone = true;
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in EngineHost.SceneObjects().ToArray())
                    if (go.transform.parent == null && go.mScene != DontDestroyScene) EngineHost.DestroyNow(go);
            }
            Scene before = mActive;
            mActive = new Scene(name);
            EngineHost.Load(builders[name]);
            if (mode == LoadSceneMode.Additive) mActive = before;
        }
    }
}
