/*
 * Builds the on-kill blast for a tower: the blast damages a unit near a killed target by a share
 * of that target's max HP. CalculateEffects reads the tower's full module array once, folding in
 * extra copies of itself, DamageHeatUp, DamageUp and AOEUp bonuses, and the first EnergyOnHit,
 * EnergyOnKill and LivesUpOnKill effects it finds. It also builds the description text. The
 * returned delegate closes over the summed values and is invoked per unit in range by
 * AOEOnKillModule.SumEffects.
 */
using MeshExtension;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// При убийстве цели наносит урон по области большой цели вместе с эффектами на попадания
/// </summary>
[CreateAssetMenu(fileName = "AOEDamageOnKill_1", menuName = "Mode/AOEOnKill/AOEDamageOnKill", order = 1)]
public class AOEDamageOnKill : AOEOnKillModule
{    
    [Tooltip("Урон от взрыва как процент от ХП умершей цели")]
    public float DamagePercentage;

    [Tooltip("Бонус к DamagePercentage от DamageHeatUp в процентах")]
    public float[] DamageHeatUpBonus;
    [Tooltip("Бонус к DamagePercentage от DamageUp в процентах")]
    public float[] DamageUpBonus;
    [Tooltip("Модификатор эффекта EnergyOnHit")]
    public float EnergyOnHitModifier;
    [Tooltip("Модификатор эффекта EnergyOnKill")]
    public float EnergyOnKillModifier;
    [Tooltip("Модификатор эффекта LivesUpOnKill")]
    public float LivesUpOnKillModifier;
    [Tooltip("Модификатор эффекта RaiseDead")]
    public float RaiseDeadModifier;

    /// <summary>
    /// The lambda's arguments are the tower, the killed target, the unit being hit and a strength
    /// modifier, matching how SumEffects invokes OnKill.
    /// </summary>
    public override Action<TowerBase, ITarget, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();

        // The first module of exactly this type is taken to be this instance and skipped; every
        // later copy stacks at SelfStackPercent.
        bool first = false;
        desc = new List<string> { "AOEDamageOnKill\n" };
        desc[0] += GetBasicStatsString(modules);
        string powerDesc = "DamagePercentage:" + DamagePercentage;
        string rangeDesc = "AOE:" + AOE;
        string descModifiers = null;
        string numMergesStringMod = string.Empty;
        int numMergesMod = 0;

        Action<TowerBase, ITarget, float, float> EnergyOnHitAction = null;
        Action<TowerBase, ITarget, float> EnergyOnKillAction = null;
        Action<TowerBase, ITarget, float> LivesUpOnKillAction = null;
        Action<TowerBase, ITarget, float> RaiseDeadAction = null;

