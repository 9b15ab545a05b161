/*
 * An editor-created asset that holds a count and per-element unit totals, with no logic.
 */
using RewardLogics;
using UnityEngine;

[CreateAssetMenu(fileName = "NewUnitPool", menuName = "UnitStatsPool")]
public class UnitStatsPool : ScriptableObject
{
	public int Count;
	public int AllUnit;
	public int WaterUnit;
	public int EarthUnit;
	public int FireUnit;
	public int AirUnit;
}
