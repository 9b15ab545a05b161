using UnityEngine;
using System;

[Serializable]
public class BaseAssemblyInfo : ICloneable {

	[SerializeField]
	private string BaseScriptS;
	public Type BaseScript { get { return Type.GetType(BaseScriptS.Trim()); } set { BaseScriptS = value.ToString(); } }

	public BaseStats Stats;

	public BaseAssemblyInfo(string BaseScriptS, BaseStats Stats) {
		this.BaseScriptS = BaseScriptS;
		this.Stats = Stats;
		if (BaseScript == null || Stats == null) {
			throw new System.Exception("base constructor failed");
		}
	}


	public object Clone()
	{
		if (Stats != null) {
			return new BaseAssemblyInfo(BaseScriptS.Clone() as string , Stats.Clone() as BaseStats);
		}
		return null;

	}
}
