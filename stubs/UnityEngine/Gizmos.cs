// Stand-in for UnityEngine.Gizmos (Unity engine): editor drawing aids; nothing is drawn here.
namespace UnityEngine
{
    public sealed class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
