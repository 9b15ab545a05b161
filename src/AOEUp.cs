/*
 * Static splash bonus: CalculateEffects merges the modules' AOEPercentIncrease through StackValue
 * and returns an action that scales TowerStats.AOE by it; no module relationships are reported.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AOEUp_1", menuName = "Mode/StaticBonus/AOEUp", order = 4)]
public class AOEUp : StaticBonusModule
{
    [Tooltip("Бонус к сплешу вышки в процентах")]
    public float AOEPercentIncrease;

    internal override Action<TowerStats> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        float actualAOEPercentIncrease = StackValue(modules, "AOEPercentIncrease", mode => (mode as AOEUp).AOEPercentIncrease, out desc);
        // Multiplies by one plus the fraction: 0.25 turns an AOE of 4 into 5.
        return ts => { ts.AOE *= 1 + actualAOEPercentIncrease; };
    }
}
