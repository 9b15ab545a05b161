// Stand-in for UnityEngine.AI.NavMeshObstacle, OffMeshLink and OffMeshLinkData (Unity engine): holders; nothing carves the plain ground.
namespace UnityEngine.AI
{
    public sealed class NavMeshObstacle : Behaviour
    {
        public bool carving { get; set; }
    }

    public sealed class OffMeshLink : Behaviour
    {
        public bool activated { get; set; } = true;
    }

    public struct OffMeshLinkData
    {
        public Vector3 endPos { get; set; }
    }
}
