// Stand-in for UnityEngine.GameObject: components, active state (OnEnable/OnDisable down the
// hierarchy), tags and layers, component lookups, Find by name or tag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mAsset;
        internal string mScene;
        Transform mTransform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            mScene = SceneManagement.SceneManager.mActive.name;
            Attach(new Transform());
            EngineHost.objects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get { return mTransform; } }
        /// <summary>
        /// Any string is stored as the tag here, while Unity throws for a tag that is not defined
        /// in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is accepted as the layer here, while Unity logs an error for a layer outside 0
        /// to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return mActiveSelf; } }
        public bool activeInHierarchy { get { return mActiveSelf && (transform.mParent == null || transform.mParent.gameObject.activeInHierarchy); } }
        internal bool IsAsset { get { for (var t = transform; t != null; t = t.mParent) if (t.gameObject.mAsset) return true; return false; } }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            bool was = activeInHierarchy;
            mActiveSelf = value;
            if (was == activeInHierarchy) return;
            if (value) EngineHost.Wake(this); else EngineHost.Sleep(this);
        }

        internal void Attach(Component c)
        {
            c.mGameObject = this;
            if (c is Transform t)
            {
                if (mTransform != null)
                {
                    Transform old = mTransform;
                    t.mLocalPosition = old.mLocalPosition; t.mLocalRotation = old.mLocalRotation; t.mLocalScale = old.mLocalScale;
                    t.mParent = old.mParent;
                    if (old.mParent != null) old.mParent.mChildren[old.mParent.mChildren.IndexOf(old)] = t;
                    t.mChildren.AddRange(old.mChildren);
                    foreach (var ch in t.mChildren) ch.mParent = t;
                    mComponents[0] = t;
                    old.mDestroyed = true;
                }
                else mComponents.Add(t);
                mTransform = t;
                return;
            }
            mComponents.Add(c);
            if (c is MonoBehaviour mb) EngineHost.behaviours.Add(mb);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform) && transform is RectTransform) return transform;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is Behaviour b) EngineHost.WakeBehaviour(b);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { foreach (var c in mComponents) if (type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() { return mComponents.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            var c = GetComponent(type);
            if (c != null) return c;
            foreach (var ch in transform.mChildren)
            {
                c = ch.gameObject.GetComponentInChildren(type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); CollectChildren(typeof(T), includeInactive, l); return l.ToArray(); }
        void CollectChildren<T>(Type type, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in mComponents) if (type.IsInstanceOfType(c)) list.Add((T)(object)c);
            foreach (var ch in transform.mChildren.ToArray()) ch.gameObject.CollectChildren(type, includeInactive, list);
        }

        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
        public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }
        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (var t = transform; t != null; t = t.mParent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int i = path.IndexOf('/');
                string first = i < 0 ? path : path.Substring(0, i);
                foreach (var go in EngineHost.SceneObjects())
                {
                    if (go.transform.mParent != null || go.name != first) continue;
                    var t = i < 0 ? go.transform : go.transform.Find(path.Substring(i + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return EngineHost.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }
}
