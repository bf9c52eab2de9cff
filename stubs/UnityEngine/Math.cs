// Stand-in for the Unity engine's math types (not Unity itself): vectors, quaternions, matrices, Mathf, colours,
// rectangles, bounds, rays, layer masks and a seeded Random, with real math.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2 : IEquatable<Vector2>
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public float this[int i] { get { return i == 0 ? x : i == 1 ? y : throw new IndexOutOfRangeException(); } set { if (i == 0) x = value; else if (i == 1) y = value; else throw new IndexOutOfRangeException(); } }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public static Vector2 up { get { return new Vector2(0, 1); } }
        public static Vector2 down { get { return new Vector2(0, -1); } }
        public static Vector2 left { get { return new Vector2(-1, 0); } }
        public static Vector2 right { get { return new Vector2(1, 0); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public float sqrMagnitude { get { return x * x + y * y; } }
        public Vector2 normalized { get { var m = magnitude; return m > 1e-5f ? this / m : zero; } }
        public void Normalize() { this = normalized; }
        public void Set(float nx, float ny) { x = nx; y = ny; }
        public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }
        public static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
        public static float Angle(Vector2 from, Vector2 to)
        {
            float d = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
            return d < 1e-15f ? 0f : (float)Math.Acos(Mathf.Clamp(Dot(from, to) / d, -1f, 1f)) * Mathf.Rad2Deg;
        }
        public static float SignedAngle(Vector2 from, Vector2 to) { return Angle(from, to) * Mathf.Sign(from.x * to.y - from.y * to.x); }
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
        public static Vector2 LerpUnclamped(Vector2 a, Vector2 b, float t) { return a + (b - a) * t; }
        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDelta)
        {
            var d = target - current; var m = d.magnitude;
            return m <= maxDelta || m == 0f ? target : current + d / m * maxDelta;
        }
        public static Vector2 Scale(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }
        public static Vector2 Min(Vector2 a, Vector2 b) { return new Vector2(Math.Min(a.x, b.x), Math.Min(a.y, b.y)); }
        public static Vector2 Max(Vector2 a, Vector2 b) { return new Vector2(Math.Max(a.x, b.x), Math.Max(a.y, b.y)); }
        public static Vector2 ClampMagnitude(Vector2 v, float max) { return v.sqrMagnitude > max * max ? v.normalized * max : v; }
        public static Vector2 Reflect(Vector2 dir, Vector2 normal) { return dir - 2f * Dot(dir, normal) * normal; }
        public static Vector2 Perpendicular(Vector2 d) { return new Vector2(-d.y, d.x); }
        public static Vector2 SmoothDamp(Vector2 current, Vector2 target, ref Vector2 velocity, float smoothTime, float maxSpeed = float.PositiveInfinity, float deltaTime = -1f)
        {
            if (deltaTime < 0f) deltaTime = Time.deltaTime;
            float vx = velocity.x, vy = velocity.y;
            var r = new Vector2(Mathf.SmoothDamp(current.x, target.x, ref vx, smoothTime, maxSpeed, deltaTime), Mathf.SmoothDamp(current.y, target.y, ref vy, smoothTime, maxSpeed, deltaTime));
            velocity = new Vector2(vx, vy);
            return r;
        }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator *(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        public static Vector2 operator /(Vector2 a, Vector2 b) { return new Vector2(a.x / b.x, a.y / b.y); }
        public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public bool Equals(Vector2 o) { return x == o.x && y == o.y; }
        public override bool Equals(object o) { return o is Vector2 v && Equals(v); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
        public string ToString(string format) { return "(" + x.ToString(format, CultureInfo.InvariantCulture) + ", " + y.ToString(format, CultureInfo.InvariantCulture) + ")"; }
    }

    public struct Vector2Int : IEquatable<Vector2Int>
    {
        public int x, y;
        public Vector2Int(int x, int y) { this.x = x; this.y = y; }
        public static Vector2Int zero { get { return new Vector2Int(0, 0); } }
        public static Vector2Int one { get { return new Vector2Int(1, 1); } }
        public static Vector2Int operator +(Vector2Int a, Vector2Int b) { return new Vector2Int(a.x + b.x, a.y + b.y); }
        public static Vector2Int operator -(Vector2Int a, Vector2Int b) { return new Vector2Int(a.x - b.x, a.y - b.y); }
        public static bool operator ==(Vector2Int a, Vector2Int b) { return a.x == b.x && a.y == b.y; }
        public static bool operator !=(Vector2Int a, Vector2Int b) { return !(a == b); }
        public static implicit operator Vector2(Vector2Int v) { return new Vector2(v.x, v.y); }
        public bool Equals(Vector2Int o) { return this == o; }
        public override bool Equals(object o) { return o is Vector2Int v && this == v; }
        public override int GetHashCode() { return x ^ (y << 2); }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3 : IEquatable<Vector3>
    {
        public const float kEpsilon = 1E-05f;
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }
        public float this[int i]
        {
            get { switch (i) { case 0: return x; case 1: return y; case 2: return z; default: throw new IndexOutOfRangeException("Invalid Vector3 index!"); } }
            set { switch (i) { case 0: x = value; break; case 1: y = value; break; case 2: z = value; break; default: throw new IndexOutOfRangeException("Invalid Vector3 index!"); } }
        }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 back { get { return new Vector3(0, 0, -1); } }
        public static Vector3 positiveInfinity { get { return new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity); } }
        public static Vector3 negativeInfinity { get { return new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public Vector3 normalized { get { return Normalize(this); } }
        public void Normalize() { this = Normalize(this); }
        public void Set(float nx, float ny, float nz) { x = nx; y = ny; z = nz; }
        public void Scale(Vector3 s) { x *= s.x; y *= s.y; z *= s.z; }
        public static Vector3 Normalize(Vector3 v) { var m = v.magnitude; return m > kEpsilon ? v / m : zero; }
        public static float Magnitude(Vector3 v) { return v.magnitude; }
        public static float SqrMagnitude(Vector3 v) { return v.sqrMagnitude; }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
        public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
        public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            float ma = a.magnitude, mb = b.magnitude;
            if (ma < kEpsilon || mb < kEpsilon) return Lerp(a, b, t);
            var q = Quaternion.Slerp(Quaternion.identity, Quaternion.FromToRotation(a, b), t);
            return q * a.normalized * Mathf.Lerp(ma, mb, t);
        }
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var d = target - current; var m = d.magnitude;
            return m <= maxDistanceDelta || m == 0f ? target : current + d / m * maxDistanceDelta;
        }
        public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
        {
            float angle = Angle(current, target) * Mathf.Deg2Rad;
            float t = angle <= 1e-6f ? 1f : Math.Min(1f, maxRadiansDelta / angle);
            var dir = Slerp(current.normalized, target.normalized, t).normalized;
            return dir * Mathf.MoveTowards(current.magnitude, target.magnitude, maxMagnitudeDelta);
        }
        public static float Angle(Vector3 from, Vector3 to)
        {
            float d = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
            return d < 1e-15f ? 0f : (float)Math.Acos(Mathf.Clamp(Dot(from, to) / d, -1f, 1f)) * Mathf.Rad2Deg;
        }
        public static float SignedAngle(Vector3 from, Vector3 to, Vector3 axis) { return Angle(from, to) * Mathf.Sign(Dot(axis, Cross(from, to))); }
        public static Vector3 Project(Vector3 v, Vector3 n) { float d = Dot(n, n); return d < Mathf.Epsilon ? zero : n * Dot(v, n) / d; }
        public static Vector3 ProjectOnPlane(Vector3 v, Vector3 n) { return v - Project(v, n); }
        public static Vector3 Reflect(Vector3 dir, Vector3 n) { return dir - 2f * Dot(n, dir) * n; }
        public static Vector3 ClampMagnitude(Vector3 v, float max) { return v.sqrMagnitude > max * max ? v.normalized * max : v; }
        public static void OrthoNormalize(ref Vector3 normal, ref Vector3 tangent)
        {
            normal = normal.normalized;
            tangent = ProjectOnPlane(tangent, normal).normalized;
        }
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime) { return SmoothDamp(current, target, ref velocity, smoothTime, float.PositiveInfinity, Time.deltaTime); }
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime, float maxSpeed) { return SmoothDamp(current, target, ref velocity, smoothTime, maxSpeed, Time.deltaTime); }
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            float vx = velocity.x, vy = velocity.y, vz = velocity.z;
            var r = new Vector3(Mathf.SmoothDamp(current.x, target.x, ref vx, smoothTime, maxSpeed, deltaTime),
                                Mathf.SmoothDamp(current.y, target.y, ref vy, smoothTime, maxSpeed, deltaTime),
                                Mathf.SmoothDamp(current.z, target.z, ref vz, smoothTime, maxSpeed, deltaTime));
            velocity = new Vector3(vx, vy, vz);
            return r;
        }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public bool Equals(Vector3 o) { return x == o.x && y == o.y && z == o.z; }
        public override bool Equals(object o) { return o is Vector3 v && Equals(v); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
        public string ToString(string format) { return "(" + x.ToString(format, CultureInfo.InvariantCulture) + ", " + y.ToString(format, CultureInfo.InvariantCulture) + ", " + z.ToString(format, CultureInfo.InvariantCulture) + ")"; }
    }

    public struct Vector3Int : IEquatable<Vector3Int>
    {
        public int x, y, z;
        public Vector3Int(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3Int zero { get { return new Vector3Int(0, 0, 0); } }
        public static bool operator ==(Vector3Int a, Vector3Int b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3Int a, Vector3Int b) { return !(a == b); }
        public static implicit operator Vector3(Vector3Int v) { return new Vector3(v.x, v.y, v.z); }
        public bool Equals(Vector3Int o) { return this == o; }
        public override bool Equals(object o) { return o is Vector3Int v && this == v; }
        public override int GetHashCode() { return x ^ (y << 2) ^ (z >> 2); }
    }

    public struct Vector4 : IEquatable<Vector4>
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public Vector4(float x, float y, float z) : this(x, y, z, 0f) { }
        public Vector4(float x, float y) : this(x, y, 0f, 0f) { }
        public float this[int i]
        {
            get { switch (i) { case 0: return x; case 1: return y; case 2: return z; case 3: return w; default: throw new IndexOutOfRangeException(); } }
            set { switch (i) { case 0: x = value; break; case 1: y = value; break; case 2: z = value; break; case 3: w = value; break; default: throw new IndexOutOfRangeException(); } }
        }
        public static Vector4 zero { get { return new Vector4(0, 0, 0, 0); } }
        public static Vector4 one { get { return new Vector4(1, 1, 1, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z + w * w); } }
        public float sqrMagnitude { get { return x * x + y * y + z * z + w * w; } }
        public static Vector4 Lerp(Vector4 a, Vector4 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
        public static float Dot(Vector4 a, Vector4 b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
        public static Vector4 operator +(Vector4 a, Vector4 b) { return new Vector4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w); }
        public static Vector4 operator -(Vector4 a, Vector4 b) { return new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w); }
        public static Vector4 operator *(Vector4 a, float d) { return new Vector4(a.x * d, a.y * d, a.z * d, a.w * d); }
        public static Vector4 operator *(float d, Vector4 a) { return a * d; }
        public static Vector4 operator /(Vector4 a, float d) { return new Vector4(a.x / d, a.y / d, a.z / d, a.w / d); }
        public static bool operator ==(Vector4 a, Vector4 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
        public static bool operator !=(Vector4 a, Vector4 b) { return !(a == b); }
        public static implicit operator Vector4(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0f); }
        public static implicit operator Vector3(Vector4 v) { return new Vector3(v.x, v.y, v.z); }
        public static implicit operator Vector4(Vector2 v) { return new Vector4(v.x, v.y, 0f, 0f); }
        public static implicit operator Vector2(Vector4 v) { return new Vector2(v.x, v.y); }
        public bool Equals(Vector4 o) { return x == o.x && y == o.y && z == o.z && w == o.w; }
        public override bool Equals(object o) { return o is Vector4 v && Equals(v); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
    }

    public struct Quaternion : IEquatable<Quaternion>
    {
        public const float kEpsilon = 1E-06f;
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
        public float this[int i]
        {
            get { switch (i) { case 0: return x; case 1: return y; case 2: return z; case 3: return w; default: throw new IndexOutOfRangeException(); } }
            set { switch (i) { case 0: x = value; break; case 1: y = value; break; case 2: z = value; break; case 3: w = value; break; default: throw new IndexOutOfRangeException(); } }
        }
        public void Set(float nx, float ny, float nz, float nw) { x = nx; y = ny; z = nz; w = nw; }

        internal Quaternion Normalized()
        {
            float m = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
            return m < Mathf.Epsilon ? identity : new Quaternion(x / m, y / m, z / m, w / m);
        }
        public Quaternion normalized { get { return Normalized(); } }
        public static Quaternion Normalize(Quaternion q) { return q.Normalized(); }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
            float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2, xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
            float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
            return new Vector3(
                (1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
                (xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
                (xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
        }
        public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 1f - kEpsilon; }
        public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }
        public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
        public static Quaternion Inverse(Quaternion q)
        {
            float n = Dot(q, q);
            return n < Mathf.Epsilon ? identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }
        public static float Angle(Quaternion a, Quaternion b)
        {
            float d = Math.Min(Math.Abs(Dot(a, b)), 1f);
            return d > 1f - kEpsilon ? 0f : (float)Math.Acos(d) * 2f * Mathf.Rad2Deg;
        }
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            axis = axis.normalized;
            if (axis.sqrMagnitude < Mathf.Epsilon) return identity;
            float h = angle * Mathf.Deg2Rad * 0.5f, s = (float)Math.Sin(h);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
        }
        public void ToAngleAxis(out float angle, out Vector3 axis)
        {
            var q = Normalized();
            angle = 2f * (float)Math.Acos(Mathf.Clamp(q.w, -1f, 1f)) * Mathf.Rad2Deg;
            float s = (float)Math.Sqrt(Math.Max(0f, 1f - q.w * q.w));
            axis = s < 1e-4f ? Vector3.right : new Vector3(q.x / s, q.y / s, q.z / s);
        }
        // Unity's Euler order: Z first, then X, then Y (applied as Y * X * Z).
        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        }
        public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }
        public Vector3 eulerAngles
        {
            get
            {
                var q = Normalized();
                float sinX = 2f * (q.w * q.x - q.y * q.z);
                float ex, ey, ez;
                if (Math.Abs(sinX) > 0.9999f)
                {
                    ex = Math.Sign(sinX) * 90f;
                    ey = (float)Math.Atan2(-2f * (q.x * q.z - q.w * q.y), 1f - 2f * (q.y * q.y + q.z * q.z)) * Mathf.Rad2Deg;
                    ez = 0f;
                }
                else
                {
                    ex = (float)Math.Asin(sinX) * Mathf.Rad2Deg;
                    ey = (float)Math.Atan2(2f * (q.w * q.y + q.x * q.z), 1f - 2f * (q.x * q.x + q.y * q.y)) * Mathf.Rad2Deg;
                    ez = (float)Math.Atan2(2f * (q.w * q.z + q.x * q.y), 1f - 2f * (q.x * q.x + q.z * q.z)) * Mathf.Rad2Deg;
                }
                return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
            }
            set { this = Euler(value); }
        }
        static float Wrap(float a) { a %= 360f; if (a < 0f) a += 360f; return a >= 359.9999f ? 0f : a; }
        public static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            from = from.normalized; to = to.normalized;
            float d = Vector3.Dot(from, to);
            if (d > 0.999999f) return identity;
            if (d < -0.999999f)
            {
                var axis = Vector3.Cross(Vector3.right, from);
                if (axis.sqrMagnitude < 1e-6f) axis = Vector3.Cross(Vector3.up, from);
                return AngleAxis(180f, axis);
            }
            var c = Vector3.Cross(from, to);
            return new Quaternion(c.x, c.y, c.z, 1f + d).Normalized();
        }
        public void SetFromToRotation(Vector3 from, Vector3 to) { this = FromToRotation(from, to); }
        public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            forward = forward.normalized;
            // A zero forward vector gives identity silently here, whereas Unity also logs that the
            // look rotation viewing vector is zero.
            if (forward.sqrMagnitude < Mathf.Epsilon) return identity;
            var right = Vector3.Cross(upwards, forward);
            if (right.sqrMagnitude < 1e-10f) right = Vector3.Cross(Math.Abs(forward.y) < 0.9f ? Vector3.up : Vector3.forward, forward);
            right = right.normalized;
            var up = Vector3.Cross(forward, right);
            float m00 = right.x, m01 = up.x, m02 = forward.x;
            float m10 = right.y, m11 = up.y, m12 = forward.y;
            float m20 = right.z, m21 = up.z, m22 = forward.z;
            float tr = m00 + m11 + m22;
            Quaternion q;
            if (tr > 0f) { float s = (float)Math.Sqrt(tr + 1f) * 2f; q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s); }
            else if (m00 > m11 && m00 > m22) { float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f; q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s); }
            else if (m11 > m22) { float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f; q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s); }
            else { float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f; q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s); }
            return q.Normalized();
        }
        public void SetLookRotation(Vector3 view) { this = LookRotation(view); }
        public void SetLookRotation(Vector3 view, Vector3 up) { this = LookRotation(view, up); }
        public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            float d = Dot(a, b);
            if (d < 0f) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
            if (d > 0.9995f) return LerpUnclamped(a, b, t);
            float th = (float)Math.Acos(d), s = (float)Math.Sin(th);
            float wa = (float)Math.Sin((1f - t) * th) / s, wb = (float)Math.Sin(t * th) / s;
            return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb).Normalized();
        }
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return SlerpUnclamped(a, b, Mathf.Clamp01(t)); }
        public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            if (Dot(a, b) < 0f) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            return new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t).Normalized();
        }
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }
        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            float angle = Angle(from, to);
            return angle == 0f ? to : SlerpUnclamped(from, to, Math.Min(1f, maxDegreesDelta / angle));
        }
        public bool Equals(Quaternion o) { return x == o.x && y == o.y && z == o.z && w == o.w; }
        public override bool Equals(object o) { return o is Quaternion q && Equals(q); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
    }

    public struct Matrix4x4
    {
        public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;
        public float this[int row, int column]
        {
            get { return this[row + column * 4]; }
            set { this[row + column * 4] = value; }
        }
        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
                    case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
                    case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
                    case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
                    default: throw new IndexOutOfRangeException();
                }
            }
            set
            {
                switch (index)
                {
                    case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
                    case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
                    case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
                    case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException();
                }
            }
        }
        public static Matrix4x4 identity { get { return new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 }; } }
        public static Matrix4x4 zero { get { return new Matrix4x4(); } }
        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            var r = new Matrix4x4();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    float s = 0f;
                    for (int k = 0; k < 4; k++) s += a[i, k] * b[k, j];
                    r[i, j] = s;
                }
            return r;
        }
        public static Vector4 operator *(Matrix4x4 m, Vector4 v)
        {
            return new Vector4(m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w, m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
                               m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w, m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
        }
        public Vector3 MultiplyPoint(Vector3 p)
        {
            var v = this * new Vector4(p.x, p.y, p.z, 1f);
            return v.w == 0f ? new Vector3(v.x, v.y, v.z) : new Vector3(v.x / v.w, v.y / v.w, v.z / v.w);
        }
        public Vector3 MultiplyPoint3x4(Vector3 p) { var v = this * new Vector4(p.x, p.y, p.z, 1f); return new Vector3(v.x, v.y, v.z); }
        public Vector3 MultiplyVector(Vector3 p) { var v = this * new Vector4(p.x, p.y, p.z, 0f); return new Vector3(v.x, v.y, v.z); }
        public Vector4 GetColumn(int i) { return new Vector4(this[0, i], this[1, i], this[2, i], this[3, i]); }
        public Vector4 GetRow(int i) { return new Vector4(this[i, 0], this[i, 1], this[i, 2], this[i, 3]); }
        public void SetColumn(int i, Vector4 c) { this[0, i] = c.x; this[1, i] = c.y; this[2, i] = c.z; this[3, i] = c.w; }
        public void SetRow(int i, Vector4 r) { this[i, 0] = r.x; this[i, 1] = r.y; this[i, 2] = r.z; this[i, 3] = r.w; }
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            var r = identity;
            var x = q * new Vector3(s.x, 0, 0); var y = q * new Vector3(0, s.y, 0); var z = q * new Vector3(0, 0, s.z);
            r.SetColumn(0, new Vector4(x.x, x.y, x.z, 0)); r.SetColumn(1, new Vector4(y.x, y.y, y.z, 0));
            r.SetColumn(2, new Vector4(z.x, z.y, z.z, 0)); r.SetColumn(3, new Vector4(pos.x, pos.y, pos.z, 1));
            return r;
        }
        public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) { this = TRS(pos, q, s); }
        public static Matrix4x4 Translate(Vector3 v) { return TRS(v, Quaternion.identity, Vector3.one); }
        public static Matrix4x4 Rotate(Quaternion q) { return TRS(Vector3.zero, q, Vector3.one); }
        public static Matrix4x4 Scale(Vector3 v) { return TRS(Vector3.zero, Quaternion.identity, v); }
        public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
        {
            float f = 1f / (float)Math.Tan(fov * Mathf.Deg2Rad / 2f);
            return new Matrix4x4 { m00 = f / aspect, m11 = f, m22 = -(zFar + zNear) / (zFar - zNear), m23 = -2f * zFar * zNear / (zFar - zNear), m32 = -1f };
        }
        public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar)
        {
            return new Matrix4x4 { m00 = 2f / (right - left), m11 = 2f / (top - bottom), m22 = -2f / (zFar - zNear), m03 = -(right + left) / (right - left), m13 = -(top + bottom) / (top - bottom), m23 = -(zFar + zNear) / (zFar - zNear), m33 = 1f };
        }
        public Matrix4x4 transpose { get { var r = new Matrix4x4(); for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) r[i, j] = this[j, i]; return r; } }
        public Matrix4x4 inverse
        {
            get
            {
                var a = new double[4, 8];
                for (int i = 0; i < 4; i++) { for (int j = 0; j < 4; j++) a[i, j] = this[i, j]; a[i, i + 4] = 1; }
                for (int c = 0; c < 4; c++)
                {
                    int p = c;
                    for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
                    if (Math.Abs(a[p, c]) < 1e-12) return zero;
                    for (int k = 0; k < 8; k++) { var t = a[c, k]; a[c, k] = a[p, k]; a[p, k] = t; }
                    double d = a[c, c];
                    for (int k = 0; k < 8; k++) a[c, k] /= d;
                    for (int r = 0; r < 4; r++)
                        if (r != c) { double f = a[r, c]; for (int k = 0; k < 8; k++) a[r, k] -= f * a[c, k]; }
                }
                var m = new Matrix4x4();
                for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) m[i, j] = (float)a[i, j + 4];
                return m;
            }
        }
        public static Matrix4x4 Inverse(Matrix4x4 m) { return m.inverse; }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float NegativeInfinity = float.NegativeInfinity;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public static readonly float Epsilon = float.Epsilon;

        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Tan(float f) { return (float)Math.Tan(f); }
        public static float Asin(float f) { return (float)Math.Asin(f); }
        public static float Acos(float f) { return (float)Math.Acos(f); }
        public static float Atan(float f) { return (float)Math.Atan(f); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int v) { return Math.Abs(v); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static float Min(params float[] values) { if (values.Length == 0) return 0f; float m = values[0]; foreach (var v in values) if (v < m) m = v; return m; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static int Min(params int[] values) { if (values.Length == 0) return 0; int m = values[0]; foreach (var v in values) if (v < m) m = v; return m; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static float Max(params float[] values) { if (values.Length == 0) return 0f; float m = values[0]; foreach (var v in values) if (v > m) m = v; return m; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static int Max(params int[] values) { if (values.Length == 0) return 0; int m = values[0]; foreach (var v in values) if (v > m) m = v; return m; }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Exp(float p) { return (float)Math.Exp(p); }
        public static float Log(float f, float p) { return (float)Math.Log(f, p); }
        public static float Log(float f) { return (float)Math.Log(f); }
        public static float Log10(float f) { return (float)Math.Log10(f); }
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return value < 0f ? 0f : value > 1f ? 1f : value; }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float LerpUnclamped(float a, float b, float t) { return a + (b - a) * t; }
        public static float LerpAngle(float a, float b, float t)
        {
            float d = Repeat(b - a, 360f);
            if (d > 180f) d -= 360f;
            return a + d * Clamp01(t);
        }
        public static float MoveTowards(float current, float target, float maxDelta)
        {
            return Math.Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;
        }
        public static float MoveTowardsAngle(float current, float target, float maxDelta)
        {
            float d = DeltaAngle(current, target);
            if (-maxDelta < d && d < maxDelta) return target;
            return MoveTowards(current, current + d, maxDelta);
        }
        public static float SmoothStep(float from, float to, float t)
        {
            t = Clamp01(t);
            t = -2f * t * t * t + 3f * t * t;
            return to * t + from * (1f - t);
        }
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime) { return SmoothDamp(current, target, ref currentVelocity, smoothTime, float.PositiveInfinity, Time.deltaTime); }
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed) { return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime); }
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            smoothTime = Math.Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime, x = omega * deltaTime;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target, original = target;
            float maxChange = maxSpeed * smoothTime;
            change = Clamp(change, -maxChange, maxChange);
            target = current - change;
            float temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * exp;
            float output = target + (change + temp) * exp;
            if (original - current > 0f == output > original) { output = original; currentVelocity = (output - original) / deltaTime; }
            return output;
        }
        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed = float.PositiveInfinity)
        {
            return SmoothDamp(current, current + DeltaAngle(current, target), ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
        }
        public static float InverseLerp(float a, float b, float value) { return a != b ? Clamp01((value - a) / (b - a)) : 0f; }
        public static float Repeat(float t, float length) { return Clamp(t - Floor(t / length) * length, 0f, length); }
        public static float PingPong(float t, float length) { t = Repeat(t, length * 2f); return length - Math.Abs(t - length); }
        public static float DeltaAngle(float current, float target)
        {
            float d = Repeat(target - current, 360f);
            if (d > 180f) d -= 360f;
            return d;
        }
        public static bool Approximately(float a, float b) { return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8f); }
        public static bool IsPowerOfTwo(int v) { return v > 0 && (v & (v - 1)) == 0; }
        public static int NextPowerOfTwo(int v) { int p = 1; while (p < v) p <<= 1; return p; }
        public static int ClosestPowerOfTwo(int v) { int n = NextPowerOfTwo(v), p = n >> 1; return v - p < n - v ? p : n; }
        /// <summary>
        /// Gradient noise built on its own integer hash with four diagonal gradients, so its values
        /// differ from Unity's for the same coordinates; the result is clamped to [0, 1], while
        /// Unity's can fall slightly outside that range.
        /// </summary>
        public static float PerlinNoise(float x, float y)
        {
            int xi = FloorToInt(x), yi = FloorToInt(y);
            float xf = x - xi, yf = y - yi;
            float u = xf * xf * (3 - 2 * xf), v = yf * yf * (3 - 2 * yf);
            float a = Grad(Hash(xi, yi), xf, yf), b = Grad(Hash(xi + 1, yi), xf - 1, yf);
            float c = Grad(Hash(xi, yi + 1), xf, yf - 1), d = Grad(Hash(xi + 1, yi + 1), xf - 1, yf - 1);
            return Clamp01(0.5f + 0.5f * LerpUnclamped(LerpUnclamped(a, b, u), LerpUnclamped(c, d, u), v));
        }
        static int Hash(int x, int y) { unchecked { int h = x * 374761393 + y * 668265263; h = (h ^ (h >> 13)) * 1274126177; return h ^ (h >> 16); } }
        static float Grad(int h, float x, float y) { switch (h & 3) { case 0: return x + y; case 1: return -x + y; case 2: return x - y; default: return -x - y; } }
        /// <summary>
        /// A plain power of 2.2 here (and 1/2.2 below), an approximation of the piecewise sRGB
        /// curve Unity uses, so Color.linear and Color.gamma differ slightly from Unity's, most
        /// near black.
        /// </summary>
        public static float GammaToLinearSpace(float v) { return Pow(v, 2.2f); }
        public static float LinearToGammaSpace(float v) { return Pow(v, 1f / 2.2f); }
    }

    public struct Color : IEquatable<Color>
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public static Color red { get { return new Color(1, 0, 0, 1); } }
        public static Color green { get { return new Color(0, 1, 0, 1); } }
        public static Color blue { get { return new Color(0, 0, 1, 1); } }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static Color yellow { get { return new Color(1, 0.921568632f, 0.0156862754f, 1); } }
        public static Color cyan { get { return new Color(0, 1, 1, 1); } }
        public static Color magenta { get { return new Color(1, 0, 1, 1); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
        public static Color grey { get { return gray; } }
        public static Color clear { get { return new Color(0, 0, 0, 0); } }
        public float this[int i]
        {
            get { switch (i) { case 0: return r; case 1: return g; case 2: return b; case 3: return a; default: throw new IndexOutOfRangeException(); } }
            set { switch (i) { case 0: r = value; break; case 1: g = value; break; case 2: b = value; break; case 3: a = value; break; default: throw new IndexOutOfRangeException(); } }
        }
        public float grayscale { get { return 0.299f * r + 0.587f * g + 0.114f * b; } }
        public float maxColorComponent { get { return Math.Max(r, Math.Max(g, b)); } }
        public Color linear { get { return new Color(Mathf.GammaToLinearSpace(r), Mathf.GammaToLinearSpace(g), Mathf.GammaToLinearSpace(b), a); } }
        public Color gamma { get { return new Color(Mathf.LinearToGammaSpace(r), Mathf.LinearToGammaSpace(g), Mathf.LinearToGammaSpace(b), a); } }
        public static Color Lerp(Color x, Color y, float t) { t = Mathf.Clamp01(t); return LerpUnclamped(x, y, t); }
        public static Color LerpUnclamped(Color x, Color y, float t) { return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t); }
        public static void RGBToHSV(Color c, out float h, out float s, out float v)
        {
            float max = c.maxColorComponent, min = Math.Min(c.r, Math.Min(c.g, c.b)), d = max - min;
            v = max; s = max <= 0f ? 0f : d / max;
            if (d <= 0f) { h = 0f; return; }
            if (max == c.r) h = (c.g - c.b) / d; else if (max == c.g) h = 2f + (c.b - c.r) / d; else h = 4f + (c.r - c.g) / d;
            h /= 6f; if (h < 0f) h += 1f;
        }
        public static Color HSVToRGB(float h, float s, float v) { return HSVToRGB(h, s, v, true); }
        /// <summary>
        /// The hdr argument is ignored, so a v above 1 gives components above 1 even when hdr is
        /// false, where Unity clamps them to [0, 1].
        /// </summary>
        public static Color HSVToRGB(float h, float s, float v, bool hdr)
        {
            if (s <= 0f) return new Color(v, v, v);
            float hh = (h - (float)Math.Floor(h)) * 6f; int i = (int)hh; float f = hh - i;
            float p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
            switch (i) { case 0: return new Color(v, t, p); case 1: return new Color(q, v, p); case 2: return new Color(p, v, t); case 3: return new Color(p, q, v); case 4: return new Color(t, p, v); default: return new Color(v, p, q); }
        }
        public static Color operator +(Color x, Color y) { return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
        public static Color operator -(Color x, Color y) { return new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a); }
        public static Color operator *(Color x, Color y) { return new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a); }
        public static Color operator *(Color x, float d) { return new Color(x.r * d, x.g * d, x.b * d, x.a * d); }
        public static Color operator *(float d, Color x) { return x * d; }
        public static Color operator /(Color x, float d) { return new Color(x.r / d, x.g / d, x.b / d, x.a / d); }
        public static bool operator ==(Color x, Color y) { return (Vector4)x == (Vector4)y; }
        public static bool operator !=(Color x, Color y) { return !(x == y); }
        public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }
        public static implicit operator Color(Vector4 v) { return new Color(v.x, v.y, v.z, v.w); }
        public bool Equals(Color o) { return r == o.r && g == o.g && b == o.b && a == o.a; }
        public override bool Equals(object o) { return o is Color c && Equals(c); }
        public override int GetHashCode() { return ((Vector4)this).GetHashCode(); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color32(Color c)
        {
            return new Color32((byte)Math.Round(Mathf.Clamp01(c.r) * 255f), (byte)Math.Round(Mathf.Clamp01(c.g) * 255f), (byte)Math.Round(Mathf.Clamp01(c.b) * 255f), (byte)Math.Round(Mathf.Clamp01(c.a) * 255f));
        }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
        public static Color32 Lerp(Color32 x, Color32 y, float t) { return Color.Lerp(x, y, t); }
        public override string ToString() { return string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a); }
    }

    public struct Rect : IEquatable<Rect>
    {
        float m_X, m_Y, m_W, m_H;
        public Rect(float x, float y, float width, float height) { m_X = x; m_Y = y; m_W = width; m_H = height; }
        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
        public static Rect zero { get { return new Rect(0, 0, 0, 0); } }
        public float x { get { return m_X; } set { m_X = value; } }
        public float y { get { return m_Y; } set { m_Y = value; } }
        public float width { get { return m_W; } set { m_W = value; } }
        public float height { get { return m_H; } set { m_H = value; } }
        public Vector2 position { get { return new Vector2(m_X, m_Y); } set { m_X = value.x; m_Y = value.y; } }
        public Vector2 size { get { return new Vector2(m_W, m_H); } set { m_W = value.x; m_H = value.y; } }
        public Vector2 center { get { return new Vector2(m_X + m_W / 2f, m_Y + m_H / 2f); } set { m_X = value.x - m_W / 2f; m_Y = value.y - m_H / 2f; } }
        public Vector2 min { get { return new Vector2(xMin, yMin); } }
        public Vector2 max { get { return new Vector2(xMax, yMax); } }
        public float xMin { get { return Math.Min(m_X, m_X + m_W); } set { float old = xMax; m_X = value; m_W = old - m_X; } }
        public float yMin { get { return Math.Min(m_Y, m_Y + m_H); } set { float old = yMax; m_Y = value; m_H = old - m_Y; } }
        public float xMax { get { return Math.Max(m_X, m_X + m_W); } set { m_W = value - m_X; } }
        public float yMax { get { return Math.Max(m_Y, m_Y + m_H); } set { m_H = value - m_Y; } }
        public bool Contains(Vector2 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }
        public bool Contains(Vector3 p) { return Contains(new Vector2(p.x, p.y)); }
        public bool Overlaps(Rect o) { return o.xMax > xMin && o.xMin < xMax && o.yMax > yMin && o.yMin < yMax; }
        public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) { return new Rect(xmin, ymin, xmax - xmin, ymax - ymin); }
        public static bool operator ==(Rect a, Rect b) { return a.m_X == b.m_X && a.m_Y == b.m_Y && a.m_W == b.m_W && a.m_H == b.m_H; }
        public static bool operator !=(Rect a, Rect b) { return !(a == b); }
        public bool Equals(Rect o) { return this == o; }
        public override bool Equals(object o) { return o is Rect r && this == r; }
        public override int GetHashCode() { return m_X.GetHashCode() ^ (m_W.GetHashCode() << 2) ^ (m_Y.GetHashCode() >> 2) ^ (m_H.GetHashCode() >> 1); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_X, m_Y, m_W, m_H); }
    }

    public struct Bounds
    {
        Vector3 m_Center, m_Extents;
        public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
        public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
        public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax(value, max); } }
        public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax(min, value); } }
        public void SetMinMax(Vector3 min, Vector3 max) { m_Extents = (max - min) * 0.5f; m_Center = min + m_Extents; }
        public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
        public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
        public void Expand(float amount) { m_Extents += new Vector3(amount, amount, amount) * 0.5f; }
        public bool Contains(Vector3 p) { var a = min; var b = max; return p.x >= a.x && p.y >= a.y && p.z >= a.z && p.x <= b.x && p.y <= b.y && p.z <= b.z; }
        public bool Intersects(Bounds o) { return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z; }
        public Vector3 ClosestPoint(Vector3 p) { return Vector3.Max(min, Vector3.Min(max, p)); }
        public float SqrDistance(Vector3 p) { return (ClosestPoint(p) - p).sqrMagnitude; }
    }

    public struct Ray
    {
        Vector3 m_Origin, m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
    }

    public struct Ray2D
    {
        /// <summary>
        /// Plain fields: only the constructor normalizes direction, so a later assignment keeps its
        /// length, unlike Unity, whose direction setter normalizes.
        /// </summary>
        public Vector2 origin, direction;
        public Ray2D(Vector2 origin, Vector2 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector2 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct Plane
    {
        Vector3 m_Normal; float m_Distance;
        public Plane(Vector3 inNormal, Vector3 inPoint) { m_Normal = inNormal.normalized; m_Distance = -Vector3.Dot(m_Normal, inPoint); }
        public Plane(Vector3 inNormal, float d) { m_Normal = inNormal.normalized; m_Distance = d; }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public float GetDistanceToPoint(Vector3 p) { return Vector3.Dot(m_Normal, p) + m_Distance; }
        public bool GetSide(Vector3 p) { return GetDistanceToPoint(p) > 0f; }
        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, m_Normal), ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
            if (Mathf.Approximately(vdot, 0f)) { enter = 0f; return false; }
            enter = ndot / vdot;
            return enter > 0f;
        }
    }

    public struct LayerMask
    {
        int m_Mask;
        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string layerName)
        {
            int i = Array.IndexOf(s_Names, layerName);
            // A name that is not built in gets the next user layer from 8 up on first request, up
            // to 24 of them, unlike Unity, which returns -1 for a layer not defined in the
            // project.
            return i >= 0 ? i : Layers.IndexOf(layerName);
        }
        public static string LayerToName(int layer) { return layer >= 0 && layer < s_Names.Length ? s_Names[layer] : Layers.Name(layer); }
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
        /// <summary>The project's user layers: each name gets the next free layer the first time it is asked for.</summary>
        static class Layers
        {
            static readonly System.Collections.Generic.List<string> s_User = new System.Collections.Generic.List<string>();
            public static int IndexOf(string n)
            {
                if (string.IsNullOrEmpty(n)) return -1;
                int i = s_User.IndexOf(n);
                if (i < 0) { if (s_User.Count >= 24) return -1; s_User.Add(n); i = s_User.Count - 1; }
                return 8 + i;
            }
            public static string Name(int layer) { int i = layer - 8; return i >= 0 && i < s_User.Count ? s_User[i] : ""; }
        }
    }

    public static class Random
    {
        /// <summary>
        /// Starts from a fixed seed of 0, so every run gives the same sequence, unlike Unity, which
        /// seeds its generator randomly at startup; System.Random also gives other numbers than
        /// Unity's generator for the same seed.
        /// </summary>
        static System.Random s_Random = new System.Random(0);
        static int s_Seed;
        public static int seed { get { return s_Seed; } set { InitState(value); } }
        public static void InitState(int seed) { s_Seed = seed; s_Random = new System.Random(seed); }
        /// <summary>
        /// NextDouble never returns 1, so value lies in [0, 1), unlike Unity's, which can also
        /// return 1.
        /// </summary>
        public static float value { get { return (float)s_Random.NextDouble(); } }
        /// <summary>A float in [min, max].</summary>
        public static float Range(float min, float max) { return min + (float)s_Random.NextDouble() * (max - min); }
        /// <summary>An int in [min, max): max is left out, and min is returned when max &lt;= min.</summary>
        public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }
        public static Vector2 insideUnitCircle { get { float a = value * 2f * Mathf.PI, r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); } }
        public static Vector3 onUnitSphere
        {
            get { float z = Range(-1f, 1f), a = value * 2f * Mathf.PI, r = Mathf.Sqrt(1f - z * z); return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z); }
        }
        public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }
        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
        public static Color ColorHSV() { return Color.HSVToRGB(value, value, value); }
        public static Color ColorHSV(float hueMin, float hueMax) { return Color.HSVToRGB(Range(hueMin, hueMax), value, value); }
    }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
    public class MissingReferenceException : Exception { public MissingReferenceException(string m) : base(m) { } }
    public class MissingComponentException : Exception { public MissingComponentException(string m) : base(m) { } }
}
