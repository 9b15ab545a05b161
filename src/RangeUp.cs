/*
 * Tower module that widens a tower's range. StackValue adds every further copy, Mirrors of one
 * included, and the returned action multiplies the stat once when tower stats are built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "RangeUp_1", menuName = "Mode/StaticBonus/RangeUp", order = 2)]
public class RangeUp : StaticBonusModule
{
    [Tooltip("Бонус к радиусу вышки в процентах")]
    public float RangeIncrease;

    internal override Action<TowerStats> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        float actualRangeIncrease = StackValue(modules, "RangeIncrease", mode => (mode as RangeUp).RangeIncrease, out desc);
        // The value acts as a fraction: a stacked 0.15 turns a Range of 10 into 11.5.
        return ts => { ts.Range *= 1 + actualRangeIncrease; };
    }
}