        // All sums start from this asset's own values, and each matching module in the loop adds
        // on top.
        float actualDamagePercentage = DamagePercentage;
        float actualModifier = 1;
        float actualAOE = AOE;
        for (int i = 0; i < modules.Length; i++)
        {
            if (!first && modules[i].GetType() == GetType())
            {
                first = true;
                continue;
            }
            ModulePrototype module = modules[i];
            // A Mirror whose GetMirrorValue gives an index other than -1 is handled as the module
            // at that index. The description still prints modules[i]'s type, so the Mirror itself
            // is shown as the source.
            if (modules[i] is Mirror)
            {
                int ans = (modules[i] as Mirror).GetMirrorValue(modules, i);
                if (ans != -1)
                    module = modules[ans];
            }

            if (module is AOEDamageOnKill)
            {
                // Example: a second AOEDamageOnKill with DamagePercentage 0.1 and a
                // SelfStackPercent of 0.5 adds 0.05.
                powerDesc += ":" + (module as AOEDamageOnKill).DamagePercentage * SelfStackPercent + "|" + modules[i].GetType();
                actualDamagePercentage += (module as AOEDamageOnKill).DamagePercentage * SelfStackPercent;
            }
            if (module is DamageHeatUp)
            {
                // Bonus arrays are indexed by level - 1, so a module's level must be from 1 up to
                // the array's length, or this throws.
                powerDesc += ":" + DamageHeatUpBonus[module.level - 1] + "|" + modules[i].GetType();
                actualDamagePercentage += DamageHeatUpBonus[module.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(DamageHeatUp), true));
            }
            if (module is DamageUp)
            {
                powerDesc += ":" + DamageUpBonus[module.level - 1] + "|" + modules[i].GetType();
                actualDamagePercentage += DamageUpBonus[module.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(DamageUp), true));
            }
            if (module is AOEUp)
            {
                rangeDesc += ":" + AOEUpBonus[module.level - 1] + "|" + modules[i].GetType();
                actualAOE += AOEUpBonus[module.level - 1];
            }
            // The null check keeps only the first EnergyOnHit found. Any later one adds nothing to
            // the effect or the text.
            if (module is EnergyOnHit && EnergyOnHitAction == null)
            {
                // descModifiers starts as null, and concatenating null gives an empty string. The
                // IsNullOrEmpty test adds a newline only between entries, not before the first.
                descModifiers += (!string.IsNullOrEmpty(descModifiers) ? "\n" : string.Empty) + "|AOEDamageOnKill|EnergyOnHit";
                EnergyOnHitAction = (module as EnergyOnHit).CalculateEffects(modules, out var tempDesc, out var dop);
            }
            if (module is EnergyOnKill && EnergyOnKillAction == null)
            {
                descModifiers += (!string.IsNullOrEmpty(descModifiers) ? "\n" : string.Empty) + "|AOEDamageOnKill|EnergyOnKill";
                EnergyOnKillAction = (module as EnergyOnKill).CalculateEffects(modules, out var tempDesc, out var dop);
            }
            if (module is LivesUpOnKill && LivesUpOnKillAction == null)
            {
                descModifiers += (!string.IsNullOrEmpty(descModifiers) ? "\n" : string.Empty) + "|AOEDamageOnKill|LivesUpOnKill";
                LivesUpOnKillAction = (module as LivesUpOnKill).CalculateEffects(modules, out var tempDesc, out var dop);
            }
            // These modules only add a line to the description here; their effects are attached
            // separately by SumEffects.
            if (module is PercentDamage || module is Fear || module is SlowOnHit || module is StunOnHit)
                descModifiers += (!string.IsNullOrEmpty(descModifiers) ? "\n" : string.Empty) + "|AOEDamageOnKill|" + module.GetType().ToString();

            // numMergesMod counts merges across the whole loop; the ":x" suffix is appended only
            // when it exceeds one.
            LevelUp.MakeDescStringForMe(module, ref numMergesMod, ref numMergesStringMod);
        }
        if (numMergesMod > 1)
            numMergesStringMod += ":x" + numMergesMod;

        desc[0] += rangeDesc + "\n" + powerDesc + "\n" + numMergesStringMod + "\n" + descModifiers + "\n" + GetCostString(modules);

        actualDamagePercentage *= actualModifier;

        return (tB, kT, t, mod) =>
        {
            // Example: a killed target with MaxHP 200, a total percentage of 0.15 and mod 1 gives
            // 30 damage to each unit hit.
            float damage = kT.MaxHP * actualDamagePercentage * mod;
            (t as UnitTarget).TakeDamage(damage, DamageType.NORMAL, tB.MyElement, null);
            // EnergyOnHit receives the damage just dealt together with its own modifier, which is
            // not scaled by mod.
            EnergyOnHitAction?.Invoke(tB, t, damage, EnergyOnHitModifier);
            // On-kill follow-ups run if this blast drops HP to zero or below.
            if (t.HP <= 0)
            {
                // Each kill follow-up gets mod times its own modifier field, so a weaker blast
                // also weakens these effects.
                EnergyOnKillAction?.Invoke(tB, t, mod * EnergyOnKillModifier);
                LivesUpOnKillAction?.Invoke(tB, t, mod * LivesUpOnKillModifier);
                RaiseDeadAction?.Invoke(tB, t, mod * RaiseDeadModifier);
            }
        };
    }
}
