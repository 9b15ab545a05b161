/*
 * Points the mesh shape of each listed particle system at the first mesh renderer of the parent's
 * UnitVisual, so particles spawn over that unit's surface.
 */
using UnityEngine;

public class SlowEffectVisual : MonoBehaviour
{
	public ParticleSystem[] mPs;

	public void SetTarget()
	{
		MeshRenderer meshRenderer = base.transform.parent.GetComponent<UnitVisual>().MeshRendererList[0];
		foreach (ParticleSystem particleSystem in mPs)
		{
			ParticleSystem.ShapeModule shape = particleSystem.shape;
			shape.meshRenderer = meshRenderer;
		}
	}
}
