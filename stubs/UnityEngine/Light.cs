// Stand-in for UnityEngine.Light (Unity engine): holds an intensity; nothing is lit.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }
}
