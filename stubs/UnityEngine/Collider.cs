// Stand-in for UnityEngine.Collider (Unity engine): the base of the colliders; Physics finds its world shape.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // Where the collider lies in the world now; a bare Collider has no shape and meets nothing.
        internal virtual Shape WorldShape() => null;

        // The largest absolute scale among the given axes.
        internal static float MaxScale(params float[] scales)
        {
            float m = 0f;
            foreach (float s in scales) m = Mathf.Max(m, Mathf.Abs(s));
            return m;
        }
    }
}
