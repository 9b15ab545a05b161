/*
 * Builds an on-hit slow and its description from a tower's module set. The loop skips the first
 * SlowOnHit as itself and resolves Mirrors. It lengthens the duration with stacked copies and
 * deepens the slow with a level-indexed AOESlowOnKill bonus. The returned delegate captures both
 * totals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SlowOnHit_1", menuName = "Mode/OnHitBuff/SlowOnHit", order = 2)]
public class SlowOnHit : OnHitBuffModule
{
    [Tooltip("Процент замедления")]
    public float SlowPercentage;
    /// <summary>
    /// Indexed by the AOESlowOnKill module's level minus one and added straight to the slow
    /// fraction.
    /// </summary>
    [Tooltip("Бонус к замедлению от AOESlowOnKill в процентах")]
    public float[] AOESlowOnKillBonus;
    public override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        bool isSelfFound = false;
        desc = new List<string>();
        desc.Add("SlowOnHit\n");
        desc[0] += GetBasicStatsString(modules);
        string durationstring = "Duration:" + Duration.ToString();
        string slowstring = "SlowPercentage:" + SlowPercentage.ToString();
        float actualSlow = SlowPercentage;
        float actualDuration = Duration;
        string levelupstring = string.Empty;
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
            if (mode.GetType() == typeof(AOESlowOnKill))
            {
                slowstring += ":" + AOESlowOnKillBonus[mode.level - 1].ToString()+"|" + modules[i].GetType();
                // Example: SlowPercentage 0.3 with a level 1 bonus of 0.1 gives 0.4, so speed
                // drops to 60%.
                actualSlow += AOESlowOnKillBonus[mode.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(AOESlowOnKill), true));
            }
            if (mode.GetType() == typeof(SlowOnHit))
            {
                durationstring += ":" + ((mode as SlowOnHit).Duration * SelfStackPercent).ToString() + "|" + modules[i].GetType();
                actualDuration += (mode as SlowOnHit).Duration * SelfStackPercent;
            }
            LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelupDesc);
        }
        if (levelsToLevelUp > 1)
        {
            levelupDesc += ":x" + levelsToLevelUp;
        }
        desc[0] += durationstring + "\n" + slowstring + "\n" + levelupDesc + "\n" + levelupstring + "\n" + GetCostString(modules);
        System.Action<TowerBase, ITarget, float> slowBuff = delegate (TowerBase towerBase, ITarget target, float modifier)
        {
            // The duration is the stacked total times the hit's modifier.
            Buff mBuff = Buff.AddBuff(target, towerBase, this.GetType(), actualDuration * modifier, 1, BuffTag.None, false, false);
            if (mBuff != null)
            {
                // Speed is scaled rather than set, so other effects on the same movement multiply
                // with it.
                mBuff.MyMovement.MoveSpeed *= (1f - actualSlow);
                Action end = null;
                mBuff.OnEnd += end = delegate ()
                {
                    // Dividing by the same captured factor undoes the slow: a speed of 5 becomes
                    // 3.5 at 0.3 and returns to 5 at the end.
                    mBuff.MyMovement.MoveSpeed /= (1f - actualSlow);
                };
            }
        };
        return slowBuff;
    }
}
