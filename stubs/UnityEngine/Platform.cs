// Stand-in for UnityEngine's Input (set by the host), KeyCode, Touch, Screen, Application
// (persistentDataPath on disk and the bundle identifier, settable by the host), PlayerPrefs
// (a JSON file in persistentDataPath), Resources (assets registered by the host; TextAssets
// from Resources/ beside the program) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pendingDown = new HashSet<KeyCode>(), pendingUp = new HashSet<KeyCode>();
        static Touch[] mTouches = new Touch[0];

        // ---- host side ----
        /// <summary>Presses (down) or releases a key; seen by the next frame.</summary>
        public static void SetKey(KeyCode key, bool isDown) { if (isDown) pendingDown.Add(key); else pendingUp.Add(key); }
        public static void SetTouches(params Touch[] touches) { mTouches = touches ?? new Touch[0]; }
        internal static void NextFrame()
        {
            down.Clear(); up.Clear();
            foreach (var k in pendingDown) if (held.Add(k)) down.Add(k);
            foreach (var k in pendingUp) if (held.Remove(k)) up.Add(k);
            pendingDown.Clear(); pendingUp.Clear();
        }
        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); pendingDown.Clear(); pendingUp.Clear();
            mTouches = new Touch[0]; mousePosition = Vector3.zero;
        }

        // ---- Unity API ----
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
        /// <summary>
        /// The host sets the mouse position here; in Unity it is read-only and follows the pointer.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return mTouches.Length; } }
        public static Touch[] touches { get { return (Touch[])mTouches.Clone(); } }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size is a settable value starting at 1080 by 1920; in Unity width and height are
        /// read-only and report the actual window or display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian = 18, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
        Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai,
        Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        static string mPersistent = Path.Combine(Path.GetTempPath(), "unity-stub", "persistent");
        static bool mMade;
        /// <summary>
        /// The data path sits under the system temp folder and the host can replace it, in which
        /// case the folder is created on the next read; Unity's path is fixed per platform and
        /// read-only.
        /// </summary>
        public static string persistentDataPath
        {
            get { if (!mMade) { Directory.CreateDirectory(mPersistent); mMade = true; } return mPersistent; }
            set { mPersistent = value; mMade = false; }
        }
        /// <summary>
        /// Both report true here whatever the platform; in Unity isMobilePlatform is true only on
        /// mobile devices, and isPlaying is false in the editor outside Play mode.
        /// </summary>
        public static bool isMobilePlatform { get { return true; } }
        public static bool isPlaying { get { return true; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string identifier { get; set; }

        /// <summary>Host side: the last address OpenURL was asked to open, and whether Quit was called.</summary>
        public static string lastOpenedURL { get; set; }
        public static bool quitRequested { get; set; }
        public static void OpenURL(string url) { lastOpenedURL = url; }
        public static void Quit() { quitRequested = true; EngineHost.Quit(); }
    }

    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> i = new Dictionary<string, int>(); public Dictionary<string, float> f = new Dictionary<string, float>(); public Dictionary<string, string> s = new Dictionary<string, string>(); }
        static Store store;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
        static Store Data
        {
            get
            {
                string p = FilePath;
                if (store == null || loadedFrom != p)
                {
                    loadedFrom = p;
                    store = File.Exists(p) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(p)) ?? new Store() : new Store();
                }
                return store;
            }
        }
        static void Remove(string key) { Data.i.Remove(key); store.f.Remove(key); store.s.Remove(key); }

        /// <summary>
        /// Each set rewrites the whole JSON file at once, so values are on disk without a call to
        /// Save; Unity keeps changes in memory until Save or a normal quit.
        /// </summary>
        public static void SetInt(string key, int value) { Remove(key); store.i[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); store.s[key] = value; Save(); }
        public static int GetInt(string key, int defaultValue = 0) { return Data.i.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.s.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void DeleteAll() { store = new Store(); loadedFrom = FilePath; Save(); }
        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data)); }
        internal static void Reset() { store = null; loadedFrom = null; }
    }

    public class TextAsset : Object
    {
        readonly byte[] mBytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { mBytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { mBytes = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(mBytes).TrimStart('\uFEFF'); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();
        static readonly Dictionary<string, TextAsset> files = new Dictionary<string, TextAsset>();
        static readonly string[] extensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".yaml" };

        /// <summary>Host side: registers an asset under a Resources path (a GameObject becomes a prefab asset).</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go) EngineHost.Prefab(go);
            if (string.IsNullOrEmpty(asset.name)) asset.name = Path.GetFileName(path);
            assets.Add(new KeyValuePair<string, Object>(Norm(path), asset));
        }
        internal static void Reset() { assets.Clear(); files.Clear(); }
        static string Norm(string path) { return path.Replace('\\', '/').Trim('/'); }

        static Object As(Object o, Type type)
        {
            if (type.IsInstanceOfType(o)) return o;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        static TextAsset FromFile(string path)
        {
            if (files.TryGetValue(path, out var t)) return t;
            foreach (var ext in extensions)
            {
                string f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(f)) return files[path] = new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Norm(path);
            foreach (var kv in assets)
                if (kv.Key == path && Object.Alive(kv.Value)) { var o = As(kv.Value, systemTypeInstance); if (o != null) return o; }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return FromFile(path);
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Norm(path);
            var list = new List<Object>();
            foreach (var kv in assets)
                if ((path == "" || kv.Key == path || kv.Key.StartsWith(path + "/")) && Object.Alive(kv.Value))
                {
                    var o = As(kv.Value, systemTypeInstance);
                    if (o != null) list.Add(o);
                }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                if (Directory.Exists(dir))
                    foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal))
                        if (extensions.Contains(Path.GetExtension(f)))
                        {
                            string rel = Path.GetRelativePath(Path.Combine(AppContext.BaseDirectory, "Resources"), f).Replace('\\', '/');
                            list.Add(FromFile(rel.Substring(0, rel.Length - Path.GetExtension(f).Length)));
                        }
            }
            return list.ToArray();
        }

    }
}
