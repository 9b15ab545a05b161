/*
 * Builds an on-kill effect that slows each unit the area blast reaches for a time.
 * CalculateEffects sums the base slow and duration with extra copies of this module and with
 * SlowOnHit bonuses. It also builds the description text. The returned delegate applies a buff per
 * target and reverses the speed change when that buff ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// При убийстве цели замедляет цели вокруг
/// </summary>
[CreateAssetMenu(fileName = "AOESlowOnKill_1", menuName = "Mode/AOEOnKill/AOESlowOnKill", order = 2)]
public class AOESlowOnKill : AOEOnKillModule
{
    [Tooltip("Продолжительность замедления")]
    public float Duration;
    [Tooltip("Процент замедления")]
    public float SlowPercentage;
          
    [Tooltip("Бонус к замедлению от SlowOnHit в процентах")]
    public float[] SlowOnHitBonus;

    /// <summary>
    /// As in the other area modules, the first exact match of this type is skipped as itself. Only
    /// later copies and matching modules change the sums.
    /// </summary>
    public override Action<TowerBase, ITarget, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();

        bool first = false;
        desc = new List<string> { "AOESlowOnKill\n" };
        desc[0] += GetBasicStatsString(modules);
        string durationDesc = "Duration:" + Duration;
        string slowDesc = "SlowPercentage:" + SlowPercentage;
        string AOEDesc = "AOE:" + AOE;
        string descModifiers = null; string numMergesStringMod = string.Empty;
        int numMergesMod = 0;

        float actualSlow = SlowPercentage;
        float actualDuration = Duration;
        float actualAOE = AOE;
        for (int i = 0; i < modules.Length; i++)
        {
            if (!first && modules[i].GetType() == GetType())
            {
                first = true;
                continue;
            }
            ModulePrototype module = modules[i];
            if (modules[i] is Mirror)
            {
                int ans = (modules[i] as Mirror).GetMirrorValue(modules, i);
                if (ans != -1)
                    module = modules[ans];
            }

            // Exact type equality is used here, so subclasses of AOESlowOnKill or SlowOnHit are
            // not counted.
            if (module.GetType() == typeof(AOESlowOnKill))
            {
                durationDesc += ":" + (module as AOESlowOnKill).Duration * SelfStackPercent + "|" + modules[i].GetType();
                actualDuration += (module as AOESlowOnKill).Duration * SelfStackPercent;
            }
            // Each SlowOnHit adds its level's bonus directly to the slow fraction. Example: 0.3
            // plus a bonus of 0.1 gives 0.4.
            if (module.GetType() == typeof(SlowOnHit))
            {
                slowDesc += ":" + SlowOnHitBonus[module.level - 1] + "|" + modules[i].GetType();
                actualSlow += SlowOnHitBonus[module.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(SlowOnHit), true));
            }
            if (module is AOEUp)
            {
                AOEDesc += ":" + AOEUpBonus[module.level - 1] + "|" + modules[i].GetType();
                actualAOE += AOEUpBonus[module.level - 1];
            }
            // These modules only add a description line; SumEffects attaches their effects to each
            // target.
            if (module is PercentDamage || module is Fear || module is StunOnHit)
                descModifiers += (!string.IsNullOrEmpty(descModifiers) ? "\n" : string.Empty) + "|AOESlowOnKill|" + module.GetType().ToString();

            LevelUp.MakeDescStringForMe(module, ref numMergesMod, ref numMergesStringMod);
        }
        if (numMergesMod > 1)
            numMergesStringMod += ":x" + numMergesMod;
        desc[0] += AOEDesc + "\n" + durationDesc + "\n" + slowDesc + "\n" + numMergesStringMod + "\n" + descModifiers + "\n" + GetCostString(modules);

        return (tB, kT, t, mod) =>
        {
            // Duration scales with mod, and the buff is added with one stack. Speed changes only
            // happen when AddBuff returns a buff.
            Buff posBuff = Buff.AddBuff(t, tB, GetType(), actualDuration * mod, 1, BuffTag.None, false, false);
            if (posBuff != null)
            {
                // Example: a slow of 0.4 turns a MoveSpeed of 10 into 6.
                posBuff.MyMovement.MoveSpeed *= 1 - actualSlow;
                posBuff.OnEnd += () =>
                {
                    // Dividing by the same factor restores the speed, e.g. 6 / 0.6 = 10. This
                    // requires the summed slow to stay below 1.
                    posBuff.MyMovement.MoveSpeed /= 1 - actualSlow;
                };
            }
        };
    }
}
