using System;
using System.Collections.Generic;
using UnityEngine;


// Дерево апгрейдов для улучшения башни 
[CreateAssetMenu(fileName = "New Upgrade Tree", menuName = "Create UpgradeTree", order = 3)]

public class UpgradeTree : ScriptableObject
{
	public List<LevelTreeItem> list = new List<LevelTreeItem>();

	/// <summary>
	/// A level equal to or past the list length has no tree entry, so it counts as max; e.g. 3
	/// entries make level 3 max.
	/// </summary>
	public bool isMaxLevel(int level)
	{
		return list.Count <= level;
	}
	
	/// <summary>
	/// Out-of-range or negative levels cost 0 rather than throwing.
	/// </summary>
	public int GetCostByLevel(int level)
	{
		if (list.Count > level && level >= 0)
			return list[level].Cost;
		return 0;
	}
}

// элемент системы, который хранит в себе апгрейды необходимые для уровня и цену этого апгрейда
[Serializable]
public class LevelTreeItem
{
	/// <summary>
	/// Price of unlocking this tree level; the upgrades in the list come with it.
	/// </summary>
	public int             Cost;
	public List<Upgrade>   list = new List<Upgrade>();
}
