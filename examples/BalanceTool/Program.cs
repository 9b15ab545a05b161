// The balance tool: what the game's missing editor script did. It gives BattleEmulation the
// tower bases and a level's timing data (WaveDiffcultyAppriser, AppriserLevelData), both from
// Resources, and the waves the level's battle scene gives its SpawnManager (BattleScene.Waves), and
// prints how hard each wave is for those towers.
//   dotnet run --project examples/BalanceTool -- Mission_1
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class BalanceTool
{
    public static int Main(string[] args)
    {
        var mission = Resources.Load("Missions/" + (args.Length > 0 ? args[0] : "Mission_1")) as Mission;
        WaveDiffcultyAppriser.LevelDiffcultyData level = mission == null ? null : LevelData(mission.Level);
        if (level == null)
        {
            Console.Error.WriteLine("no such mission, or no timing data for its level in Resources/Appriser");
            return 1;
        }
        string[] towers = ScriptableObjectDatabase.Link.MyTowerBasis.Select(b => b.Name).ToArray();
        List<SpawnManager.SpawnWaveItem> waves = BattleScene.Waves(mission.Level);
        float[] estimates = Estimate(level, waves, towers, mission.StartEnergy);
        Console.WriteLine("{0} (level {1}), towers {2}, start energy {3}", mission.name, mission.Level, string.Join(", ", towers), mission.StartEnergy);
        Console.WriteLine("difficulty = the wave's health over the health the towers wear down (under 1: they hold it)");
        for (int i = 0; i < waves.Count; i++)
            Console.WriteLine("wave {0}: {1} units, difficulty {2:0.###}", i + 1, waves[i].SpawnCount.Sum(), estimates[i]);
        return 0;
    }

    /// <summary>
    /// The level's timing data: the appriser holds one LevelDiffcultyData a level, each saved as an
    /// AppriserLevelData asset in Resources/Appriser. Null when the level has none.
    /// </summary>
    public static WaveDiffcultyAppriser.LevelDiffcultyData LevelData(int level)
    {
        AppriserLevelData[] saved = Resources.LoadAll<AppriserLevelData>("Appriser");
        var appriser = ScriptableObject.CreateInstance<WaveDiffcultyAppriser>();
        appriser.Data = new WaveDiffcultyAppriser.LevelDiffcultyData[saved.Max(s => s.data.Level)];
        foreach (AppriserLevelData s in saved)
            appriser.Data[s.data.Level - 1] = s.data;
        return appriser.HasLevelTimes(level) ? appriser.Data[level - 1] : null;
    }

    /// <summary>
    /// BattleEmulation's estimate for each wave: the towers are placed with the start energy by the
    /// scores of the first wave, and upgraded before each later wave with the energy the one before
    /// it paid.
    /// </summary>
    public static float[] Estimate(WaveDiffcultyAppriser.LevelDiffcultyData level, List<SpawnManager.SpawnWaveItem> waves, string[] towers, int energy)
    {
        var emulator = new BattleEmulation();
        emulator.AoeEffectivnessCoefficeint = 1f;
        emulator.InitTowerStats();
        emulator.InitLevel(level.AllTimes.ToArray(), level.EndTime, level.MapedPositions);
        var estimates = new float[waves.Count];
        for (int i = 0; i < waves.Count; i++)
        {
            SpawnManager.SpawnWaveItem wave = waves[i];
            float speed = wave.SpawnItems[0].MoveSpeed;
            // Units on the path per unit of its length, and the seconds the wave takes to pass a point.
            float density = 1f / (wave.TimeBetweenSpawnUnit * speed);
            float length = wave.SpawnCount.Sum() * wave.TimeBetweenSpawnUnit;
            emulator.InitWave(wave, i + 1 < waves.Count ? waves[i + 1] : null);
            if (i == 0)
            {
                emulator.InitDamages(towers, density, length, speed, level.AllTimes, 1f);
                emulator.PlaceTowers(energy, towers);
            }
            else
            {
                SpawnManager.SpawnWaveItem last = waves[i - 1];
                emulator.UpgradeTowers(last.SpawnItems.Select((u, k) => u.Energy * last.SpawnCount[k]).Sum(), density, length, speed);
            }
            estimates[i] = emulator.RunEmulation(0.1f);
        }
        return estimates;
    }
}
