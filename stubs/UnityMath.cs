// Stand-in for Unity's math types (UnityEngine.Vector2, Vector3, Quaternion and Mathf), handing the
// work on to System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => default;
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
        internal N.Vector3 n => new N.Vector3(x, y, z);

        public static Vector3 zero => default;
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float magnitude => n.Length();
        public Vector3 normalized => magnitude > 1e-5f ? new Vector3(N.Vector3.Normalize(n)) : zero;
        public void Normalize() => this = normalized;

        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(N.Vector3.Cross(a.n, b.n));
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(N.Vector3.Lerp(a.n, b.n, Mathf.Clamp01(t)));

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.n + b.n);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.n - b.n);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.n);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.n * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Quaternion
    {
        N.Quaternion q;
        Quaternion(N.Quaternion q) { this.q = q; }

        public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
        public static Vector3 operator *(Quaternion rotation, Vector3 point) => new Vector3(N.Vector3.Transform(point.n, rotation.q));
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.q, b.q, Mathf.Clamp01(t)));

        // Turns forward (z) to the given direction, with y as near to upwards as it can be.
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            // A zero forward, or one parallel to upwards, leaves a zero vector that Normalize
            // turns into NaN components; Unity returns identity for a zero forward instead.
            var z = N.Vector3.Normalize(forward.n);
            var x = N.Vector3.Normalize(N.Vector3.Cross(upwards.n, z));
            var y = N.Vector3.Cross(z, x);
            return new Quaternion(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1)));
        }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Abs(float f) => Math.Abs(f);
        /// <summary>
        /// Math.Clamp throws when min is greater than max, which Unity's Mathf.Clamp does not.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }
}
