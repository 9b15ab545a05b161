/*
 * Raises every module in a tower's set by the combined LevelUpVal of its LevelUp modules, swapping
 * each one for the database asset with the same sprite at the higher level. It also supplies the
 * shared LevelUp description pieces that other modules use. LevelUpModules rewrites the list in
 * place; the description methods only read.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelUp", menuName = "Mode/Special/LevelUp", order = 1)]
public class LevelUp:ModulePrototype
{
    [Tooltip("На сколько уровней улучшать моды")]
    public int LevelUpVal;

    /// <summary>
    /// Mirrors are resolved, so a Mirror copying a LevelUp lists that LevelUp's value under the
    /// Mirror's type.
    /// </summary>
    public string GetInteractionString(ModulePrototype[] modules)
    {
        string intString = "LevelUp\n";
        intString += GetBasicStatsString(modules);
        intString += "LevelUpVal:" + LevelUpVal;
        bool isSelfFound = false;
        for (int i = 0; i < modules.Length; i++)
        {
            if (!isSelfFound && modules[i].GetType() == this.GetType())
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
            if (mode is LevelUp)
            {
                intString += ":" + (mode as LevelUp).LevelUpVal + "|"+modules[i].GetType();
            }
        }
        return intString + "\n" + GetCostString(modules);
    }

    public static void LevelUpModules(ref List<ModulePrototype> list)
    {
        int levels = 0;
        LevelUp levelUp = null;
        foreach (ModulePrototype module in list)
        {
            // Sums all LevelUp values; any instance can perform the swap, so the last one seen is
            // kept.
            if (module is LevelUp)
            {
                levelUp = module as LevelUp;
                levels += (module as LevelUp).LevelUpVal;
            }
        }
        // Returning early also keeps levelUp from being used when it is null.
        if (levels == 0)
        {
            return;
        }
        for (int i = 0; i < list.Count; ++i)
        {
            // Example: two LevelUp modules of 1 each turn a level 2 module into the level 4 asset,
            // while LevelUp modules themselves are left as they are.
            list[i] = levelUp.LevelUpMod(list[i], levels);
        }
    }
    private ModulePrototype LevelUpMod(ModulePrototype module, int levels)
    {
        if (module is LevelUp) return module;
        return ScriptableObjectDatabase.GetModuleS(module.SpriteName, module.level + levels);
    }
    /// <summary>
    /// Counts LevelUp modules, mirrored ones included, and adds the LevelUp tag to the description
    /// only once; callers append :xN when more than one is found.
    /// </summary>
    internal static void MakeDescStringForMe(ModulePrototype mode, ref int levelsToLevelUp, ref string levelUpDesc)
    {
        if (mode is LevelUp)
        {
            levelsToLevelUp++;
            levelUpDesc += (string.IsNullOrEmpty(levelUpDesc)?"|LevelUp|LevelUp":string.Empty);
        }
    }
}
