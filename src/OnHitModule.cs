/*
 * Base for modules that act when a tower hits. Each subclass builds an Action(tower, target,
 * damage, modifier) from the whole module list. SumEffects chains one such action per distinct
 * on-hit type into a multicast delegate, or returns null when there are none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class OnHitModule : ModulePrototype
{
    protected OnHitModule()
    {
    }

    internal abstract Action<TowerBase, ITarget, float, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships);

    public static Action<TowerBase, ITarget, float, float> SumEffects(ModulePrototype[] modules)// void(башня, таргет, урон, модификатор эффекта) 
    {
        Action<TowerBase, ITarget, float, float> actions = null;
        List<Type> types = new List<Type>();
        foreach (var m in modules)
        {
            if(m is OnHitModule)
            {
                // One action per type is enough because each CalculateEffects already folds in its
                // own duplicates; null slots fail the is test, and the descriptions are discarded.
                if(types.Contains(m.GetType()))
                {
                    continue;
                }
                actions += (m as OnHitModule).CalculateEffects(modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships);
                types.Add(m.GetType());
            }
        }

        return actions;
    }
}
