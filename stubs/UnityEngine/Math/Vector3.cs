// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>A 3D vector. Unity's axes: +X right, +Y up, +Z forward (left-handed).</summary>
    public struct Vector3 : IEquatable<Vector3>
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 down => new Vector3(0f, -1f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);

        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => MathF.Sqrt(sqrMagnitude);

        /// <summary>Unit vector in the same direction, or zero when the vector is too short to have one.</summary>
        public Vector3 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1e-5f ? this / m : zero;
            }
        }

        /// <summary>Linear interpolation with t clamped to 0..1.</summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        /// <summary>Unsigned angle in degrees (0..180) between two directions; 0 if either is (near) zero.</summary>
        public static float Angle(Vector3 from, Vector3 to)
        {
            float denom = MathF.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
            if (denom < 1e-15f)
            {
                return 0f;
            }
            float cos = Mathf.Clamp(Dot(from, to) / denom, -1f, 1f);
            return MathF.Acos(cos) * Mathf.Rad2Deg;
        }

        /// <summary>The vector, shortened to maxLength if it is longer.</summary>
        public static Vector3 ClampMagnitude(Vector3 vector, float maxLength)
        {
            if (vector.sqrMagnitude > maxLength * maxLength)
            {
                return vector.normalized * maxLength;
            }
            return vector;
        }

        /// <summary>Moves current towards target by at most maxDistanceDelta, never past it.</summary>
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 diff = target - current;
            float dist = diff.magnitude;
            if (dist <= maxDistanceDelta || dist == 0f)
            {
                return target;
            }
            return current + diff / dist * maxDistanceDelta;
        }

        /// <summary>
        /// Turns the direction of current towards target by at most maxRadiansDelta, and moves its
        /// length towards target's length by at most maxMagnitudeDelta.
        /// </summary>
        public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
        {
            float fromMag = current.magnitude;
            float toMag = target.magnitude;
            if (fromMag < 1e-5f || toMag < 1e-5f)
            {
                return MoveTowards(current, target, maxMagnitudeDelta);
            }

            Vector3 a = current / fromMag;
            Vector3 b = target / toMag;
            float angle = MathF.Acos(Mathf.Clamp(Dot(a, b), -1f, 1f));
            // Never past the target, and never further away than straight opposite.
            float step = Math.Max(Math.Min(maxRadiansDelta, angle), angle - MathF.PI);

            // Unit vector perpendicular to a, in the plane of a and b, pointing towards b.
            Vector3 perp = b - a * Dot(a, b);
            if (perp.sqrMagnitude < 1e-12f)
            {
                // a and b are (anti)parallel: any perpendicular will do.
                perp = Cross(a, Math.Abs(a.y) < 0.99f ? up : right);
            }
            perp = perp.normalized;

            Vector3 dir = a * MathF.Cos(step) + perp * MathF.Sin(step);
            float magDiff = toMag - fromMag;
            float mag = Math.Abs(magDiff) <= maxMagnitudeDelta ? toMag : fromMag + Math.Sign(magDiff) * maxMagnitudeDelta;
            return dir * Math.Max(mag, 0f);
        }

        internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        internal static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        /// <summary>Equal when less than 1e-5 apart.</summary>
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public bool Equals(Vector3 other) => x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z);
        public override bool Equals(object obj) => obj is Vector3 other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(x, y, z);

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }
}
