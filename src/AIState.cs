using UnityEngine;

/// <summary>
/// One state of FSMAI. The states are shared by every FSMAI, so they keep no per-unit data and
/// read everything through the fsmAI argument. Each event returns the state to switch to; the
/// defaults return None, so a state stays put on every event it does not handle.
/// </summary>
public abstract class AIState
{
    public virtual AIStatesEnum OnEnter(AIStatesEnum fromState, FSMAI fsmAI)
    {
        return AIStatesEnum.None;
    }

    public virtual void OnExit(AIStatesEnum toState, FSMAI fsmAI)
    {
    }

    public virtual AIStatesEnum Update(FSMAI fsmAI)
    {
        return AIStatesEnum.None;
    }

    public virtual AIStatesEnum OnTriggerEnter(Collider other, FSMAI fsmAI)
    {
        return AIStatesEnum.None;
    }

    public virtual AIStatesEnum OnTriggerExit(Collider other, FSMAI fsmAI)
    {
        return AIStatesEnum.None;
    }

    public virtual AIStatesEnum TargetInRange(IAttacker attacker, ITarget target, FSMAI fsmAI)
    {
        return AIStatesEnum.None;
    }

    public virtual AIStatesEnum SomeoneLeaveAttackRange(IAttacker attacker, ITarget target, FSMAI fsmAI)
    {
        return AIStatesEnum.None;
    }

    public virtual AIStatesEnum WhenMyAttackerReadyToAttack(IAttacker attacker, FSMAI fsmAI)
    {
        return AIStatesEnum.None;
    }

    public virtual AIStatesEnum CurrTargetNoLongerAvailable(FSMAI fsmAI)
    {
        return AIStatesEnum.None;
    }
}
