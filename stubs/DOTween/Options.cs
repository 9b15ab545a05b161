// Stand-in for DOTween's plugin option structs (namespace DG.Tweening.Plugins.Options): they only name the kind of tween in TweenerCore's type.
namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
    }

    public struct VectorOptions
    {
    }

    public struct QuaternionOptions
    {
    }

    public struct ColorOptions
    {
    }

    public struct NoOptions
    {
    }

    public struct PathOptions
    {
    }
}
