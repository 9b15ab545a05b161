/*
 * Serializable attack parameters that Clone copies field by field. AttackDelay is derived from
 * AttackSpeed on every read rather than stored.
 */
using System;

[Serializable]
public class AttackStats :ICloneable {

	public float Damage;
	public float MinRange;
	public float AttackSpeed;
	public AttackType MyAttackType;
	public DamageType MyDamageType;
	public float Range;
	public float AOERange;
	public int CritChance;
	public float CritMultiplier;
	public string[] Effects;
	public TargetType TargetType;
	public float AttackDelay
	{
		get
		{
			// For example, AttackSpeed 50 gives a delay of 2 and AttackSpeed 200 gives 0.5. With
			// AttackSpeed 0, float division yields infinity.
			return 100f/ AttackSpeed;
		}
	}

	public  AttackStats(float damage, float attackSpeed, AttackType attackType, DamageType damageType, float range,float minRange,float aOERange, int critChance, float critMultiplier,  string[] effects, TargetType targetType) {
		Damage = damage;
		AttackSpeed = attackSpeed;
		MyAttackType = attackType;
		MyDamageType = damageType;
		Range = range;
		MinRange = minRange;
		AOERange = aOERange;
		CritChance = critChance;
		CritMultiplier = critMultiplier;
		Effects = effects;
		TargetType = targetType;
	}


	public object Clone()
	{
		// Effects is passed as the same array reference, so the clone and the original share one
		// array.
		return new AttackStats(Damage , AttackSpeed , MyAttackType , MyDamageType , Range , MinRange , AOERange , CritChance , CritMultiplier , Effects,TargetType);
	}
}
