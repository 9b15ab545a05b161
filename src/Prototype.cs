/*
 * Holds a tower prototype's setup and turns it into per-level stats. PrototypeData is a
 * serializable copy in which each chosen module is kept as a name_level string, and the
 * Prototype.Data property converts between the two forms. GetLevel resets the start stats from the
 * basis and upgrades, scales them by level, and gathers the unlocked modules to sum their effects.
 * It then applies cost, module bonuses and the element.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class PrototypeData
{
	public string PrototypeId;
	public Basis MyBasis;
	public string[] MyModes = new string[5];
	public Element MyElement;
	public List<Upgrade> MyUpgrades = new List<Upgrade>();
	
	public float StartDamage;
	public float StartRange;
	public float StartAtkSpeed;
	public float StartAoe;

    public PrototypeData()
    {

    }

    public PrototypeData(string id, Basis b = null)
	{
		this.MyBasis = b;
		this.PrototypeId = id;
		// Empty strings mark free module slots, matching what the Data getter writes for null
		// modules.
		for(int i = 0; i < 5; i++)
		{
			MyModes[i] = string.Empty;
		}
		MyElement = ScriptableObjectDatabase.GetElementS( ElementType.None );
	}
}

[System.Serializable]
public class Prototype : MonoBehaviour
{
	
	/// <summary>
	/// Reference to Basis
	/// </summary>
	public Basis MyBasis;
	/// <summary>
	/// Reference to Element
	/// </summary>
	public Element MyElement;
	/// <summary>
	/// Identifier
	/// </summary>
	public string PrototypeId;
	public ModulePrototype[] MyModes;
	/// <summary>
	/// Maximum posible mode selection
	/// </summary>
	private const int MAX_MODES = 5;
	
	public float StartDamage;
	public float StartRange;
	public float StartAtkSpeed;
	public float StartAoe;
	
	private PrototypeData data = new PrototypeData();

	public List<Upgrade> MyUpgrades = new List<Upgrade>();
	
	/// <summary>
	/// The getter refills and returns the same data instance every time, so earlier results change
	/// too. It reads MAX_MODES entries from MyModes, which must hold at least that many.
	/// </summary>
	public PrototypeData Data
	{
		get
		{
			data.MyBasis = MyBasis;
			data.MyUpgrades = MyUpgrades;
			data.MyElement = MyElement;
			data.PrototypeId = PrototypeId;
			data.MyModes = new string[MAX_MODES];
			for(int i = 0; i < data.MyModes.Length; i++)
			{
				data.MyModes[i] = MyModes[i] == null ? string.Empty : MyModes[i].SpriteName + "_" + MyModes[i].level;
			}
			
			data.StartDamage = StartDamage;
			data.StartRange = StartRange;
			data.StartAtkSpeed = StartAtkSpeed;
			data.StartAoe = StartAoe;

			return data;
		}
		set
		{
			MyBasis = value.MyBasis;
			MyUpgrades = value.MyUpgrades;
			MyElement = value.MyElement;
			PrototypeId = value.PrototypeId;
			MyModes = new ModulePrototype[MAX_MODES];

			for(int i = 0; i < value.MyModes.Length; i++)
			{
				var splits = new string[0];
				// Splits the name_level string back apart; the first part is the module name and
				// the second its level, both used for the database lookup.
				splits = value.MyModes[i].Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
				MyModes[i] = value.MyModes[i] == string.Empty
					? null
					: ScriptableObjectDatabase.GetModuleS(splits[0], Convert.ToInt32(splits[1]));
			}
			
			StartDamage = value.StartDamage;
			StartRange = value.StartRange;
			StartAtkSpeed = value.StartAtkSpeed;
			StartAoe = value.StartAoe;
		}
	}
	
	/// <summary>
	/// Restarts from the basis each call, so upgrades never pile up across calls. Bonuses compound:
	/// two 0.1 damage upgrades take 10 to 11, then 12.1. AOE gets no upgrade bonus.
	/// </summary>
	public void ApplyUpgrades()
	{
		this.StartDamage = this.MyBasis.BaseDamage;
		this.StartRange = this.MyBasis.BaseRange;
		this.StartAtkSpeed = this.MyBasis.BaseAttackSpeed;
		this.StartAoe = this.MyBasis.BaseAOE;

		foreach(var upgrade in MyUpgrades)
		{
			StartDamage *= 1 + upgrade.DamageBonus;
			StartRange *= 1 + upgrade.RangeBonus;
			StartAtkSpeed *= 1 + upgrade.AtkSpeedBonus;
		}
	}
	
	public TowerStats GetLevel(int level)
	{
		this.ApplyUpgrades();
		var result = new TowerStats();

		result.Damage = this.StartDamage;
		result.Range = this.StartRange;
		result.AtkSpeed = this.StartAtkSpeed;
		result.AOE = this.StartAoe;

		// The level indexes the basis increase tables, so it must lie within them.
		result.Damage = result.Damage * MyBasis.BaseDmgInc[level];
		result.Range = result.Range * MyBasis.BaseRangeInc[level];
		result.AtkSpeed = result.AtkSpeed * MyBasis.BaseASInc[level];

		var tempModules = new List<ModulePrototype>();
		// One module slot unlocks per two levels: level 3 gives slot 0 only, level 4 gives slots 0
		// and 1.
		for(int i = 0; i < level / 2 && i < MyModes.Length; i++)
		{
			var module = MyModes[i];
			if(module == null)
				continue;
			tempModules.Add(module);
		}
		LevelUp.LevelUpModules(ref tempModules);
		
		result.OnHit = OnHitModule.SumEffects(tempModules.ToArray());
		result.OnHitBuff = OnHitBuffModule.SumEffects(tempModules.ToArray());
		result.BaseBonus = BaseBonusModule.SumEffects(tempModules.ToArray());
		result.OnKill = OnKillModule.SumEffects(tempModules.ToArray());
		result.AOEOnKill = AOEOnKillModule.SumEffects(tempModules.ToArray());
		// Built last among the effect delegates because the extra attacks take the others in and
		// apply them to each target they reach.
		result.AddAttacks = AddAttacksModule.SumEffects(tempModules.ToArray(), result.OnHit, result.OnHitBuff, result.OnKill, result.AOEOnKill);

		// When the cost table is shorter than the level, both costs keep their default of 0.
		if(MyBasis.BaseLevelUpCost.Length > level)
		{
			result.Cost = MyBasis.BaseLevelUpCost[level];
			result.BaseCost = MyBasis.BaseLevelUpCost[level];
		}

		ModulePrototype.ApplyDefaultBonus(tempModules.ToArray(), result);

		// Unlike the other steps, this one gets every slot, not only the unlocked ones.
		ModulePrototype.ApplyCostChange(MyModes, level, result);
		
		var mods = StaticBonusModule.SumEffects(tempModules.ToArray());
		if(mods != null)
		{
			mods(result);
		}
		
		// The element comes after the module bonuses, so its percentages scale the values they
		// produced.
		ApplyElement( result );
		
		result.modules = tempModules.ToArray();
		
		return result;
	}

	public int GetBaseCost()
	{
		// The cast truncates: base cost 100 with CostBonus 0.25 gives 125, and 0.255 gives 125
		// too.
		return (int)( MyBasis.BaseLevelUpCost[ 0 ] * ( 1f + this.MyElement.CostBonus ) );
	}

	private void ApplyElement(TowerStats result)
	{
		result.Cost = (int)(result.Cost * (1 + MyElement.CostBonus));
		result.Damage *= 1 + this.MyElement.DamageBonus;
		result.AtkSpeed *= 1 + this.MyElement.AtkSpeedBonus;
		result.Range *= 1 + this.MyElement.RangeBonus;
		result.AOE *= 1 + this.MyElement.AOEBonus;
		result.MyElementType = this.MyElement.EType;
	}
	
}

public class TowerStats
{
	public int Cost;
	public int BaseCost;

	public float Damage;
	public float Range;
	public float AtkSpeed;
	public float AOE;
	public float CriticalChance;
	public float CriticalMultiler;

	public ElementType MyElementType;

	public Action<TowerBase, ITarget, float, float> OnHit;
	public Action<TowerBase, ITarget, float> OnHitBuff;
	public Action<TowerBase> BaseBonus;
	public Action<TowerBase, ITarget, float> OnKill;
	public Action<TowerBase, ITarget, float, float> AOEOnKill;
	public Action<TowerBase, ITarget, float, float, float> AddAttacks;

	public ModulePrototype[] modules;
}
