// Stand-in for UnityEngine.TextMesh and UnityEngine.MeshFilter (Unity engine): holders of 3D text and of a mesh slot; nothing is drawn.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public sealed class MeshFilter : Component { }
}
