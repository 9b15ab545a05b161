/*
 * Base for modules that act when a tower kills a target. SumEffects joins one delegate per
 * distinct concrete OnKillModule type into a multicast delegate, since each CalculateEffects
 * already counts the other copies of its type. The description lists are dropped, and with no such
 * module the result is null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class OnKillModule : ModulePrototype
{
    internal abstract Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships);
    public static Action<TowerBase, ITarget, float> SumEffects(ModulePrototype[] modules)
    {
        Action<TowerBase, ITarget, float> sumEffects = null;
        List<Type> usedTypes = new List<Type>();
        foreach (ModulePrototype mode in modules)
        {
            if (mode is OnKillModule)
            {
                if (usedTypes.Contains(mode.GetType())) continue;
                sumEffects += (mode as OnKillModule).CalculateEffects(modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships);
                usedTypes.Add(mode.GetType());
            }
        }
        return sumEffects;
    }

}
