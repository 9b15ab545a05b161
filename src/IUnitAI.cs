using System;

/// <summary>
/// Decides what a unit or tower does with its target, movement, attackers and spawner.
/// </summary>
public interface IUnitAI
{
    bool IsWaitingForAnimationEnd { get; set; }
    float RangeOfView { set; }

    void SetComponent(ITarget myTarget, IMovement myMovement, IAttacker[] myAttackers, ISpawner mySpawner, float rangeOfView);
    void SetSide(int side);
    void SetTurnedOn(bool turned);
    void OnSpawnEnd();
    void Die_Uninit();

    event Action<AIStatesEnum, AIStatesEnum> StateChangedEvent;
}
