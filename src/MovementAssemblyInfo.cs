using UnityEngine;
using System;

[Serializable]
public class MovementAssemblyInfo : ICloneable {

	[SerializeField]
	private string MovementScriptS;
	public Type MovementScript { get { return Type.GetType(MovementScriptS.Trim()); } set { MovementScriptS = value.ToString().Trim(); } }

	public MovementStats Stats;

	public MovementAssemblyInfo(string MovementScriptS, MovementStats Stats) {
		this.MovementScriptS = MovementScriptS;
		this.Stats = Stats;
		if (MovementScript == null || Stats == null) {
			throw new System.Exception();
		}
	}


	public object Clone()
	{
		if (Stats != null) {
			return new MovementAssemblyInfo(MovementScriptS , Stats.Clone() as MovementStats);
		}
		return null;
	}
}
