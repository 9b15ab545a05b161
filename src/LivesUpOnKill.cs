/*
 * Builds an on-kill effect that grants extra lives, sent as add_extra_soul broadcasts, and its
 * description. Extra LivesUpOnKill copies, after Mirror resolution, stack at SelfStackPercent into
 * one captured total.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "LivesUpOnKill_1", menuName = "Mode/OnKill/LivesUpOnKill", order = 2)]
public class LivesUpOnKill : OnKillModule
{
    [Tooltip("количество жизней за каждое убийство")]
    public float LivesPerKill;
    internal override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        bool isSelfFound = false;
        desc = new List<string>();
        desc.Add("LivesUpOnKill\n");
        desc[0] += GetBasicStatsString(modules);
        string livesPerKill = "LivesPerKill:" + LivesPerKill.ToString();
        string levelupDesc = string.Empty;
        int levelsToLevelUp = 0;
        float actualLivesPerKill = LivesPerKill;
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
            if (mode.GetType() == typeof(LivesUpOnKill))
            {
                // Example: base 1 plus a second copy of 0.6 at SelfStackPercent 0.5 gives 1.3.
                livesPerKill += ":" + ((mode as LivesUpOnKill).LivesPerKill * SelfStackPercent).ToString() + "|" + modules[i].GetType();
                actualLivesPerKill += (mode as LivesUpOnKill).LivesPerKill * SelfStackPercent;
            }
            LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelupDesc);
        }
        if (levelsToLevelUp > 1)
        {
            levelupDesc += ":x" + levelsToLevelUp;
        }
        desc[0] += livesPerKill + "\n" + levelupDesc + "\n" + levelupstring + "\n" + GetCostString(modules);
        Action<TowerBase, ITarget, float> action = delegate (TowerBase tB, ITarget t, float modifier)
        {
            // The whole part is granted outright and the fraction as a chance of one more, so 1.3
            // sends one message plus a second with 30% probability; on average the total is paid.
            int instanceToSpawn = Mathf.FloorToInt(actualLivesPerKill);
            for (int i = 0; i < instanceToSpawn; i++)
            {
                Messenger.Broadcast("add_extra_soul", MessengerMode.DONT_REQUIRE_LISTENER);
            }
            // With a whole-number total the fraction is 0, and Random.value is never below 0, so
            // no extra message is sent.
            if(UnityEngine.Random.value< actualLivesPerKill - instanceToSpawn)
                Messenger.Broadcast("add_extra_soul", MessengerMode.DONT_REQUIRE_LISTENER);
        };
        return action;
    }
}
