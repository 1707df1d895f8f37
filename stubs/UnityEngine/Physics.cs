// Stand-in for UnityEngine's physics: Collider/BoxCollider as world axis-aligned boxes (the box's
// corners through the transform), Rigidbody (stored values, no simulation), LayerMask, RaycastHit,
// Physics casts with layer masks, and trigger enter/exit between overlapping colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal bool mEnabled = true;
        public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(true); } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        internal bool Counts { get { return mEnabled && Alive(this) && gameObject.activeInHierarchy && !gameObject.IsAsset; } }

        protected Bounds WorldBox(Vector3 c, Vector3 size)
        {
            Vector3 h = size * 0.5f;
            var b = new Bounds(transform.TransformPoint(c), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds { get { return WorldBox(center, size); } }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
        public Transform transform { get { var rb = rigidbody; return rb != null ? rb.transform : collider?.transform; } }
    }

    [Serializable]
    public struct LayerMask
    {
        /// <summary>
        /// Layer names are a fixed table here; in Unity they come from the project's layer
        /// settings.
        /// </summary>
        static readonly string[] names = new string[32];
        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
            names[8] = "Ground"; names[9] = "Barrier"; names[10] = "EnemyProtect"; names[11] = "ExceptMapCam";
        }
        public int m_Mask;
        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask m) { return m.m_Mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { m_Mask = i }; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public static bool queriesHitTriggers = true;

        static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
            foreach (var go in EngineHost.SceneObjects())
            {
                if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
                foreach (var c in go.mComponents)
                    if (c is Collider col && col.mEnabled && (triggers || !col.isTrigger)) yield return col;
            }
        }

        // Ray against a box: entry distance (a ray that starts inside does not hit, as in Unity).
        static bool RayBox(Vector3 o, Vector3 d, Bounds b, float max, out float t, out Vector3 normal)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            normal = Vector3.zero; t = 0f;
            Vector3 mn = b.min, mx = b.max;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < mn[i] || o[i] > mx[i]) return false;
                    continue;
                }
                float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tmin) { tmin = t1; normal = Vector3.zero; normal[i] = -Math.Sign(d[i]); }
                if (t2 < tmax) tmax = t2;
            }
            if (tmin > tmax || tmin < 0f || tmin > max) return false;
            t = tmin;
            return true;
        }

        /// <summary>
        /// Every cast tests a ray against each collider's axis-aligned world bounds, grown by the
        /// half extents, rather than against the collider's real shape as Unity does. For a box
        /// collider turned 45 degrees about Y, those bounds are wider than the box, so rays passing
        /// beside its corners still hit here.
        /// </summary>
        static bool Cast(Vector3 origin, Vector3 direction, Vector3 halfExtents, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            hit = new RaycastHit();
            Vector3 d = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (var c in Candidates(layerMask, q))
            {
                Bounds b = c.bounds;
                b.extents += halfExtents;
                if (RayBox(origin, d, b, maxDistance, out float t, out Vector3 n) && t < best)
                {
                    best = t;
                    hit = new RaycastHit { collider = c, distance = t, normal = n, point = origin + d * t - Vector3.Scale(n, halfExtents) };
                }
            }
            return hit.collider != null;
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(start, end - start, Vector3.zero, out _, (end - start).magnitude, layerMask, queryTriggerInteraction);
        }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(start, end - start, Vector3.zero, out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);
        }
        /// <summary>
        /// The orientation only widens the box to the axis-aligned box around it, and each target
        /// is a collider's world bounds. So this can report hits that Unity's exact oriented cast
        /// against the true shapes would not.
        /// </summary>
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(center, direction, Extents(halfExtents, orientation), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }
        // Half extents of a rotated box, as an axis-aligned box.
        static Vector3 Extents(Vector3 h, Quaternion q)
        {
            Vector3 ax = q * new Vector3(h.x, 0, 0), ay = q * new Vector3(0, h.y, 0), az = q * new Vector3(0, 0, h.z);
            return new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
        }
        static bool Overlap(Bounds a, Bounds b, float eps)
        {
            Vector3 a0 = a.min, a1 = a.max, b0 = b.min, b1 = b.max;
            return a0.x < b1.x - eps && b0.x < a1.x - eps && a0.y < b1.y - eps && b0.y < a1.y - eps && a0.z < b1.z - eps && b0.z < a1.z - eps;
        }

        // ---- triggers ----
        static readonly Dictionary<(int, int), (Collider, Collider)> contacts = new Dictionary<(int, int), (Collider, Collider)>();
        internal static void Reset() { contacts.Clear(); }

        /// <summary>
        /// Trigger pairs come from the same axis-aligned bounds, not from the true shapes as in
        /// Unity. Boxes that overlap by no more than 1e-4 on any axis, including boxes that only
        /// touch, do not count.
        /// </summary>
        internal static void StepTriggers()
        {
            var cols = new List<Collider>();
            foreach (var go in EngineHost.SceneObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.mComponents) if (c is Collider col && col.mEnabled) cols.Add(col);
            var boxes = cols.Select(c => c.bounds).ToArray();
            var rbs = cols.Select(c => c.attachedRigidbody).ToArray();
            var now = new Dictionary<(int, int), (Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    if (!cols[i].isTrigger && !cols[j].isTrigger) continue;
                    if (rbs[i] == null && rbs[j] == null || rbs[i] == rbs[j]) continue;
                    if (Overlap(boxes[i], boxes[j], 1e-4f)) now[(cols[i].GetInstanceID(), cols[j].GetInstanceID())] = (cols[i], cols[j]);
                }
            foreach (var kv in contacts.ToArray())
                if (!now.ContainsKey(kv.Key)) { contacts.Remove(kv.Key); Notify(kv.Value.Item1, kv.Value.Item2, "OnTriggerExit"); }
            foreach (var kv in now)
                if (!contacts.ContainsKey(kv.Key) && kv.Value.Item1.Counts && kv.Value.Item2.Counts)
                {
                    contacts[kv.Key] = kv.Value;
                    Notify(kv.Value.Item1, kv.Value.Item2, "OnTriggerEnter");
                }
            foreach (var p in contacts.Values.ToArray())
                if (p.Item1.Counts && p.Item2.Counts) Notify(p.Item1, p.Item2, "OnTriggerStay");
        }

        static void Notify(Collider a, Collider b, string message)
        {
            Send(a, b, message);
            Send(b, a, message);
        }
        static void Send(Collider self, Collider other, string message)
        {
            if (!Alive(self.gameObject)) return;
            var gos = new List<GameObject> { self.gameObject };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) gos.Add(rb.gameObject);
            foreach (var go in gos)
                foreach (var c in go.mComponents.ToArray())
                    if (c is MonoBehaviour mb && !mb.mDestroyed && mb.mAwoken) EngineHost.Send(mb, message, new object[] { other });
        }
        static bool Alive(Object o) { return Object.Alive(o); }
    }
}
