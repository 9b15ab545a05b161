/*
 * Static damage bonus: CalculateEffects merges the modules' DamageIncrease through StackValue and
 * returns an action that scales TowerStats.Damage by one plus it; no module relationships are
 * reported.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DamageUp_1", menuName = "Mode/StaticBonus/DamageUp", order = 1)]
public class DamageUp : StaticBonusModule
{
    [Tooltip("Бонус к урону вышки в процентах")]
    public float DamageIncrease;

    internal override Action<TowerStats> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        float actualDamageIncrease = StackValue(modules, "DamageIncrease", mode => (mode as DamageUp).DamageIncrease, out desc);
        // 0.1 turns 40 damage into 44.
        return ts => { ts.Damage *= 1 + actualDamageIncrease; };
    }
}
