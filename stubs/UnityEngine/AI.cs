// Stand-in for the Unity engine (UnityEngine.AI): a NavMeshAgent that walks straight to its destination; plain, renders nothing.
using System;

namespace UnityEngine.AI
{
    /// <summary>
    /// Every frame, after Update and the coroutines, an enabled agent of an active object moves its
    /// transform straight toward the destination by speed × Time.deltaTime, stopping at
    /// stoppingDistance, and turns to face its motion (updateRotation). velocity is the motion of that
    /// step per second, exactly zero when it did not move (arrived, stopped, no destination, paused time).
    /// The whole world is navigable: isOnNavMesh is true while the agent is enabled and active.
    /// remainingDistance is the straight distance to the destination; once the agent has arrived (it is
    /// within stoppingDistance, up to float rounding) it reports at most stoppingDistance, so
    /// `remainingDistance <= stoppingDistance` holds for an agent that stopped because it arrived.
    /// </summary>
    public sealed class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        public float radius = 0.5f, height = 2f;
        public bool updatePosition = true, updateRotation = true;
        [NonSerialized] private Vector3 target, lastVelocity;
        [NonSerialized] private bool hasTarget, stopped;

        internal override void OnAttached() => Engine.Agents.Add(this);
        internal override void EngineDisable() => lastVelocity = Vector3.zero;

        public Vector3 destination
        {
            get => hasTarget ? target : owner.transformComponent.position;
            set { target = value; hasTarget = true; }
        }

        public bool isStopped
        {
            get => stopped;
            set { stopped = value; if (value) lastVelocity = Vector3.zero; }
        }

        public Vector3 velocity => stopped || !hasTarget ? Vector3.zero : lastVelocity;
        public bool isOnNavMesh => enabledField && owner != null && owner.activeInHierarchy;
        public bool pathPending => false;
        public float remainingDistance
        {
            get
            {
                if (!hasTarget) return 0f;
                Vector3 pos = owner.transformComponent.position;
                float dist = Vector3.Distance(pos, target);
                return dist - stoppingDistance <= Tolerance(pos, target) ? Math.Min(dist, stoppingDistance) : dist;
            }
        }

        /// <summary>Distances within this of the stopping point count as arrived (float steps land a few ulps off).</summary>
        private static float Tolerance(Vector3 a, Vector3 b) => 1e-4f + 2e-6f * (a.magnitude + b.magnitude);

        public bool Warp(Vector3 newPosition)
        {
            owner.transformComponent.position = newPosition;
            lastVelocity = Vector3.zero;
            return true;
        }

        internal void Step(float dt)
        {
            lastVelocity = Vector3.zero;
            if (stopped || !hasTarget || dt <= 0f || !updatePosition) return;
            Transform t = owner.transformComponent;
            Vector3 pos = t.position, to = target - pos;
            float dist = to.magnitude, room = dist - stoppingDistance;
            if (room <= Tolerance(pos, target)) return;
            float step = Math.Min(speed * dt, room);
            if (step <= 0f) return;
            Vector3 dir = to / dist;
            t.position = pos + dir * step;
            lastVelocity = dir * (step / dt);
            var flat = new Vector3(dir.x, 0f, dir.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f) t.rotation = Quaternion.LookRotation(flat);
        }
    }
}
