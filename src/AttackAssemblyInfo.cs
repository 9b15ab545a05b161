using UnityEngine;
using System;

[Serializable]
public class AttackAssemblyInfo : ICloneable {

	[SerializeField]
	private string AttackScriptS;
	public Type AttackScript { get { return Type.GetType(AttackScriptS.Trim()); } set { AttackScriptS = value.ToString().Trim(); } }

	public AttackStats Stats;

	public AttackAssemblyInfo(string AttackScriptS, AttackStats Stats) {
		this.AttackScriptS = AttackScriptS;
		this.Stats = Stats;
		if (AttackScript == null || Stats == null) {
			throw new System.Exception();
		}
	}


	public object Clone()
	{
		return new AttackAssemblyInfo(AttackScriptS,Stats.Clone() as AttackStats);
	}
}
