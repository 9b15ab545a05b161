using System;
using UnityEngine;
using Random = UnityEngine.Random;

// создаёт новый Upgrade который будет храниться в ассетах 
[CreateAssetMenu(fileName = "NewUpgrade", menuName = "Create Upgrade", order = 4)]
public class Upgrade : ScriptableObject
{
	/// <summary>
	/// Bonuses are added on top of a tower's base stats when this upgrade is applied.
	/// </summary>
	public float       	 DamageBonus;
	public float         AtkSpeedBonus;
	public float         RangeBonus;
}
