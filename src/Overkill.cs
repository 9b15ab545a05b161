/*
 * Builds an on-kill energy reward scaled by how much HP the killing blow left over, plus its
 * description. The loop skips the first Overkill as itself and resolves Mirrors. It sums stacked
 * Overkill copies, EnergyOnKill's full EnergyIncrease and a level-indexed EnergyOnHit bonus into
 * one captured total. This matches EnergyOnKill, which adds Overkill's value the other way round.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Overkill_1", menuName = "Mode/OnKill/Overkill", order = 1)]
public class Overkill : OnKillModule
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
    /// Editor-side refresh of the read-only reference: AddOnCost 800 gives 800 × 2.25 / 4000 =
    /// 0.45.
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
        desc.Add("Overkill\n");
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
            if (mode.GetType() == typeof(Overkill))
            {
                energyPerKillstring += ":" + ((mode as Overkill).EnergyIncrease * SelfStackPercent).ToString() + "|" + modules[i].GetType();
                actualEnergyIncrease += (mode as Overkill).EnergyIncrease * SelfStackPercent;
                modRelationships.Add(new MTrine<Type, Type, bool>(mode.GetType(), typeof(Overkill), false));
            }
            if (mode.GetType() == typeof(EnergyOnKill))
            {
                // EnergyOnKill adds its full EnergyIncrease, without the SelfStackPercent that
                // stacked Overkill copies get.
                energyPerKillstring += ":" + (mode as EnergyOnKill).EnergyIncrease.ToString() + "|" + modules[i].GetType();
                actualEnergyIncrease += (mode as EnergyOnKill).EnergyIncrease;
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(EnergyOnKill), true));
            }
            if (mode.GetType() == typeof(EnergyOnHit))
            {
                // EnergyOnHitBonus is indexed by that module's level minus one, so it needs an
                // entry per level.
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
        Action<TowerBase, ITarget, float> EnergyPerKill = delegate (TowerBase tB, ITarget t, float modifier)
        {
            // The absolute HP is used, so a target driven to -50 counts 50.
            float count = (t.HP < 0 ? -1 * t.HP : t.HP);
            var energyCollect = (t as UnitTarget).GetComponent<UnitBase>().EnergyCollect;
            // The reward is that HP as a share of MaxHP, times the total and the unit's
            // EnergyCollect. For example, -50 HP of 200, a total of 0.4 and EnergyCollect 10 give
            // 10 × 0.4 × 50 / 200 = 1; the modifier plays no part.
            count = energyCollect * (actualEnergyIncrease * count / t.MaxHP);
            // Rounded up with a minimum of 1, so a kill that leaves exactly 0 HP still pays 1.
            count = (count < 1 ? 1 : Mathf.Ceil(count));
            tB.Energy += count;
        };
        return EnergyPerKill;
    }
}
