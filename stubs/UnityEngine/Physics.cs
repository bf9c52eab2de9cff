// Stand-in for the Unity engine's physics (not Unity itself). Colliders and rigidbodies keep their values and
// moving a rigidbody moves its transform; nothing pushes bodies apart. Each physics step (Physics.Simulate, from the
// frame loop after FixedUpdate) sends the contact messages of overlapping colliders (their bounds) where at least one
// has a rigidbody: OnTriggerEnter/Stay/Exit when either is a trigger, else OnCollisionEnter/Stay/Exit when a body is
// not kinematic. Queries test the colliders' bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Collide = 2 }

    public class Collider : Component
    {
        bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get; set; }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        /// <summary>
        /// The box ignores the transform's rotation, so a turned collider keeps its local-axis
        /// extents. Unity's bounds is the world-axis box around the rotated shape.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.TransformPoint(LocalCenter), Vector3.Scale(transform.lossyScale, LocalSize)); } }
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Physics.HitBounds(this, ray, maxDistance, out hitInfo); }
        /// <summary>The rigidbody on the collider's object or the nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalSize { get { return size; } }
        internal override Vector3 LocalCenter { get { return center; } }
    }
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Vector3 LocalSize { get { return Vector3.one * radius * 2f; } }
        internal override Vector3 LocalCenter { get { return center; } }
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override Vector3 LocalSize { get { var s = Vector3.one * radius * 2f; s[direction] = Math.Max(height, radius * 2f); return s; } }
        internal override Vector3 LocalCenter { get { return center; } }
    }
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        /// <summary>
        /// The center stays at zero rather than at the mesh bounds' center, as Unity uses.
        /// </summary>
        internal override Vector3 LocalSize { get { return sharedMesh != null ? sharedMesh.bounds.size : Vector3.one; } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        /// <summary>
        /// The body jumps to the point at once. Unity's MovePosition moves it during the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector3 p) { transform.position = p; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
    }
    /// <summary>What a collision message carries: the other collider, its body (whose object it names) and the contacts.</summary>
    public class Collision
    {
        public Collision() { }
        public Collision(Collider other) { collider = other; rigidbody = other != null ? other.attachedRigidbody : null; }
        public Collider collider { get; set; }
        public Rigidbody rigidbody { get; set; }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : null; } }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
    }
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1;
        public static bool queriesHitTriggers { get; set; } = true;

        static IEnumerable<Collider> Colliders(int mask, QueryTriggerInteraction q)
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && ((1 << c.gameObject.layer) & mask) != 0
                && (!c.isTrigger || q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers)));
        }
        internal static bool HitBounds(Collider c, Ray ray, float max, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            var b = c.bounds;
            // Because tmin starts at 0, a ray starting inside a box hits it at distance 0. Unity's
            // raycasts do not detect a collider that contains the ray's origin.
            float tmin = 0f, tmax = max;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
                if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) return false; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            var n = Vector3.zero; if (axis >= 0) n[axis] = -Math.Sign(ray.direction[axis]);
            hit = new RaycastHit { point = ray.GetPoint(tmin), distance = tmin, collider = c, normal = axis >= 0 ? n : -ray.direction };
            return true;
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders(layerMask, q)) if (HitBounds(c, ray, maxDistance, out var h)) hits.Add(h);
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var all = RaycastAll(ray, maxDistance, layerMask, q);
            hitInfo = all.FirstOrDefault();
            return all.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, q); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return Raycast(new Ray(origin, direction), out _, maxDistance, layerMask, q); }
        /// <summary>The sweep as a ray from the capsule's leading point: the end farthest along the direction (the middle when
        /// both ends lead alike), out by the radius.</summary>
        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            // Only colliders on this single line are found, so this can miss something that
            // Unity's swept capsule would touch off to the side.
            var d = direction.normalized;
            float a = Vector3.Dot(point1, d), b = Vector3.Dot(point2, d);
            var end = Math.Abs(a - b) < 1e-4f ? (point1 + point2) / 2f : a > b ? point1 : point2;
            return Raycast(end + d * radius, d, out hitInfo, maxDistance, layerMask, q);
        }
        // ---- the step's contacts ----
        // Each pair of overlapping colliders, the moving one first, and whether it is a trigger contact.
        static Dictionary<(Collider, Collider), bool> s_Contacts = new Dictionary<(Collider, Collider), bool>();

        internal static void Reset() { s_Contacts.Clear(); }

        /// <summary>One physics step's contact messages: a new overlapping pair enters, a kept one stays, a parted one
        /// exits; a pair whose collider was switched off or whose object went away is dropped without a message.</summary>
        internal static void Simulate()
        {
            var colliders = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();
            var bodies = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            var now = new Dictionary<(Collider, Collider), bool>();
            foreach (var a in colliders)
            {
                var body = bodies[a];
                if (body == null) continue;
                foreach (var b in colliders)
                {
                    var other = bodies[b];
                    // Two moving bodies make their pair once; a body's own colliders make none.
                    if (other == body || (other != null && b.GetInstanceID() < a.GetInstanceID())) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && body.isKinematic && (other == null || other.isKinematic)) continue;
                    if (a.bounds.Intersects(b.bounds)) now[(a, b)] = trigger;
                }
            }
            foreach (var pair in s_Contacts)
                if (!now.ContainsKey(pair.Key) && Live(pair.Key.Item1) && Live(pair.Key.Item2))
                    Send(pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit");
            var before = s_Contacts;
            s_Contacts = now;
            foreach (var pair in now)
                Send(pair.Key.Item1, pair.Key.Item2, pair.Value, before.ContainsKey(pair.Key) ? "Stay" : "Enter");
        }

        static bool Live(Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

        static void Send(Collider a, Collider b, bool trigger, string phase)
        {
            Tell(a, b, trigger, phase);
            Tell(b, a, trigger, phase);
        }

        /// <summary>A collider's object and its body's object (when that is another) hear of the other collider.</summary>
        static void Tell(Collider to, Collider other, bool trigger, string phase)
        {
            if (!Live(to) || !Live(other)) return;
            object value = other;
            if (!trigger)
            {
                var b = to.bounds; var o = other.bounds;
                var point = (Vector3.Max(b.min, o.min) + Vector3.Min(b.max, o.max)) / 2f;
                value = new Collision(other) { contacts = new[] { new ContactPoint { point = point } } };
            }
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            to.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
            var body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject && Live(to))
                body.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            return Colliders(layerMask, q).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }
    }

    // ---- 2D ----
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }
    public class BoxCollider2D : Collider2D { }
    public class CircleCollider2D : Collider2D { public float radius { get; set; } = 0.5f; }
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];
        public int pathCount { get; set; } = 1;
        /// <summary>
        /// The index is ignored, so every path gives the same points array. Unity gives the points
        /// of the requested path.
        /// </summary>
        public Vector2[] GetPath(int index) { return points; }
    }
    public class Rigidbody2D : Component
    {
        public float gravityScale { get; set; } = 1f;
        public bool freezeRotation { get; set; }
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
        public void MovePosition(Vector2 p) { position = p; }
    }
}
