/*
 * Models tower placement and strength against a wave by stepping a simplified battle instead of
 * the game itself. A route is a sorted table from path position to map point, and each build spot
 * has, per tower type, the path-position intervals it covers. InitTowerStats fits a
 * damage-per-energy rate for each tower type. InitDamages and AddDamages turn those rates and the
 * covered intervals into a score per spot and type, which PlaceTowers uses to build towers.
 * InitLevel supplies the route data and InitWave lays out the units; RunEmulation then steps units
 * forward while towers subtract HP, bisecting a wave HP multiplier. TowerEmulator and UnitEmulator
 * keep a back reference to this object for path lookups and wave damage modifiers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BattleEmulation
{
    /// <summary>
    /// Keys of MapedPositions closer than this to a requested path position count as a match in
    /// MyComparer; e.g. looking up 3.15 hits key 3.0, but 3.25 does not.
    /// </summary>
    private const float PositionError = 0.2f;
    private MyComparer myComparer;
    public TowerEmulator[] towers = new TowerEmulator[0];
    /// <summary>
    /// Fitted damage-per-energy rate and AOE radius per tower name, filled by InitTowerStats;
    /// AddDamages and PlaceTowers index it directly, so an unknown name throws.
    /// </summary>
    private Dictionary<string, TowerLevelingStats> TStats = new Dictionary<string, TowerLevelingStats>();

    /// <summary>
    /// Set from the wave's unit models in InitWave and read by DamageModifier.
    /// </summary>
    private WaveSpeciality waveSpeciality;

    //-------------------------------------
    //-----Leveling Variables

    private List<UnitEmulator> MyUnits;
    /// <summary>
    /// Path position where the route ends; the last unit, starting WaveLength behind the first,
    /// reaches it at time (EndTime + WaveLength) / Speed, which bounds RunEmulation's loop.
    /// </summary>
    private float EndTime;
    private float Speed;
    /// <summary>
    /// Gap in path position between consecutive units: the spawn interval times the move speed.
    /// </summary>
    private float TimeBetweenUnits;
    private float WaveLength;
    private float TimeToKillWave;

    /// <summary>
    /// Indexed by build spot; for each tower name, a flat list of [enter, exit] path-position pairs
    /// during which a unit at that position is in range of a tower on that spot.
    /// </summary>
    private Dictionary<string, List<float>>[] AllTimes;

    /// <summary>
    /// Path position to world point, sorted by key so GetMapedPosition can binary search it.
    /// </summary>
    private SortedList<float, Vector2> MapedPositions;


    /// <summary>
    /// Estimated damage score per build spot and tower name, built by InitDamages/AddDamages and
    /// ranked by PlaceTowers.
    /// </summary>
    private Dictionary<string, float>[] Damages;
    private SpawnManager.SpawnWaveItem waveItem;
    private SpawnManager.SpawnWaveItem waveItem2;
    /// <summary>
    /// Total unscaled HP of the wave from InitWave; RunEmulation divides it by the HP actually
    /// removed.
    /// </summary>
    private float OriginalHp;

    private static int testcounter = 0;

    public BattleEmulation()
    {
        myComparer = new MyComparer();
    }

    /// <summary>
    /// Copies MapedPositions and each AllTimes dictionary and list so the copy can change
    /// independently, and clones the towers. Damages, TStats and wave state are not carried over,
    /// so InitWave is needed before RunEmulation. The source must already have route data, since
    /// copying its null fields throws.
    /// </summary>
    public BattleEmulation(BattleEmulation emulator)
    {
        myComparer = new MyComparer();
        MapedPositions = new SortedList<float, Vector2>(emulator.MapedPositions);
        AllTimes = new Dictionary<string, List<float>>[emulator.AllTimes.Length];
        for (int i = 0; i < AllTimes.Length; i++)
        {
            AllTimes[i] = new Dictionary<string, List<float>>(emulator.AllTimes[i]);
            foreach (string key in emulator.AllTimes[i].Keys)
            {
                // The dictionary copy above still shares the lists, so each list is replaced with
                // its own copy.
                AllTimes[i][key] = new List<float>(emulator.AllTimes[i][key]);
            }
        }

        towers = new TowerEmulator[emulator.towers.Length];
        for (int i = 0; i < towers.Length; i++)
        {
            towers[i] = emulator.towers[i].Clone();
            // MemberwiseClone keeps the old back reference, so it is reset to make DoDamage use
            // this emulator's wave speciality and path positions.
            towers[i].emulator = this;
        }

        AoeEffectivnessCoefficeint = emulator.AoeEffectivnessCoefficeint;

        EndTime = emulator.EndTime;
    }

    /// <summary>
    /// Builds on the copy constructor, then keeps allTimes by reference and reclones the towers.
    /// Each tower's Range comes from allTimes[tower.Position][tower name], or is empty when the
    /// spot has no entry for that type, which leaves the tower unable to hit.
    /// </summary>
    public BattleEmulation(BattleEmulation emulator, Dictionary<string, List<float>>[] allTimes, float endTime, Dictionary<float, Vector2> mapedPositions) : this(emulator)
    {
        AllTimes = allTimes;
        towers = new TowerEmulator[emulator.towers.Length];
        for (int i = 0; i < towers.Length; i++)
        {
            towers[i] = emulator.towers[i].Clone();
            towers[i].emulator = this;
            int x = towers[i].Position;
            string key = towers[i].towerLevelingStats.name;

            var spotTimes = allTimes[x];
            if (spotTimes != null && spotTimes.ContainsKey(key))
            {
                towers[i].Range = spotTimes[key].ToArray();
            }
            else
            {
                towers[i].Range = new float[0];
            }
        }

        EndTime = endTime;
        MapedPositions = new SortedList<float, Vector2>(mapedPositions);
    }

    /// <summary>
    /// Converts a path position to a map point. Negative positions (units not yet spawned) and
    /// positions past the last key give a sentinel far off the map. A key within PositionError is
    /// used directly; otherwise the first key greater than t is taken. E.g. with keys 0, 1, 2, a
    /// lookup of 1.5 misses the tolerance and returns the point at 2.
    /// </summary>
    private Vector2 GetMapedPosition(float t)
    {
        if (t < 0)
        {
            return new Vector2(float.MinValue, float.MaxValue);
        }

        // Binary search works because the keys are sorted; the tolerant comparer lets it stop at
        // any key within PositionError of t.
        int index = MapedPositions.Keys.BinarySearchIndexOf(t, myComparer);

        if (index < 0)
        {
            foreach (float Key in MapedPositions.Keys)
            {
                if (Key > t)
                {
                    return MapedPositions[Key];
                }
            }
            return new Vector2(float.MinValue, float.MaxValue);
        }
        else
        {
            return MapedPositions.Values[index];
        }
    }

    /// <summary>
    /// Fits a damage-per-energy rate for each tower basis. x is the cumulative level-up cost, y is
    /// damage times attack speed at the next level divided by 100, and Aproximate returns the slope
    /// of a least-squares line through the origin. Must run before AddDamages and PlaceTowers,
    /// which read TStats.
    /// </summary>
    public void InitTowerStats()
    {
        TStats = new Dictionary<string, TowerLevelingStats>();
        foreach (Basis Tower in ScriptableObjectDatabase.Link.MyTowerBasis)
        {
            double[,] input = new double[2, 16];
            for (int i = 0; i < 16; i++)
            {
                // Reads multipliers at i + 1, so BaseDmgInc and BaseASInc need at least 17
                // entries.
                input[1, i] = (Tower.BaseDamage * Tower.BaseDmgInc[i + 1] * Tower.BaseAttackSpeed * Tower.BaseASInc[i + 1]) / 100F;
                input[0, i] = Tower.BaseLevelUpCost[i];
                if (i > 0)
                {
                    // Running sum, so x[i] is the total spent on levels 0..i; e.g. costs 10, 20,
                    // 30 give 10, 30, 60.
                    input[0, i] += input[0, i - 1];
                }
            }
            TowerLevelingStats tempStats = new TowerLevelingStats();

            tempStats.DPSPerCost = Aproximate(input, 16);
            Debug.Log("Dpsper cost: " + tempStats.DPSPerCost + " for " + Tower.name);
            tempStats.AOE = Tower.BaseAOE;
            tempStats.name = Tower.Name;
            
            // Add throws on a repeated Name, so tower names must be unique.
            TStats.Add(Tower.Name, tempStats);
        }
    }

    /// <summary>
    /// Allocates one empty score dictionary per spot in times, then accumulates the first scores.
    /// Later AddDamages calls add onto the same table and need times no longer than this one.
    /// </summary>
    public void InitDamages(string[] TowerNames, float Density, float waveTimeLength, float speed, List<Dictionary<string, List<float>>> times, float importance)
    {
        Damages = new Dictionary<string, float>[times.Count];

        for (int i = 0; i < times.Count; i++)
        {
            Damages[i] = new Dictionary<string, float>();
        }

        AddDamages(TowerNames, Density, waveTimeLength, speed, times, importance);
    }

    /// <summary>
    /// For each spot and listed name, adds rate × (waveTimeLength + timeInside / speed) ×
    /// importance, where timeInside is the covered path length at that spot. The rate is
    /// DPSPerCost, or for AOE towers the larger of that and DPSPerCost × Density × 2 × AOE ×
    /// AoeEffectivnessCoefficeint. E.g. rate 2, waveTimeLength 10, coverage 6 at speed 3 and
    /// importance 1 add 2 × (10 + 2) = 24. Names missing at a spot are logged and skipped.
    /// </summary>
    public void AddDamages(string[] TowerNames, float Density, float waveTimeLength, float speed, List<Dictionary<string, List<float>>> times, float importance)
    {
        float tempTime;
        for (int i = 0; i < times.Count; i++)
        {
            for (int j = 0; j < TowerNames.Length; j++)
            {
                string name = TowerNames[j];
                if (!times[i].ContainsKey(name))
                {
                    Debug.LogWarning(string.Format("Not Found for {0} in Position {1}", name, i));
                    continue;

                }
                List<float> tempList = times[i][name];

                tempTime = CountTimeInside(tempList);
                if (float.IsNaN(tempTime))
                {
                    Debug.LogError("tempTime is NUN");
                }
                if (float.IsNaN(speed))
                {
                    Debug.LogError("speed is NUN");
                }
                if (float.IsNaN(importance))
                {
                    Debug.LogError("importance is NUN");
                }
                float tempDPS = TStats[name].DPSPerCost;
                if (float.IsNaN(tempDPS))
                {
                    Debug.LogError("DpsPerCost is NUN");
                }
                if (TStats[name].AOE > 0)
                {
                    float tryDps = TStats[name].DPSPerCost * Density * 2 * TStats[name].AOE * AoeEffectivnessCoefficeint;
                    if (tryDps > tempDPS)
                    {
                        tempDPS = tryDps;
                    }
                }

                // Accumulating rather than overwriting lets several AddDamages calls sum for the
                // same spot and type.
                if (Damages[i].ContainsKey(name))
                {
                    Damages[i][name] += tempDPS * (waveTimeLength + tempTime / speed) * importance;
                }
                else
                {
                    Damages[i][name] = tempDPS * (waveTimeLength + tempTime / speed) * importance;
                }
                if (float.IsNaN(Damages[i][name]))
                {
                    Debug.LogError("NUN");
                    Debug.LogError(string.Format("damage[{0}][{1}]={2}", i, name, Damages[i][name]));
                }
            }
        }
    }

    /// <summary>
    /// Refreshes each tower's UpgradeDamage score, which UpgradeTowers(int) then sorts on.
    /// </summary>
    private void InitUpgradeDamages(float density, float timeLength, float speed)
    {
        foreach (TowerEmulator t in towers)
        {
            t.InitUpgradeTime(density, timeLength, speed);
        }
    }

    /// <summary>
    /// One step: every unit moves speed × time along the path before any tower fires, then towers
    /// fire in array order, so earlier towers get first pick of the HP.
    /// </summary>
    private void DoIteration(float time, float speed)
    {
        foreach (UnitEmulator u in MyUnits)
        {
            u.universalTimePos += speed * time;
        }
        foreach (TowerEmulator t in towers)
        {
            t.DoDamage(MyUnits, time);
        }
    }

    /// <summary>
    /// Sorts towers by UpgradeDamage, highest first. The top three get 50%, 30% and 10% of the
    /// energy, and the rest share the last 10% evenly; e.g. energy 100 with 5 towers gives 50, 30,
    /// 10, 5, 5. Needs at least three towers.
    /// </summary>
    private void UpgradeTowers(int energy)
    {
        List<TowerEmulator> SortedTowers = new List<TowerEmulator>(towers);

        SortedTowers.Sort((TowerEmulator x, TowerEmulator y) => y.UpgradeDamage.CompareTo(x.UpgradeDamage));

        DebugUpgrade(SortedTowers[0]);
        DebugUpgrade(SortedTowers[1]);
        DebugUpgrade(SortedTowers[2]);

        SortedTowers[0].Upgrade(energy * 0.5f);
        SortedTowers[1].Upgrade(energy * 0.3f);
        SortedTowers[2].Upgrade(energy * 0.1f);

        Debug.LogError(string.Format("Upgrading {0} {1} | {2} {3} | {4} {5}", SortedTowers[0].Position, SortedTowers[0].towerLevelingStats.name, SortedTowers[1].Position, SortedTowers[1].towerLevelingStats.name, SortedTowers[2].Position, SortedTowers[2].towerLevelingStats.name));

        for (int i = 3; i < SortedTowers.Count; i++)
        {
            SortedTowers[i].Upgrade(energy * 0.1f / (SortedTowers.Count - 3));
        }
    }

    /// <summary>
    /// Logs a tower's upgrade score and its covered intervals.
    /// </summary>
    private void DebugUpgrade(TowerEmulator t)
    {
        string rangeString = string.Empty;
        foreach (float f in t.Range)
        {
            rangeString = rangeString + f + " ";
        }

        Debug.LogError(string.Format("Upgrade Damage: {0} Range: {1}", t.UpgradeDamage, rangeString));
    }

    /// <summary>
    /// Picks the best-scoring unused spot and its best type three times, giving 40%, 30% and 20% of
    /// Energy. Each chosen type is removed from the next pick's candidates, so the three lead
    /// towers differ in type and spot. Extra towers, at most 12 and at most Damages.Length - 3,
    /// cycle through every name, each on its best free spot with an equal share of the last 10%.
    /// Requires InitTowerStats, InitLevel and InitDamages first.
    /// </summary>
    public void PlaceTowers(int Energy, string[] TowerNames)
    {
        List<Tuple<int, string, float>> topTowers = new List<Tuple<int, string, float>>();
        string tName = string.Empty;
        HashSet<int> usedPlaces = new HashSet<int>();
        FormTopTowersArray(topTowers, TowerNames, usedPlaces);
        // Reserving the spot keeps later picks off it.
        usedPlaces.Add(topTowers[0].Item1);
        List<TowerEmulator> tempTowers = new List<TowerEmulator>();
        Debug.LogError("damages Length: " + Damages.Length);
        towers = new TowerEmulator[Mathf.Min(Damages.Length, 13)];
        tName = topTowers[0].Item2;
		int place = topTowers[0].Item1;
        Debug.LogError("num: " + place);
        Debug.LogError(" name  " + tName);
        // A type with no coverage list at this spot gets an empty one so the tower can still be
        // built, though it never hits from there; this also adds the list to the shared AllTimes.
        if (!AllTimes[place].ContainsKey(tName))
        {
            AllTimes[place].Add(tName, new List<float>());
        }
        tempTowers.Add(new TowerEmulator(TStats[tName], AllTimes[place][tName], Energy * 0.4f, this, place));
        List<string> namesLeft = new List<string>(TowerNames);
        namesLeft.Remove(topTowers[0].Item2);
        FormTopTowersArray(topTowers, namesLeft.ToArray(), usedPlaces);
        usedPlaces.Add(topTowers[0].Item1);
        tName = topTowers[0].Item2;
        place = topTowers[0].Item1;
        Debug.LogError("num: " + place);
        Debug.LogError(" name  " + tName);
        if (!AllTimes[place].ContainsKey(tName))
        {
            AllTimes[place].Add(tName, new List<float>());
        }
        tempTowers.Add(new TowerEmulator(TStats[tName], AllTimes[place][tName], Energy * 0.3f, this, place));
        namesLeft.Remove(topTowers[0].Item2);
        topTowers.Remove(topTowers[0]);
        FormTopTowersArray(topTowers, namesLeft.ToArray(), usedPlaces);
        usedPlaces.Add(topTowers[0].Item1);
        tName = topTowers[0].Item2;
        place = topTowers[0].Item1;
        Debug.LogError("num: " + place);
        Debug.LogError(" name  " + tName);
        if (!AllTimes[place].ContainsKey(tName))
        {
            AllTimes[place].Add(tName, new List<float>());
        }
        tempTowers.Add(new TowerEmulator(TStats[tName], AllTimes[place][tName], Energy * 0.2f, this, place));

        int Limiter = 0;
        // The extra towers draw again from every name, including the three already placed.
        namesLeft = new List<string>(TowerNames);
        // r cycles through tower names round-robin; i counts the placed towers, at most 12 extra
        // towers, and the loop stops once every name has run out of free spots.
        for (int i = 0, r = 0; i < Damages.Length - 3 && i < 12 && namesLeft.Count > 0; i++)
        {
            if (r >= namesLeft.Count)
            {
                r = 0;
            }

            place = FindBestTowerPlacement(namesLeft[r], usedPlaces);

            // -1 means this type has no unused spot with a score, so it is dropped for the rest of
            // the loop.
            if (place == -1)
            {
                namesLeft.RemoveAt(r);
                Limiter++;
                if (Limiter > 1000)
                {
                    throw new Exception();
                }
                // Cancels the i++ and r++ so a dropped name does not use up a placement slot and the
                // next name, now at r, is tried for it.
                i -= 1;
                r -= 1;
            }
            else
            {
                if (!AllTimes[place].ContainsKey(namesLeft[r]))
                {
                    AllTimes[place].Add(namesLeft[r], new List<float>());
                }
                tempTowers.Add(new TowerEmulator(TStats[namesLeft[r]], AllTimes[place][namesLeft[r]], Energy * 0.1f / (Damages.Length - 3), this, place));
                usedPlaces.Add(place);
            }            
            r++;
        }

        // Replaces the earlier fixed-size array with only the towers actually built.
        towers = tempTowers.ToArray();
        foreach (TowerEmulator t in towers)
        {
            if (t == null)
            {
                Debug.LogError("t==null");
            }
            Debug.LogError("Build Towers:" + t.towerLevelingStats.name);
        }
    }

    /// <summary>
    /// Fills topTowers with one entry per spot: the spot, its best-scoring name among towerNames,
    /// and that score. Used spots, or spots with none of the names, get an empty name and
    /// float.MinValue. The descending sort puts the best free spot and type at index 0.
    /// </summary>
    private void FormTopTowersArray(List<Tuple<int, string, float>> topTowers, string[] towerNames, HashSet<int> usedPlaces)
    {
        topTowers.Clear();
        string tName = string.Empty;
        float tMax = float.MinValue;
        for (int i = 0; i < Damages.Length; i++)
        {
            tName = string.Empty;
            tMax = float.MinValue;
            if (!usedPlaces.Contains(i))
            {
                foreach (string name in towerNames)
                {
                    if (!Damages[i].ContainsKey(name))
                    {
                        continue;
                    }
                    if (tMax < Damages[i][name])
                    {
                        tMax = Damages[i][name];
                        tName = name;
                    }
                }
            }
            topTowers.Add(new Tuple<int, string, float>(i, tName, tMax));
        }
        topTowers.Sort((a, b) => b.Item3.CompareTo(a.Item3));
    }

    /// <summary>
    /// Returns the unused spot with the highest score for this type, or -1 if every spot is used or
    /// has no score for it; on ties the lowest index wins.
    /// </summary>
    private int FindBestTowerPlacement(string TowerName, HashSet<int> UsedUpPlacements)
    {
        int ret = -1;

        float bestDamage = float.MinValue;
        for (int i = 0; i < Damages.Length; i++)
        {
            if (UsedUpPlacements.Contains(i) || !Damages[i].ContainsKey(TowerName))
            {
                continue;
            }
            if (Damages[i][TowerName] > bestDamage)
            {
                bestDamage = Damages[i][TowerName];
                ret = i;
            }
        }

        return ret;
    }

    /// <summary>
    /// Sums the lengths of consecutive [enter, exit] pairs; e.g. 2, 5, 8, 10 gives 3 + 2 = 5. An
    /// odd trailing value is ignored, and an empty list gives 0.
    /// </summary>
    private float CountTimeInside(List<float> tempList)
    {
        float time = 0;
        for (int i = 0; i < tempList.Count / 2; i++)
        {
            time += tempList[2 * i + 1] - tempList[2 * i];
            if (float.IsNaN(time))
            {
                Debug.LogError("Nun Result");
            }
        }
        return time;
    }

    /// <summary>
    /// Least-squares slope of a line through the origin, Σxy / Σx², over the first pointsCount
    /// columns; e.g. points (1, 2) and (2, 4) give 10 / 5 = 2. If every x is 0 this is 0/0, which
    /// gives NaN.
    /// </summary>
    private float Aproximate(double[,] input, int pointsCount)
    {
        double sumXY = 0, sumQuadX = 0;

        for (int i = 0; i < pointsCount; i++)
        {
            sumQuadX += input[0, i] * input[0, i];
            sumXY += input[0, i] * input[1, i];
        }

        return (float)(sumXY / sumQuadX);
    }

    /// <summary>
    /// Float comparer that treats values less than PositionError apart as equal; used by
    /// GetMapedPosition's search.
    /// </summary>
    private class MyComparer : IComparer<float>
    {
        public MyComparer()
        {

        }

        public int Compare(float x, float y)
        {
            if (Mathf.Abs(x - y) < PositionError)
            {
                return 0;
            }
            return x.CompareTo(y);
        }
    }

    /// <summary>
    /// Lines units up from position 0 backwards, one TimeBetweenUnits apart, in list order.
    /// </summary>
    private void ResetUnitPos()
    {
        float temp = 0;
        foreach (UnitEmulator u in MyUnits)
        {
            u.universalTimePos = temp;
            temp = temp - TimeBetweenUnits;
        }
    }

    /// <summary>
    /// True when no unit has HP above zero; an empty wave counts as dead.
    /// </summary>
    private bool AllIsDead()
    {
        foreach (UnitEmulator u in MyUnits)
        {
            if (u.HP > 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Multiplier on a tower's per-step damage, chosen by the wave's speciality and the tower
    /// type's name. E.g. against a Paladin wave a Mortar deals 75%, while OnKill cuts every tower
    /// to 85%. Other combinations deal full damage.
    /// </summary>
    private float DamageModifier(string TowerName)
    {
        switch (waveSpeciality)
        {
            case WaveSpeciality.LaserResist:
                if (TowerName == "Laser" || TowerName == "LaserPremium")
                {
                    return 0.5f;
                }
                break;
            case WaveSpeciality.OnKill:
                return 0.85f;
            case WaveSpeciality.Paladin:
                if (TowerName == "Rocket" || TowerName == "Mortar" || TowerName == "RocketPremium")
                {
                    return 0.75f;
                }
                break;
            case WaveSpeciality.RocketDisabler:
                if (TowerName == "Rocket" || TowerName == "RocketPremium")
                {
                    return 0.5f;
                }
                break;
            case WaveSpeciality.Default:
            default:
                break;
        }
        return 1;
    }


    private enum WaveSpeciality
    {
        Default,
        LaserResist,
        RocketDisabler,
        Paladin,
        OnKill,
    }

    /// <summary>
    /// Stores the route data. AllTimes is kept by reference, so towers placed later add their empty
    /// coverage lists into the caller's dictionaries.
    /// </summary>
    public void InitLevel(Dictionary<string, List<float>>[] allTimes, float endTime, Dictionary<float, Vector2> MapedPositions)
    {
        AllTimes = allTimes;
        this.MapedPositions = new SortedList<float, Vector2>(MapedPositions);
        EndTime = endTime;
    }

    /// <summary>
    /// Rebuilds the wave's units at full HP. Spawn counts are interleaved by each type's share: for
    /// unit n (1..count), type i adds a unit when share × n minus the units it has already added
    /// reaches 1, so counts 2 and 2 give A, B, A, B. Units start at 0, -TimeBetweenUnits and so on.
    /// Speed comes from the first spawn item only, and waveItem2 only adds its lead time.
    /// </summary>
    public void InitWave(SpawnManager.SpawnWaveItem waveItem, SpawnManager.SpawnWaveItem waveItem2 = null)
    {
        MyUnits = new List<UnitEmulator>();

        this.waveItem = waveItem;
        this.waveItem2 = waveItem2;
        Speed = waveItem.SpawnItems[0].MoveSpeed;
        TimeBetweenUnits = waveItem.TimeBetweenSpawnUnit * Speed;
        int count = 0;
        float[] Regulator = new float[waveItem.SpawnCount.Count];

        foreach (var item in waveItem.SpawnCount)
        {
            count += item;
        }
        // Kill deadline: the wave's allowance, plus its spawn duration, plus the gap before the
        // next wave when there is one.
        TimeToKillWave = waveItem.TimeToKillWave + count * waveItem.TimeBetweenSpawnUnit + (waveItem2 == null ? 0f : waveItem2.TimeBeforeTheWave);
        // Path length the wave occupies from first to last unit.
        WaveLength = TimeBetweenUnits * count;

        for (int i = 0; i < waveItem.SpawnCount.Count; i++)
        {
            Regulator[i] = (float)waveItem.SpawnCount[i] / (float)count;

        }
        float[] UsedUpRegulator = new float[Regulator.Length];

        float tempPos = 0;

        OriginalHp = 0;
        for (int CurrentUnit = 1; CurrentUnit < count + 1; CurrentUnit++)
        {
            for (int i = 0; i < UsedUpRegulator.Length; i++)
            {
                if (Regulator[i] * CurrentUnit - UsedUpRegulator[i] >= 1)
                {
                    UsedUpRegulator[i]++;
                    float hp = CalculateHp(waveItem.SpawnItems[i]);
                    OriginalHp += hp;
                    MyUnits.Add(new UnitEmulator(hp, tempPos, this));
                    tempPos -= TimeBetweenUnits;
                }
            }
        }
        SetWaveSpeciality(waveItem);
    }

    /// <summary>
    /// Advances every unit 15 time units at wave speed, with towers firing once over that whole
    /// step, then logs positions; this changes wave state.
    /// </summary>
    public void DebugPositions()
    {
        DoIteration(15, Speed);
        foreach (UnitEmulator unit in MyUnits)
        {
            Debug.LogError(string.Format("Timepos: {0} RealPos: {1}", unit.universalTimePos, unit.RealPos));
        }
    }

    /// <summary>
    /// Shields weigh 1.2 times their value; e.g. 100 HP and 50 shield count as 160.
    /// </summary>
    private float CalculateHp(UnitStats unitStats)
    {
        return unitStats.MaxHp + unitStats.MaxShield * 1.2f;
    }

    /// <summary>
    /// Later spawn items override earlier ones; items with other models leave the value unchanged.
    /// </summary>
    private void SetWaveSpeciality(SpawnManager.SpawnWaveItem waveItem)
    {
        waveSpeciality = WaveSpeciality.Default;
        foreach (UnitStats unitStats in waveItem.SpawnItems)
        {
            if (unitStats.model == ModelEnum.LaserResist)
            {
                waveSpeciality = WaveSpeciality.LaserResist;
            }
            if (unitStats.model == ModelEnum.Paladin)
            {
                waveSpeciality = WaveSpeciality.Paladin;
            }
            if (unitStats.model == ModelEnum.RocketDisabler)
            {
                waveSpeciality = WaveSpeciality.RocketDisabler;
            }
            if (unitStats.model == ModelEnum.TowerOnKillDisabler)
            {
                waveSpeciality = WaveSpeciality.OnKill;
            }
        }
    }

    /// <summary>
    /// Bisects an HP multiplier between 0 and 30 for up to 30 rounds. Each round runs until every
    /// unit is dead or the last unit could have reached EndTime. If all die, the multiplier rises;
    /// if more than 1% of starting HP survives, it falls. Survival between 0 and 1% ends the search
    /// with OriginalHp divided by the HP removed. Returns 30 if no round lands in that band.
    /// precision is the time step and must be positive.
    /// </summary>
    public float RunEmulation(float precision)
    {
        float basicK = 1f;

        float K = 30;
        float MaxK = 0;

        float Res = 0;
        float curTime = 0;

        for (int I = 0; I < 30; I++)
        {
            // HP at the start of the round, after ModifyHp scaled it; unscaled in the first round.
            float end2HpSum = 0;
            float killTimeHpSum = 0;
            foreach (UnitEmulator u in MyUnits)
            {
                if (u.HP > 0)
                {
                    end2HpSum += u.HP;
                }
            }

            curTime = 0;
            while (curTime < (EndTime + WaveLength) / Speed)
            {
                // Snapshots the remaining HP once the kill deadline passes, only when a next wave
                // exists; the snapshot feeds the averaged result below.
                if (curTime > TimeToKillWave && killTimeHpSum == 0 && waveItem2 != null)
                {
                    foreach (UnitEmulator u in MyUnits)
                    {
                        if (u.HP > 0)
                        {
                            killTimeHpSum += u.HP;
                        }
                    }
                }

                curTime += precision;
                DoIteration(precision, Speed);
                if (AllIsDead())
                {
                    break;
                }
            }

            float HpSum = 0;
            foreach (UnitEmulator u in MyUnits)
            {
                if (u.HP > 0)
                {
                    HpSum += u.HP;
                }
            }

            if (HpSum < end2HpSum * 0.01f && HpSum > 0)
            {
                // If more HP was left at the deadline than at the end, the two ratios are
                // averaged; e.g. OriginalHp 100, start 100, final 0.5 and deadline 20.5 give (100
                // / 99.5 + 100 / 79.5) / 2 ≈ 1.13.
                if (killTimeHpSum > HpSum)
                {
                    Debug.LogError(string.Format("1: {0}  2: {1}", OriginalHp / (end2HpSum - HpSum), (OriginalHp / (end2HpSum - killTimeHpSum))));
                    return (OriginalHp / (end2HpSum - HpSum) + (OriginalHp / (end2HpSum - killTimeHpSum))) / 2f;
                }
                else
                {
                    return OriginalHp / (end2HpSum - HpSum);
                }
            }
            else if (HpSum <= 0)
            {
                // E.g. a first round at 1 kills everyone: the lower bound becomes 1 and the next
                // try is (30 + 1) / 2 = 15.5. If that leaves too much HP, the upper bound drops to
                // 15.5 and the next try is 8.25.
                MaxK = basicK;
                basicK = (K + MaxK) / 2;
            }
            else
            {
                K = basicK;
                basicK = (K + MaxK) / 2;
            }

            // Units are rebuilt at full HP and then scaled, so no round carries damage into the
            // next.
            InitWave(waveItem, waveItem2);
            ModifyHp(basicK);
        }

        return 30;
    }

    private void ModifyHp(float k)
    {
        foreach (UnitEmulator u in MyUnits)
        {
            u.HP *= k;
        }
    }

    /// <summary>
    /// Scores each tower's upgrade value, then splits Energy among the towers; needs at least three
    /// placed towers.
    /// </summary>
    public void UpgradeTowers(int Energy, float Density, float timeLength, float speed)
    {
        InitUpgradeDamages(Density, timeLength, speed);
        UpgradeTowers(Energy);
    }



    /// <summary>
    /// Scales the AOE damage estimate in AddDamages and InitUpgradeTime.
    /// </summary>
    public float AoeEffectivnessCoefficeint;
    /// <summary>
    /// A placed tower in the model: DPS from its energy share, the path intervals it covers, and
    /// per-step damage against the wave list.
    /// </summary>
    public class TowerEmulator
    {
        public int Position;    //the index in the Damages array.

        public BattleEmulation emulator;
        /// <summary>
        /// Recomputed on every TimeInside read.
        /// </summary>
        private float _timeInside;

        public float UpgradeDamage;
        /// <summary>
        /// Flat [enter, exit] path-position pairs this tower covers; an empty array means it never
        /// hits.
        /// </summary>
        public float[] Range;

        /// <summary>
        /// Damage per second: the type's DPSPerCost times the energy spent, raised by Upgrade.
        /// </summary>
        public float DPS;
        public float AOE;

        public TowerLevelingStats towerLevelingStats;

        public float DamageDone;//debugging purpuses only

        /// <summary>
        /// Copies range into an array, so later changes to the list do not reach the tower.
        /// </summary>
        public TowerEmulator(TowerLevelingStats towerLevelingStats, List<float> range, float energy, BattleEmulation emulator, int position)
        {
            this.emulator = emulator;
            this.towerLevelingStats = towerLevelingStats;
            Range = range.ToArray();
            Position = position;
            DPS = towerLevelingStats.DPSPerCost * energy;
            AOE = towerLevelingStats.AOE;
        }

        private float CountTimeInside(float[] _tempList)
        {
            float time = 0;
            for (int i = 0; i < _tempList.Length / 2; i++)
            {
                time += _tempList[2 * i + 1] - _tempList[2 * i];
            }
            return time;
        }

        /// <summary>
        /// Shallow copy apart from the stats; the Range array is shared with the original.
        /// </summary>
        public TowerEmulator Clone()
        {
            TowerEmulator ret = this.MemberwiseClone() as TowerEmulator;
            ret.towerLevelingStats = (TowerLevelingStats)towerLevelingStats.Clone();
            return ret;
        }

        public float TimeInside
        {
            get
            {
                _timeInside = CountTimeInside(Range);
                return _timeInside;
            }
        }

        /// <summary>
        /// Same score as AddDamages, without importance, for a tower already placed. Towers
        /// covering 1 or less of the path score 0 and rank last in UpgradeTowers.
        /// </summary>
        public void InitUpgradeTime(float density, float timeLength, float speed)
        {
            if (TimeInside > 1)
            {
                UpgradeDamage = towerLevelingStats.DPSPerCost;
                if (AOE > 0)
                {
                    float t = UpgradeDamage * density * 2 * AOE * emulator.AoeEffectivnessCoefficeint;
                    if (t > UpgradeDamage)
                    {
                        UpgradeDamage = t;
                    }
                }

                UpgradeDamage = UpgradeDamage * (timeLength + TimeInside / speed);
                if (float.IsNaN(UpgradeDamage))
                {
                    Debug.LogError(string.Format("NUUUUUUUN_____   towerLevelingStats.DPSPerCost: {0}   density: {1} AOE: {2}   emulator.AoeEffectivnessCoefficeint: {3} timeLength: {4} TimeInside{5}", towerLevelingStats.DPSPerCost, density, AOE, emulator.AoeEffectivnessCoefficeint, timeLength, TimeInside));
                }
            }
            else
            {
                UpgradeDamage = 0;
            }
        }

        /// <summary>
        /// Spends a budget of DPS × time × modifier on living, in-range units in list order, front
        /// of the wave first. Each unit takes up to its remaining HP; e.g. budget 1 against HP 0.4
        /// and then 2 deals 0.4, then 0.6. AOE towers splash the same amount onto other living
        /// units within AOE of the target without using budget. Stops once less than 0.01 is left.
        /// </summary>
        public void DoDamage(List<UnitEmulator> units, float time)
        {
            float damageLeft = DPS * time * emulator.DamageModifier(towerLevelingStats.name);
            float hit;
            foreach (UnitEmulator u in units)
            {
                if (u.HP > 0 && InRange(u))
                {
                    hit = Mathf.Min(damageLeft, u.HP);
                    DamageDone += hit;
                    if (AOE > 0)
                    {
                        Vector2 uPos = u.RealPos;
                        foreach (UnitEmulator aoeTarget in units)
                        {
                            if (Vector2.Distance(uPos, aoeTarget.RealPos) < AOE && aoeTarget != u && aoeTarget.HP > 0)
                            {
                                aoeTarget.HP -= hit;
                            }
                        }
                    }
                    u.HP -= hit;
                    damageLeft -= hit;
                }
                if (damageLeft <= 0.01f)
                {
                    return;
                }
            }
        }

        private void ApplyAoeDamage(UnitEmulator u, float temp, UnitEmulator[] units)
        {
            Vector2 pos = u.RealPos;
            foreach (UnitEmulator unit in units)
            {
                if (Vector2.Distance(pos, unit.RealPos) < AOE && unit.HP > 0)
                {
                    unit.HP -= temp;
                }
            }
            u.HP -= temp;
        }

        /// <summary>
        /// Only strictly inside a pair counts; a unit exactly on an enter or exit value is out of
        /// range.
        /// </summary>
        private bool InRange(UnitEmulator u)
        {
            for (int i = 0; i < Range.Length / 2; i++)
            {
                if (u.universalTimePos > Range[2 * i] && u.universalTimePos < Range[2 * i + 1])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Converts energy at the type's rate; e.g. 10 energy at DPSPerCost 0.5 adds 5 DPS.
        /// </summary>
        internal void Upgrade(float energy)
        {
            DPS += energy * towerLevelingStats.DPSPerCost;
        }
    }
    /// <summary>
    /// A wave unit: remaining HP and a path position that advances with time.
    /// </summary>
    public class UnitEmulator
    {
        private BattleEmulation emulator;
        public float HP;
        /// <summary>
        /// Path position in the same units as MapedPositions keys and Range pairs; negative before
        /// the unit enters.
        /// </summary>
        public float universalTimePos;

        public UnitEmulator(float hp, float timePos, BattleEmulation emulator)
        {
            HP = hp;
            universalTimePos = timePos;
            this.emulator = emulator;
        }

        /// <summary>
        /// World point for the current path position, looked up through the emulator.
        /// </summary>
        public Vector2 RealPos
        {
            get
            {
                return emulator.GetMapedPosition(universalTimePos);
            }
        }
    }

    /// <summary>
    /// Per-type stats; being a struct, Clone returns a boxed copy that callers cast back.
    /// </summary>
    public struct TowerLevelingStats : ICloneable
    {
        public float DPSPerCost;
        public float AOE;
        public string name;
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}

public static class IListExtension
{
    /// <summary>
    /// Searches the list for a given element using a binary search
    /// algorithm. Elements of the list are compared to the search value using
    /// the given IComparer interface. If comparer is null, elements of the list are
    /// compared to the search value using the IComparable interface, which
    /// in that case must be implemented by all elements of the list and the
    /// given search value.
    /// This method assumes that the list is already sorted;
    /// if this is not the case, the result will be incorrect.
    /// The method returns the index of the given value in the list. If the
    /// list does not contain the given value, the method returns a negative
    /// integer. The bitwise complement operator (~) can be applied to a
    /// negative result to produce the index of the first element (if any) that
    /// is larger than the given search value.
    /// </summary>
    /// <typeparam name="T">the type in the collection</typeparam>
    /// <param name="list">the list</param>
    /// <param name="value">the vlaue to search for</param>
    /// <param name="comparer">the comparer</param>
    /// <returns>a negative number if not found otherwise index of the element</returns>
    public static int BinarySearchIndexOf<T>(this IList<T> list, T value, IComparer<T> comparer = null)
    {
        if (list == null)
        {
            throw new ArgumentNullException("list");
        }

        comparer = comparer ?? Comparer<T>.Default;

        int lower = 0;
        int upper = list.Count - 1;

        while (lower <= upper)
        {
            // Written this way so lower + upper cannot overflow int.
            int middle = lower + (upper - lower) / 2;
            int comparisonResult = comparer.Compare(value, list[middle]);
            if (comparisonResult == 0)
            {
                return middle;
            }
            else if (comparisonResult < 0)
            {
                upper = middle - 1;
            }
            else
            {
                lower = middle + 1;
            }
        }

        // ~lower is -(lower + 1), negative even when lower is 0; e.g. searching for a value
        // smaller than every element gives -1.
        return ~lower;
    }
}
