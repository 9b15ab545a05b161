// Stand-in for DG.Tweening.TweenSettingsExtensions (DOTween): settings chained onto a new tween, and building sequences.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        // OnComplete replaces the callback; onComplete += adds to it.
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tweener
        {
            t.ease = ease;
            return t;
        }

        // The duration given becomes a speed in units (or degrees) per second.
        public static T SetSpeedBased<T>(this T t) where T : Tweener
        {
            t.speedBased = true;
            return t;
        }

        // True runs the tween on unscaled time, so it moves while the game is paused.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        // The sequence takes the tween over: from now on it runs only as part of the sequence.
        public static Sequence Append(this Sequence s, Tween t)
        {
            DOTween.running.Remove(t);
            s.items.Add((s.duration, t, null));
            s.duration += t.delay + t.duration;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.items.Add((s.duration, null, callback));
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.duration += interval;
            return s;
        }
    }
}
