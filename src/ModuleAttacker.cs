/*
 * Extends Attacker so that each hit runs hook delegates around the actual damage. A target at 0 HP
 * or less is skipped entirely. The buff and hit hooks fire for any living target, but damage
 * scaled by percentage is applied only to attackable targets on another side. The kill hooks fire
 * when HP reaches 0, and AddAttacks receives the scaled damage last.
 */
using System;
using UnityEngine;

public class ModuleAttacker : Attacker {
    public Action<ITarget,float, float, float> AddAttacks;
    public Action<ITarget, float, float> OnHit;
    public Action<ITarget, float> OnHitBuff;
    public Action<ITarget, float> OnKill;
    public Action<ITarget, float, float> AOEOnKill;
    TowerBase MyTowerBase;
    /// <summary>
    /// value to transfer damage mechanics
    /// </summary>
    public ElementType MyElementType;

    protected override void RawAttack(float damage, ITarget target, float percentage) {
        if (target.HP <= 0) return;
        if (OnHitBuff != null) OnHitBuff(target, percentage);
        if (OnHit != null) OnHit(target, damage, percentage);
        // With damage 40 and percentage 0.5, the target takes 20.
        if (target.Side != Side && target.EnabledToAttack)
        {
            SetEffects(target);
            (target as UnitTarget).TakeDamage(damage * percentage, MyDamageType, MyElementType, this);
        }
        // Also runs when damage was skipped above if a hook has already brought HP to 0.
        if (target.HP <= 0)
        {
            if (OnKill != null) OnKill(target, percentage);
            if (AOEOnKill != null) AOEOnKill(target, 1, percentage);
        }

        // Receives the already-scaled damage, 20 in the example above, along with this attacker's
        // AttackDelay.
        if (AddAttacks != null) AddAttacks(target, damage * percentage, AttackDelay, percentage);
    }
}
