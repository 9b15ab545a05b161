/*
 * Static attack-speed bonus: CalculateEffects merges the modules' AttackSpeedIncrease through
 * StackValue and returns an action that scales TowerStats.AtkSpeed; it reports no module
 * relationships.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AttackSpeedUp_1", menuName = "Mode/StaticBonus/AttackSpeedUp", order = 3)]
public class AttackSpeedUp : StaticBonusModule
{
    [Tooltip("Бонус к скорости атаки вышки в процентах")]
    public float AttackSpeedIncrease;

    internal override Action<TowerStats> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        float actualAttackSpeedIncrease = StackValue(modules, "AttackSpeedIncrease", mode => (mode as AttackSpeedUp).AttackSpeedIncrease, out desc);
        // One plus the fraction: 0.2 raises 50 to 60.
        return ts => { ts.AtkSpeed *= 1 + actualAttackSpeedIncrease; };
    }
}
