/*
 * Turns damage a tower deals into tower energy. CalculateEffects adds bonuses from EnergyOnKill,
 * Overkill and extra EnergyOnHit copies to the energy rate and builds a tooltip. The returned
 * closure limits the damage to the target's remaining HP and converts it to energy through the
 * unit's EnergyCollect value. OnValidate refreshes a read-only reference figure from AddOnCost in
 * the editor.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[CreateAssetMenu(fileName = "EnergyOnHit_1", menuName = "Mode/OnHit/EnergyOnHit", order = 1)]
public class EnergyOnHit : OnHitModule
{
    /// <summary>
    /// Multiplies the unit's EnergyCollect spread over its MaxHP; extra copies add to it at
    /// SelfStackPercent.
    /// </summary>
    [Tooltip("Энергии за ед урона")]
    public float EnergyIncrease;

    /// <summary>
    /// These three constants are used only in the EnergyPerDmgRef formula in OnValidate.
    /// </summary>
    const float v = 2.25f;
    const float Ec = 1000;
    const float n = 2.0f;

    [Tooltip("референсное значение EnergyPerDmg")]
    [ReadOnly]
    public float EnergyPerDmgRef;

    /// <summary>
    /// Indexed by level minus one and read for both EnergyOnKill and Overkill modules.
    /// </summary>
    [Tooltip("Бонус к BaseEnergyPerDmg от EnergyOnKill в процентах")]
    public float[] EnergyOnKillBonus;

    public EnergyOnHit()
    {
    }

    internal override Action<TowerBase, ITarget, float, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        bool firstOccurrence = false;

        desc = new List<string>() { "EnergyOnHit\n" };
        desc[0] += GetBasicStatsString(modules);
        string energyDesc = "EnergyIncrease:" + EnergyIncrease;

        string levelupDesc = string.Empty;
        int levelsToLevelUp = 0;
        modRelationships = new List<MTrine<Type, Type, bool>>();

        float actualEnergyIncrease = EnergyIncrease;
        string descModifiers = string.Empty;

        for (int i = 0; i < modules.Length; i++)
        {
            // The first EnergyOnHit is the one being evaluated and is skipped, so later copies
            // stack.
            if (firstOccurrence == false && modules[i].GetType() == GetType())
            {
                firstOccurrence = true;
                continue;
            }

            var module = modules[i];
            if (modules[i] is Mirror)
            {
                int index = (modules[i] as Mirror).GetMirrorValue(modules, i);
                if (index != -1)
                {
                    module = modules[index];
                }
            }

            //Увелечения урона EnergyIncrease у EnergyOnHit
            if (module is EnergyOnKill)
            {
                energyDesc += SEP + EnergyOnKillBonus[module.level - 1] + MOD + modules[i].GetType();
                actualEnergyIncrease += EnergyOnKillBonus[module.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(EnergyOnKill), true));
            }
            if(module is Overkill)
            {
                // Overkill draws its bonus from EnergyOnKillBonus too, at the same level index.
                energyDesc += SEP + EnergyOnKillBonus[module.level - 1] + MOD + modules[i].GetType();
                actualEnergyIncrease += EnergyOnKillBonus[module.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(Overkill), true));
            }
            if (module is EnergyOnHit)
            {
                energyDesc += SEP + (module as EnergyOnHit).EnergyIncrease * SelfStackPercent + MOD + modules[i].GetType();
                actualEnergyIncrease += (module as EnergyOnHit).EnergyIncrease * SelfStackPercent;
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(EnergyOnHit), false));
            }

            LevelUp.MakeDescStringForMe(module, ref levelsToLevelUp, ref levelupDesc);
        }
        if (levelsToLevelUp > 1) levelupDesc += SEP + "x" + levelsToLevelUp;
        desc[0] += energyDesc + NL + levelupDesc + NL + descModifiers + NL + GetCostString(modules);

        return (TowerBase tB, ITarget t, float dmg, float modifier) =>
        {
            // Energy per point of damage = EnergyCollect × rate ÷ MaxHP; e.g. EnergyCollect 10,
            // rate 1, MaxHP 200 gives 0.05. The target needs a UnitBase component.
            float Ecollect = (t as UnitTarget).gameObject.GetComponent<UnitBase>().EnergyCollect;
            Ecollect *= actualEnergyIncrease / t.MaxHP;
            // Damage is clamped to [0, HP]: a 30 hit on a 20 HP target counts as 20, giving 1
            // energy in the example above.
            dmg = t.HP >= dmg ? dmg : t.HP;
            dmg = dmg < 0 ? 0 : dmg;

            tB.Energy += dmg * Ecollect;
        };
    }

    private void OnValidate()
    {
        // Example: AddOnCost 0.2 gives 0.2 × 2.25 / (1000 × 4) = 0.0001125.
        EnergyPerDmgRef = AddOnCost * v / (Ec * (n * 2));
    }
}
