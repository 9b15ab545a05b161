using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Charge effect: holds the two orbs small for the first third of the charge time, then grows them
/// while sparks play.
/// </summary>
public class GaussTowerCharge : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem sparks;

	[SerializeField]
	private GameObject o1;

	[SerializeField]
	private GameObject o2;

	private Tweener o1Tweener;

	private Tweener o2Tweener;

	public void Activate(bool activate)
	{
		base.gameObject.SetActive(activate);
	}

	public void Charge(float time)
	{
		// A charge still in progress is cut short, in its waiting third too, so two charges never
		// drive the same orbs and sparks.
		StopAllCoroutines();
		if (o1Tweener != null && !o1Tweener.IsComplete())
		{
			o1Tweener.Kill();
			o2Tweener.Kill();
			sparks.Stop();
		}
		o1.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		o2.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		StartCoroutine(ChargeCorotine(time));
	}

	private IEnumerator ChargeCorotine(float time)
	{
		// Example: time 3 gives a 1 s idle phase, then a 2 s growth from 0.1 to 0.5 scale.
		yield return new WaitForSeconds(time / 3f);
		sparks.Play();
		o1Tweener = o1.transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), time - time / 3f);
		o2Tweener = o2.transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), time - time / 3f);
		// Sparks stop 0.01 s before the growth ends.
		yield return new WaitForSeconds(time - time / 3f - 0.01f);
		sparks.Stop();
	}
}
