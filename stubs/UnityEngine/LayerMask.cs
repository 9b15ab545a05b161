// Stand-in for UnityEngine.LayerMask (Unity engine): an int of layer bits.
namespace UnityEngine
{
    public struct LayerMask
    {
        int mask;

        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };
    }
}
