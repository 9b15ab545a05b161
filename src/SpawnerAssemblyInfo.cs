using UnityEngine;
using System;

[Serializable]
public class SpawnerAssemblyInfo : ICloneable {

	[SerializeField]
	private string SpawnerScriptS;
	public Type SpawnerScript { get { return Type.GetType(SpawnerScriptS.Trim()); } set { SpawnerScriptS = value.ToString().Trim(); } }

	public SpawnerStats Stats;

	public GameObject UnitToSpawn;

	public SpawnerAssemblyInfo()
	{

	}

	private SpawnerAssemblyInfo(string SpawnerScriptS, SpawnerStats Stats, GameObject UnitToSpawn) {
		this.SpawnerScriptS = SpawnerScriptS;
		this.Stats = Stats;
		this.UnitToSpawn = UnitToSpawn;
	}


	public object Clone()
	{
		if (Stats != null) {
			return new SpawnerAssemblyInfo(SpawnerScriptS , Stats.Clone() as SpawnerStats, NGUITools.AddChild(UnitToSpawn.transform.parent.gameObject, UnitToSpawn));
		}
		return null;

	}
}
