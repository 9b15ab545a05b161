using System;
using UnityEngine;

/// <summary>
/// The part of a unit or tower that can be attacked: health, armor, side and position.
/// </summary>
public interface ITarget
{
    float Armor { get; set; }
    Transform AttackPoint { get; set; }
    bool EnabledToAttack { get; set; }
    Vector3 GlobalPosition { get; }
    float HP { get; }
    bool HasFly { set; }
    Vector3 LocalPosition { get; }
    float MaxHP { get; }
    IUnitVisual MyUnitVisual { get; set; }
    int Side { get; }

    void Init(TargetStats stats, ObjectType type, string objectId);
    void SetSide(int side);
    void OnSpawnEnd(bool value);
    void TakeDamage(float damage, DamageType type);
    void DieMotherFuckerDie();
    void Die_Uninit();

    event Action<ITarget> DieStartEvent;
    event Action<ITarget> StateChangedEvent;
    event Action<int, DamageType> TakeDamageEvent;
    event Action IJustHaveEvaded;
}
