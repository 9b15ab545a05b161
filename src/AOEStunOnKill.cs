/*
 * Builds an on-kill effect that stuns each unit the area blast reaches. CalculateEffects sums the
 * stun duration from extra copies of this module and from StunOnHit bonuses, and also builds the
 * description text. The returned delegate nearly stops the target's movement and shows a stun
 * visual. When the buff ends it undoes both and adds a second buff of the same type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// При убийстве цели станит цели вокруг
/// </summary>
[CreateAssetMenu(fileName = "AOEStunOnKill_1", menuName = "Mode/AOEOnKill/AOEStunOnKill", order = 3)]
public class AOEStunOnKill : AOEOnKillModule
{    
    [Tooltip("Продолжительность стуна")]
    public float Duration;

    /// <summary>
    /// Speed is multiplied by this near-zero factor rather than zero, so dividing by it afterwards
    /// restores the original speed.
    /// </summary>
    public const float SlowPercentage = 0.0001f;

    [Tooltip("Бонус к продолжительности от StunOnHit в процентах")]
    public float[] StunOnHitBonus;

    public override Action<TowerBase, ITarget, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();

        bool first = false;
        desc = new List<string> { "AOEStunOnKill\n" };
        desc[0] += GetBasicStatsString(modules);
        string durationDesc = "Duration:" + Duration;
        string AOEDesc = "AOE:" + AOE;
        string descModifiers = null; string numMergesStringMod = string.Empty;
        int numMergesMod = 0;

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

            // Exact type match: extra AOEStunOnKill copies add their Duration at SelfStackPercent.
            if (module.GetType() == typeof(AOEStunOnKill))
            {
                durationDesc += ":" + (module as AOEStunOnKill).Duration * SelfStackPercent + "|" + modules[i].GetType();
                actualDuration += (module as AOEStunOnKill).Duration * SelfStackPercent;
            }
            // The StunOnHit bonus is a fraction of this asset's base Duration. Example: Duration 2
            // and a bonus of 0.5 add 1, giving 3.
            if (module.GetType() == typeof(StunOnHit))
            {
                durationDesc += ":" + Duration * StunOnHitBonus[module.level - 1] + "|" + modules[i].GetType();
                actualDuration += Duration * StunOnHitBonus[module.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(StunOnHit), true));
            }
            // StunOnHit contributes to both the duration above and this description line.
            if (module is PercentDamage || module is Fear || module is SlowOnHit || module is StunOnHit)
                descModifiers += (!string.IsNullOrEmpty(descModifiers) ? "\n" : string.Empty) + "|AOEStunOnKill|" + module.GetType().ToString();
            if (module is AOEUp)
            {
                AOEDesc += ":" + AOEUpBonus[module.level - 1] + "|AOEUp";
                actualAOE += AOEUpBonus[module.level - 1];
            }
            LevelUp.MakeDescStringForMe(module, ref numMergesMod, ref numMergesStringMod);
        }
        if (numMergesMod > 1)
            numMergesStringMod += ":x" + numMergesMod;
        desc[0] += AOEDesc + "\n" + durationDesc + "\n" + numMergesStringMod + "\n" + descModifiers + "\n" + GetCostString(modules);

        return (tB, kT ,t, mod) =>
        {
            // The buff lasts actualDuration * mod with one stack. Only a non-null buff gets the
            // slow and the visual.
            Buff posBuff = Buff.AddBuff(t, tB, GetType(), actualDuration * mod, 1, BuffTag.None, false, false);
            if (posBuff != null)
            {
                // Example: a MoveSpeed of 5 becomes 0.0005.
                posBuff.MyMovement.MoveSpeed *= SlowPercentage;
                EffectsVisualManager.Link.AddStunVisual(t);
                posBuff.OnEnd += () =>
                {
                    EffectsVisualManager.Link.RemoveStunVisual(t);
                    posBuff.MyMovement.MoveSpeed /= SlowPercentage;
                    // After restoring speed, another buff of this type is added for the same
                    // duration, with zero stacks, BuffTag.Control and a different flag.
                    Buff.AddBuff(t, tB, GetType(), actualDuration * mod, 0, BuffTag.Control, true, false);
                };
            }
        };
    }
}
