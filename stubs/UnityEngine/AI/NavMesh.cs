// Stand-in for UnityEngine.AI.NavMesh (Unity engine): the ground plane y = 0 is walkable everywhere, so a path is a straight line on it.
namespace UnityEngine.AI
{
    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static float avoidancePredictionTime { get; set; } = 2f;

        internal static Vector3 OnGround(Vector3 p) => new Vector3(p.x, 0f, p.z);

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = OnGround(sourcePosition) };
            return Mathf.Abs(sourcePosition.y) <= maxDistance;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { OnGround(sourcePosition), OnGround(targetPosition) };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }
}
