/*
 * CalculateEffects folds extra Infest copies, after Mirror resolution, into one damage share and
 * writes the description. The returned delegate captures that share and calls itself to carry the
 * infestation on. Each newly infested target gets its own per-tick damage handler and its own
 * death handler, so a chain can pass through many deaths.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Infests the target: while the buff lasts it loses a share of the tower's DPS each second, and
/// when it dies infested the infestation passes to every living target within SpreadRange.
/// </summary>
[CreateAssetMenu(fileName = "Infest_1", menuName = "Mode/OnHitBuff/Infest", order = 5)]
public partial class Infest : OnHitBuffModule
{
    [Tooltip("Урон в секунду как доля DPS вышки")]
    public float DamagePercentage;
    [Tooltip("Радиус, на который заражение переходит со смертью цели")]
    public float SpreadRange;

    public override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        bool isSelfFound = false;
        desc = new List<string>();
        desc.Add("Infest\n");
        desc[0] += GetBasicStatsString(modules);
        string durationstring = "Duration:" + Duration;
        string damagestring = "DamagePercentage:" + DamagePercentage;
        float actualDamagePercentage = DamagePercentage;
        string levelupDesc = string.Empty;
        int levelsToLevelUp = 0;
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
            // Extra copies make the infestation stronger, not longer.
            if (mode.GetType() == typeof(Infest))
            {
                damagestring += ":" + ((mode as Infest).DamagePercentage * SelfStackPercent) + "|" + modules[i].GetType();
                // Example: base 0.2 plus a second copy of 0.2 at SelfStackPercent 0.5 gives 0.3.
                actualDamagePercentage += (mode as Infest).DamagePercentage * SelfStackPercent;
            }
            LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelupDesc);
        }
        if (levelsToLevelUp > 1)
        {
            levelupDesc += ":x" + levelsToLevelUp;
        }
        desc[0] += durationstring + "\n" + damagestring + "\n" + "SpreadRange:" + SpreadRange + "\n" + levelupDesc + "\n" + GetCostString(modules);

        // Declared null first so the lambda can refer to itself when the infestation spreads.
        Action<TowerBase, ITarget, float> infestBuff = null;
        infestBuff = delegate (TowerBase towerBase, ITarget target, float modifier)
        {
            // Duration comes from this module alone and is only scaled by the modifier.
            Buff mBuff = Buff.AddBuff(target, towerBase, this.GetType(), Duration * modifier, 1);
            if (mBuff != null)
            {
                mBuff.OnFixedTimeUpdate += () =>
                {
                    // As Burn: 0.2 of a 50 DPS tower takes 10 HP a second.
                    mBuff.MyBase.TakeDamage(actualDamagePercentage * Time.fixedDeltaTime * towerBase.DPS, DamageType.FIX_DAMAGE);
                };
                mBuff.OnDie += (bc) =>
                {
                    // 512 is the units' layer, as in AOEOnKillModule.
                    foreach (var collider in Physics.OverlapSphere(target.GlobalPosition, SpreadRange, 512, QueryTriggerInteraction.Ignore))
                    {
                        var next = collider.GetComponent<ITarget>();
                        // Skips colliders without an ITarget, the dying target itself and targets
                        // with no HP left. Each one found is infested with the same tower and
                        // modifier and starts its own chain.
                        if (next != null && next != target && next.HP > 0)
                            infestBuff(towerBase, next, modifier);
                    }
                };
            }
        };
        return infestBuff;
    }
}
