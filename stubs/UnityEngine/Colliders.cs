// Stand-in for UnityEngine.BoxCollider, SphereCollider and CapsuleCollider (Unity engine): their shapes in local space, placed by the transform.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Shape WorldShape() =>
            Shape.Box(transform.TransformPoint(center), transform.rotation, Vector3.Scale(size, transform.lossyScale) / 2f);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Shape WorldShape()
        {
            Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
            return Shape.Segment(c, c, radius * MaxScale(s.x, s.y, s.z));
        }
    }

    // Upright along the object's y axis, as Unity's default direction.
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        internal override Shape WorldShape()
        {
            Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
            float r = radius * MaxScale(s.x, s.z);
            // The capsule's axis is always local y here; Unity's CapsuleCollider has a direction
            // property that can turn it to x or z.
            Vector3 half = transform.rotation * Vector3.up * Mathf.Max(height * Mathf.Abs(s.y) / 2f - r, 0f);
            return Shape.Segment(c - half, c + half, r);
        }
    }
}
