/*
 * Fires automatically at a random target in range. After each ReadyToFireEvent, and once on
 * subscription, a coroutine checks every fixed update until a target is in range, attacks it
 * through the base class, then stops.
 */
using UnityEngine;
using System.Collections;

public class AutoAttacker :Attacker {


    /// <summary>
    /// Returns false, so outside attack requests are ignored.
    /// </summary>
    public override bool Attack(ITarget target) {
        return false;
    }
    protected override void SubscribeToEvents() {
        base.SubscribeToEvents();
        ReadyToFireEvent += AttackNextTarget;
        AttackNextTarget(this);//onece when object spawn
    }

    private void AttackNextTarget(IAttacker attacker) {
        StartCoroutine(AttackNextTargetCor());
    }

    IEnumerator AttackNextTargetCor() {
        while (true) {
            if (TargetsInRangeThatCouldBeAttacked != null && TargetsInRangeThatCouldBeAttacked.Count != 0) {
                base.Attack(TargetsInRangeThatCouldBeAttacked[Random.Range(0, TargetsInRangeThatCouldBeAttacked.Count)]);
                yield break;
            }
            yield return new WaitForFixedUpdate();
        }
    }

}
