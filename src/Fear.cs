/*
 * Builds an on-hit fear effect: the buffed target is turned around for a while, then resumes its
 * path. CalculateEffects stacks the duration of extra Fear copies, resolving Mirrors first, and
 * the returned delegate captures that total.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Fear_1", menuName = "Mode/OnHitBuff/Fear", order = 4)]
public class Fear : OnHitBuffModule
{
    public override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        bool isSelfFound = false;
        desc = new List<string>();
        desc.Add("Fear\n");
        desc[0] += GetBasicStatsString(modules);
        string durationstring = "Duration:" + Duration.ToString();
        string levelupDesc = string.Empty;
        int levelsToLevelUp = 0;
        float actualDuration = Duration;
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
            if (mode is Fear)
            {
                // Example: base Duration 2 plus a second Fear of Duration 2 at SelfStackPercent
                // 0.5 gives 3 seconds before the modifier.
                durationstring += ":" + ((mode as Fear).Duration * SelfStackPercent).ToString() + "|" + modules[i].GetType();
                actualDuration += (mode as Fear).Duration * SelfStackPercent;
            }
            LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelupDesc);
        }
        if (levelsToLevelUp > 1)
        {
            levelupDesc += ":x" + levelsToLevelUp;
        }
        desc[0] += durationstring + "\n" + levelupDesc + "\n" + levelupstring + "\n" + GetCostString(modules);
        System.Action<TowerBase, ITarget, float> fearBuff = delegate (TowerBase towerBase, ITarget target, float modifier)
        {
            Buff mBuff = Buff.AddBuff(target, towerBase, this.GetType(), actualDuration * modifier, 0, BuffTag.Control, false, false);
            if (mBuff != null)
            {
                // A unit heading for the exit is sent to the core; any other is sent to the
                // spawner.
                if (mBuff.MyMovement.MoveToExit)
                {
                    mBuff.MyMovement.GoToCore();
                }
                else
                {
                    mBuff.MyMovement.GoToSpawner();
                }
                EffectsVisualManager.Link.AddFearVisual(target);
                Action end = null;
                mBuff.OnEnd += end = delegate ()
                {
                    // Only a unit still alive is put back on its path; the visual is removed
                    // either way.
                    if (mBuff.MyBase.HP > 0f)
                    {
                        mBuff.MyMovement.ContinuePath();
                    }
                    EffectsVisualManager.Link.RemoveFearVisual(target);
                    // After the fear ends, a second buff of the same type is added for twice the
                    // scaled duration, with the seventh argument set to true where the first call
                    // passes false.
                    Buff.AddBuff(target, towerBase, GetType(), 2 * actualDuration * modifier, 0, BuffTag.Control, true, false);
                };
            }
        };
        return fearBuff;
    }
}
