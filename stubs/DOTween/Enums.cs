// Stand-in for DOTween's enums Ease, AxisConstraint, PathType, PathMode and LogBehaviour (namespace DG.Tweening).
namespace DG.Tweening
{
    public enum Ease
    {
        OutQuad,
        InOutBack
    }

    public enum AxisConstraint
    {
        None,
        Y
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum PathMode
    {
        Full3D
    }

    public enum LogBehaviour
    {
        ErrorsOnly
    }
}
