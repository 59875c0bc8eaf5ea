// Stand-in for the Unity engine (UnityEngine.dll): UnityEngine.AI (NavMeshAgent, NavMeshPathStatus). Not Unity's code.
using System;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial }

    /// <summary>
    /// There is no nav mesh: every destination is reachable (PathComplete) and the agent moves its transform in a
    /// straight line toward it at `speed` units per (scaled) second, with velocity = direction × speed while moving and
    /// zero otherwise. It turns the transform to face the horizontal direction it moves (at once: src sets no
    /// angularSpeed). The agent works from the transform's current position each frame, so a position set while it
    /// is off is kept (a warp); an agent that was off or inactive for a frame comes back without a path, as in Unity.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;

        [NonSerialized] bool hasPath;
        [NonSerialized] Vector3 target;
        [NonSerialized] Vector3 currentVelocity;
        [NonSerialized] int lastFrame = -1;

        public Vector3 destination
        {
            get { return hasPath ? target : transform.position; }
        }

        public Vector3 velocity { get { return isActiveAndEnabled ? currentVelocity : Vector3.zero; } }
        public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
            this.target = target;
            hasPath = true;
            lastFrame = Time.frameCount;
            return true;
        }

        public void ResetPath()
        {
            if (!isActiveAndEnabled) { Debug.LogError("\"ResetPath\" can only be called on an active agent that has been placed on a NavMesh."); return; }
            hasPath = false;
            currentVelocity = Vector3.zero;
        }

        internal override void EngineUpdate()
        {
            int frame = Time.frameCount;
            if (lastFrame >= 0 && frame - lastFrame > 1) hasPath = false; // was off since the last frame: re-placed, no path
            lastFrame = frame;
            currentVelocity = Vector3.zero;
            if (!hasPath) return;
            Vector3 pos = transform.position, to = target - pos;
            float dist = to.magnitude, step = speed * Time.deltaTime;
            if (dist <= 0f) return; // arrived: stands still
            Vector3 dir = to / dist;
            float travel = Mathf.Min(step, dist);
            transform.position = pos + dir * travel;
            if (dir.x != 0f || dir.z != 0f) transform.rotation = Quaternion.LookRotation(new Vector3(dir.x, 0f, dir.z));
            // Still on the way (paused time included); zero on the frame it arrives.
            if (travel < dist) currentVelocity = dir * speed;
        }
    }
}
