// Stand-in for DG.Tweening.ShortcutExtensions (DOTween): tweens of a Transform's position, rotation and scale and of a Material's float.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return On(target, DOTween.To(() => target.position, x => target.position = x, endValue, duration));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return On(target, DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localPosition.x,
                x => { Vector3 p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localPosition.y,
                y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return On(target, DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localScale.y,
                y => { Vector3 s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration);
        }

        // Rotations turn the shortest way; speed-based ones at degrees per second.
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration)
        {
            // DOTween's DORotate also takes a RotateMode; only its default, Fast, is mirrored
            // here, and FastBeyond360 or the additive modes are not offered.
            return Turn<Vector3, QuaternionOptions>(target, () => target.rotation, x => target.rotation = x,
                () => Quaternion.Euler(endValue), duration);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return Turn<Vector3, QuaternionOptions>(target, () => target.localRotation, x => target.localRotation = x,
                () => Quaternion.Euler(endValue), duration);
        }

        public static TweenerCore<Quaternion, Quaternion, NoOptions> DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return Turn<Quaternion, NoOptions>(target, () => target.rotation, x => target.rotation = x,
                () => endValue, duration);
        }

        // Turns the forward axis towards the point as seen at the start; with AxisConstraint.Y only
        // about the Y axis.
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None)
        {
            // DOTween's DOLookAt also takes an up vector; here LookRotation always uses world up,
            // which is DOTween's default for it.
            return Turn<Vector3, QuaternionOptions>(target, () => target.rotation, x => target.rotation = x, () =>
            {
                Quaternion look = Quaternion.LookRotation(towards - target.position);
                if (axisConstraint != AxisConstraint.Y)
                    return look;
                Vector3 euler = target.rotation.eulerAngles;
                return Quaternion.Euler(euler.x, look.eulerAngles.y, euler.z);
            }, duration);
        }

        // Moves through the points, starting from where the transform is at the start; the eased
        // value is the part of the path's length already covered.
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration,
            PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            Path p = null;
            // Linear paths are cut into resolution steps here too, while DOTween uses resolution
            // only for curved paths; the sampled points still lie on the straight segments, so
            // positions match.
            return On(target, new TweenerCore<Vector3, Path, PathOptions>(duration, () =>
            {
                Vector3[] wps = new Vector3[path.Length + 1];
                wps[0] = target.position;
                path.CopyTo(wps, 1);
                p = new Path(wps, pathType, Math.Max(resolution, 1));
                return p.length;
            }, e => target.position = p.GetPoint(e)));
        }

        public static TweenerCore<float, float, FloatOptions> DOFloat(this Material target, float endValue, string property, float duration)
        {
            return On(target, DOTween.To(() => target.GetFloat(property), x => target.SetFloat(property, x), endValue, duration));
        }

        static T On<T>(UnityEngine.Object target, T t) where T : Tween
        {
            t.target = target;
            return t;
        }

        // Tweens one axis of a vector and leaves the others as they are at each step.
        static TweenerCore<Vector3, Vector3, VectorOptions> Axis(Transform target, Func<float> get, Action<float> set, float endValue, float duration)
        {
            float from = 0f;
            return On(target, new TweenerCore<Vector3, Vector3, VectorOptions>(duration,
                () => { from = get(); return Math.Abs(endValue - from); },
                e => set(from + (endValue - from) * e)));
        }

        static TweenerCore<Quaternion, T2, TOptions> Turn<T2, TOptions>(Transform target, Func<Quaternion> get, Action<Quaternion> set,
            Func<Quaternion> end, float duration) where TOptions : struct
        {
            Quaternion from = Quaternion.identity, to = Quaternion.identity;
            return On(target, new TweenerCore<Quaternion, T2, TOptions>(duration,
                () => { from = get(); to = end(); return Quaternion.Angle(from, to); },
                e => set(Quaternion.Slerp(from, to, e))));
        }
    }
}
