/*
 * Flies one reusable homing rocket. Init places it at a launch transform, picks the element's
 * visuals, subscribes to the target's death event and starts the loop sound. Update moves it
 * forward at constant speed; after timeToFlyForward it turns toward the target's attack point.
 * Within distanceToStopAim it dives to a random ground spot near the target, as it also does if
 * the target starts dying first. Arrival explodes it: the hit callback runs, the achievement flag
 * is checked, the sounds change and the explosion shows for a second before isFree is set.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;

public class RocketTowerProjectile : MonoBehaviour
{
	[SerializeField]
	private float timeToFlyForward;

	[SerializeField]
	private float speed;

	[SerializeField]
	private float distanceToStopAim;

	[SerializeField]
	private float distanceToScatter;

	[SerializeField]
	private float distanceToExplode;

	[SerializeField]
	private GameObject noneBullet;

	[SerializeField]
	private GameObject airBullet;

	[SerializeField]
	private GameObject fireBullet;

	[SerializeField]
	private GameObject waterBullet;

	[SerializeField]
	private GameObject earthBullet;

	[SerializeField]
	private GameObject noneExp;

	[SerializeField]
	private GameObject airExp;

	[SerializeField]
	private GameObject fireExp;

	[SerializeField]
	private GameObject waterExp;

	[SerializeField]
	private GameObject earthExp;

	public bool isStart;

	public bool isToTarget;

	private ITarget myTarget;

	private ElementType myElement;

	private float startTime;

	private GameObject bullet;

	private GameObject explosion;

	public bool isFree;

	private bool needCheckAchivement;

	private bool lightVersion = true;

	public event Action HitTarget;

	public void Init(ITarget target, ElementType element, Transform startPosition, bool isLight = true)
	{
		lightVersion = isLight;
		// The achievement check is armed only while the stored flag is 0. A hit that leaves the
		// target at zero HP or below sets the flag to 1.
		needCheckAchivement = PlayerPrefs.GetInt(PlayGamesScript.KillBuyRocket) == 0;
		isFree = false;
		isStart = false;
		isToTarget = false;
		// A dive tween left over from an earlier flight is killed, so it cannot explode this one.
		if (lookTweener != null)
		{
			lookTweener.Kill();
		}
		base.transform.rotation = startPosition.rotation;
		base.transform.position = startPosition.position;
		myTarget = target;
		myTarget.DieStartEvent += OnTargetDie;
		myElement = element;
		switch (myElement)
		{
		case ElementType.None:
			explosion = noneExp;
			bullet = noneBullet;
			break;
		case ElementType.Air:
			explosion = airExp;
			bullet = airBullet;
			break;
		case ElementType.Fire:
			explosion = fireExp;
			bullet = fireBullet;
			break;
		case ElementType.Water:
			explosion = waterExp;
			bullet = waterBullet;
			break;
		case ElementType.Earth:
			explosion = earthExp;
			bullet = earthBullet;
			break;
		}
		// With isLight false the rocket flies and explodes with no bullet or explosion object
		// shown.
		bullet.SetActive(lightVersion);
		Messenger<string, float, bool>.Broadcast("PlayLoopSound", "rocket_loop2", 0.1f, true, MessengerMode.DONT_REQUIRE_LISTENER);
		isStart = true;
		startTime = Time.time;
	}

	internal void SetAction(Action onHit)
	{
		// Assigning replaces any handlers already on the event rather than adding to them.
		HitTarget = onHit;
	}

	private void Explode()
	{
		// When isHold is set or the object is inactive, the explosion is skipped, so isFree stays
		// false.
		if (base.gameObject.activeInHierarchy && !isHold)
		{
			StartCoroutine(ExplodeCrortine());
		}
	}

	public bool isHold;

	public float damping = 6f;

	private DG.Tweening.Tweener lookTweener;

	private IEnumerator ExplodeCrortine()
	{
		if (HitTarget != null)
		{
			HitTarget();
		}
		if (needCheckAchivement && myTarget.HP <= 0f)
		{
			PlayerPrefs.SetInt(PlayGamesScript.KillBuyRocket, 1);
		}
		Messenger<string, float>.Broadcast("Play_sound", "rocket_impact3", 0.2f, MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger<string, float, bool>.Broadcast("PlayLoopSound", "rocket_loop2", 0.1f, false, MessengerMode.DONT_REQUIRE_LISTENER);
		explosion.SetActive(lightVersion);
		bullet.SetActive(false);
		yield return new WaitForSeconds(1f);
		explosion.SetActive(false);
		isFree = true;
		lookTweener = null;
	}

	private void OnTargetDie(ITarget target)
	{
		GoToGround();
	}

	private void GoToGround()
	{
		// Unsubscribing first stops a later death event from starting a second dive, and isStart
		// false stops Update from steering.
		myTarget.DieStartEvent -= OnTargetDie;
		isStart = false;
		NavMeshHit hit;
		// With distanceToScatter 2, the point lies up to 2 units from the target on the horizontal
		// plane. A point further than 3 units from any NavMesh area explodes the rocket at once.
		Vector2 scatter = UnityEngine.Random.insideUnitCircle * distanceToScatter;
		Vector3 sourcePosition = new Vector3(scatter.x, 0f, scatter.y) + myTarget.GlobalPosition;
		if (!NavMesh.SamplePosition(sourcePosition, out hit, 3f, -1))
		{
			Explode();
			return;
		}
		if (lookTweener != null)
		{
			lookTweener.Kill();
		}
		base.transform.LookAt(hit.position);
		// The dive aims at the sampled ground spot raised by the attack point's offset from the
		// target, at 10 units per second.
		lookTweener = base.transform.DOMove(hit.position + myTarget.AttackPoint.position - myTarget.GlobalPosition, 10f).SetSpeedBased();
		lookTweener.onComplete += Explode;
	}

	private void Update()
	{
		if (isStart)
		{
			// Time.time is scaled, so changing the time scale stretches or shortens the straight
			// launch phase.
			if (Time.time - startTime > timeToFlyForward)
			{
				isToTarget = true;
			}
			if (isToTarget)
			{
				LookAt(myTarget.AttackPoint.position);
				// Squared distances avoid a square root: a distanceToStopAim of 2 compares against
				// 4.
				if ((base.transform.position - myTarget.AttackPoint.position).sqrMagnitude < distanceToStopAim * distanceToStopAim)
				{
					GoToGround();
				}
			}
			// TransformDirection turns local forward into world space, so the rocket moves speed
			// units per second along its nose.
			base.transform.Translate(base.transform.TransformDirection(Vector3.forward) * speed * Time.deltaTime, Space.World);
		}
	}

	private void LookAt(Vector3 pointToLook)
	{
		// Slerp by deltaTime times damping turns a fraction of the remaining angle each frame: at
		// damping 6 and 60 fps, one tenth.
		base.transform.rotation = Quaternion.Slerp(base.transform.rotation, Quaternion.LookRotation(pointToLook - base.transform.position), Time.deltaTime * damping);
	}
}
