// Stand-in for UnityEngine.Vector4 (Unity engine): four floats (NGUI keeps sprite borders in one).
namespace UnityEngine
{
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }
}
