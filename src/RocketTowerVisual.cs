/*
 * Fires a salvo of pooled rockets, spreads them across every attackable unit near the chosen
 * target, and keeps the turret facing that target. An attack event plays a sound and starts a
 * coroutine that handles one rocket at a time. For each rocket it takes a free pooled one or
 * spawns a new one, gives it a hit callback worth one share of the attack, waits a frame, aims it,
 * and then waits delayBetweenRockets before the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RocketTowerVisual : TowerVisual
{
    [SerializeField] int rocketNum = 6;
    [SerializeField] GameObject rocketPrefab;
    [SerializeField] float delayBetweenRockets;
    private List<RocketTowerProjectile> rocketsPull = new List<RocketTowerProjectile>();
    private Action<float,float> OnTargetHitAction;
    public GameObject[] RoketsStartPoints;

    const float Radius = 10;

	private Vector3 posTmp;

    /// <summary>
    /// Lets callers pass a plain callback; the three values a rocket hit reports are ignored.
    /// </summary>
    public void Attack(IAttacker attacker, Vector3 point, ITarget target, Action OnAttackConnected)
    {
        OnAttackEvent(attacker, point, target, (a, b, c) => OnAttackConnected());
    }

    protected override void OnAttackEvent(IAttacker attacker, Vector3 point, ITarget target, Action<float,float, Vector3> OnAttackConnected)
    {
        mTarget = target;

		Messenger<string, float>.Broadcast("Play_sound", "plane_red_explo",0.1f, MessengerMode.DONT_REQUIRE_LISTENER);
        
        StartCoroutine(ShowShoot(attacker, target, OnAttackConnected));
    }

    protected override IEnumerator ShowShoot(IAttacker attacker, ITarget target, Action<float,float, Vector3> OnAttackConnected)
    {
        drawShoot = true;
        // Finds colliders within 10 units of the target on layer mask 512, ignoring trigger
        // colliders.
        Collider[] hitColliders = Physics.OverlapSphere(target.GlobalPosition, Radius, 512, QueryTriggerInteraction.Ignore);
        List<ITarget> targets = new List<ITarget>();

        foreach (var collider in hitColliders)
        {
            ITarget it = collider.GetComponent<ITarget>();
            if (it != null && attacker.CanPossiblyAttack(it))
            {
                targets.Add(it);
            }
        }
        // Without an attackable unit in reach (say its collider is off), every rocket flies at the
        // target the tower chose.
        if (targets.Count == 0)
            targets.Add(target);

        for (int i = 0; i < rocketNum; i++)
        {
            // Reuses the first free rocket; the pool grows by a new child only when none is free.
            RocketTowerProjectile rtp = null;
            foreach(var rocket in rocketsPull)
            {
                if(rocket.isFree)
                {
                    rtp = rocket;
                    break;
                }
            }

            if (rtp == null)
            {
                rtp = NGUITools.AddChild(gameObject, rocketPrefab).GetComponent<RocketTowerProjectile>();
                rocketsPull.Add(rtp);
            }

            // Each rocket reports 1/rocketNum and its own position, so with 6 rockets each hit
            // sends 1/6.
            rtp.SetAction(()=> { OnAttackConnected(0f, 1f / rocketNum, rtp.transform.position); });
            yield return null;

            // Targets are dealt round-robin by i modulo the target count: 6 rockets over 4 targets
            // go to 0, 1, 2, 3, 0, 1. Start points are indexed by i, so RoketsStartPoints needs at
            // least rocketNum entries.
            int id = i;
            while(id >= targets.Count)
            {
                id -= targets.Count;
            }
            rtp.Init(targets[id], myElement, RoketsStartPoints[i].transform, true);

            yield return new WaitForSeconds(delayBetweenRockets);
        }
    }

    protected override void SellTower(float time)
    {
        // Unhooks this visual from every pooled rocket before the base sell logic runs.
        foreach (var rocket in rocketsPull)
        {
            rocket.HitTarget -= OnTargetHit;
        }
        base.SellTower(time);
    }

    private void Update()
    {
		if (mTarget != null) {
			posTmp = mTarget.GlobalPosition;
			// The look point is held at the turret's height, so the turret turns only about the
			// vertical.
			posTmp.y = MoveTower.position.y;
			
			MoveTower.LookAt (posTmp, Vector3.up);
		}
    }

    private void OnTargetHit()
    {
        OnTargetHitAction(0f, 1f / rocketNum);
    }
}
