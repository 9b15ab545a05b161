/*
 * Merges the tower's bonus modules into one delegate, calling CalculateEffects once per distinct
 * module type and chaining the results. Each type folds its own duplicates in, and null means no
 * bonus module was present.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Абстрактный класс бафов
/// </summary>
public abstract class BaseBonusModule : ModulePrototype
{
    internal abstract Action<TowerBase> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships);

    //SUMM FUNСTION
    public static System.Action<TowerBase> SumEffects(ModulePrototype[] modules)
    {
        System.Action<TowerBase> BaseBonus = null;
        System.Collections.Generic.List<Type> BaseBonuslist = new System.Collections.Generic.List<Type>();
        foreach (ModulePrototype module in modules)
        {
            if (module is BaseBonusModule)
            {
                if (BaseBonuslist.Contains(module.GetType()))
                    continue;
                BaseBonus += (module as BaseBonusModule).CalculateEffects(modules, out var temp, out var tempDop);
                BaseBonuslist.Add(module.GetType());
            }
        }
        return BaseBonus;
    }
}
