using System;
using UnityEngine;

/// <summary>
/// A weapon of a unit or tower: finds targets in range and attacks them.
/// </summary>
public interface IAttacker : IAttackerInfo
{
    float DPS { get; }
    bool ReadyToFire { get; }

    void Init(AttackStats stats);
    void SetSide(int side);
    void OnSpawnEnd();
    void Attack(Vector3 point, ITarget target);
    bool CanPossiblyAttack(ITarget target);
    bool IsInRange(ITarget target);
    float SqrRangeToTarget(ITarget target);
    ITarget[] TargetsInRange();
    void Die_Uninit();

    event Action<IAttacker, Vector3, ITarget, Action<float, float, Vector3>> AttackStartEvent;
    event Action<int> IJustHaveMadenCrit;
    event Action<IAttacker> ReadyToFireEvent;
    event Action<IAttacker, ITarget> TargetGoOutOfRange;
    event Action<IAttacker, ITarget> TargetInRange;
}
