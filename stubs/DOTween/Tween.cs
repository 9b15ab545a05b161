// Stand-in for DG.Tweening.Tween and DG.Tweening.TweenCallback (DOTween): the clock, delay and callbacks that tweens and sequences share.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal TweenCallback onStart;
        internal Object target;
        internal float delay;
        internal float duration;
        internal float elapsed;
        internal bool isIndependentUpdate;
        internal bool isPlaying = true;
        internal bool active = true;
        internal bool isComplete;
        bool started;

        // Frame times add up with float error; an end closer than this counts as reached.
        internal const float Epsilon = 1e-5f;

        internal Tween()
        {
            DOTween.running.Add(this);
        }

        // Moves the tween on by dt seconds; a tween whose target was destroyed just stops.
        internal void Update(float dt)
        {
            if (!ReferenceEquals(target, null) && target == null)
            {
                active = false;
                return;
            }
            if (!started)
            {
                if (delay - dt > Epsilon)
                {
                    delay -= dt;
                    return;
                }
                dt = Math.Max(dt - delay, 0f);
                delay = 0;
                started = true;
                Startup();
                onStart?.Invoke();
            }
            float from = elapsed;
            elapsed += dt;
            Run(from);
        }

        internal virtual void Startup()
        {
        }

        // Applies the tween at elapsed, having been at from before this step.
        internal abstract void Run(float from);

        internal void End()
        {
            isComplete = true;
            active = false;
            onComplete?.Invoke();
        }
    }
}
