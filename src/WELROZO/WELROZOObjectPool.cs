/*
 * Reuses copies of prefabs: SpawnObject hands back the first inactive copy made from that prefab,
 * or instantiates a new one under the pool, and Despawn makes a copy available again by
 * reparenting and deactivating it. Callers must activate what they get; until they do, the same
 * copy can be handed out again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELROZO
{
    /// <summary>
    /// Pool of copies per prefab (bullets). SpawnObject returns an inactive copy: a free one
    /// (inactive) or a new one. Made on first use when the scene has none.
    /// </summary>
    public class WELROZOObjectPool : MonoBehaviour
    {
        private static WELROZOObjectPool _instance;

        public static WELROZOObjectPool instance
        {
            get
            {
                // A pool in the scene registers itself in Awake; otherwise the first access
                // creates one.
                if (!_instance)
                    _instance = new GameObject("WELROZOObjectPool").AddComponent<WELROZOObjectPool>();
                return _instance;
            }
        }

        private readonly Dictionary<Transform, List<Transform>> pools = new Dictionary<Transform, List<Transform>>();
        private Transform mTrans;

        private void Awake()
        {
            _instance = this;
            mTrans = transform;
        }

        public Transform SpawnObject(Transform prefab)
        {
            List<Transform> list;
            if (!pools.TryGetValue(prefab, out list))
            {
                list = new List<Transform>();
                pools.Add(prefab, list);
            }
            // Copies destroyed elsewhere compare as null and are dropped here.
            list.RemoveAll(x => !x);
            foreach (Transform t in list)
            {
                if (!t.gameObject.activeSelf)
                    return t;
            }
            Transform n = Instantiate(prefab);
            n.SetParent(mTrans);
            n.gameObject.SetActive(false);
            list.Add(n);
            return n;
        }

        public void Despawn(Transform t)
        {
            t.SetParent(mTrans);
            t.gameObject.SetActive(false);
        }
    }
}
