// Stand-in for UnityEngine.AI.NavMeshAgent (Unity engine): walks straight along its path on the ground plane at its speed, in its own Update.
namespace UnityEngine.AI
{
    /// <summary>
    /// Each frame, moves its transform along the path's corners at full speed and turns it at once
    /// to face the way it moved, ignoring acceleration, angularSpeed, radius and avoidance, unlike
    /// Unity's agent, which speeds up, turns and steers around other agents gradually.
    /// </summary>
    public sealed class NavMeshAgent : Behaviour
    {
        Vector3[] corners = new Vector3[0];
        int next;   // the corner it walks to now; corners.Length once arrived

        public float speed { get; set; } = 3.5f;
        public float acceleration { get; set; } = 8f;
        public float angularSpeed { get; set; } = 120f;
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public bool autoBraking { get; set; } = true;
        public int avoidancePriority { get; set; } = 50;
        public float baseOffset { get; set; }
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public float stoppingDistance { get; set; }
        public bool isStopped { get; set; }
        public bool pathPending => false;   // paths are made at once
        public Vector3 velocity { get; private set; }
        public NavMeshPathStatus pathStatus { get; private set; } = NavMeshPathStatus.PathComplete;

        // The ground is walkable everywhere and has no links.
        public bool isOnNavMesh => isActiveAndEnabled;
        public bool isOnOffMeshLink => false;
        public OffMeshLinkData currentOffMeshLinkData => default;
        public void CompleteOffMeshLink() { }

        // Its place on the ground; the transform stands baseOffset above it.
        public Vector3 nextPosition
        {
            get => NavMesh.OnGround(transform.position);
            set => transform.position = NavMesh.OnGround(value) + Vector3.up * baseOffset;
        }

        public Vector3 destination
        {
            get => corners.Length > 0 ? corners[corners.Length - 1] : nextPosition;
            set
            {
                var p = new NavMeshPath();
                CalculatePath(value, p);
                SetPath(p);
            }
        }

        public NavMeshPath path => new NavMeshPath { corners = (Vector3[])corners.Clone(), status = pathStatus };

        public float remainingDistance
        {
            get
            {
                float d = 0f;
                Vector3 from = nextPosition;
                for (int i = next; i < corners.Length; i++)
                {
                    d += Vector3.Distance(from, corners[i]);
                    from = corners[i];
                }
                return d;
            }
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) =>
            NavMesh.CalculatePath(transform.position, targetPosition, areaMask, path);

        // As in Unity, a new path leaves isStopped as it was.
        public bool SetPath(NavMeshPath path)
        {
            corners = (Vector3[])path.corners.Clone();
            next = corners.Length > 1 ? 1 : 0;
            pathStatus = path.status;
            return corners.Length > 0;
        }

        public void ResetPath()
        {
            corners = new Vector3[0];
            next = 0;
            velocity = Vector3.zero;
        }

        public bool Warp(Vector3 newPosition)
        {
            nextPosition = newPosition;
            ResetPath();
            return true;
        }

        public void Resume() { isStopped = false; }

        void Update()
        {
            velocity = Vector3.zero;
            if (isStopped || next >= corners.Length) return;
            Vector3 start = nextPosition, pos = start;
            float step = speed * Time.deltaTime;
            while (next < corners.Length && step > 0f)
            {
                Vector3 to = corners[next] - pos;
                // It halts stoppingDistance short of its destination.
                float d = Mathf.Max(to.magnitude - (next == corners.Length - 1 ? stoppingDistance : 0f), 0f);
                float go = Mathf.Min(d, step);
                pos += to.normalized * go;
                step -= go;
                if (go == d) next++;
            }
            Vector3 moved = pos - start;
            if (moved.sqrMagnitude == 0f) return;
            velocity = moved / Time.deltaTime;
            transform.rotation = Quaternion.LookRotation(moved);
            nextPosition = pos;
        }
    }
}
