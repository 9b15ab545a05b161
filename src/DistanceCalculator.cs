/*
 * Keeps Distance set to the NavMesh walking length between StartPoint and EndPoint, recomputed
 * every physics step: the gap from each object to the nearest path end plus the segments between
 * consecutive path corners.
 */
using UnityEngine;
using UnityEngine.AI;

public class DistanceCalculator : MonoBehaviour
{
    public GameObject StartPoint;
    public GameObject EndPoint;
    public float Distance;

    private void FixedUpdate()
    {
        CalculateDistance();
    }

    public void CalculateDistance()
    {
        if (StartPoint == null || EndPoint == null)
        {
            return;
        }
        NavMeshPath path = new NavMeshPath();
        // On failure, Distance keeps its last value.
        if (NavMesh.CalculatePath(StartPoint.transform.position, EndPoint.transform.position, NavMesh.AllAreas, path))
        {
            // The end gaps count the offset between each object and where the computed path begins
            // or ends.
            Distance = Vector3.Distance(path.corners[0], StartPoint.transform.position);
            Distance += Vector3.Distance(path.corners[path.corners.Length - 1], EndPoint.transform.position);
            for (int i = 0; i < path.corners.Length; i++)
            {
                if (i > 0)
                {
                    Distance += Vector3.Distance(path.corners[i], path.corners[i - 1]);
                }
            }
        }
    }
}
