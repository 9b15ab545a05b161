/*
 * Shared base for tower module assets. Its static helpers apply the summed percentage bonuses of
 * all slotted modules to a TowerStats and add the modules' extra cost to the tower's price. Its
 * instance helpers build the stats and cost tooltip pieces that subclasses append inside
 * CalculateEffects. Mirror slots are resolved through GetMirrorValue wherever cost is counted,
 * with -1 meaning nothing is mirrored.
 */
using UnityEngine;


public abstract class ModulePrototype : ScriptableObject {
    
    [Tooltip("Уровень мода")]
    public int level;

    [Tooltip("Стоимость улучшения мода в золоте")]
    public int levelUpCost;

    [Tooltip("Добавочная стоимость вышки в процентах при использовании этого мода")]
    public float AddOnCost;

    /// <summary>
    /// The four tower bonuses are fractions summed over all modules and applied as (1 + sum): 0.1
    /// and 0.15 multiply damage by 1.25.
    /// </summary>
    [Tooltip("Бонус к урону вышки от этого модуля в процентах")]
    public float TowerDamageBonus;

    [Tooltip("Бонус к радиусу вышки от этого модуля в процентах")]
    public float TowerRangeBonus;

    [Tooltip("Бонус к скорости атаки вышки от этого модуля в процентах")]
    public float TowerAtkSpeedBonus;

    [Tooltip("Бонус к сплешу вышки от этого модуля в процентах")]
    public float TowerAOEBonus;

    /// <summary>
    /// Scale applied by subclasses to each extra copy of the same module type.
    /// </summary>
    [Tooltip("Процент стака с самим собой")]
    public float SelfStackPercent;

    public string SpriteName { get { return GetType().Name; } }

    #region tooltips strings consts
    /// <summary>
    /// Tooltip separators: SEP between a value and a contribution, MOD before a source type name,
    /// NL between lines.
    /// </summary>
    public const string STATS = "stats";
    public const string SEP = ":";
    public const string MOD = "|";
    public const string NL = "\n";
    #endregion

    protected ModulePrototype()
    {
         
    }


    public static void ApplyDefaultBonus(ModulePrototype[] modules, TowerStats ts)
    {
        float dmgBonus = 0;
        float rangeBonus = 0;
        float atkSpeedBonus = 0;
        float AOEBonus = 0;

        // Null slots are skipped, and bonuses add together rather than compounding.
        foreach(ModulePrototype md in modules)
        {
            if(md == null)
                continue;
            dmgBonus += md.TowerDamageBonus;
            rangeBonus += md.TowerRangeBonus;
            atkSpeedBonus += md.TowerAtkSpeedBonus;
            AOEBonus += md.TowerAOEBonus;
        }
        ts.Damage *= 1 + dmgBonus;
        ts.Range *= 1 + rangeBonus;
        ts.AtkSpeed *= 1 + atkSpeedBonus;
        ts.AOE *= 1 + AOEBonus;
    }

    public static void ApplyCostChange(ModulePrototype[] myModes, int level, TowerStats ts)
    {
        float newPrice = 0;
        
        // Only the first (level + 1) / 2 slots count, capped at the array length: level 1 counts 1
        // slot, levels 3 and 4 count 2.
        for (int i = 0; i < (level + 1) / 2 && i < myModes.Length; i++)// по 2 и 3 слоту за все моды в них, то уровней в 2 раза меньше, level меняется на 2 уровня ровно в 2ух вистах слотов. так как 3 снизу это 2 вверху
        {
            if (myModes[i] == null)
                continue;
            
            // A Mirror adds the AddOnCost of the module it mirrors, or nothing on -1.
            if (myModes[i].GetType() == typeof(Mirror))
            {
                var m = myModes[i] as Mirror;
                int val = m.GetMirrorValue(myModes, i);
                newPrice +=  val != -1 ? myModes[val].AddOnCost : 0;
                continue;
            }

            newPrice += myModes[i].AddOnCost;
        }

        // The increase is BaseCost × summed fraction, truncated and added to the current Cost:
        // BaseCost 100 with 0.25 adds 25, and each call adds again.
        ts.Cost += (int)(ts.BaseCost * newPrice);
    }

    public string GetBasicStatsString(ModulePrototype[] mods)
    {
        string s = string.Empty;
        float dmgBonus = 0;
        float rangeBonus = 0;
        float atkSpeedBonus = 0;
        float AOEBonus = 0;

        foreach (ModulePrototype md in mods)
        {
            // Only modules of this exact type are summed; empty slots are null and skipped.
            if (md != null && md.GetType() == GetType())
            {
                dmgBonus += md.TowerDamageBonus;
                rangeBonus += md.TowerRangeBonus;
                atkSpeedBonus += md.TowerAtkSpeedBonus;
                AOEBonus += md.TowerAOEBonus;
            }
        }
        
        // When all four sums are equal, one combined "stats" line is shown; if they are all zero,
        // the result is empty.
        if(dmgBonus == rangeBonus && rangeBonus == atkSpeedBonus && atkSpeedBonus == AOEBonus)
        {
            if(dmgBonus == 0)
            {
                return string.Empty;
            }
            return "stats:" + dmgBonus + "\n";
        }

        if (dmgBonus != 0)
            s += "TowerDamageBonus:" + dmgBonus + "\n";
        if (rangeBonus != 0)
            s += "TowerRangeBonus:" + rangeBonus + "\n";
        if (atkSpeedBonus != 0)
            s += "TowerAtkSpeedBonus:" + atkSpeedBonus + "\n";
        if (AOEBonus != 0)
            s += "TowerAOEBonus:" + AOEBonus + "\n";

        return s;
    }

    public string GetCostString(ModulePrototype[] modules)
    {
        float addPer = 0;
        for (int i = 0; i < modules.Length; i++)
        {
            ModulePrototype m = modules[i];
            // A Mirror counts as the module it points to, so mirrored copies of this type add
            // their cost.
            if(modules[i] is Mirror)
            {
                int id = ((Mirror)modules[i]).GetMirrorValue(modules, i);
                if(id != -1)
                {
                    m = modules[id];
                }
            }
            if(m != null && m.GetType() == GetType())
            {
                addPer += m.AddOnCost;
            }
        }

        // An empty string keeps zero-cost modules out of the tooltip.
        if(addPer == 0)
        {
            return string.Empty;
        }
        return "AddOnCost:" + addPer;
    }
}
