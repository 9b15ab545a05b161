/*
 * Tints a set of mesh renderers through one shared material. SetEmmisionColor sets the emission
 * colour and keeps it. SetEnabled switches the base colour to white or dark grey and the emission
 * to the kept colour or to none.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class VisualTowerForButtons : MonoBehaviour
{
	[SerializeField]
	private MeshRenderer[] meshes;

	private Color emissionColor;

	private Material mat;

	public void CombineMeshes()
	{
	}

	public void SetEmmisionColor(Color emissionColor, bool overrideColor = true)
	{
		if (overrideColor)
		{
			this.emissionColor = emissionColor;
		}
		// The first renderer's material instance becomes every renderer's shared material, so
		// later changes to it show on all the meshes.
		mat = meshes[0].material;
		mat.SetColor("_EmissionColor", emissionColor);
		mat.EnableKeyword("_EMISSION");
		foreach (MeshRenderer meshRenderer in meshes)
		{
			meshRenderer.sharedMaterial = mat;
		}
	}

	public void SetEnabled(bool enable)
	{
		mat = meshes[0].material;
		mat.color = (enable ? Color.white : new Color(0.2f, 0.2f, 0.2f, 1f));
		foreach (MeshRenderer meshRenderer in meshes)
		{
			meshRenderer.sharedMaterial = mat;
			// Passing false keeps the stored colour, so clearing the emission here does not lose
			// it for the next enable.
			SetEmmisionColor(enable ? emissionColor : Color.clear, false);
		}
	}
}
