// Stand-in for the Unity engine's physics (not Unity itself). Colliders and rigidbodies keep their values and
// moving a rigidbody or a CharacterController moves its transform; no collision or trigger message is sent by
// itself (the host or a test sends it, as the physics engine would). Queries test the colliders' bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum ForceMode2D { Force, Impulse }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Collider : Component
    {
        bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
        public float contactOffset { get; set; } = 0.01f;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        public Bounds bounds { get { return new Bounds(transform.TransformPoint(LocalCenter), Vector3.Scale(transform.lossyScale, LocalSize)); } }
        public Vector3 ClosestPoint(Vector3 position) { return bounds.ClosestPoint(position); }
        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Physics.HitBounds(this, ray, maxDistance, out hitInfo); }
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
        internal override Vector3 LocalSize { get { return sharedMesh != null ? sharedMesh.bounds.size : Vector3.one; } }
    }
    public sealed class TerrainCollider : Collider { }
    public class WheelCollider : Collider { }

    public class CharacterController : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 center { get; set; }
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public float skinWidth { get; set; } = 0.08f;
        public bool detectCollisions { get; set; } = true;
        public bool isGrounded { get; private set; } = true;
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }
        internal override Vector3 LocalSize { get { return new Vector3(radius * 2f, height, radius * 2f); } }
        internal override Vector3 LocalCenter { get { return center; } }
        /// <summary>Moves by the motion; with no ground in this world, the character stands where it is on y.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            transform.position += motion;
            isGrounded = true;
            collisionFlags = CollisionFlags.None;
            return collisionFlags;
        }
        public bool SimpleMove(Vector3 speed) { Move(new Vector3(speed.x, 0f, speed.z) * Time.deltaTime); return isGrounded; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
        public float sleepThreshold { get; set; } = 0.005f;
        public Vector3 centerOfMass { get; set; }
        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion r) { transform.rotation = r; }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            var d = position - explosionPosition;
            if (d.magnitude <= explosionRadius) AddForce(d.normalized * explosionForce * (1f - d.magnitude / explosionRadius), mode);
        }
        public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { }
        public bool IsSleeping() { return velocity == Vector3.zero; }
    }
    public sealed class PhysicMaterial : Object { public float dynamicFriction { get; set; } = 0.6f; public float staticFriction { get; set; } = 0.6f; public float bounciness { get; set; } }
    public class Joint : Component { public Rigidbody connectedBody { get; set; } }
    public class FixedJoint : Joint { }
    public class HingeJoint : Joint { }
    public class SpringJoint : Joint { }
    public class ConstantForce : Behaviour { public Vector3 force { get; set; } }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider thisCollider { get; set; }
        public Collider otherCollider { get; set; }
        public float separation { get; set; }
    }
    /// <summary>What a collision message carries; the host or a test builds it when it sends OnCollisionEnter.</summary>
    public class Collision
    {
        public Collision() { }
        public Collision(Collider other) { collider = other; }
        public Collider collider { get; set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Vector3 relativeVelocity { get; set; }
        public Vector3 impulse { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
    }
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Vector2 textureCoord { get { return Vector2.zero; } }
        public int triangleIndex { get { return -1; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1, IgnoreRaycastLayer = 4;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static float bounceThreshold { get; set; } = 2f;
        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) { }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return false; }

        static IEnumerable<Collider> Colliders(int mask, QueryTriggerInteraction q)
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && ((1 << c.gameObject.layer) & mask) != 0
                && (!c.isTrigger || q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers)));
        }
        internal static bool HitBounds(Collider c, Ray ray, float max, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            var b = c.bounds;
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
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return RaycastAll(new Ray(origin, direction), maxDistance, layerMask, q); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var all = RaycastAll(ray, maxDistance, layerMask, q);
            hitInfo = all.FirstOrDefault();
            return all.Length > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return Raycast(ray, out _, maxDistance, layerMask, q); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, q); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return Raycast(new Ray(origin, direction), out _, maxDistance, layerMask, q); }
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var all = RaycastAll(ray, maxDistance, layerMask, q);
            int n = Math.Min(all.Length, results.Length);
            Array.Copy(all, results, n);
            return n;
        }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return Raycast(start, end - start, (end - start).magnitude, layerMask, q); }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask, q); }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return Raycast(origin, direction, out hitInfo, maxDistance, layerMask, q); }
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return Raycast(ray, out hitInfo, maxDistance, layerMask, q); }
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return RaycastAll(origin, direction, maxDistance, layerMask, q); }
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return RaycastAll(ray, maxDistance, layerMask, q); }
        /// <summary>The sweep as a ray from the capsule's leading point: the end farthest along the direction (the middle when
        /// both ends lead alike), out by the radius.</summary>
        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var d = direction.normalized;
            float a = Vector3.Dot(point1, d), b = Vector3.Dot(point2, d);
            var end = Math.Abs(a - b) < 1e-4f ? (point1 + point2) / 2f : a > b ? point1 : point2;
            return Raycast(end + d * radius, d, out hitInfo, maxDistance, layerMask, q);
        }
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return Raycast(center, direction, out hitInfo, maxDistance, layerMask, q); }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            return Colliders(layerMask, q).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var all = OverlapSphere(position, radius, layerMask, q);
            int n = Math.Min(all.Length, results.Length);
            Array.Copy(all, results, n);
            return n;
        }
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default(Quaternion), int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var box = new Bounds(center, halfExtents * 2f);
            return Colliders(layerMask, q).Where(c => c.bounds.Intersects(box)).ToArray();
        }
        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var b = new Bounds((point0 + point1) / 2f, Vector3.zero); b.Encapsulate(point0); b.Encapsulate(point1); b.Expand(radius * 2f);
            return Colliders(layerMask, q).Where(c => c.bounds.Intersects(b)).ToArray();
        }
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return OverlapSphere(position, radius, layerMask, q).Length > 0; }
        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default(Quaternion), int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return OverlapBox(center, halfExtents, orientation, layerMask, q).Length > 0; }
    }

    // ---- 2D ----
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        internal virtual Vector2 LocalSize { get { return Vector2.one; } }
        public Bounds bounds { get { return new Bounds(transform.TransformPoint(offset), Vector3.Scale(transform.lossyScale, LocalSize)); } }
        public bool OverlapPoint(Vector2 point) { var b = bounds; return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y; }
        public bool IsTouching(Collider2D other) { return bounds.Intersects(other.bounds); }
    }
    public class BoxCollider2D : Collider2D { public Vector2 size { get; set; } = Vector2.one; internal override Vector2 LocalSize { get { return size; } } }
    public class CircleCollider2D : Collider2D { public float radius { get; set; } = 0.5f; internal override Vector2 LocalSize { get { return Vector2.one * radius * 2f; } } }
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];
        public int pathCount { get; set; } = 1;
        public Vector2[] GetPath(int index) { return points; }
        public void SetPath(int index, Vector2[] p) { points = p; }
    }
    public class EdgeCollider2D : Collider2D { public Vector2[] points { get; set; } = new Vector2[0]; }
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public float drag { get; set; }
        public bool isKinematic { get; set; }
        public RigidbodyType2D bodyType { get; set; }
        public bool freezeRotation { get; set; }
        public bool simulated { get; set; } = true;
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
        public float rotation { get { return transform.eulerAngles.z; } set { transform.eulerAngles = new Vector3(0, 0, value); } }
        public void MovePosition(Vector2 p) { position = p; }
        public void MoveRotation(float angle) { rotation = angle; }
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) { velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime; }
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) { }
        public void Sleep() { velocity = Vector2.zero; }
        public void WakeUp() { }
    }
    public class Collision2D
    {
        public Collider2D collider { get; set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Vector2 relativeVelocity { get; set; }
    }
    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public Collider2D collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1;
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var all = RaycastAll(origin, direction, distance, layerMask);
            return all.Length > 0 ? all[0] : default(RaycastHit2D);
        }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var ray = new Ray(origin, direction);
            var hits = new List<RaycastHit2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
                float best = -1f;
                for (float t = 0f; t <= Math.Min(distance, 1000f); t += 0.05f) if (c.OverlapPoint(ray.GetPoint(t))) { best = t; break; }
                if (best >= 0f) hits.Add(new RaycastHit2D { collider = c, distance = best, point = ray.GetPoint(best), normal = -direction.normalized });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) { return OverlapPointAll(point, layerMask).FirstOrDefault(); }
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => ((1 << c.gameObject.layer) & layerMask) != 0 && c.OverlapPoint(point)).ToArray();
        }
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) { return OverlapCircleAll(point, radius, layerMask).FirstOrDefault(); }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => ((1 << c.gameObject.layer) & layerMask) != 0 && c.bounds.SqrDistance(point) <= radius * radius).ToArray();
        }
        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true) { }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }
    }
}
