/*
 * Drives a soul object that attaches to one unit, follows it, and plays a drop animation before
 * removing itself once that unit starts dying. While nothing is being followed, Watcher updates
 * pick the first non-tower unit without a soul. TakeSoul marks that unit and subscribes to its
 * DieStartEvent. DieStart then calls DropSoul, whose tween sequence ends in DieSoul, which
 * broadcasts soul_die and destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SoulAI : MonoBehaviour {

	public Vector3 FollowHeight;

	private const string MOVE = "move";
	private const string STAY = "stay";
	[SerializeField] private Animator animator;
	public GameObject Bulb;
	public GameObject Portal;
	public GameObject Explosion;
	[SerializeField] private BoxCollider BoxCollider;
	[SerializeField] private Watcher watcher;
	private Transform unitTransform;
	private Sequence ascendTweener;
	private IEnumerator enumerator;
	[SerializeField]
	private float dropTime;

    private void Awake()
    {
        watcher.UnitsUpdated += UnitsUpdated;
    }

	private void OnDestroy()
    {
        watcher.UnitsUpdated -= UnitsUpdated;
	}

    private void UnitsUpdated(Watcher watch)
    {
	    foreach (IBaseControl item in watch.units)
	    {
	        var unit = item as UnitBase;
	        if (unit != null && unit.MyObjectType != ObjectType.TOWER && !unit.HaveSoul)
	        {
	            // Only takes a soul while nothing is followed, and stops at the first match.
	            if (unitTransform == null)
	            {
	                TakeSoul(unit);
	                break;
	            }
	        }
	    }
    }

    public void TakeSoul(UnitBase unit)
	{
		if (unit != null)
		{
			if (!unit.HaveSoul)
			{
				Portal.SetActive(false);
				Explosion.SetActive(false);
				Bulb.SetActive(true);
				// Killing a running drop sequence here stops its callbacks, so DieSoul cannot
				// destroy the object while it follows the new unit.
				ascendTweener.Kill();
				BoxCollider.enabled = false;
				unit.DieStartEvent += DieStart;
				unit.HaveSoul = true;
				unit.IsExitMove = true;
				unitTransform = unit.myTarget.AttackPoint;
				animator.SetTrigger(MOVE);
			}
		}
	}

    private void DropSoul()
    {
	    unitTransform = null;
		ascendTweener = DOTween.Sequence();
		Portal.SetActive(true);
		animator.SetTrigger(STAY);
		BoxCollider.enabled = true;
		Bulb.transform.localPosition = Vector3.zero;
		// The bulb rises 3.7 units over dropTime. When it finishes, the explosion shows and the
		// bulb, collider and portal are turned off. After a further 0.4 s the bulb is shown again
		// and DieSoul runs, because OnComplete sets one callback and += adds DieSoul after it.
		ascendTweener.Append(Bulb.transform.DOLocalMove(new Vector3(0, 3.7f, 0), dropTime).OnComplete(() =>
		{
			Explosion.SetActive(true);
			Bulb.SetActive(false);
			BoxCollider.enabled = false;
			Portal.SetActive(false);
		}).Pause());
		ascendTweener.AppendInterval(0.4f);
		ascendTweener.OnComplete(() => { Bulb.SetActive(true); });
		ascendTweener.onComplete += DieSoul;
		ascendTweener.Play();

    }
	
	public void Update()
	{
		if (unitTransform != null)
		{
			transform.position = unitTransform.position + FollowHeight;
		}
	}

	private void DieStart(IBaseControl control)
	{
		try
		{
		    var unitBase = control as UnitBase;
		    if (unitBase != null)
		    {
		        // Unsubscribes and stops following before deciding what to do. A unit still
		        // holding its soul drops it; otherwise the soul object is destroyed at once.
		        control.DieStartEvent -= DieStart;
				unitTransform = null;
				if (unitBase.HaveSoul)
				{
					DropSoul();
				}
				else
				{
					Destroy(gameObject);
				}
			}
		}
		catch (Exception e)
		{
			Debug.LogError("Exception " + e);
		}
	}

	private void EnebleCollider()
	{
		BoxCollider.enabled = false;
	}

	private void DieSoul()
	{
		Messenger.Broadcast("soul_die", MessengerMode.DONT_REQUIRE_LISTENER);
		Destroy(gameObject);
	}
}
