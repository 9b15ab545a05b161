/*
 * Holds a model's turret pivot, attack point and renderers, the latter filled from its children.
 */
using UnityEngine;

public class ModelData : MonoBehaviour {

    public Transform MoveTower;
    public Transform AttackPoint;
    public MeshRenderer[] Renderers;

    public void GetMeshrenderers()
    {
        Renderers = GetComponentsInChildren<MeshRenderer>();
    }
}
