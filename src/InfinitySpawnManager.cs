/*
 * Runs an endless wave mode on top of SpawnManager. The layouts in WaveList repeat forever while
 * dopIndex counts levels without a limit. Each unit spawns with stats computed from that level
 * rather than from its template. Gold per level grows quadratically, damage comes from cumulative
 * gold, and hp comes from that damage, the unit's speed and a difficulty factor. Part of each
 * level's gold rides on the units and the rest is paid when the wave is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InfinitySpawnManager : SpawnManager
{
    private const int goldMin = 70;
    private const int goldK1 = 10;
    private const int goldK2 = 3;
    private const int goldStepper = 5;
    private float energyPerwave;
    private UnitStats stat;
    float unitEnergy;
    Element element;

    private float minKfDiff = 0.15f;
    private float stepKDiff = 0.09f;
    /// <summary>
    /// Gold for one level is 3 × (70 + 10 × (0 + 1 + … + level)). Level 0 gives 210 and level 2
    /// gives 3 × 100 = 300. A negative level skips the loop and also gives 210.
    /// </summary>
    private int GetGoldAtLevel(int level)
    {
        int baseGold = goldMin;
        int currentLevel = -1;

        while(currentLevel < level)
        {
            currentLevel++;
            baseGold += goldK1 * currentLevel;
        }
        baseGold *= goldK2;
        return baseGold;
    }

    /// <summary>
    /// Sums GetGoldAtLevel over levels 0..level by carrying the per-level amount along: level 0
    /// gives 210, and level 1 gives 210 + 240 = 450.
    /// </summary>
    private double GetAllGoldAtLevel(int level)
    {
        double baseGold = 0;
        int addGold = goldMin;
        int currentLevel = -1;

        while (currentLevel < level)
        {
            currentLevel++;
            addGold += goldK1 * currentLevel;
            baseGold += addGold * goldK2;
        }
        return baseGold;
    }

    /// <summary>
    /// Grows linearly: 0.15 at level 0 and 0.24 at level 1.
    /// </summary>
    private float GetKoffDifficult(int level)
    {
        return minKfDiff + stepKDiff * level;
    }

    /// <summary>
    /// Turns a move speed into a divisor for hp, so faster units get less hp. Speed 1 gives 0.7346.
    /// </summary>
    private float GetKoffUnitSpeed(float speed)
    {
        return 0.4788f * speed + 0.2558f;
    }

    /// <summary>
    /// Weights the cumulative gold of this level by 3 and of the next level by 2, divides by 5 and
    /// scales by 2000. Level 0 gives 2 × (630000 + 900000) / 5 = 612000.
    /// </summary>
    private double GetDamagePerLevel(int level)
    {
        return  2 * (1000 * GetAllGoldAtLevel(level) * goldK2 + 1000 * GetAllGoldAtLevel(level + 1) * (goldK2 - 1)) / (goldK2 + (goldK2 - 1));
    }

    /// <summary>
    /// Spreads damage over the wave's units and the speed divisor. With 612000 damage, speed 1 and
    /// 10 units, each unit gets about 83311 hp.
    /// </summary>
    private double GetStartHp(int count, float kSpeed, double damage)
    {
        return damage / kSpeed / count;
    }

    /// <summary>
    /// Scales the start hp by the level's difficulty, so at level 0 about 83311 becomes about
    /// 12497.
    /// </summary>
    private double GetFinallHp(int level, double hp)
    {
        return GetKoffDifficult(level) * hp;
    }

    /// <summary>
    /// Pays out the leftover gold, truncated to an int, then clears it.
    /// </summary>
    void AddEnergy()
    {
        Messenger<float>.Broadcast("add_energy", (int)energyPerwave, MessengerMode.DONT_REQUIRE_LISTENER);
        energyPerwave = 0;
    }

    protected override void Awake()
    {
        base.Awake();
        Messenger.AddListener("hide_loading_view", Loading);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Messenger.RemoveListener("hide_loading_view", Loading);
    }

    public void Loading()
    {
        if (PlayerPrefs.GetInt(PlayGamesScript.INFINITY_TAG, 0) != 0)
        {
            // Integer division rounds the saved level down to a multiple of 5, so a saved 13
            // resumes at 10.
            LoadingLevelWave(PlayerPrefs.GetInt(PlayGamesScript.INFINITY_TAG, 0) / 5 * 5);
        }
    }

    public void LoadingLevelWave(int level)
    {
        Debug.LogError(level);
        // Sets the level directly and picks the layout by modulo, so level 7 with 3 layouts uses
        // layout 1.
        dopIndex = level;
        waveIndex = dopIndex % WaveList.Count;
        if (waveIndex >= WaveList.Count)
        {
            waveIndex = 0;
        }

        // Level 0 grants nothing. Level 10 sends GetGoldAtLevel(1) through GetGoldAtLevel(11) as
        // eleven separate add_energy broadcasts.
        if (dopIndex > 0)
        {
            for (int i = 1; i < dopIndex + 2; i++)
            {
                fullEnergy = GetGoldAtLevel(i);
                Messenger<float>.Broadcast("add_energy", (int)fullEnergy, MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }

    protected override IEnumerator StartSpawnWave()
    {
        if (WaveList.Count > waveIndex)
        {
            SpawnWaveItem currentSpWaveItem = WaveList[waveIndex];

            if (!currentSpWaveItem.WaitClick && !FastStartWave)
            {
                yield return new WaitForSeconds(currentSpWaveItem.TimeBeforeTheWave);
            }
            Enable = false;

            // Announces dopIndex + 1 and never flags a wave as the last one.
            Messenger<int, bool>.Broadcast("new_wave_start", dopIndex + 1, false, MessengerMode.DONT_REQUIRE_LISTENER);

            while (currentSpWaveItem.WaitClick && !FastStartWave)
            {
                yield return new WaitForSeconds(1f);
            }

            if (FastStartWave)
            {
                FastStartWave = false;
            }

            List<UnitStats> statsTemp = new List<UnitStats>();
            // Uses the same interleaving as SpawnManager.StartSpawnWave, but sums the template
            // MaxHp without any scaling.
            int maxUnitInWave = Mathf.Max(currentSpWaveItem.SpawnCount.ToArray());
            List<float> counCreate = new List<float>();
            foreach (var item in currentSpWaveItem.SpawnCount)
            {
                counCreate.Add(0);
            }

            float maxHp = 0;
            for (int u = 0; u < maxUnitInWave; u++)
            {
                for (int i = 0; i < currentSpWaveItem.SpawnItems.Count; i++)
                {
                    if (currentSpWaveItem.SpawnCount[i] == maxUnitInWave)
                    {
                        statsTemp.Add(currentSpWaveItem.SpawnItems[i]);
                        maxHp += currentSpWaveItem.SpawnItems[i].MaxHp;
                    }
                    else
                    {
                        if (u == 0)
                        {
                            continue;
                        }

                        if (u < maxUnitInWave * 1f / (currentSpWaveItem.SpawnCount[i] + 1) + counCreate[i])
                        {
                            continue;
                        }

                        counCreate[i] = counCreate[i] + maxUnitInWave * 1f / (currentSpWaveItem.SpawnCount[i] + 1);
                        statsTemp.Add(currentSpWaveItem.SpawnItems[i]);
                        maxHp += currentSpWaveItem.SpawnItems[i].MaxHp;
                    }
                }
            }

            Messenger<float>.Broadcast("AddNewWave", maxHp, MessengerMode.DONT_REQUIRE_LISTENER);

            foreach (var unitStat in statsTemp)
            {
                if (unitStat == null)
                {
                    continue;
                }

                // One stats object is kept in stat, rewritten and passed to SpawnUnit for every
                // unit. It is recreated only when the template switches between a hydra and a
                // plain unit. A hydra template's childs list is copied into it.
                if (unitStat is HydraStats)
                {
                    Debug.LogError(" IS HYDRA ");
                    if (stat == null || !(stat is HydraStats))
                    {
                        stat = ScriptableObject.CreateInstance<HydraStats>();
                        Debug.LogError("new hydra stat");
                    }

                    (stat as HydraStats).childs = new List<UnitStats>((unitStat as HydraStats).childs);

                }
                else if (stat == null || stat is HydraStats)
                {
                    stat = ScriptableObject.CreateInstance<UnitStats>();
                    Debug.LogError("new stat");
                }

                // Stats are recomputed from dopIndex for each unit. At level 0 with 10 units,
                // fullEnergy is 210 and each unit gets (int)(210 × 0.3 / 10) = 6 energy.
                fullEnergy = GetGoldAtLevel(dopIndex);
                unitEnergy = (int)(fullEnergy * 0.3f / statsTemp.Count);
                damage = GetDamagePerLevel(dopIndex);
                hp = GetStartHp(statsTemp.Count, GetKoffUnitSpeed(unitStat.MoveSpeed), damage);
                hp = GetFinallHp(dopIndex, hp);

                // Elements cycle with the level, and both branches pick the same entry. With no
                // types, the element from the previous spawn is kept.
                if (types.Count > 0)
                {
                    if (types.Count > dopIndex)
                    {
                        element = types[dopIndex];
                    }
                    else
                    {
                        element = types[dopIndex % types.Count];
                    }
                }

                // A Physical element puts all the hp in the hp argument and 0 in the last
                // argument. Any other element puts half in each.
                MaxHp = (float)hp;
                stat.SetStats(unitStat.MoveSpeed, element.EType == ElementType.Physical ? MaxHp : MaxHp / 2, (int)unitEnergy, unitStat.model, element, unitStat.UnitArmorType, element.EType == ElementType.Physical ? 0 : MaxHp * 0.5f);
                // Keeps fullEnergy minus stat.Energy for each unit in the wave, for AddEnergy to
                // pay on clear.
                energyPerwave = fullEnergy - stat.Energy * statsTemp.Count;

                PoolSpawner.SpawnUnit(stat, path, 0, 1f);

                yield return new WaitForSeconds(currentSpWaveItem.TimeBetweenSpawnUnit);
            }

            Messenger<int, bool>.Broadcast("new_wave_complite", dopIndex + 1, false, MessengerMode.DONT_REQUIRE_LISTENER);

            yield return new WaitForSeconds(currentSpWaveItem.TimeToKillWave);

            // Advances only if WaveIsClear has not already advanced it; past the last layout the
            // level is raised by the wrap-around below, as in WaveIsClear.
            if (!Enable)
            {
                waveIndex++;
                if (WaveList.Count > waveIndex)
                {
                    dopIndex++;
                }
            }

            Enable = true;
            StartSpawn();
        }
        else
        {
            // Past the last layout, the wave starts over at layout 0 and the level rises, so
            // dopIndex grows by one per wave. For example, with 3 layouts, waveIndex 3 and
            // dopIndex 2 continue as waveIndex 0 and dopIndex 3.
            waveIndex = 0;
            dopIndex++;
            StartSpawn();
        }
        yield return new WaitForEndOfFrame();
    }

    protected override void WaveIsClear()
    {
        // Acts only while a wave is underway, advancing the same way the end of StartSpawnWave
        // does. It then reports the new level, pays out the leftover gold and sets the field
        // directly.
        if (!Enable)
        {
            waveIndex++;
            if (WaveList.Count > waveIndex)
            {
                dopIndex++;
            }

            Messenger<bool, int, int>.Broadcast("force_avaleble_change_r", true, dopIndex, dopIndex, MessengerMode.DONT_REQUIRE_LISTENER);
            AddEnergy();
            _enable = true;
        }
    }

    protected override void GameStart()
    {
        // Reports 0 waves because there is no fixed count.
        Messenger<int>.Broadcast("number_of_waves", 0, MessengerMode.DONT_REQUIRE_LISTENER);
        Enable = true;
        StartSpawn();
    }

    /// <summary>
    /// Works like the base property but reports dopIndex in both integer slots of
    /// force_avaleble_change_r.
    /// </summary>
    protected override bool Enable
    {
        get
        {
            return _enable;
        }
        set
        {
            _enable = value;
            Messenger<bool, int, int>.Broadcast("force_avaleble_change_r", Enable, dopIndex, dopIndex, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
}
