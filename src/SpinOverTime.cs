/*
 * Rotates its object every frame about each enabled axis by RotationSpeed times ten degrees per
 * second; only z is on by default.
 */
using UnityEngine;

public class SpinOverTime : MonoBehaviour
{
	[SerializeField]
	protected float RotationSpeed;

	[SerializeField]
	protected bool byY;

	[SerializeField]
	protected bool byX;

	[SerializeField]
	protected bool byZ = true;

	/// <summary>
	/// Virtual, so subclasses can replace or extend the spin.
	/// </summary>
	protected virtual void Update()
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		if (byZ)
		{
			base.transform.Rotate(new Vector3(0f, 0f, RotationSpeed * Time.deltaTime * 10f));
		}
		if (byX)
		{
			base.transform.Rotate(new Vector3(RotationSpeed * Time.deltaTime * 10f, 0f, 0f));
		}
		if (byY)
		{
			base.transform.Rotate(new Vector3(0f, RotationSpeed * Time.deltaTime * 10f, 0f));
		}
	}
}
