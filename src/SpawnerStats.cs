/*
 * Serializable spawner settings. numberOfSpawns is stored as MaxSpawnUnits, and Clone copies all
 * three values.
 */
using System;

[Serializable]
public class SpawnerStats : ICloneable {

	public UnitSpawnStyle MySpawnStyle;
	public float SpawnDelay;
	public int MaxSpawnUnits;

	public SpawnerStats(UnitSpawnStyle uss, float delay, int numberOfSpawns) {
		MySpawnStyle = uss;
		SpawnDelay = delay;
		MaxSpawnUnits = numberOfSpawns;
	}

	public object Clone()
	{
		return new SpawnerStats(MySpawnStyle , SpawnDelay , MaxSpawnUnits );
	}
}
