// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
using System;

namespace UnityEngine
{
    /// <summary>Float maths helpers. Angles in Sin/Cos/Atan2 are radians; the *Angle helpers use degrees.</summary>
    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;

        public static float Sin(float f) => MathF.Sin(f);
        public static float Sqrt(float f) => MathF.Sqrt(f);

        /// <summary>Angle in radians of the point (x, y); Atan2(dir.x, dir.z) is a direction's yaw.</summary>
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);

        public static float Abs(float f) => Math.Abs(f);
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;

        /// <summary>a + (b - a) * t with t clamped to 0..1.</summary>
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        /// <summary>Like Lerp, for angles in degrees: goes the short way round (e.g. 350 to 10 passes 0).</summary>
        public static float LerpAngle(float a, float b, float t) => a + DeltaAngle(a, b) * Clamp01(t);

        /// <summary>Where value lies between a and b, as 0..1 (clamped); 0 when a == b.</summary>
        public static float InverseLerp(float a, float b, float value)
        {
            return a != b ? Clamp01((value - a) / (b - a)) : 0f;
        }

        /// <summary>Goes 0 to length and back as t grows: a triangle wave of period 2 * length.</summary>
        public static float PingPong(float t, float length)
        {
            t = Repeat(t, length * 2f);
            return length - Math.Abs(t - length);
        }

        /// <summary>
        /// Eases current (degrees) towards target along the short way round, as a critically damped
        /// spring that takes about smoothTime seconds, over one frame of Time.deltaTime.
        /// currentVelocity (degrees per second) carries the motion from frame to frame.
        /// </summary>
        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
        {
            float dt = Time.deltaTime;
            if (dt <= 0f)
            {
                return current;
            }
            target = current + DeltaAngle(current, target);
            smoothTime = Math.Max(1e-4f, smoothTime);
            float omega = 2f / smoothTime;

            // Exact solution of x'' = -2 omega x' - omega^2 x, with x = offset from target:
            // x(t) = (x0 + (v0 + omega x0) t) e^(-omega t).
            float offset = current - target;
            float k = (currentVelocity + omega * offset) * dt;
            float decay = MathF.Exp(-omega * dt);
            float result = target + (offset + k) * decay;
            currentVelocity = (currentVelocity - omega * k) * decay;

            // A fast start can carry it past the target: stop there instead.
            if ((target - current > 0f) == (result > target))
            {
                result = target;
                currentVelocity = 0f;
            }
            return result;
        }

        /// <summary>Smooth 2D gradient noise in 0..1; the same (x, y) always gives the same value.</summary>
        public static float PerlinNoise(float x, float y)
        {
            int x0 = (int)MathF.Floor(x);
            int y0 = (int)MathF.Floor(y);
            float fx = x - x0;
            float fy = y - y0;

            float n00 = Gradient(x0, y0, fx, fy);
            float n10 = Gradient(x0 + 1, y0, fx - 1f, fy);
            float n01 = Gradient(x0, y0 + 1, fx, fy - 1f);
            float n11 = Gradient(x0 + 1, y0 + 1, fx - 1f, fy - 1f);

            float u = Fade(fx);
            float v = Fade(fy);
            float n = n00 + (n10 - n00) * u + ((n01 + (n11 - n01) * u) - (n00 + (n10 - n00) * u)) * v;
            // With unit gradients n stays within about +-0.71: map that onto 0..1.
            return Clamp01(0.5f + n * 0.7f);
        }

        /// <summary>Signed shortest difference target - current in degrees, in -180..180.</summary>
        internal static float DeltaAngle(float current, float target)
        {
            float d = Repeat(target - current, 360f);
            return d > 180f ? d - 360f : d;
        }

        internal static float Repeat(float t, float length)
        {
            return Clamp(t - MathF.Floor(t / length) * length, 0f, length);
        }

        private static float Fade(float t) => t * t * t * (t * (t * 6f - 15f) + 10f);

        /// <summary>Dot product of the lattice point's pseudo-random unit gradient with the offset (dx, dy).</summary>
        private static float Gradient(int ix, int iy, float dx, float dy)
        {
            uint h = (uint)ix * 0x8DA6B343u ^ (uint)iy * 0xD8163841u;
            h ^= h >> 15;
            h *= 0x2C1B3C6Du;
            h ^= h >> 12;
            h *= 0x297A2D39u;
            h ^= h >> 15;
            float angle = (h & 0xFFFF) / 65536f * 2f * MathF.PI;
            return MathF.Cos(angle) * dx + MathF.Sin(angle) * dy;
        }
    }
}
