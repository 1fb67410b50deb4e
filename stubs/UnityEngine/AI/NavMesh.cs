// Engine stand-in: navigation, kept plain. The whole world counts as walkable: an agent walks the
// straight line to its destination at its speed each frame, a path is the straight line, and a
// sampled position is the point itself.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
    }

    public class NavMeshPath
    {
        public NavMeshPathStatus status { get; internal set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>Straight line between the points; no path when no area is allowed.</summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.status = areaMask == 0 ? NavMeshPathStatus.PathInvalid : NavMeshPathStatus.PathComplete;
            return areaMask != 0;
        }

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit();
            if (areaMask == 0) return false;
            hit.position = sourcePosition;
            return true;
        }
    }

    public class NavMeshObstacle : Behaviour
    {
    }

    public class NavMeshAgent : Behaviour
    {
        static readonly List<NavMeshAgent> all = new List<NavMeshAgent>();
        Vector3 target;
        bool pathSet, stopped;

        public NavMeshAgent() { all.Add(this); }

        public float speed { get; set; } = 3.5f;

        public Vector3 destination
        {
            get { return pathSet ? target : transform.position; }
            set { SetDestination(value); }
        }

        public bool isStopped
        {
            get { return stopped; }
            set { if (Usable("isStopped")) stopped = value; }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!Usable("SetDestination")) return false;
            this.target = target;
            pathSet = true;
            return true;
        }

        public void Stop() { isStopped = true; }

        /// <summary>Puts the agent at the point at once; its path is dropped.</summary>
        public bool Warp(Vector3 newPosition)
        {
            if (!isActiveAndEnabled) return false;
            transform.position = newPosition;
            pathSet = false;
            return true;
        }

        /// <summary>Disabled or deactivated, the agent leaves the nav mesh: it comes back with no path and not stopped.</summary>
        internal override void Disabled()
        {
            pathSet = stopped = false;
        }

        /// <summary>The engine refuses these calls on an agent that is disabled or inactive, and logs it.</summary>
        bool Usable(string what)
        {
            if (isActiveAndEnabled) return true;
            Debug.Log("\"" + what + "\" can only be called on an active agent that has been placed on a NavMesh.");
            return false;
        }

        /// <summary>Run once a frame: every enabled, moving agent walks toward its destination and faces its way.</summary>
        internal static void MoveAll()
        {
            all.RemoveAll(a => a.destroyed);
            foreach (NavMeshAgent a in all.ToArray())
            {
                if (!a.isActiveAndEnabled || !a.pathSet || a.stopped) continue;
                Vector3 to = a.target - a.transform.position;
                float dist = to.magnitude;
                float move = Mathf.Min(a.speed * Time.deltaTime, dist);
                if (move <= 0f || dist < 1E-5f) continue;
                Vector3 dir = to / dist;
                a.transform.position += dir * move;
                Vector3 flat = new Vector3(dir.x, 0f, dir.z);
                if (flat.sqrMagnitude > 1E-6f) a.transform.rotation = Quaternion.LookRotation(flat);
            }
        }

        internal static void Clear() { all.Clear(); }
    }
}
