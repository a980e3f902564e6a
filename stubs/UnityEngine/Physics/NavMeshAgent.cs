// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
using System;

namespace UnityEngine.AI
{
    /// <summary>
    /// Walks its object straight to a destination. There is no baked mesh: all ground is
    /// walkable, so the agent is on the NavMesh while it is enabled and its object is active.
    /// It keeps its height, turns to face where it walks, and arrives when it reaches the point.
    /// Asking a disabled agent to stop, go or reset is refused with an error, as it is off the mesh.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        [NonSerialized] private bool hasPath;
        [NonSerialized] private Vector3 destination;
        [NonSerialized] private bool stopped;
        [NonSerialized] private Vector3 lastVelocity;

        public float speed { get; set; } = 3.5f;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;

        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;

        public bool isStopped
        {
            get { return stopped; }
            set
            {
                if (OffMesh("isStopped")) return;
                stopped = value;
            }
        }

        /// <summary>The motion of the last frame; zero when stopped, disabled or arrived.</summary>
        public Vector3 velocity => Moving ? lastVelocity : Vector3.zero;

        /// <summary>Full speed toward the destination, along the ground; zero when stopped, disabled or arrived.</summary>
        public Vector3 desiredVelocity => Moving ? Flat(destination - transform.position).normalized * speed : Vector3.zero;

        private bool Moving => isOnNavMesh && !stopped && hasPath;

        public bool SetDestination(Vector3 target)
        {
            if (OffMesh("SetDestination")) return false;
            destination = target;
            hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            if (OffMesh("ResetPath")) return;
            hasPath = false;
        }

        /// <summary>Puts the agent at the position at once and drops its path.</summary>
        public bool Warp(Vector3 newPosition)
        {
            if (!isOnNavMesh) return false;
            transform.position = newPosition;
            hasPath = false;
            return true;
        }

        /// <summary>Steps toward the destination at its speed; a disabled agent forgets its path.</summary>
        internal override void EngineUpdate()
        {
            lastVelocity = Vector3.zero;
            if (!enabled)
            {
                hasPath = false;
                return;
            }
            if (!hasPath || stopped) return;

            Vector3 toGoal = Flat(destination - transform.position);
            float distance = toGoal.magnitude;
            float step = speed * Time.deltaTime;
            Vector3 motion = distance <= step ? toGoal : toGoal / distance * step;
            if (distance <= step) hasPath = false;
            if (motion.sqrMagnitude == 0f) return;

            if (updatePosition) transform.position += motion;
            if (updateRotation) transform.rotation = Quaternion.Euler(0f, Mathf.Atan2(motion.x, motion.z) * Mathf.Rad2Deg, 0f);
            if (Time.deltaTime > 0f) lastVelocity = motion / Time.deltaTime;
        }

        private static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0f, v.z);

        private bool OffMesh(string member)
        {
            if (isOnNavMesh) return false;
            Debug.LogError("NavMeshAgent." + member + " on '" + name + "': the agent is not on a NavMesh (disabled or inactive).");
            return true;
        }
    }
}
