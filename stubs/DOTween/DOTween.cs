// Stand-in for DG.Tweening.DOTween and IDOTweenInit (DOTween): creates tweens and runs them from the engine's frame.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public interface IDOTweenInit
    {
    }

    public static class DOTween
    {
        // Every tween that runs by itself (not inside a sequence).
        internal static readonly List<Tween> running = new List<Tween>();

        // Nothing to set up: the engine runs the tweens from its frame.
        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            return null;
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0f;
            return new TweenerCore<float, float, FloatOptions>(duration,
                () => { from = getter(); return Math.Abs(endValue - from); },
                e => setter(from + (endValue - from) * e));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new TweenerCore<Vector3, Vector3, VectorOptions>(duration,
                () => { from = getter(); return Vector3.Distance(from, endValue); },
                e => setter(from + (endValue - from) * e));
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            Color from = endValue;
            return new TweenerCore<Color, Color, ColorOptions>(duration,
                () =>
                {
                    from = getter();
                    float r = endValue.r - from.r, g = endValue.g - from.g, b = endValue.b - from.b, a = endValue.a - from.a;
                    return (float)Math.Sqrt(r * r + g * g + b * b + a * a);
                },
                e => setter(new Color(from.r + (endValue.r - from.r) * e, from.g + (endValue.g - from.g) * e,
                    from.b + (endValue.b - from.b) * e, from.a + (endValue.a - from.a) * e)));
        }

        // Called by the engine once a frame: each playing tween moves on by the scaled time, or by
        // the unscaled time after SetUpdate(true).
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in running.ToArray())
                if (t.active && t.isPlaying)
                    try
                    {
                        t.Update(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
                    }
                    catch (Exception e)
                    {
                        // As DOTween's safe mode: the failing tween is killed, the others run on.
                        Debug.LogError(e);
                        t.active = false;
                    }
            running.RemoveAll(t => !t.active);
        }

        public static void KillAll()
        {
            foreach (Tween t in running)
                t.active = false;
            running.Clear();
        }
    }
}
