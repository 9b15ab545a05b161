using UnityEngine;
using System;

[Serializable]
public class AIAssemblyInfo {

	[SerializeField]
	private string aIScriptS;
	public Type AIScript { get { return Type.GetType(aIScriptS.Trim()); } set { aIScriptS = value.ToString().Trim(); } }

	public AIAssemblyInfo(string aIScriptS) {
		this.aIScriptS = aIScriptS;
		if (AIScript == null) {
			throw new System.Exception();
		}
	}

}
