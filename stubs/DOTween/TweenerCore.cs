// Stand-in for DG.Tweening.Core.TweenerCore and the DOGetter/DOSetter delegates (DOTween): a tweener of a T1 value towards a T2 end value.
using System;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal TweenerCore(float duration, Func<float> startup, Action<float> apply) : base(duration, startup, apply)
        {
        }
    }
}
