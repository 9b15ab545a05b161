using System;
using UnityEngine;

/// <summary>
/// Этот класс содержит параметры врага
/// </summary>
[Serializable]
public class TargetAssemblyInfo : ICloneable {
	[SerializeField] string TargetScriptS;


	[SerializeField] public TargetStats Stats;

	public TargetAssemblyInfo (string TargetScriptS, TargetStats Stats) {
		this.TargetScriptS = TargetScriptS;
		this.Stats = Stats;
		if (TargetScript == null || Stats == null) {
			throw new Exception ();
		}

	}
	public Type TargetScript {
		get {
			return Type.GetType (TargetScriptS.Trim ());
		}
		set {
			TargetScriptS = value.ToString ();
		}

	}

	public object Clone () {
		if (Stats != null)
			return new TargetAssemblyInfo (TargetScriptS, Stats.Clone () as TargetStats);
		return null;
		
	}
}
/// <summary>
/// Этот класс служит для определения параметров, какие характерны всем врагам
/// </summary>
[Serializable]
public class TargetStats : ICloneable {


	[SerializeField] public float Armor;
	[SerializeField] public float HP;
	[SerializeField] public ArmorType MyArmorType;
	[SerializeField] public float Size;
	[SerializeField] public int EvasionChance;

	public TargetStats (float armor, float hp, ArmorType armorType, float size, int evasionChance) {
		Armor = armor;
		HP = hp;
		MyArmorType = armorType;
		Size = size;
		EvasionChance = evasionChance;

	}

	public object Clone () {
		return new TargetStats (Armor, HP, MyArmorType, Size, EvasionChance);
	}
}
//=============================================================
// Unit visual part
//=============================================================

/// <summary>
/// Содержит информацию про визуализацию юнитов. Необходимо чтоб понимать с какой моделью мы работаем и что с ней можно сделать(например ходить с ней)
/// </summary>
[Serializable]
public class UnitVisualScriptInfo {
	[SerializeField] string UnitVisualScriptS;
	[SerializeField] public UnitVisualStats Stats;

	public UnitVisualScriptInfo (UnitVisualStats Stats = null) {
		this.Stats = Stats;
	}

	public Type UnitVisualScript {
		get {
			return Type.GetType (UnitVisualScriptS.Trim ());
		}
		set {
			UnitVisualScriptS = value.ToString ().Trim ();
		}

	}

}

/// <summary>
/// Содержит информацию о объекте, который мы создаем, и то как он будет вести себя.
/// </summary>
[Serializable]
public class UnitVisualStats {

	//Prefab
	[SerializeField] public string VisualObject;
	// скорость ходьбы
	[SerializeField] public float WalckSpeed = 1;

	public UnitVisualStats (string VisualObject, float walckSpeed) {
		this.VisualObject = VisualObject;
		WalckSpeed = walckSpeed;
	}

}
