/*
 * Static discount on a tower's price: CalculateEffects merges the modules' CostDecreasePercentage
 * through StackValue and returns an action that lowers TowerStats.Cost, with no module
 * relationships reported; the int cast drops the fraction, so 0.15 on 155 gives 131, not 131.75.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "CostDecrease_1", menuName = "Mode/StaticBonus/CostDecrease", order = 5)]
public class CostDecrease : StaticBonusModule
{
    [Tooltip("Снижение стоимости вышки в процентах")]
    public float CostDecreasePercentage;

    internal override Action<TowerStats> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        float actualCostDecreasePercentage = StackValue(modules, "CostDecreasePercentage", mode => (mode as CostDecrease).CostDecreasePercentage, out desc);
        // The whole cost drops, module add-ons included; 0.2 makes 150 cost 120.
        return ts => { ts.Cost = (int)(ts.Cost * (1 - actualCostDecreasePercentage)); };
    }
}
