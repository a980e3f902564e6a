// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A solid or trigger shape at its object's place; queries, triggers and moving bodies see it.
    /// The center is a local offset (turned and scaled by the transform), sizes are scaled by the
    /// object's scale, and boxes turn with the object while spheres and controllers stay upright.
    /// </summary>
    public class Collider : Component
    {
        private static int lastId;

        [NonSerialized] internal readonly int id = ++lastId;

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The shape in world space as it is now.</summary>
        internal virtual Shape WorldShape() => Shape.Sphere(transform.position, 0f);

        /// <summary>The object's scale with its parents' scales multiplied in.</summary>
        internal Vector3 WorldScale()
        {
            Vector3 s = Vector3.one;
            for (Transform t = transform; t != null; t = t.parent)
            {
                s = new Vector3(s.x * t.localScale.x, s.y * t.localScale.y, s.z * t.localScale.z);
            }
            return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
        }
    }

    /// <summary>A ball; its radius grows with the largest axis of the scale.</summary>
    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape WorldShape()
        {
            Vector3 s = WorldScale();
            return Shape.Sphere(transform.position, radius * Math.Max(s.x, Math.Max(s.y, s.z)));
        }
    }

    /// <summary>A box that turns with its object; its size is scaled per axis.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override Shape WorldShape()
        {
            Vector3 s = WorldScale();
            Vector3 half = new Vector3(size.x * s.x, size.y * s.y, size.z * s.z) * 0.5f;
            return Shape.Box(transform.TransformPoint(center), transform.rotation, half);
        }
    }

    /// <summary>
    /// An upright capsule moved by Move: walls stop it sideways and it stands on what is below it.
    /// Its radius is scaled by the larger of the x and z scales, its height by the y scale.
    /// </summary>
    public class CharacterController : Collider
    {
        [NonSerialized] private bool grounded;

        public float radius { get; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 center { get; set; } = Vector3.zero;

        /// <summary>True while the last move left it standing on a solid collider.</summary>
        public bool isGrounded => grounded;

        internal override Shape WorldShape()
        {
            Vector3 s = WorldScale();
            float r = radius * Math.Max(s.x, s.z);
            float h = Math.Max(height * s.y, 2f * r);
            return Shape.Capsule(transform.TransformPoint(center), r, h * 0.5f - r);
        }

        /// <summary>Moves the object by the offset, blocked by walls and held up by the ground; nothing while disabled.</summary>
        public void Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            Physics.Slide(gameObject, Physics.SolidOf(WorldShape()), true, motion, out grounded);
        }
    }

    /// <summary>
    /// A convex shape in world space: a core (a point, an upright segment or a turned box) grown by
    /// a radius. Spheres are points with a radius, controllers are segments with a radius, boxes
    /// have no radius.
    /// </summary>
    internal struct Shape
    {
        internal Vector3 center;
        internal Quaternion rotation;
        internal Vector3 half;
        internal float radius;
        internal float segment;
        internal bool box;

        internal static Shape Sphere(Vector3 center, float radius) => Capsule(center, radius, 0f);

        internal static Shape Capsule(Vector3 center, float radius, float segment)
        {
            return new Shape { center = center, rotation = Quaternion.identity, radius = radius, segment = Math.Max(segment, 0f) };
        }

        internal static Shape Box(Vector3 center, Quaternion rotation, Vector3 half)
        {
            return new Shape { center = center, rotation = rotation, half = half, box = true };
        }

        /// <summary>The point of the core nearest to p (p itself when inside a box).</summary>
        internal Vector3 Core(Vector3 p)
        {
            if (!box)
            {
                return center + Vector3.up * Mathf.Clamp(p.y - center.y, -segment, segment);
            }
            Vector3 local = ToLocal(p);
            local = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
            return center + rotation * local;
        }

        /// <summary>How far p is from the shape; 0 when inside.</summary>
        internal float Distance(Vector3 p) => Math.Max((p - Core(p)).magnitude - radius, 0f);

        internal Vector3 ToLocal(Vector3 p) => Quaternion.Inverse(rotation) * (p - center);

        /// <summary>Half the size of the world-aligned box around the shape.</summary>
        internal Vector3 Extents
        {
            get
            {
                if (!box) return new Vector3(radius, segment + radius, radius);
                Vector3 a = rotation * new Vector3(half.x, 0f, 0f);
                Vector3 b = rotation * new Vector3(0f, half.y, 0f);
                Vector3 c = rotation * new Vector3(0f, 0f, half.z);
                return new Vector3(
                    Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x),
                    Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y),
                    Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z));
            }
        }

        internal float Top => center.y + Extents.y;
        internal float Bottom => center.y - Extents.y;

        /// <summary>
        /// The gap between two shapes: 0 or less when they touch or overlap, positive when apart
        /// (only a lower bound when their surrounding boxes are already apart). Found by
        /// projecting back and forth between the two cores, which closes in on their nearest points.
        /// </summary>
        internal static float Gap(Shape a, Shape b)
        {
            Vector3 ea = a.Extents, eb = b.Extents, d = a.center - b.center;
            float apart = Math.Max(Math.Abs(d.x) - ea.x - eb.x, Math.Max(Math.Abs(d.y) - ea.y - eb.y, Math.Abs(d.z) - ea.z - eb.z));
            if (apart > 0f) return apart;
            Nearest(a, b, out Vector3 pa, out Vector3 pb);
            return (pa - pb).magnitude - a.radius - b.radius;
        }

        /// <summary>The nearest points of two cores, closed in on by projecting back and forth between them.</summary>
        private static void Nearest(Shape a, Shape b, out Vector3 pa, out Vector3 pb)
        {
            pa = a.Core(b.center);
            pb = b.Core(pa);
            for (int i = 0; i < 32; i++)
            {
                Vector3 nextA = a.Core(pb);
                Vector3 nextB = b.Core(nextA);
                bool settled = (nextA - pa).sqrMagnitude < 1e-12f && (nextB - pb).sqrMagnitude < 1e-12f;
                pa = nextA;
                pb = nextB;
                if (settled) break;
            }
        }

        /// <summary>
        /// Seen from above: whether a circle at p overlaps the shape's outline, and the sideways
        /// push that moves the circle out until it just touches. A box's outline is its shadow
        /// from straight above, however it is turned.
        /// </summary>
        internal bool Flat(Vector3 p, float r, out Vector3 push)
        {
            push = Vector3.zero;
            if (!box)
            {
                Vector3 away = new Vector3(p.x - center.x, 0f, p.z - center.z);
                float d = away.magnitude;
                if (d >= radius + r) return false;
                push = (d > 1e-6f ? away / d : Vector3.right) * (radius + r - d);
                return true;
            }
            // The upright line through p against the box: apart, the gap between them is level.
            Shape line = Capsule(new Vector3(p.x, center.y, p.z), 0f, Extents.y + 1f);
            Nearest(line, this, out Vector3 onLine, out Vector3 onBox);
            Vector3 gap = new Vector3(onLine.x - onBox.x, 0f, onLine.z - onBox.z);
            float dist = gap.magnitude;
            if (dist > 1e-4f)
            {
                if (dist >= r) return false;
                push = gap / dist * (r - dist);
                return true;
            }
            // Inside the outline: out across its nearest side. The sides run along the box's
            // axes seen from above, and the outline reaches as far from the centre as the three
            // half axes together do.
            Vector3[] axes = { rotation * new Vector3(half.x, 0f, 0f), rotation * new Vector3(0f, half.y, 0f), rotation * new Vector3(0f, 0f, half.z) };
            float nearest = float.NegativeInfinity;
            foreach (Vector3 axis in axes)
            {
                Vector3 normal = new Vector3(-axis.z, 0f, axis.x);
                if (normal.sqrMagnitude < 1e-8f) continue;
                normal = normal.normalized;
                float reach = 0f;
                foreach (Vector3 other in axes) reach += Math.Abs(Vector3.Dot(normal, other));
                float along = Vector3.Dot(normal, p - center);
                float depth = Math.Abs(along) - reach;
                if (depth <= nearest) continue;
                nearest = depth;
                push = normal * ((along < 0f ? -1f : 1f) * (r - depth));
            }
            return true;
        }

        /// <summary>Where a ray (unit direction) first enters the shape; false when it misses or starts inside.</summary>
        internal bool Ray(Vector3 origin, Vector3 dir, out float distance)
        {
            distance = float.PositiveInfinity;
            if (Distance(origin) <= 0f) return false;
            if (box)
            {
                Vector3 o = ToLocal(origin), d = Quaternion.Inverse(rotation) * dir;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                if (!Slab(o.x, d.x, half.x, ref near, ref far) || !Slab(o.y, d.y, half.y, ref near, ref far) || !Slab(o.z, d.z, half.z, ref near, ref far)) return false;
                if (near < 0f) return false;
                distance = near;
                return true;
            }
            // The round side of the upright capsule, then its two end balls.
            float a = dir.x * dir.x + dir.z * dir.z;
            float ox = origin.x - center.x, oz = origin.z - center.z;
            if (a > 1e-9f)
            {
                float b = ox * dir.x + oz * dir.z;
                float c = ox * ox + oz * oz - radius * radius;
                float disc = b * b - a * c;
                if (disc >= 0f)
                {
                    float t = (-b - (float)Math.Sqrt(disc)) / a;
                    float y = origin.y + dir.y * t - center.y;
                    if (t >= 0f && y >= -segment && y <= segment) distance = t;
                }
            }
            foreach (float end in new[] { -segment, segment })
            {
                Vector3 oc = origin - (center + Vector3.up * end);
                float b = Vector3.Dot(oc, dir);
                float disc = b * b - (Vector3.Dot(oc, oc) - radius * radius);
                if (disc < 0f) continue;
                float t = -b - (float)Math.Sqrt(disc);
                if (t >= 0f && t < distance) distance = t;
            }
            return !float.IsPositiveInfinity(distance);
        }

        private static bool Slab(float o, float d, float h, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-9f) return o >= -h && o <= h;
            float t1 = (-h - o) / d, t2 = (h - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }
}
