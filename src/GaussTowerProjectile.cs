/*
 * Drives one reusable shot. Init places it at the start, stores the hit callback, area size and
 * attack time, and starts a coroutine that shows the projectile and tweens it to the finish point.
 * While it flies, Update draws a line from start to finish. On arrival the hit callback runs once.
 * After a delay the projectile hides and isFree marks it ready for reuse. With an area size above
 * zero, a scaled effect is also shown for two thirds of the attack time; otherwise the delay is
 * half a second.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class GaussTowerProjectile : MonoBehaviour
{
	[SerializeField]
	private GameObject none;

	[SerializeField]
	private GameObject fire;

	[SerializeField]
	private GameObject water;

	[SerializeField]
	private GameObject air;

	[SerializeField]
	private GameObject earth;

	[SerializeField]
	private Material noneLineMaterial;

	[SerializeField]
	private Material fireLineMaterial;

	[SerializeField]
	private Material waterLineMaterial;

	[SerializeField]
	private Material airLineMaterial;

	[SerializeField]
	private Material earthLineMaterial;

	[SerializeField]
	private LineRenderer lr;

	private Action<float, float, Vector3> OnTargetHitAction;

	private GameObject currProject;

	public bool isActiv;

	private DG.Tweening.Tweener myTweener;

	private float AOE;

	private Vector3 startLine;

	private Vector3 finishLine;

	private Vector3 targetPosition;

	private float attackTime;

	[SerializeField]
	private GameObject AOEEFfectNone;

	[SerializeField]
	private GameObject AOEEFfectFire;

	[SerializeField]
	private GameObject AOEEFfectWater;

	[SerializeField]
	private GameObject AOEEFfectAir;

	[SerializeField]
	private GameObject AOEEFfectEarth;

	private GameObject AOEEFfect;

	private bool drawShoot;

	public bool isFree = true;

	private bool firstInit = true;

	public void Init(Vector3 finishPosition, ElementType element, Vector3 startPosition, Action<float, float, Vector3> OnTargetHitAction, float AOE, float attackTime)
	{
		isActiv = true;
		// The element's line material, projectile and area effect are chosen on the first Init
		// only, so later calls with another element keep the first choice.
		if (firstInit)
		{
			switch (element)
			{
			case ElementType.Air:
				lr.material = airLineMaterial;
				currProject = air;
				AOEEFfect = AOEEFfectAir;
				break;
			case ElementType.Earth:
				lr.material = earthLineMaterial;
				currProject = earth;
				AOEEFfect = AOEEFfectEarth;
				break;
			case ElementType.Fire:
				lr.material = fireLineMaterial;
				currProject = fire;
				AOEEFfect = AOEEFfectFire;
				break;
			case ElementType.None:
				lr.material = noneLineMaterial;
				currProject = none;
				AOEEFfect = AOEEFfectNone;
				break;
			case ElementType.Water:
				lr.material = waterLineMaterial;
				currProject = water;
				AOEEFfect = AOEEFfectWater;
				break;
			}
			firstInit = false;
		}
		this.AOE = AOE;
		this.attackTime = attackTime;
		finishLine = finishPosition;
		targetPosition = finishPosition;
		startLine = startPosition;
		base.transform.position = startLine;
		this.OnTargetHitAction = OnTargetHitAction;
		isFree = false;
		// isFree stays false until one of the free coroutines finishes, so callers checking it
		// will not reuse the shot mid-flight.
		StartCoroutine(InitCorotine());
	}

	private IEnumerator InitCorotine()
	{
		currProject.transform.position = startLine;
		// The projectile is moved to the start before it is shown, with a frame between steps, so
		// it does not appear where its last flight ended.
		yield return null;
		currProject.SetActive(true);
		yield return null;
		drawShoot = true;
		// SetSpeedBased makes 200 a speed in units per second, so flight time grows with distance:
		// 400 units take two seconds.
		myTweener = currProject.transform.DOMove(finishLine, 200f).SetSpeedBased();
		myTweener.onComplete += SetFreeAndDamage;
	}

	private void SetFreeAndDamage()
	{
		if (OnTargetHitAction != null)
		{
			// The callback gets the fixed arguments 0, 1 and a zero vector, whatever this shot's
			// data.
			OnTargetHitAction(0f, 1f, Vector3.zero);
		}
		if (AOE > 0f)
		{
			StartCoroutine(SetFreeAOECorotine());
		}
		else
		{
			StartCoroutine(SetFreeCorotine());
		}
	}

	private IEnumerator SetFreeAOECorotine()
	{
		// The effect is scaled evenly by AOE: an AOE of 3 gives a scale of (3, 3, 3) at the impact
		// point.
		AOEEFfect.transform.localScale = Vector3.one * AOE;
		AOEEFfect.transform.position = currProject.transform.position;
		AOEEFfect.SetActive(true);
		yield return new WaitForEndOfFrame();
		drawShoot = false;
		// The effect stays for two thirds of the attack time: an attackTime of 1.5 keeps it for 1
		// second.
		yield return new WaitForSeconds(attackTime * 2f / 3f);
		currProject.SetActive(false);
		AOEEFfect.SetActive(false);
		OnTargetHitAction = null;
		isFree = true;
	}

	private IEnumerator SetFreeCorotine()
	{
		drawShoot = false;
		yield return new WaitForSeconds(0.5f);
		currProject.SetActive(false);
		isActiv = false;
		OnTargetHitAction = null;
		isFree = true;
	}

	private void Update()
	{
		// The line is enabled only while drawShoot is set, from the start of the tween until the
		// hit, and spans start to finish rather than following the projectile.
		if (lr != null)
		{
			lr.enabled = drawShoot;
			if (drawShoot)
			{
				lr.SetPosition(0, startLine);
				lr.SetPosition(1, finishLine);
			}
		}
	}
}
