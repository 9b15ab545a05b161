/*
 * Builds an on-hit buff that burns the target for fixed damage every physics step.
 * CalculateEffects sums the damage share from DamageHeatUp, DamageUp and extra Burn copies,
 * records module relationships and builds a tooltip. It returns a closure that adds the Burn buff
 * and starts the burn visual. That closure ticks damage, wires the on-kill sum and removes the
 * visual when the buff ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[CreateAssetMenu(fileName = "Burn_1", menuName = "Mode/OnHitBuff/Burn", order = 1)]
public class Burn : OnHitBuffModule
{
    /// <summary>
    /// Fraction of the tower's DPS dealt per second, applied in fixedDeltaTime slices.
    /// </summary>
    [Tooltip("Урон в секунду как доля Урона вышки")]
    public float DamagePercentage;

    /// <summary>
    /// Indexed by a DamageHeatUp module's level minus one and added to the share.
    /// </summary>
    [Tooltip("бонус к DPS от DamageHeatUp")]
    public float[] DamageHeatUpBonus;

    /// <summary>
    /// Indexed by a DamageUp module's level minus one and added to the share.
    /// </summary>
    [Tooltip("бонус к DPS от DamageUp")]
    public float[] DamageUpBonus;

    public Burn()
    {
    }

    public override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        // Skips only the first Burn, the one being evaluated, so other copies stack.
        bool firstOccurrence = false;

        desc = new List<string>() { "Burn\n" };
        desc[0] += GetBasicStatsString(modules);
        string damageDesc = "DamagePercentage:" + DamagePercentage;

        string descModifiers = null;
        string levelupDesc = string.Empty;

        int levelsToLevelUp = 0;

        float actualDPSPercentage = DamagePercentage;

        // May be null when no on-kill modules are slotted; the closure then adds no kill hook.
        Action<TowerBase, ITarget, float> OnKillAction = OnKillModule.SumEffects(modules);

        for (int i = 0; i < modules.Length;i++)
        {
            if (firstOccurrence == false && modules[i].GetType() == GetType())
            {
                firstOccurrence = true;
                continue;
            }

            // Mirror slots resolve to their target module; on -1 nothing below matches.
            var module = modules[i];
            if (modules[i] is Mirror)
            {
                int index = (modules[i] as Mirror).GetMirrorValue(modules, i);
                if (index != -1)
                {
                    module = modules[index];
                }
            }

            if (module is DamageHeatUp)
            {
                damageDesc += SEP + DamageHeatUpBonus[module.level - 1] + MOD + modules[i].GetType();
                actualDPSPercentage += DamageHeatUpBonus[module.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(DamageHeatUp), true));
            }
            if (module is DamageUp)
            {
                damageDesc += SEP + DamageUpBonus[module.level - 1] + MOD + modules[i].GetType();
                actualDPSPercentage += DamageUpBonus[module.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(DamageUp), true));
            }
            if (module is Burn)
            {
                // An extra Burn adds its share × SelfStackPercent; the relationship uses the
                // copy's own type as source and a false flag.
                damageDesc += SEP + (module as Burn).DamagePercentage * SelfStackPercent + MOD + modules[i].GetType();
                actualDPSPercentage += (module as Burn).DamagePercentage * SelfStackPercent;
                modRelationships.Add(new MTrine<Type, Type, bool>(module.GetType(), typeof(Burn), false));
            }
            if (module is OnKillModule)
            {
                descModifiers += (!string.IsNullOrEmpty(descModifiers) ? NL : string.Empty) + MOD + nameof(Burn) + MOD + module.GetType().ToString();
            }
            LevelUp.MakeDescStringForMe(module, ref levelsToLevelUp, ref levelupDesc);
        }
        if (levelsToLevelUp > 1) levelupDesc += SEP + "x" + levelsToLevelUp;
        // Tooltip lines: damage, level-ups, on-kill modifiers, cost; a null descModifiers adds
        // nothing.
        desc[0] += damageDesc + NL + levelupDesc + NL + descModifiers + NL + GetCostString(modules);

        // действие для вышки
        return (TowerBase tB, ITarget t, float modifier) =>
        {
            // Duration is declared outside this class and scaled by the hit's modifier; when
            // AddBuff returns null, no visual, damage or hooks are set up.
            Buff mBuff = Buff.AddBuff(t, tB, this.GetType(), Duration * modifier, 1);
            if (mBuff != null)
            {
                EffectsVisualManager.Link.AddBurn(t);
                mBuff.OnFixedTimeUpdate += () =>
                {
                    // Per tick, damage = share × fixedDeltaTime × tower DPS, e.g. 0.2 × 0.02 × 100
                    // = 0.4; it is fixed-type damage dealt to the buff's MyBase.
                    mBuff.MyBase.TakeDamage(actualDPSPercentage * Time.fixedDeltaTime * tB.DPS, DamageType.FIX_DAMAGE);
                };

                if (OnKillAction != null)
                {
                    mBuff.OnBuffKill += () =>
                    {
                        OnKillAction.Invoke(tB, t, modifier);//OnKill
                    };
                }

                // The visual added above is removed when the buff ends.
                mBuff.OnEnd += () =>
                {
                    EffectsVisualManager.Link.RemoveBurn(t);
                };
            }
        };
    }
}
