/*
 * Builds a chain attack that jumps from a hit target to nearby live targets, each jump dealing a
 * reduced share of damage. CalculateEffects scans the other modules once to write the description
 * and to fold stacking bonuses into the share and the jump distance. It then returns a closure
 * that starts DoChainAttack. Each jump hands a delayed hit to the visual manager, and that hit
 * recurses to the next jump.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


[CreateAssetMenu(fileName = "ChainAttack_1", menuName = "Mode/AddAttacks/ChainAttack", order = 1)]
public class ChainAttack : AddAttacksModule
{
	[Tooltip("Количество целей")]
	public int TargetsCount;
	[Tooltip("Сколько урона остаёться после каждого прыжка")]
	public float DamagePassed;
	[Tooltip("максимальное расстояние прыжка")]
	public float DistanceMax;

	[Tooltip("Бонус к максимальному расстоянию прыжка от RangeUp")]
	public float[] RangeUpBonus;
	[Tooltip("Бонус к максимальному расстоянию прыжка от AOEUp")]
	public float[] AoeUpBonus;

	public float OnHitModifier;
	public float OnHitBuffModifier;
	public float OnKillModifier;
	public float AoeOnKillModifier;

	public override Action<TowerBase, ITarget, float, float, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, Action<TowerBase, ITarget, float, float> onHit, Action<TowerBase, ITarget, float> onHitBuff
		, Action<TowerBase, ITarget, float> onKill, Action<TowerBase, ITarget, float, float> aOEOnKill, out List<MTrine<Type, Type, bool>> modRelationships)
	{
		modRelationships = new List<MTrine<Type, Type, bool>>();
		bool basicModeFound = false;
		desc = new List<string>();
		desc.Add("ChainAttack\n");

		desc[0] += GetBasicStatsString(modules);

		string countDesc = "TargetsCount:" + TargetsCount;
		string damagePassedDesc = "DamagePassed:" + DamagePassed;
		string distanceMaxDesc = "DistanceMax:" + DistanceMax;
		string levelupDesc = string.Empty;
		int levelsToLevelUp = 0;

		float actualDamagePassed = DamagePassed;
		float actualDistanceMax = DistanceMax;

		string otherDesc = string.Empty;

		// The first module of this same type is the module itself and is skipped; any further copy
		// stacks through the ChainAttack branch below.
		for(int i = 0; i < modules.Length; i++)
		{
			if(!basicModeFound && modules[i].GetType() == this.GetType())
			{
				basicModeFound = true;
				continue;
			}

			var module = modules[i];
			
			// A Mirror stands in for the module at the index GetMirrorValue returns, so a mirrored
			// module counts as that module; -1 keeps the Mirror itself.
			if(modules[i] is Mirror) {
				var mirrorValue = (modules[i] as Mirror).GetMirrorValue(modules, i);
				if(mirrorValue != -1) {
					module = modules[mirrorValue];
				}
			}
			
			if(module is ChainAttack) // Chain Attack x2
			{
				
				
				// Stacks the share multiplicatively: with 0.5 already, another copy's 0.5 and
				// SelfStackPercent 1, 1 - 0.5 * 0.5 = 0.75, so 0.25 is added.
				var valToApply = ((1 - (1 - actualDamagePassed) * (1 - ((module as ChainAttack).DamagePassed) * SelfStackPercent)) - actualDamagePassed);

				damagePassedDesc += ":" + valToApply + "|" + modules[i].GetType();
				
				actualDamagePassed += valToApply;
				
				modRelationships.Add(new MTrine<Type, Type, bool>(this.GetType(), typeof(ChainAttack), false));
			}
			if(module is RangeUp) // RangeUp
			{
				
				// Bonus arrays are indexed by module level minus one, so levels must start at 1
				// and stay within the array.
				distanceMaxDesc += ":" + RangeUpBonus[module.level - 1] + "|" + modules[i].GetType();
				actualDistanceMax += RangeUpBonus[module.level - 1];
				
			}
			if(module is AOEUp) // AOEUp
			{
				
				distanceMaxDesc += ":" + AoeUpBonus[module.level - 1] + "|" + modules[i].GetType();
				actualDistanceMax += AoeUpBonus[module.level - 1];
				
			}

			LevelUp.MakeDescStringForMe(module, ref levelsToLevelUp, ref levelupDesc);
		}

		if(levelsToLevelUp > 1)
			levelupDesc += ":x" + levelsToLevelUp;
		desc[0] += countDesc + "\n" +
			damagePassedDesc + "\n" +
			distanceMaxDesc + "\n" +
			levelupDesc + "\n" +
			otherDesc + "\n" + GetCostString(modules);

		return (tB, target, damage, delay, modifier) =>
		{

			DoChainAttack(tB, target, damage, delay, modifier, onHit, onHitBuff, onKill, aOEOnKill, actualDamagePassed, actualDistanceMax, TargetsCount);
		};
	}

	private void DoChainAttack(TowerBase tB, ITarget target, float damage, float delay, float modifier, System.Action<TowerBase, ITarget, float, float> onHit
				, System.Action<TowerBase, ITarget, float> onHitBuff
				, System.Action<TowerBase, ITarget, float> onKill
				, System.Action<TowerBase, ITarget, float, float> aOEOnKill
				, float damageDecrease, float actualDistMax, int count, List<ITarget> affectedTargets = null)
	{

		if(count == 0)
			return;

		if(affectedTargets == null) affectedTargets = new List<ITarget>();
		affectedTargets.Add(target);

		// Only colliders on the one layer in the mask are searched, within the jump radius.
		var cols = Physics.OverlapSphere(target.GlobalPosition, actualDistMax, 1<<9, QueryTriggerInteraction.Ignore );
		var mindist = Single.MaxValue;
		ITarget BestTarget = null;
		float dist;
		foreach(var col in cols)
		{
			var candidate = col.GetComponent<ITarget>();
			if(candidate != null && candidate.HP > 0 && !affectedTargets.Contains(candidate))
			{
				// Prefers the candidate nearest half the radius, not the closest one: with radius
				// 10, targets at 2 and 6 score 3 and 1, so the one at 6 wins.
				dist = Mathf.Abs(Vector3.Distance(target.GlobalPosition, candidate.GlobalPosition) - actualDistMax / 2);
				if(mindist > dist)
				{
					mindist = dist;
					BestTarget = candidate;
				}
			}
		}
		if(BestTarget != null)
		{
			// The share applies before every jump, the first included, so damage 100 with share
			// 0.5 gives 50, then 25.
			damage = damage * damageDecrease;
			modifier = modifier * damageDecrease;
			// The hit runs later, when the visual manager calls it, so it checks again that the
			// target is still alive.
			Action a = () =>
			{
				if(BestTarget.HP <= 0)
					return;
				if(onHitBuff != null)
					onHitBuff(tB, BestTarget, modifier * OnHitBuffModifier);
				if(onHit != null)
					onHit(tB, BestTarget, damage, modifier * OnHitModifier);
				(BestTarget as UnitTarget).TakeDamage(damage, DamageType.NORMAL, tB.MyElement, null);
				// Kill effects run when HP falls to zero or below.
				if(BestTarget.HP <= 0)
				{
					if(onKill != null)
						onKill(tB, BestTarget, modifier * OnKillModifier);
					if(aOEOnKill != null)
						aOEOnKill(tB, BestTarget, 1, modifier * AoeOnKillModifier);
				}
				// Recurses with the shared list so no target is hit twice in a chain; a count of 3
				// allows up to three jumps.
				DoChainAttack(tB, BestTarget, damage, delay, modifier, onHit, onHitBuff, onKill, aOEOnKill, damageDecrease, actualDistMax, --count, affectedTargets);
			};
			EffectsVisualManager.Link.DrawAdditionalAttack(tB.MyElement, tB.MyPrototype.MyBasis, a, target, 0, BestTarget);
		}
	}
}
