// Stand-in for DG.Tweening.TweenExtensions (DOTween): control of a created tween.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // Jumps to the end and fires OnComplete.
        public static void Complete(this Tween t)
        {
            if (t != null && t.active)
                t.Update(float.PositiveInfinity);
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null)
                return;
            if (complete)
                t.Complete();
            t.active = false;
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsComplete(this Tween t)
        {
            return t.isComplete;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            // Pause and Play throw on a null tween here; DOTween logs a warning and returns it.
            t.isPlaying = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.isPlaying = true;
            return t;
        }
    }
}
