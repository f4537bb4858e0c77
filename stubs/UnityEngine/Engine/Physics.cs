// Stand-in for Unity's physics query side: Collider (Box), Rigidbody, RaycastHit and
// Physics.Raycast/RaycastNonAlloc. No simulation: rays are tested against each
// active, enabled collider's world-space axis-aligned box; in each physics step two trigger boxes that begin or
// end overlapping get OnTriggerEnter/OnTriggerExit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    /// <summary>A collider: Component with its own enabled switch. World bounds come from the subclass' local box.</summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>The collider's box in its own transform's local space.</summary>
        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);

        /// <summary>World-space axis-aligned box around the local box transformed by the object's transform.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds lb = LocalBounds;
                Transform t = transform;
                if (t == null) return lb;
                Vector3 c = lb.center, e = lb.extents;
                Bounds b = new Bounds(t.TransformPoint(c), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    b.Encapsulate(t.TransformPoint(c + corner));
                }
                return b;
            }
        }

        internal bool IsLive => this && enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBounds => new Bounds(center, size);
    }

    /// <summary>A rigidbody's settings; nothing simulates it.</summary>
    public class Rigidbody : Component
    {
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider => m_Collider;
        /// <summary>The hit rigidbody's transform if the collider has one, else the collider's (as Unity).</summary>
        public Transform transform
        {
            get
            {
                if (m_Collider == null) return null;
                var rb = m_Collider.attachedRigidbody;
                return rb != null ? rb.transform : m_Collider.transform;
            }
        }
        public Rigidbody rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public static bool queriesHitTriggers { get; set; } = true;

        internal static bool HitBox(Bounds b, Ray ray, out float distance, out Vector3 normal)
        {
            normal = Vector3.zero;
            // A ray that starts inside a box still counts as a hit here, with the normal set
            // opposite the ray, whereas Unity's Raycast does not report a collider that the ray
            // starts inside.
            if (!b.IntersectRay(ray, out distance)) return false;
            // Normal of the face the ray enters through (the slab that decided the entry distance).
            if (b.Contains(ray.origin)) { normal = -ray.direction; return true; }
            Vector3 p = ray.GetPoint(distance), c = b.center, e = b.extents;
            float best = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (e[i] <= 0f) continue;
                float d = Math.Abs(Math.Abs(p[i] - c[i]) - e[i]);
                if (d < best) { best = d; normal = Vector3.zero; var n = normal; n[i] = p[i] >= c[i] ? 1f : -1f; normal = n; }
            }
            if (normal == Vector3.zero) normal = -ray.direction;
            return true;
        }

        static HashSet<(BoxCollider, BoxCollider)> s_touching = new HashSet<(BoxCollider, BoxCollider)>();

        /// <summary>The physics step's trigger messages, to both objects of each pair of live trigger boxes that
        /// began (OnTriggerEnter) or ended (OnTriggerExit) overlapping; a pair with a gone box just ends.</summary>
        internal static void StepTriggers()
        {
            // Here only pairs in which both colliders are trigger boxes get messages, and no
            // Rigidbody is needed; in Unity, a trigger paired with any collider gets messages,
            // provided one of the two has a Rigidbody.
            var boxes = Object.FindObjectsOfType<BoxCollider>().Where(b => b.isTrigger && b.IsLive).OrderBy(b => b._seq).ToList();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                    if (boxes[i].bounds.Intersects(boxes[j].bounds)) now.Add((boxes[i], boxes[j]));
            foreach (var (a, b) in now.Where(p => !s_touching.Contains(p)).ToList())
            {
                a.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                b.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
            }
            foreach (var (a, b) in s_touching.Where(p => !now.Contains(p) && p.Item1.IsLive && p.Item2.IsLive).ToList())
            {
                a.SendMessage("OnTriggerExit", b, SendMessageOptions.DontRequireReceiver);
                b.SendMessage("OnTriggerExit", a, SendMessageOptions.DontRequireReceiver);
            }
            s_touching = now;
        }

        private static bool Accepts(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if (!c.IsLive) return false;
            if ((layerMask & (1 << c.gameObject.layer)) == 0) return false;
            if (c.isTrigger)
            {
                if (q == QueryTriggerInteraction.Ignore) return false;
                if (q == QueryTriggerInteraction.UseGlobal && !queriesHitTriggers) return false;
            }
            return true;
        }

        private static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            if (ray.direction == Vector3.zero) return hits;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!Accepts(c, layerMask, q)) continue;
                if (HitBox(c.bounds, ray, out float dist, out Vector3 normal) && dist <= maxDistance)
                    hits.Add(new RaycastHit { point = ray.GetPoint(dist), normal = normal, distance = dist, m_Collider = c });
            }
            // Hits are sorted nearest first, so RaycastNonAlloc fills results in distance order,
            // whereas Unity gives RaycastNonAlloc results in no set order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        // ---- Raycast ----
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = Cast(ray, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(ray, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = Cast(ray, maxDistance, layerMask, queryTriggerInteraction);
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }
    }
}
