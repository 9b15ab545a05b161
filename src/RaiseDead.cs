/*
 * Builds an on-kill chance to spawn a copy of the killed unit for the killing tower's side, with
 * its description. Extra RaiseDead copies, after Mirror resolution, stack at SelfStackPercent into
 * one captured chance, and the returned delegate rolls it on each kill.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A killed enemy may rise again on the towers' side, at full health where it fell, and walk back
/// to the exit worth no energy; it leaves there as any unit does.
/// </summary>
[CreateAssetMenu(fileName = "RaiseDead_1", menuName = "Mode/OnKill/RaiseDead", order = 3)]
public partial class RaiseDead : OnKillModule
{
    [Tooltip("Шанс поднять убитого врага")]
    public float RaiseChance;

    internal override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        bool isSelfFound = false;
        desc = new List<string>();
        desc.Add("RaiseDead\n");
        desc[0] += GetBasicStatsString(modules);
        string raiseChance = "RaiseChance:" + RaiseChance;
        float actualRaiseChance = RaiseChance;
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
            if (mode.GetType() == typeof(RaiseDead))
            {
                raiseChance += ":" + ((mode as RaiseDead).RaiseChance * SelfStackPercent) + "|" + modules[i].GetType();
                // Example: 0.2 plus a second copy of 0.2 at SelfStackPercent 0.5 gives 0.3.
                actualRaiseChance += (mode as RaiseDead).RaiseChance * SelfStackPercent;
            }
            LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelupDesc);
        }
        if (levelsToLevelUp > 1)
        {
            levelupDesc += ":x" + levelsToLevelUp;
        }
        desc[0] += raiseChance + "\n" + levelupDesc + "\n" + GetCostString(modules);
        Action<TowerBase, ITarget, float> raiseAction = delegate (TowerBase tB, ITarget t, float modifier)
        {
            UnitTarget dead = t as UnitTarget;
            // Targets that are not a UnitTarget are ignored. A roll at or above chance × modifier
            // spawns nothing, so a product above 1 always raises.
            if (dead == null || UnityEngine.Random.value >= actualRaiseChance * modifier)
            {
                return;
            }
            UnitStats stats = CreateInstance<UnitStats>();
            // Only the move speed and max HP come from the dead unit; the other stats are zero,
            // null or defaults.
            stats.SetStats(dead.GetComponent<Movement>().MoveSpeed, t.MaxHP, 0, default(ModelEnum), null, default(ArmorType), 0);
            // The pool spawns on its own side, so it is lent the tower's side for this one unit.
            UnitPoolSpawner pool = UnitPoolSpawner.Link;
            int side = pool.Side;
            pool.Side = tB.Side;
            pool.SpawnUnitInPosition(stats, null, 0, dead.transform.position, true, 1f, true, true);
            // Restoring the side right after the spawn keeps later spawns from the pool on their
            // own side.
            pool.Side = side;
        };
        return raiseAction;
    }
}
