// Stand-in for DG.Tweening.Tweener (DOTween): one value eased from where it is at the start to its end value.
using System;

namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        internal Ease ease = Ease.OutQuad;
        internal bool speedBased;
        readonly Func<float> startup;
        readonly Action<float> apply;

        // startup reads the start value and returns its distance to the end value; apply sets the
        // value at an eased fraction of the way.
        internal Tweener(float duration, Func<float> startup, Action<float> apply)
        {
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        internal override void Startup()
        {
            float distance = startup();
            if (speedBased)
                duration = distance / duration;
        }

        internal override void Run(float from)
        {
            float p = elapsed < duration - Epsilon ? elapsed / duration : 1f;
            apply(Evaluate(p));
            if (p == 1f)
                End();
        }

        float Evaluate(float p)
        {
            if (ease == Ease.InOutBack)
            {
                const float s = 1.70158f * 1.525f;
                p *= 2f;
                if (p < 1f)
                    return 0.5f * p * p * ((s + 1f) * p - s);
                p -= 2f;
                return 0.5f * (p * p * ((s + 1f) * p + s) + 2f);
            }
            return -p * (p - 2f);
        }
    }
}
