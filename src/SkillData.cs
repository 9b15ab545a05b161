using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One active skill: the mission count that unlocks it and its values per skill level
/// (DataItems[level], see SkillStaticData).
/// </summary>
[CreateAssetMenu(fileName = "NewSkill", menuName = "Create Skill", order = 5)]
public class SkillData : ScriptableObject
{
    public SkillType type;
    public int missionToOpen;
    public List<SkillDataItem> DataItems = new List<SkillDataItem>();
}
