// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>What a ray hit: the point, how far along the ray, and the collider.</summary>
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    /// <summary>
    /// Queries against the colliders of the scene, the per-frame step of the rigidbodies and the
    /// trigger messages. Queries see every enabled collider of an active live object, triggers
    /// included; a layer mask keeps only the colliders whose object's layer bit is set.
    /// </summary>
    public static class Physics
    {
        internal const float Gravity = -9.81f;

        /// <summary>A solid top this far above the feet is stepped onto, anything higher is a wall.</summary>
        internal const float StepHeight = 0.3f;

        private const float GroundSnap = 0.01f;
        private const int AllLayers = ~0;

        /// <summary>The trigger pairs that overlapped at the last step, keyed by the two collider ids.</summary>
        private static readonly Dictionary<long, (Collider a, Collider b)> touching = new Dictionary<long, (Collider, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Raycast(origin, direction, out RaycastHit _, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            foreach (RaycastHit hit in RaycastAll(origin, direction, maxDistance, layerMask))
            {
                if (!found || hit.distance < hitInfo.distance) hitInfo = hit;
                found = true;
            }
            return found;
        }

        /// <summary>Every collider the ray enters within maxDistance, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude == 0f) return hits.ToArray();
            Vector3 dir = direction.normalized;
            foreach (Collider collider in Colliders(layerMask))
            {
                if (collider.WorldShape().Ray(origin, dir, out float distance) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { point = origin + dir * distance, distance = distance, collider = collider });
                }
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            return OverlapSphere(position, radius, layerMask).Length > 0;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) => OverlapSphere(position, radius, AllLayers);

        private static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            Shape ball = Shape.Sphere(position, radius);
            List<Collider> found = new List<Collider>();
            foreach (Collider collider in Colliders(layerMask))
            {
                if (Shape.Gap(ball, collider.WorldShape()) <= 0f) found.Add(collider);
            }
            return found.ToArray();
        }

        /// <summary>Enabled colliders of active live objects whose layer is in the mask.</summary>
        private static List<Collider> Colliders(int layerMask)
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component component in go.components)
                {
                    if (component is Collider collider && !collider.destroyed && collider.enabled) list.Add(collider);
                }
            }
            return list;
        }

        /// <summary>Moves the rigidbodies, then sends the trigger messages of pairs that started or stopped overlapping.</summary>
        internal static void Simulate(float deltaTime)
        {
            foreach (Rigidbody body in new List<Rigidbody>(Engine.FindAll<Rigidbody>()))
            {
                if (!body.destroyed) body.Step(deltaTime);
            }
            UpdateTriggers();
        }

        /// <summary>Forgets the overlapping trigger pairs.</summary>
        internal static void Reset() => touching.Clear();

        private static void UpdateTriggers()
        {
            List<Collider> all = Colliders(AllLayers);
            List<Shape> shapes = all.ConvertAll(c => c.WorldShape());
            Dictionary<long, (Collider a, Collider b)> now = new Dictionary<long, (Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (Related(a.gameObject, b.gameObject)) continue;
                    if (Shape.Gap(shapes[i], shapes[j]) <= 0f) now[Key(a, b)] = (a, b);
                }
            }
            List<(Collider a, Collider b)> exits = new List<(Collider, Collider)>();
            List<(Collider a, Collider b)> enters = new List<(Collider, Collider)>();
            foreach (var pair in touching)
            {
                if (!now.ContainsKey(pair.Key)) exits.Add(pair.Value);
            }
            foreach (var pair in now)
            {
                if (!touching.ContainsKey(pair.Key)) enters.Add(pair.Value);
            }
            touching.Clear();
            foreach (var pair in now) touching[pair.Key] = pair.Value;

            foreach (var pair in exits)
            {
                Send(pair.a, "OnTriggerExit", pair.b);
                Send(pair.b, "OnTriggerExit", pair.a);
            }
            foreach (var pair in enters)
            {
                Send(pair.a, "OnTriggerEnter", pair.b);
                Send(pair.b, "OnTriggerEnter", pair.a);
            }
        }

        private static long Key(Collider a, Collider b)
        {
            int low = Math.Min(a.id, b.id), high = Math.Max(a.id, b.id);
            return ((long)low << 32) | (uint)high;
        }

        /// <summary>Sends the message to every script of the collider's object, if that object is still live and active.</summary>
        private static void Send(Collider to, string message, Collider other)
        {
            GameObject go = to.gameObject;
            if (!go.destroyed && go.activeInHierarchy) Engine.SendToScripts(go, message, other);
        }

        /// <summary>The same object, or one is under the other.</summary>
        private static bool Related(GameObject a, GameObject b) => Engine.IsUnder(a, b) || Engine.IsUnder(b, a);

        /// <summary>
        /// An upright body for moving: its center, radius seen from above, and the heights of its
        /// feet and head.
        /// </summary>
        internal struct Solid
        {
            internal Vector3 center;
            internal float radius, foot, head;
        }

        internal static Solid SolidOf(Shape shape)
        {
            Vector3 e = shape.Extents;
            return new Solid { center = shape.center, radius = Math.Max(e.x, e.z), foot = shape.Bottom, head = shape.Top };
        }

        /// <summary>
        /// Moves an object by the offset as an upright body. With walls on, the sideways part is
        /// pushed back out of solid colliders that rise above its step height; a move that is
        /// level or downward stops on the highest solid top below it (stepping up at most
        /// StepHeight), which makes it grounded. Colliders of its own object, its children and its
        /// parents are never in the way. Returns the motion made.
        /// </summary>
        internal static Vector3 Slide(GameObject self, Solid body, bool walls, Vector3 offset, out bool grounded)
        {
            List<Shape> solids = new List<Shape>();
            foreach (Collider collider in Colliders(AllLayers))
            {
                if (!collider.isTrigger && !Related(collider.gameObject, self)) solids.Add(collider.WorldShape());
            }

            Vector3 side = new Vector3(offset.x, 0f, offset.z);
            // A body sunk into a floor is lifted back onto it rather than pushed out sideways.
            float reach = Math.Max(body.foot + StepHeight, (body.foot + body.head) * 0.5f);
            if (walls)
            {
                for (int pass = 0; pass < 3; pass++)
                {
                    foreach (Shape solid in solids)
                    {
                        if (solid.Top <= reach || solid.Bottom >= body.head) continue;
                        if (solid.Flat(body.center + side, body.radius, out Vector3 push)) side += push;
                    }
                }
            }

            float rise = offset.y;
            grounded = false;
            if (rise <= 0f)
            {
                float ground = float.NegativeInfinity;
                foreach (Shape solid in solids)
                {
                    float top = solid.Top;
                    if (top > reach || top <= ground) continue;
                    if (solid.Flat(body.center + side, body.radius, out Vector3 push) && push.magnitude > 1e-3f) ground = top;
                }
                if (body.foot + rise <= ground + GroundSnap)
                {
                    rise = ground - body.foot;
                    grounded = true;
                }
            }

            Vector3 motion = side + Vector3.up * rise;
            self.transform.position += motion;
            return motion;
        }
    }
}
