// Stand-in for UnityEngine.PrimitiveType (Unity engine): the shapes GameObject.CreatePrimitive makes that src asks for.
namespace UnityEngine
{
    public enum PrimitiveType
    {
        Sphere = 0,
        Cylinder = 2
    }
}
