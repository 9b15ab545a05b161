/*
 * Builds an on-kill energy reward and its description from a tower's module set. The loop skips
 * the first EnergyOnKill as itself and resolves Mirrors. It sums its own EnergyIncrease, stacked
 * copies, Overkill's EnergyIncrease and a level-indexed EnergyOnHit bonus into one total, which
 * the returned delegate captures and pays out per kill.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "EnergyOnKill_1", menuName = "Mode/OnKill/EnergyOnKill", order = 1)]
public class EnergyOnKill : OnKillModule
{
    [Tooltip("Энергии за убийство за 1 ХП")]
    public float EnergyIncrease;
    [Tooltip("Референсное значение энергии за убийство за 1 ХП")]
    [ReadOnly]
    public float EnergyPerKillRef;
    [Tooltip("боус к EnergyPerKill от EnergyOnHit")]
    public float[] EnergyOnHitBonus;
    private const float v = 2.25f;
    private const float Ec = 1000f;
    private const float n = 2f;
    /// <summary>
    /// Editor-side refresh of the read-only reference value: an AddOnCost of 400 gives 400 × 2.25 /
    /// 4000 = 0.225.
    /// </summary>
    private void OnValidate()
    {
        EnergyPerKillRef = AddOnCost * v / 4000f;
    }
    internal override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        bool isSelfFound = false;
        desc = new List<string>();
        desc.Add("EnergyOnKill\n");
        desc[0] += GetBasicStatsString(modules);
        string energyPerKillstring = "EnergyIncrease:" + EnergyIncrease.ToString();
        string levelupDesc = string.Empty;
        int levelsToLevelUp = 0;
        float actualEnergyIncrease = EnergyIncrease;
        string levelupstring = string.Empty;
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
            // Exact type checks, so subclasses of these module types are not counted here.
            if (mode.GetType() == typeof(EnergyOnKill))
            {
                energyPerKillstring += ":" + ((mode as EnergyOnKill).EnergyIncrease * SelfStackPercent).ToString() + "|" + modules[i].GetType();
                actualEnergyIncrease += (mode as EnergyOnKill).EnergyIncrease * SelfStackPercent;
                modRelationships.Add(new MTrine<Type, Type, bool>(mode.GetType(), typeof(EnergyOnKill), false));
            }
            if (mode.GetType() == typeof(Overkill))
            {
                // Overkill adds its full EnergyIncrease, not scaled by SelfStackPercent as this
                // module's own copies are.
                energyPerKillstring += ":" + (mode as Overkill).EnergyIncrease.ToString() + "|" + modules[i].GetType();
                actualEnergyIncrease += (mode as Overkill).EnergyIncrease;
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(Overkill), true));
            }
            if (mode.GetType() == typeof(EnergyOnHit))
            {
                // EnergyOnHitBonus is indexed by that module's level minus one, so a level beyond
                // the array's length has no entry.
                energyPerKillstring += ":" + EnergyOnHitBonus[mode.level - 1].ToString() + "|" + modules[i].GetType();
                actualEnergyIncrease += EnergyOnHitBonus[mode.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(EnergyOnHit), true));
            }
            LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelupDesc);
        }
        if (levelsToLevelUp > 1)
        {
            levelupDesc += ":x" + levelsToLevelUp;
        }
        desc[0] += energyPerKillstring + "\n" + levelupDesc + "\n" + levelupstring + "\n" + GetCostString(modules);
        Action<TowerBase, ITarget, float> energyAction = delegate (TowerBase tB, ITarget t, float modifier)
        {
            // Expects the killed target to be a UnitTarget with a UnitBase component; that unit's
            // EnergyCollect is the base of the reward.
            var count = (t as UnitTarget).GetComponent<UnitBase>().EnergyCollect;
            count *= actualEnergyIncrease * modifier;
            // Rounded up with a floor of 1: EnergyCollect 10, total 0.25 and modifier 1 give 2.5,
            // paid as 3, and anything under 1, zero included, pays 1.
            count = (count < 1 ? 1 : Mathf.Ceil(count));
            tB.Energy += count;
        };
        return energyAction;
    }
}
