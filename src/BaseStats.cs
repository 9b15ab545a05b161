/*
 * Serializable per-base settings (race, time, view range, flight flag, level) that Clone copies
 * field by field.
 */
using System;

[Serializable]
public class BaseStats  : ICloneable{

	public Race MyRace;
	public float TimeMax;
	public float RangeOfView;
	public bool HasFly;
	public int Level = 0;

	public BaseStats(Race MyRace, float TimeMax , float RangeOfView , bool HasFly , int Level ) {
		this.MyRace = MyRace;
		this.TimeMax = TimeMax;
		this.RangeOfView = RangeOfView;
		this.HasFly = HasFly;
		this.Level = Level;

	}


	public object Clone()
	{
		return new BaseStats(MyRace , TimeMax , RangeOfView , HasFly , Level);
	}

}
