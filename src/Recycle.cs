using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Raises the share of spent energy a tower returns when sold (TowerBase keeps the highest share).
/// </summary>
[CreateAssetMenu(fileName = "Recycle_1", menuName = "Mode/Special/Recycle", order = 3)]
public class Recycle : ModulePrototype
{
    [Tooltip("Доля потраченной энергии, возвращаемая при продаже вышки")]
    public float sellPersent;

    /// <summary>
    /// Copies do not stack, so no module relationship is recorded.
    /// </summary>
    public string GetInteractionString(ModulePrototype[] modules, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        string intString = "Recycle\n";
        intString += GetBasicStatsString(modules);
        intString += "sellPersent:" + sellPersent;
        return intString + "\n" + GetCostString(modules);
    }
}
