// Part of the UnityEngine.Physics stand-in (Unity engine): a collider's world shape and the overlap test between two shapes.
using System.Collections.Generic;

namespace UnityEngine
{
    // A segment swollen by Radius (a ball when its ends meet, a capsule otherwise), or a solid box.
    internal sealed class Shape
    {
        public Vector3 A, B;
        public float Radius;
        public Vector3 Center;
        public Vector3[] Axes;   // set for a box: its three unit axes
        public float[] Half;     // a box's half sizes along Axes

        public static Shape Segment(Vector3 a, Vector3 b, float radius) =>
            new Shape { A = a, B = b, Radius = radius, Center = (a + b) / 2f };

        public static Shape Box(Vector3 center, Quaternion rotation, Vector3 half) => new Shape
        {
            Center = center,
            Axes = new[] { rotation * Vector3.right, rotation * Vector3.up, rotation * Vector3.forward },
            Half = new[] { Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z) }
        };

        bool IsBox => Axes != null;

        // The radius of a ball around Center that holds the whole shape.
        float Reach => IsBox ? new Vector3(Half[0], Half[1], Half[2]).magnitude : (B - Center).magnitude + Radius;

        // How far p lies from the box, or from the segment.
        float CoreDistance(Vector3 p)
        {
            if (IsBox)
            {
                Vector3 d = p - Center;
                float sq = 0f;
                for (int i = 0; i < 3; i++)
                {
                    float e = Mathf.Max(Mathf.Abs(Vector3.Dot(d, Axes[i])) - Half[i], 0f);
                    sq += e * e;
                }
                return (float)System.Math.Sqrt(sq);
            }
            Vector3 ab = B - A;
            float t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(p - A, ab) / ab.sqrMagnitude) : 0f;
            return Vector3.Distance(p, A + ab * t);
        }

        // Half the box's width along the direction l.
        float Extent(Vector3 l) =>
            Half[0] * Mathf.Abs(Vector3.Dot(Axes[0], l)) + Half[1] * Mathf.Abs(Vector3.Dot(Axes[1], l)) + Half[2] * Mathf.Abs(Vector3.Dot(Axes[2], l));

        public bool Overlaps(Shape o)
        {
            if (Vector3.Distance(Center, o.Center) > Reach + o.Reach) return false;
            if (IsBox && o.IsBox)
            {
                // Two boxes meet unless one of the 15 separating-axis candidates parts them.
                var axes = new List<Vector3>(Axes);
                axes.AddRange(o.Axes);
                foreach (Vector3 a in Axes)
                    foreach (Vector3 b in o.Axes)
                        axes.Add(Vector3.Cross(a, b));
                Vector3 between = o.Center - Center;
                foreach (Vector3 l in axes)
                    if (l.sqrMagnitude > 1e-8f && Mathf.Abs(Vector3.Dot(between, l)) > Extent(l) + o.Extent(l))
                        return false;
                return true;
            }
            Shape seg = IsBox ? o : this, other = IsBox ? this : o;
            // The distance from the other core to a point sliding along the segment is convex: narrow down its minimum.
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 30 && seg.A != seg.B; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (other.CoreDistance(seg.At(m1)) < other.CoreDistance(seg.At(m2))) hi = m2; else lo = m1;
            }
            return other.CoreDistance(seg.At((lo + hi) / 2f)) <= seg.Radius + other.Radius;
        }

        Vector3 At(float t) => A + (B - A) * t;
    }
}
