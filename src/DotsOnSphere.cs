/*
 * Scales itself uniformly and reports the world positions of its serialized dot objects. Because
 * the positions are read from transform.position, they reflect the current scale and placement.
 */
using System.Collections.Generic;
using UnityEngine;

public class DotsOnSphere : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> dots;

    public void SetScale(float delta)
    {
        base.transform.localScale = new Vector3(delta, delta, delta);
    }

    public List<Vector3> GetGlobalPositions()
    {
        List<Vector3> list = new List<Vector3>();
        foreach (GameObject dot in dots)
        {
            list.Add(dot.transform.position);
        }

        return list;
    }
}
