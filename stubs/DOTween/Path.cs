// Stand-in for DG.Tweening.Plugins.Core.PathCore.Path (DOTween): a path through waypoints, straight or Catmull-Rom, walked at an even speed.
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        readonly Vector3[] wps;
        readonly PathType type;
        readonly int resolution;
        // Path length up to each sample; each segment between two waypoints has resolution steps.
        readonly float[] lengths;

        internal Path(Vector3[] wps, PathType type, int resolution)
        {
            this.wps = wps;
            this.type = type;
            this.resolution = resolution;
            lengths = new float[(wps.Length - 1) * resolution + 1];
            Vector3 prev = wps[0];
            for (int k = 1; k < lengths.Length; k++)
            {
                Vector3 p = Point((k - 1) / resolution, ((k - 1) % resolution + 1f) / resolution);
                lengths[k] = lengths[k - 1] + Vector3.Distance(prev, p);
                prev = p;
            }
        }

        internal float length => lengths[lengths.Length - 1];

        // The point at the fraction perc of the path's length.
        internal Vector3 GetPoint(float perc)
        {
            float l = perc * length;
            int k = 1;
            while (k < lengths.Length - 1 && lengths[k] < l)
                k++;
            float span = lengths[k] - lengths[k - 1];
            float f = span > 0f ? (l - lengths[k - 1]) / span : 1f;
            return Point((k - 1) / resolution, ((k - 1) % resolution + f) / resolution);
        }

        // The point at s (0..1) along the segment from waypoint seg to the next.
        Vector3 Point(int seg, float s)
        {
            Vector3 p1 = wps[seg];
            Vector3 p2 = wps[seg + 1];
            if (type == PathType.Linear)
                return p1 + (p2 - p1) * s;
            Vector3 p0 = seg > 0 ? wps[seg - 1] : p1;
            Vector3 p3 = seg + 2 < wps.Length ? wps[seg + 2] : p2;
            return 0.5f * (2f * p1 + (p2 - p0) * s + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (s * s)
                           + (3f * p1 - p0 - 3f * p2 + p3) * (s * s * s));
        }
    }
}
