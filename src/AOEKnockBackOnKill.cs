/*
 * Yields no effect, empty descriptions and no relationships. SumEffects still records its type,
 * which stops it adding KnockBackOnHit hooks.
 */
using MeshExtension;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AOEKnockBackOnKill : AOEOnKillModule
{
    public override Action<TowerBase, ITarget, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        desc = new List<string>();
        modRelationships = new List<MTrine<Type, Type, bool>>();
        return null;
    }
}
