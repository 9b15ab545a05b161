/*
 * Gives parts and watchers of a unit or tower one view of its root: the components it holds, setup
 * and life-cycle calls, and events that pass on what its attackers and target report.
 */
using System;
using UnityEngine;

/// <summary>
/// The root component of a unit or tower, as its parts and watchers see it.
/// </summary>
public interface IBaseControl
{
    GameObject gameObject { get; }
    ITarget myTarget { get; }
    IAttackerInfo[] MyAttackers { get; }
    ObjectType MyObjectType { get; }
    Vector3 GlobalPosition { get; }
    int Side { get; }

    void Init(BaseStats stats, ObjectType type, string ObjectId);
    void SetUnitVisual(IUnitVisual myUnitVisual);
    void SetAttackPoint(Transform attackPoint);
    void SpawnItselfStart(int side, Vector3 v3, Path path);
    void SpawnEnd();
    void DieEnd();

    /// <summary>
    /// The signature matches Attacker.AttackStartEvent, whose last argument is the callback the
    /// visual calls with the share of the damage that hit and the impact point.
    /// </summary>
    event Action<IAttacker, Vector3, ITarget, Action<float, float, Vector3>> BaseAttackStartEvent;
    event Action<IBaseControl> DieStartEvent;
    event Action<string> IJustHaveEvaded;
    event Action<int> IJustHaveMadenCrit;
    event Action SpawnStartEvent;
    event Action<int, DamageType> TakeDamageEvent;
}
