// Stand-in for DG.Tweening.Sequence (DOTween): tweens, intervals and callbacks played one after another.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        // Each tween or callback with the time in the sequence at which it starts.
        internal readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        int next;

        internal override void Run(float from)
        {
            while (next < items.Count && items[next].at <= elapsed + Epsilon)
            {
                var item = items[next];
                if (item.tween != null)
                {
                    item.tween.Update(Math.Max(elapsed - Math.Max(from, item.at), 0f));
                    if (item.tween.active)
                        return;
                }
                else
                    item.callback();
                if (!active)
                    return;
                next++;
            }
            if (next == items.Count && elapsed >= duration - Epsilon)
                End();
        }
    }
}
