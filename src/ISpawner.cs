using System;
using UnityEngine;

/// <summary>
/// Spawns units from a unit or tower.
/// </summary>
public interface ISpawner
{
    bool IsSpawning { get; set; }

    void Init(SpawnerStats stats, GameObject obj);
    void SetSide(int side);
    GameObject[] SpawnUnit(Path path);
    void Die_Uninit();

    event Action<IBaseControl> SpawnEvent;
}
