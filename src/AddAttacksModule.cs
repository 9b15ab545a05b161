/*
 * Collects the additional-attack modules among a tower's modules and merges what each one returns
 * into one multicast delegate. It passes in the tower's other effect delegates so the extra
 * attacks can apply them to each new target.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

public abstract class AddAttacksModule : ModulePrototype
{

	public abstract Action<TowerBase, ITarget, float, float, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, Action<TowerBase, ITarget, float, float> onHit, Action<TowerBase, ITarget, float> onHitBuff, Action<TowerBase, ITarget, float> onKill, Action<TowerBase, ITarget, float, float> aOEOnKill, out List<MTrine<Type, Type, bool>> modRelationships);


	/// <summary>
	/// Only the first module of each concrete type is asked; later copies are left to that module's
	/// own CalculateEffects. Returns null when no module matches.
	/// </summary>
	internal static Action<TowerBase, ITarget, float, float, float> SumEffects(ModulePrototype[] modules,
		Action<TowerBase, ITarget, float, float> onHit,
		Action<TowerBase, ITarget, float> onHitBuff,
		Action<TowerBase, ITarget, float> onKill,
		Action<TowerBase, ITarget, float, float> aOEOnKill
	)
	{
		var result = default( Action<TowerBase, ITarget, float, float, float> );
		var already = new List<Type>();
		foreach(var module in modules)
		{
			if(module is AddAttacksModule)
			{
				if(already.Contains(module.GetType()))
					continue;
				List<string> desc;
				List<MTrine<Type, Type, bool>> modRelationships;
				result += (module as AddAttacksModule).CalculateEffects(modules, out desc, onHit, onHitBuff, onKill, aOEOnKill, out modRelationships);
				already.Add(module.GetType());
				
			}
		}
		return result;
	}

}
