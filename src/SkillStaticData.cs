/*
 * Stores the chosen skill and each skill's upgrade level in PlayerPrefs, and reads skill values
 * for the current or next level from skill data assets. Levels are kept under a prefix plus the
 * SkillType name and start at 0; LevelUp adds one and saves. Duration, Factor and GetCost read
 * DataItems at the level index, clamped to the last entry.
 */
using UnityEngine;

public static class SkillStaticData
{
    public static string ActivSkill = "activ_skill";
    private static string Duration_const = "Duration_const_";
    private static string Level_const = "Level_const_";

    private static float minDuration = 7;
    private static float minFactor = 1f;

    public static SkillType GetActivSkill()
    {
        // Returns the saved skill type, or SkillType value 0 when nothing has been saved yet.
        return (SkillType)PlayerPrefs.GetInt(ActivSkill, 0);
    }

    public static void SetActivSkill(SkillType type)
    {
        PlayerPrefs.SetInt(ActivSkill, (int)type);
        PlayerPrefs.Save();
    }

    public static bool IsBlock(SkillType type)
    {
        // A skill stays blocked while its missionToOpen is above the completed mission count. For
        // example, missionToOpen 5 is blocked with 4 missions complete and open with 5.
        var levelMax = MissionManager.Link.GetCountMissionComplite();
        var typeRequirelevel = MyAssetStaticManager.Link.GetSkill(type).missionToOpen;

        return typeRequirelevel > levelMax;
    }

    public static void LevelUp(SkillType type)
    {
        PlayerPrefs.SetInt(Level_const + type.ToString(), GetLevel(type) + 1);
        PlayerPrefs.Save();
    }

    public static string GetSpriteName(SkillType type)
    {
        // Every branch returns an empty string, whatever the type.
        switch (type)
        {
                case SkillType.DubleDame:
                    return string.Empty;
                case SkillType.Energy:
                    return string.Empty;
                case SkillType.Stun:
                    return string.Empty;
            default:
                return string.Empty;
        }
    }

    public static int GetLevel(SkillType type)
    {
        return PlayerPrefs.GetInt(Level_const + type.ToString(), 0); 
    }

    public static float Duration(SkillType type)
    {
        int level = GetLevel(type);
        var so = ScriptableObjectDatabase.GetSkillByTypeS(type);
        // With no data items the result is 0. Otherwise a level past the end reads the last item:
        // with 3 items and level 5, item 2 is used.
        if (so.DataItems.Count == 0)
        {
            return 0;
        }
        return level >= so.DataItems.Count ? so.DataItems[so.DataItems.Count - 1].Duration : so.DataItems[level].Duration;
    }
    /// <summary>
    /// Does the same lookup one level ahead to preview the next upgrade. Once the level reaches the
    /// last item, it returns the same value as Duration.
    /// </summary>
    public static float NextDuration(SkillType type)
    {
        int level = GetLevel(type) + 1;
        var so = ScriptableObjectDatabase.GetSkillByTypeS(type);
        if (so.DataItems.Count == 0)
        {
            return 0;
        }
        return level >= so.DataItems.Count ? so.DataItems[so.DataItems.Count - 1].Duration : so.DataItems[level].Duration;
    }

    public static float Factor(SkillType type)
    {
        int level = GetLevel(type);
        var so = ScriptableObjectDatabase.GetSkillByTypeS(type);
        if (so.DataItems.Count == 0)
        {
            return 0;
        }
        return level >= so.DataItems.Count ? so.DataItems[so.DataItems.Count - 1].Factor : so.DataItems[level].Factor;
    }
    
    public static int GetCost(SkillType type)
    {
        int level = GetLevel(type);
        var myAssetStaticManager = MyAssetStaticManager.Link;
        // GetCost and NextFactor read the skill through MyAssetStaticManager.Link and fall back
        // when it is null: 0 here, and minFactor (1) in NextFactor.
        if (myAssetStaticManager == null)
        {
            return 0;
        }
        var so = myAssetStaticManager.GetSkill(type);
        if (so.DataItems.Count == 0)
        {
            return 0;
        }
        return level >= so.DataItems.Count ? so.DataItems[so.DataItems.Count - 1].Cost : so.DataItems[level].Cost;
    }


    public static float  NextFactor(SkillType type)
    {
        int level = GetLevel(type) + 1;
        var myAssetStaticManager = MyAssetStaticManager.Link;
        if (myAssetStaticManager == null)
        {
            return minFactor;
        }
        var so = myAssetStaticManager.GetSkill(type);
        if (so.DataItems.Count == 0)
        {
            return 0;
        }
        return level >= so.DataItems.Count ? so.DataItems[so.DataItems.Count - 1].Factor : so.DataItems[level].Factor;
    }

}
