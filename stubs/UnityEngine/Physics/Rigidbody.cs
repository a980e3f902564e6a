// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    public enum CollisionDetectionMode { Discrete, ContinuousDynamic }

    /// <summary>
    /// A body moved by the physics step: unless kinematic it moves by its velocity each frame,
    /// falls under gravity, slows by its damping, stands on solid tops below it and, when it has a
    /// solid collider of its own, is held back by walls as a character controller is.
    /// </summary>
    public class Rigidbody : Component
    {
        [NonSerialized] private Vector3 velocity;
        [NonSerialized] private Vector3 spin;

        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float linearDamping { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; } = CollisionDetectionMode.Discrete;

        public Vector3 linearVelocity { get { return velocity; } set { velocity = value; } }

        /// <summary>Turning speed in radians per second around the axis it points along.</summary>
        public Vector3 angularVelocity { get { return spin; } set { spin = value; } }

        /// <summary>Impulse adds the force to the velocity (a mass of 1); Force adds it for this frame's time. Kinematic bodies ignore forces.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            velocity += mode == ForceMode.Impulse ? force : force * Time.deltaTime;
        }

        /// <summary>Puts the object at the position at once.</summary>
        public void MovePosition(Vector3 position) => transform.position = position;

        /// <summary>One physics step: gravity, damping, the move and the turn.</summary>
        internal void Step(float deltaTime)
        {
            if (isKinematic) return;
            if (useGravity) velocity.y += Physics.Gravity * deltaTime;
            if (linearDamping > 0f) velocity *= Mathf.Clamp01(1f - linearDamping * deltaTime);

            bool solid = OwnSolid(out Physics.Solid body);
            Physics.Slide(gameObject, body, solid, velocity * deltaTime, out bool grounded);
            if (grounded && velocity.y < 0f) velocity.y = 0f;

            float speed = spin.magnitude;
            if (speed > 0f) transform.rotation = Quaternion.AngleAxis(speed * deltaTime * Mathf.Rad2Deg, spin) * transform.rotation;
        }

        /// <summary>The body made of the solid colliders on its own object; a point at its position when there are none.</summary>
        private bool OwnSolid(out Physics.Solid body)
        {
            bool any = false;
            Vector3 min = Vector3.zero, max = Vector3.zero;
            foreach (Component component in gameObject.components)
            {
                if (!(component is Collider collider) || collider.destroyed || !collider.enabled || collider.isTrigger) continue;
                Shape shape = collider.WorldShape();
                Vector3 lo = shape.center - shape.Extents, hi = shape.center + shape.Extents;
                min = any ? new Vector3(Math.Min(min.x, lo.x), Math.Min(min.y, lo.y), Math.Min(min.z, lo.z)) : lo;
                max = any ? new Vector3(Math.Max(max.x, hi.x), Math.Max(max.y, hi.y), Math.Max(max.z, hi.z)) : hi;
                any = true;
            }
            if (!any)
            {
                Vector3 p = transform.position;
                body = new Physics.Solid { center = p, radius = 0f, foot = p.y, head = p.y };
                return false;
            }
            body = new Physics.Solid
            {
                center = (min + max) * 0.5f,
                radius = Math.Max(max.x - min.x, max.z - min.z) * 0.5f,
                foot = min.y,
                head = max.y,
            };
            return true;
        }
    }
}
