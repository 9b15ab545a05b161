/*
 * Builds an on-hit stun and its description from a tower's module set. The duration grows with
 * stacked StunOnHit copies and with AOEStunOnKill, resolved through Mirrors. The returned delegate
 * captures the total and nearly stops the target while the buff lasts. When the buff ends, it
 * applies a follow-up buff of the same type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "StunOnHit_1", menuName = "Mode/OnHitBuff/StunOnHit", order = 3)]
public class StunOnHit : OnHitBuffModule
{
    /// <summary>
    /// Speed is multiplied by this tiny factor instead of zero, so dividing by it at the end brings
    /// the original speed back; a zero factor could not be divided out.
    /// </summary>
    public const float SlowPercentage = 0.0001f;
    [Tooltip("Бонус к продолжительности от AOEStunOnKill в процентах")]
    public float[] AOEStunOnKillBonus;

    public override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        bool isSelfFound = false;
        desc = new List<string>();
        desc.Add("StunOnHit\n");
        desc[0] += GetBasicStatsString(modules);
        string durationstring = "Duration:" + Duration.ToString();
        float actualDuration = Duration;
        string levelupDesc = string.Empty;
        string levelupstring = string.Empty;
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
            if (mode.GetType() == typeof(AOEStunOnKill))
            {
                // Example: Duration 2 and a bonus of 0.5 add 1 second, for 3 in all.
                durationstring += ":" + (Duration * AOEStunOnKillBonus[mode.level - 1]).ToString()+"|" + modules[i].GetType();
                // The AOEStunOnKill bonus is a share of Duration.
                actualDuration += Duration * AOEStunOnKillBonus[mode.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(AOEStunOnKill), true));
            }
            if (mode.GetType() == typeof(StunOnHit))
            {
                durationstring += ":" + ((mode as StunOnHit).Duration * SelfStackPercent).ToString() + "|" + modules[i].GetType();
                // Own copies add their Duration at SelfStackPercent, so a second copy of 2 at 0.5
                // adds 1 more.
                actualDuration += (mode as StunOnHit).Duration * SelfStackPercent;
            }
            LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelupDesc);
        }
        if (levelsToLevelUp > 1)
        {
            levelupDesc += ":x" + levelsToLevelUp;
        }
        desc[0] += durationstring + "\n" + levelupDesc + "\n" + levelupstring + "\n" + GetCostString(modules);
        System.Action<TowerBase, ITarget, float> stunBuff = delegate (TowerBase towerBase, ITarget target, float modifier)
        {
            // The stacked duration is scaled by the hit's modifier. If AddBuff returns null, no
            // slow, visual or end handler is set.
            Buff mBuff = Buff.AddBuff(target, towerBase, this.GetType(), actualDuration * modifier, 0, BuffTag.Control, false, false);
            if (mBuff != null)
            {
                mBuff.MyMovement.MoveSpeed *= SlowPercentage;
                EffectsVisualManager.Link.AddStunVisual(target);
                Action end = null;
                mBuff.OnEnd += end = delegate ()
                {
                    EffectsVisualManager.Link.RemoveStunVisual(target);
                    mBuff.MyMovement.MoveSpeed /= SlowPercentage;
                    // After the speed is restored, a second buff of the same type is added for the
                    // same scaled duration, with the seventh argument set to true where the first
                    // call passes false.
                    Buff.AddBuff(target, towerBase, GetType(), actualDuration * modifier, 0, BuffTag.Control, true, false);
                };
            }
        };
        return stunBuff;
    }
}
