/*
 * Makes towers choose targets by a fixed priority and retarget every time a weapon is ready.
 * FindBestTarget sorts the first attacker's targets in range and takes the first as CurrentTarget.
 * SwitchState maps the attack state to a single shared TowerAttackState and passes every other
 * state to FSMAI.
 */
using UnityEngine;

public class TowerAI : FSMAI
{
    /// <summary>
    /// One static instance serves every tower.
    /// </summary>
    static AttackingState attackingState = new TowerAttackState();

    public override void FindBestTarget()
    {
        ITarget[] targets = myAttackers[0].TargetsInRange();
        if (targets != null)
        {
            // Bool CompareTo ranks false below true, so comparing unit2 to unit1 puts true first.
            // Units with a soul come first, then units heading to the exit, then the smallest
            // remaining distance.
            System.Array.Sort<ITarget>(targets, (ITarget t1, ITarget t2) =>
            {
                UnitTarget unit1 = t1 as UnitTarget;
                UnitTarget unit2 = t2 as UnitTarget;
                if (unit1.HasSoul != unit2.HasSoul)
                {
                    return unit2.HasSoul.CompareTo(unit1.HasSoul);
                }
                else if (unit1.IsMovingToExit != unit2.IsMovingToExit)
                {
                    return unit2.IsMovingToExit.CompareTo(unit1.IsMovingToExit);
                }
                else
                {
                    return unit1.RemainingDistance.CompareTo(unit2.RemainingDistance);
                }
            });
            CurrentTarget = targets[0];
            bestGun = myAttackers[0];
            return;
        }
    }

    public class TowerAttackState : AttackingState
    {
        public override AIStatesEnum WhenMyAttackerReadyToAttack(IAttacker attacker, FSMAI fSMAI)
        {
            // Retargets before every shot, so the priority order is applied on each attack.
            fSMAI.FindBestTarget();
            attacker.Attack(fSMAI.CurrentTarget);
            return AIStatesEnum.None;
        }
    }

    public override void SwitchState(AIStatesEnum aiState)
    {
        switch (aiState)
        {
            case AIStatesEnum.AttackState:
                {
                    // The previous state is remembered before the attack state replaces it.
                    lastActivState = GetAiState(CurrentState);
                    CurrentState = attackingState;
                    OnAiStateChanged();
                    break;
                }
            default:
                {
                    base.SwitchState(aiState);
                    break;
                }
        }
    }
}
