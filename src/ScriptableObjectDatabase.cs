using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's data assets, loaded from Resources on first use and kept for the whole run, so the
/// lookups work in every scene: Missions/, Basis/, Elements/, Upgrades/, Modules/, Skills/ and
/// DropAreaBonus.
/// </summary>
public class ScriptableObjectDatabase : ScriptableObject
{
    private static ScriptableObjectDatabase link;

    public static ScriptableObjectDatabase Link
    {
        get
        {
            if (link == null)
            {
                link = CreateInstance<ScriptableObjectDatabase>();
                link.Load();
            }
            return link;
        }
    }

    /// <summary>
    /// Sorted by Level; levels run 1..Length.
    /// </summary>
    public Mission[] MyMissions;
    public Basis[] MyTowerBasis;
    private ModulePrototype[] MyModules;
    private SkillData[] MySkills;
    private DropAreaBonus MyBonusData;

    private void Load()
    {
        MyMissions = Resources.LoadAll<Mission>("Missions");
        Array.Sort(MyMissions, (a, b) => a.Level.CompareTo(b.Level));
        MyTowerBasis = Resources.LoadAll<Basis>("Basis");
        MyModules = Resources.LoadAll<ModulePrototype>("Modules");
        MySkills = Resources.LoadAll<SkillData>("Skills");
        MyBonusData = Resources.Load("DropAreaBonus") as DropAreaBonus;
        // Element.GetElement finds the elements among the loaded assets.
        Resources.LoadAll<Element>("Elements");
    }

    public Element GetElement(ElementType type)
    {
        return Element.GetElement(type);
    }

    public static DropAreaBonus BonusData
    {
        get { return Link.MyBonusData; }
    }

    public static Element GetElementS(ElementType type)
    {
        return Link.GetElement(type);
    }

    public static Basis GetBasisByNameS(string name)
    {
        return Resources.Load("Basis/" + name) as Basis;
    }

    public static Upgrade GetUpgradeByNameS(string name)
    {
        return Resources.Load("Upgrades/" + name) as Upgrade;
    }

    public static Mission GetMissionbyLevelS(int level)
    {
        foreach (Mission mission in Link.MyMissions)
        {
            if (mission.Level == level)
            {
                return mission;
            }
        }
        return null;
    }

    /// <summary>
    /// A new list on every call; callers add to it (ModuleShopPanel).
    /// </summary>
    public static List<ModulePrototype> GetModuleByLevelS(int level)
    {
        List<ModulePrototype> result = new List<ModulePrototype>();
        foreach (ModulePrototype module in Link.MyModules)
        {
            if (module.level == level)
            {
                result.Add(module);
            }
        }
        return result;
    }

    /// <summary>
    /// The module of class name at that level; past its top level, the top one (LevelUp raises
    /// modules by several levels, ModulePanel asks for level + 1). Null when the class has none
    /// at or below that level.
    /// </summary>
    public static ModulePrototype GetModuleS(string name, int level)
    {
        ModulePrototype result = null;
        foreach (ModulePrototype module in Link.MyModules)
        {
            if (module.SpriteName == name && module.level <= level && (result == null || module.level > result.level))
            {
                result = module;
            }
        }
        return result;
    }

    public static SkillData GetSkillByTypeS(SkillType type)
    {
        foreach (SkillData skill in Link.MySkills)
        {
            if (skill.type == type)
            {
                return skill;
            }
        }
        return null;
    }
}
