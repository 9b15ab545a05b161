/*
 * Base for modules that act on hit: each carries a buff Duration and builds a delegate from the
 * whole module set. SumEffects chains those delegates into one multicast delegate, calling
 * CalculateEffects once per concrete type because each call already folds in every copy of its
 * type. It discards the descriptions and returns null when there is no such module.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class OnHitBuffModule : ModulePrototype {
    [Tooltip("Продолжительность бафа")]
    public float Duration;
    public abstract Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships);
    public static Action<TowerBase, ITarget, float> SumEffects(ModulePrototype[] modules)
    {
        Action<TowerBase, ITarget, float> sumEffects = null;
        List<Type> usedTypes = new List<Type>();
        foreach (ModulePrototype mode in modules)
        {
            if (mode is OnHitBuffModule )
            {
                if (usedTypes.Contains(mode.GetType())) continue;
                sumEffects += (mode as OnHitBuffModule).CalculateEffects(modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships);
                usedTypes.Add(mode.GetType());
            }
        }
        return sumEffects;
    }
}
