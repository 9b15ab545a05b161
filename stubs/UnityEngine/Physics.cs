// Stand-in for UnityEngine.Physics (Unity engine): overlap queries and trigger events by the colliders' real geometry; the ground is the plane y = 0.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using StandIn;

namespace UnityEngine
{
    public class Physics
    {
        // The trigger pairs that overlapped at the last step.
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(new SamePair());

        // The enabled colliders of the active scene objects, with their world shapes and the bodies that move them.
        static List<(Collider collider, Shape shape, Rigidbody body)> Live()
        {
            var live = new List<(Collider, Shape, Rigidbody)>();
            foreach (GameObject go in Engine.AllObjects())
                if (go.activeInHierarchy)
                    foreach (Collider c in go.GetComponents<Collider>())
                    {
                        Shape s = c.enabled ? c.WorldShape() : null;
                        if (s != null) live.Add((c, s, c.GetComponentInParent<Rigidbody>()));
                    }
            return live;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            OverlapSphere(position, radius, -1, QueryTriggerInteraction.UseGlobal);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            Shape ball = Shape.Segment(position, position, radius);
            var found = new List<Collider>();
            foreach (var (c, s, _) in Live())
                if ((layerMask & (1 << c.gameObject.layer)) != 0
                    && !(c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)
                    && ball.Overlaps(s))
                    found.Add(c);
            return found.ToArray();
        }

        // Casts against the ground plane y = 0, the only surface a ray can meet here.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            if (ray.direction.y == 0f) return false;
            float t = -ray.origin.y / ray.direction.y;
            if (t < 0f || t > maxDistance) return false;
            hitInfo.point = ray.GetPoint(t);
            return true;
        }

        // One fixed step: a pair counts when one side is a trigger and a Rigidbody moves one side (not the same body on both);
        // pairs that stopped overlapping (disabled or deactivated too; not destroyed ones, as in Unity) get OnTriggerExit, new ones OnTriggerEnter.
        public static void Simulate(float step)
        {
            var live = Live();
            var now = new HashSet<(Collider, Collider)>(new SamePair());
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i].collider, b = live[j].collider;
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (live[i].body == live[j].body) continue;
                    if (live[i].shape.Overlaps(live[j].shape))
                        now.Add(touching.Contains((b, a)) ? (b, a) : (a, b));
                }
            var before = touching;
            touching = now;
            foreach (var pair in before)
                if (!now.Contains(pair) && pair.Item1 != null && pair.Item2 != null) Send("OnTriggerExit", pair.Item1, pair.Item2);
            foreach (var pair in now)
                if (!before.Contains(pair)) Send("OnTriggerEnter", pair.Item1, pair.Item2);
        }

        // Tells each side that still exists about the other.
        static void Send(string message, Collider a, Collider b)
        {
            if (a != null) a.gameObject.SendMessage(message, b);
            if (b != null) b.gameObject.SendMessage(message, a);
        }

        // Pairs compare by reference, so destroyed colliders (equal to null) stay told apart.
        sealed class SamePair : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) x, (Collider, Collider) y) =>
                ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2);

            public int GetHashCode((Collider, Collider) p) =>
                RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2);
        }
    }
}
