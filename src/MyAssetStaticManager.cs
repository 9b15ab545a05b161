/*
 * Acts as a scene-wide lookup for game data: skills, module prototypes, bases, upgrades, unit stat
 * pools, tower colours, sprite names and prefab names. Awake stores the first instance in the
 * static Link, and the static helpers read their lists through Link, so they need that Awake to
 * have run first. The module-interaction methods pick a CalculateEffects or GetInteractionString
 * overload by the module's runtime type and return either the type pairings or the text.
 * GetModuleCost counts how many copies of a module the player holds in the inventory and on
 * prototypes, then prices the next copy from one of two cost tiers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Supyrb;
using I2.Loc;

public class MyAssetStaticManager : MonoBehaviour
{
    public ModulePrototype testMod;
	/// <summary>
	/// Set by the first Awake; the static helpers below dereference it without a null check.
	/// </summary>
	public static MyAssetStaticManager Link = null;
	public List<SkillData> skills = new List<SkillData>();
	public List<ModulePrototype> allModules = new List<ModulePrototype>();
	[SerializeField]
	private List<Basis> allBasis = new List<Basis>();
	[SerializeField]
	private List<Upgrade> allUpgrade = new List<Upgrade>();
	[SerializeField]
	private List<UpgradeTree> upgradeList = new List<UpgradeTree>();
	[SerializeField]
	public List<int> costTear1 = new List<int>();
	[SerializeField]
	public List<int> costTear2 = new List<int>();
    /// <summary>
    /// Pools are matched by asset name "NewUnitPool_" plus level in GetUnitStatsPoolByLevel.
    /// </summary>
    public List<UnitStatsPool> unitStatsPoolList = new List<UnitStatsPool>();
	private static Color AirColor = new Color(1, 0.643f, 0, 1);
	private static Color EarthColor = new Color(0, 1, 0.047f, 1);
	private static Color FireColor = new Color(1, 0, 0.392f, 1);
	private static Color NoneColor = Color.white;
	private static Color WaterColor = new Color(0, 0.463f, 1, 1);
    public const string LockModuleSpriteName = "lock_module";

    /// <summary>
    /// Debug helper that logs, as errors so they stand out, each type pairing testMod produces
    /// against every level-1 module.
    /// </summary>
    public void TestWithTestMod()
    {
        var modsToCompound = ScriptableObjectDatabase.GetModuleByLevelS(1);

        foreach (var item in this.GetModuleCompound(testMod, modsToCompound))
        {
            Debug.LogError(item.First.FullName + " " + item.Second.FullName + " " + item.Third);
        }
    }

    /// <summary>
    /// The checks are separate ifs, not else-ifs, so if a module matches several of these types,
    /// the out values from the last matching call win. A type that matches none, or a LevelUp that
    /// matches none of the earlier types, returns an empty list.
    /// </summary>
    public List<MTrine<Type, Type, bool>> GetModuleCompound(ModulePrototype mod, List<ModulePrototype> modsToCompound)
	{
		var compoundAttack = new List<MTrine<Type, Type, bool>>();
		var returnString = new List<string>();
		if (mod is OnHitModule)
		{
			(mod as OnHitModule).CalculateEffects(modsToCompound.ToArray(), out returnString, out compoundAttack);
		}
		if (mod is OnHitBuffModule)
		{
			(mod as OnHitBuffModule).CalculateEffects(modsToCompound.ToArray(), out returnString, out compoundAttack);
		}
		if (mod is BaseBonusModule)
		{
			(mod as BaseBonusModule).CalculateEffects(modsToCompound.ToArray(), out returnString, out compoundAttack);
		}
		if (mod is OnKillModule)
		{
			(mod as OnKillModule).CalculateEffects(modsToCompound.ToArray(), out returnString, out compoundAttack);
		}
		if (mod is AOEOnKillModule)
		{
			(mod as AOEOnKillModule).CalculateEffects(modsToCompound.ToArray(), out returnString, out compoundAttack);
		}
		if (mod is AddAttacksModule)
		{
			(mod as AddAttacksModule).CalculateEffects(modsToCompound.ToArray(), out returnString, null, null, null, null, out compoundAttack);
		}
		if (mod is StaticBonusModule)
		{
			(mod as StaticBonusModule).CalculateEffects(modsToCompound.ToArray(), out returnString, out compoundAttack);
		}
		if (mod is LevelUp)
		{
			return compoundAttack;
		}
		if (mod is Recycle)
		{
			(mod as Recycle).GetInteractionString(modsToCompound.ToArray(), out compoundAttack);
		}
		return compoundAttack;
	}

    /// <summary>
    /// Mirrors GetModuleCompound but returns text. LevelUp, Recycle and Mirror return their own
    /// interaction string at once. The other types return the first line CalculateEffects produced,
    /// or an empty string if there is none. The index argument is used only by Mirror.
    /// </summary>
    public string GetModuleCompoundString(ModulePrototype mod, List<ModulePrototype> modsToCompound, int index)
    {
        List<MTrine<Type, Type, bool>> compoundAttack = new List<MTrine<Type, Type, bool>>();
        List<string> returnString = new List<string>();

        if (mod is OnHitModule)
        {
            (mod as OnHitModule).CalculateEffects(modsToCompound.ToArray(), out returnString, out compoundAttack);
        }
        if (mod is OnHitBuffModule)
        {
            (mod as OnHitBuffModule).CalculateEffects(modsToCompound.ToArray(), out returnString, out compoundAttack);
        }
        if (mod is BaseBonusModule)
        {
            (mod as BaseBonusModule).CalculateEffects(modsToCompound.ToArray(), out returnString, out compoundAttack);
        }
        if (mod is OnKillModule)
        {
            (mod as OnKillModule).CalculateEffects(modsToCompound.ToArray(), out returnString, out compoundAttack);
        }
        if (mod is AOEOnKillModule)
        {
            (mod as AOEOnKillModule).CalculateEffects(modsToCompound.ToArray(), out returnString, out compoundAttack);
        }
        if (mod is AddAttacksModule)
        {
            (mod as AddAttacksModule).CalculateEffects(modsToCompound.ToArray(), out returnString, null, null, null, null, out compoundAttack);
        }
        if (mod is StaticBonusModule)
        {
            (mod as StaticBonusModule).CalculateEffects(modsToCompound.ToArray(), out returnString, out compoundAttack);
        }
        if (mod is LevelUp)
        {
            return (mod as LevelUp).GetInteractionString(modsToCompound.ToArray());
        }
        if (mod is Recycle)
        {
            return (mod as Recycle).GetInteractionString(modsToCompound.ToArray(), out compoundAttack);
        }
        if (mod is Mirror)
        {
            return (mod as Mirror).GetInteractionString(modsToCompound.ToArray(), index);
        }

        if (returnString.Count > 0)
        {
            return returnString[0];
        }

        return string.Empty;
    }

	/// <summary>
	/// Returns the first skill of the requested type. If none matches it falls back to the first
	/// skill, and it returns null only when the list is empty.
	/// </summary>
	public SkillData GetSkill(SkillType type)
	{
		if (skills.Count == 0)
		{
			return null;
		}
		foreach (SkillData skill in skills)
		{
			if (skill.type == type)
			{
				return skill;
			}
		}
		return skills[0];
	}

	/// <summary>
	/// Only the first tree in upgradeList is read, and level indexes its tiers directly. For
	/// example, level 3 with 2 tiers returns an empty list.
	/// </summary>
	public static List<Upgrade> GetUpgradesByLevelBasis(Basis basis, int level)
	{
		UpgradeTree UT = null;
		List<Upgrade> result = new List<Upgrade>();
		UT = Link.upgradeList[0];
		
		if (UT != null && UT.list.Count > level)
		{
			result = new List<Upgrade>(UT.list[level].list);
		}
		
		// The swap writes into a copy, so the stored tree keeps its own variants for later calls.
		if (DataHolder.OldPlayer)
		{
			for (int i = 0; i < result.Count; i++)
			{
				switch (result[i].name)
				{
				case "AtkSpeed":
					result[i] = ScriptableObjectDatabase.GetUpgradeByNameS("HighAtkSpeed");
					break;
				case "Damage":
					result[i] = ScriptableObjectDatabase.GetUpgradeByNameS("HighDamage");
					break;
				}
			}
		}
		
		return result;
	}

    /// <summary>
    /// Linear search by asset name; level 2 matches "NewUnitPool_2". Any unmatched level falls back
    /// to the first pool, so the list needs at least one entry.
    /// </summary>
    public UnitStatsPool GetUnitStatsPoolByLevel(int level)
    {
        foreach (var item in this.unitStatsPoolList)
        {
            if (item.name == "NewUnitPool_" + level)
            {
                return item;
            }
        }

        return this.unitStatsPoolList[0];
    }

    /// <summary>
    /// Reads the same first tree as GetUpgradesByLevelBasis and returns 0 when the level is past
    /// its last tier.
    /// </summary>
    public static int GetCostUpgradesByLevelBasis(Basis basis, int level)
	{
		UpgradeTree UT = null;

		UT = Link.upgradeList[0];
		
		if (UT != null && UT.list.Count > level)
		{
			return UT.list[level].Cost;
		}
		
		return 0;
	}

    public void Awake()
    {
        if (Link == null) {
            Link = this;
        } else {
            // Only this component is destroyed; the GameObject and its other components stay.
            Destroy(gameObject.GetComponent<MyAssetStaticManager>());
        }
    }

    /// <summary>
    /// Example: with costTear1 = [10, 20, 30] and two copies held, a tier-1 name costs 30, and with
    /// five copies it still costs 30 because the index is clamped to the last entry. Names in the
    /// case list use costTear2 instead.
    /// </summary>
    public static int GetModuleCost(string name)
	{
		int count = 0;
		// Copies are matched by SpriteName, both in the inventory and in every prototype's module
		// slots, where empty slots are skipped.
		foreach (ModulePrototype mod in InventoryHolder.Link.inventoryModule)
		{
			if (name == mod.SpriteName)
			{
				count++;
			}
		}
		foreach (Prototype p in DataHolder.Link.prototypes)
		{
			foreach (ModulePrototype mod in p.MyModes)
			{
				if (mod != null && mod.SpriteName == name)
				{
					count++;
				}
			}
		}
		int price = 0;
        switch (name)
        {
            case "CostDecrease":
            case "AOEUp":
            case "LevelUp":
            case "LivesUpOnKill":
            case "PercentDamage":
            case "SelfDestruct":
            case "AOESlowOnKill":
            case "AOEStunOnKill":
                price = (Link.costTear2.Count > count) ? Link.costTear2[count] : Link.costTear2[Link.costTear2.Count - 1];
                break;
            default:
                price = (Link.costTear1.Count > count) ? Link.costTear1[count] : Link.costTear1[Link.costTear1.Count - 1];
                break;
        }
		
		return price;
	}

	public static bool CheckModuleActivation(ModulePrototype module)
	{
		return InventoryHolder.Link.CheckModuleInShop(module.SpriteName);
	}

	/// <summary>
	/// Asset names follow the pattern name_level, so ("Fire", 2) matches "Fire_2". Returns null
	/// when nothing matches.
	/// </summary>
	public static ModulePrototype GetModuleByNameAndLevel(string name, int level)
	{
		ModulePrototype res = null;
		foreach (ModulePrototype mod in Link.allModules)
		{
			if (mod.name == name + "_" + level)
			{
                res = mod;
				break;
			}
		}
		return res;
	}

	/// <summary>
	/// Returns the first upgrade whose asset name matches, or null.
	/// </summary>
	public static Upgrade GetUpgrade(string name)
	{
		Upgrade res = null;
		foreach (Upgrade upg in Link.allUpgrade)
		{
			if (upg.name == name)
			{
				res = upg;
				break;
			}
		}
		return res;
	}

	/// <summary>
	/// Returns the first basis whose asset name matches, or null.
	/// </summary>
	public static Basis GetBasis(string name)
	{
		Basis res = null;
		foreach (Basis bas in Link.allBasis)
		{
			if (bas.name == name)
			{
				res = bas;
				break;
			}
		}
		return res;
	}

	/// <summary>
	/// Any element outside the listed cases gets white, the same colour as None.
	/// </summary>
	public static Color GetEmmisionTowerColor(ElementType elType)
	{
		switch (elType)
		{
		case ElementType.Air:
			return AirColor;
		case ElementType.Earth:
			return EarthColor;
		case ElementType.Fire:
			return FireColor;
		case ElementType.None:
			return NoneColor;
		case ElementType.Water:
			return WaterColor;
		default:
			return Color.white;
		}
	}

	/// <summary>
	/// Looks up the localized title for the basis Name. A null basis or an unlisted Name returns an
	/// empty string.
	/// </summary>
	public static string GetTitleBasis(Basis basis)
	{
		string res = string.Empty;
		if (basis != null)
		{
			switch (basis.Name)
			{
			case "Arrows":
				res = ScriptLocalization.Get("basis/basis_title_gatling_tower");
				break;
			case "Laser":
				res = ScriptLocalization.Get("basis/basis_title_laser_tower");
				break;
			case "Rocket":
				res = ScriptLocalization.Get("basis/basis_title_rocket_tower");
				break;
			case "Disruptor":
				res = ScriptLocalization.Get("basis/basis_title_disrupter_tower");
				break;
			case "Gauss":
				res = ScriptLocalization.Get("basis/basis_title_gauss_tower");
				break;
			case "Mortar":
				res = ScriptLocalization.Get("basis/basis_title_mortar_tower");
				break;
			case "GaussPremium":
				res = ScriptLocalization.Get("basis/basis_title_gauss_premium_tower");
				break;
			case "LaserPremium":
				res = ScriptLocalization.Get("basis/basis_title_laser_premium_tower");
				break;
			case "RocketPremium":
				res = ScriptLocalization.Get("basis/basis_title_rocket_premium_tower");
				break;
			}
		}

		return res;
	}

	/// <summary>
	/// The prototype itself must not be null; only a missing basis gives the lock icon.
	/// </summary>
	public static string GetSpriteName(Prototype prototype)
	{
		string res = "stw_lock_icon";
		if (prototype.MyBasis != null)
		{
			res = GetSpriteNameByBasis(prototype.MyBasis);
		}
		return res;
	}

	/// <summary>
	/// A null basis or an unlisted Name gives the lock icon.
	/// </summary>
	public static string GetSpriteNameByBasis(Basis basis)
	{
		string res = "stw_lock_icon";
		if (basis != null)
		{
			switch (basis.Name)
			{
			case "Arrows":
				res = "stw_gatling_tower";
				break;
			case "Laser":
				res = "stw_laser_tower";
				break;
			case "Rocket":
				res = "stw_rocket_tower";
				break;
			case "Disruptor":
				res = "stw_disrupter_tower";
				break;
			case "Gauss":
				res = "stw_gauss_tower";
				break;
			case "Mortar":
				res = "stw_mortar_tower";
				break;
			case "GaussPremium":
				res = "stw_gauss_premium_tower";
				break;
			case "LaserPremium":
				res = "stw_laser_premium_tower";
				break;
			case "RocketPremium":
				res = "stw_rocket_premium_tower";
				break;
			}
		}

		return res;
	}

	/// <summary>
	/// A missing basis or an unlisted Name falls back to the gatling prefab, the same as "Arrows".
	/// </summary>
	public static string GetPrefabName(Prototype prototype)
	{
		string res = "GatlingTower";
		if (prototype.MyBasis != null)
		{
			switch (prototype.MyBasis.Name)
			{
			case "Arrows":
				res = "GatlingTower";
				break;
			case "Laser":
				res = "LaserTower";
				break;
			case "Rocket":
				res = "RocketTower";
				break;
			case "Disruptor":
				res = "DisruptorTower";
				break;
			case "Gauss":
				res = "GaussGun";
				break;
			case "Mortar":
				res = "MortarTower";
				break;
			case "LaserPremium":
				res = "LaserTowerpremium";
				break;
			case "RocketPremium":
				res = "RocketTowerpremium";
				break;
			case "GaussPremium":
				res = "GaussGunPremium";
				break;
			default:
				res = "GatlingTower";
				break;
			}
		}
		return res;
	}
}
