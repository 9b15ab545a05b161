using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for modules that change the tower's stats once, when its level stats are built
/// (Prototype.GetLevel), after the default bonuses and the cost change.
/// </summary>
public abstract class StaticBonusModule : ModulePrototype
{
    internal abstract Action<TowerStats> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships);

    //SUMM FUNСTION
    public static Action<TowerStats> SumEffects(ModulePrototype[] modules)
    {
        Action<TowerStats> sumEffects = null;
        List<Type> usedTypes = new List<Type>();
        foreach (ModulePrototype mode in modules)
        {
            if (mode is StaticBonusModule)
            {
                // Each type is added once; its CalculateEffects stacks the copies.
                if (usedTypes.Contains(mode.GetType())) continue;
                sumEffects += (mode as StaticBonusModule).CalculateEffects(modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships);
                usedTypes.Add(mode.GetType());
            }
        }
        return sumEffects;
    }

    /// <summary>
    /// Adds to this module's value every further copy of its type, a Mirror of one included, at
    /// SelfStackPercent, and writes the description the way the other modules do. Example: 0.1
    /// with a second copy at SelfStackPercent 0.5 gives 0.15.
    /// </summary>
    protected float StackValue(ModulePrototype[] modules, string key, Func<ModulePrototype, float> value, out List<string> desc)
    {
        bool isSelfFound = false;
        desc = new List<string>();
        desc.Add(GetType().Name + "\n");
        desc[0] += GetBasicStatsString(modules);
        string valueDesc = key + ":" + value(this);
        float actualValue = value(this);
        string levelupDesc = string.Empty;
        int levelsToLevelUp = 0;
        for (int i = 0; i < modules.Length; i++)
        {
            if (!isSelfFound && modules[i].GetType() == GetType())
            {
                isSelfFound = true;
                continue;
            }
            ModulePrototype mode = modules[i];
            if (modules[i] is Mirror)
            {
                int mirrorValue = (modules[i] as Mirror).GetMirrorValue(modules, i);
                if (mirrorValue != -1)
                {
                    mode = modules[mirrorValue];
                }
            }
            if (mode.GetType() == GetType())
            {
                valueDesc += ":" + (value(mode) * SelfStackPercent) + "|" + modules[i].GetType();
                actualValue += value(mode) * SelfStackPercent;
            }
            LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelupDesc);
        }
        if (levelsToLevelUp > 1)
        {
            levelupDesc += ":x" + levelsToLevelUp;
        }
        desc[0] += valueDesc + "\n" + levelupDesc + "\n" + GetCostString(modules);
        return actualValue;
    }
}
