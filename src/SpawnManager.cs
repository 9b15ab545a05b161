/*
 * Runs a level's scripted waves as a chain of coroutines. StartSpawn replaces any running
 * StartSpawnWave, which counts down, announces the wave, spawns its units along path, waits
 * TimeToKillWave, advances waveIndex and calls StartSpawn again. Enable is true between waves and
 * false while a wave is underway, and every change is broadcast. A wave_is_clear during a wave
 * advances the index early, so the coroutine does not advance it again. A click skips the
 * countdown by setting FastStartWave and restarting the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using System;
using DG.Tweening;

public class SpawnManager : MonoBehaviour
{
    [Serializable]
    public class SpawnWaveItem
    {
        public bool WaitClick;
        public List<UnitStats> SpawnItems;
        public List<int> SpawnCount;
        public float TimeBetweenSpawnUnit = 1;
        public float TimeBeforeTheWave = 5;
        public float TimeToKillWave = 5;
    }

    [SerializeField] bool repeatWave;

    [SerializeField] GameObject progressBar;
    [SerializeField] UISprite proggressSprite;

    Spawner spawner;
    public List<SpawnWaveItem> WaveList = new List<SpawnWaveItem>(1);
    public UnitPoolSpawner PoolSpawner;

    [SerializeField]
    protected Path path;

    public List<Element> types = new List<Element>();
    public int waveIndex;
    private IEnumerator cr;
    protected int dopIndex;
    protected float fullEnergy;
    protected double damage;
    protected double hp;
    protected float MaxHp;
    public bool FastStartWave;
    [SerializeField]
    private int side = 1;
    protected bool _enable = true;
    private float percentHp = 1.2f;

    protected virtual void Awake()
    {
        // Path ends, the spawn point and the camera are looked up by object name and stored in
        // static fields. The spawn point is the NavMesh position nearest PoolSpawner within 3
        // units.
        Movement.ExitPosotion = GameObject.Find("PointOfPath_upSpawn").transform;
        Movement.CorePosition = GameObject.Find("PointOfPath_down").transform;
        NavMeshHit hit;
        NavMesh.SamplePosition(PoolSpawner.transform.position, out hit, 3, NavMesh.AllAreas);
        Movement.SpawnPoint = hit.position;

        MaintainRotation.cameraObj = GameObject.Find("Camera").transform;
        waveIndex = 0;
        dopIndex = 0;
        Messenger.AddListener("game_start", GameStart);
        Messenger.AddListener("next_wave_send_by_user", FastOnClick);
        Messenger.AddListener("wave_is_clear", WaveIsClear);
    }

    protected virtual void WaveIsClear()
    {
        // While a wave is underway, counts it as done and reports true with the next index. After
        // the last wave, it leaves the field false without a second broadcast.
        if (!Enable)
        {
            waveIndex++;
            Messenger<bool, int>.Broadcast("force_avaleble_change", true, waveIndex, MessengerMode.DONT_REQUIRE_LISTENER);
            _enable = WaveList.Count > waveIndex;
        }
    }

    protected virtual void OnDestroy()
    {
        Messenger.RemoveListener("game_start", GameStart);
        Messenger.RemoveListener("wave_is_clear", WaveIsClear);
        Messenger.RemoveListener("next_wave_send_by_user", FastOnClick);
    }

    protected virtual void GameStart()
    {
        Messenger<int>.Broadcast("number_of_waves", WaveList.Count, MessengerMode.DONT_REQUIRE_LISTENER);
        Enable = true;
        StartSpawn();
    }

    void Start()
    {
    }

    public void StartSpawn()
    {
        // Keeping only the newest coroutine in cr means one wave loop runs at a time, and the
        // caller may be that loop itself.
        if (cr != null)
        {
            StopCoroutine(cr);
        }

        cr = StartSpawnWave();
        StartCoroutine(cr);
    }

    protected virtual bool Enable
    {
        get
        {
            return _enable;
        }
        set
        {
            _enable = value;
            Messenger<bool, int>.Broadcast("force_avaleble_change", Enable, waveIndex, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
    protected virtual IEnumerator StartSpawnWave()
    {
        if (WaveList.Count > waveIndex)
        {
            SpawnWaveItem currentSpWaveItem = WaveList[waveIndex];

            if (progressBar != null)
            {
                progressBar.SetActive(true);
            }

            if (proggressSprite != null)
            {
                proggressSprite.fillAmount = 1;
            }

            // The countdown and its fill tween from 1 to 0 are skipped for WaitClick waves and for
            // fast starts.
            if (!currentSpWaveItem.WaitClick && !FastStartWave)
            {
                if (proggressSprite != null)
                {
                    DOTween.To(() => proggressSprite.fillAmount, x => proggressSprite.fillAmount = x, 0, currentSpWaveItem.TimeBeforeTheWave);
                }
                yield return new WaitForSeconds(currentSpWaveItem.TimeBeforeTheWave);
            }
            Enable = false;

            Messenger<int, bool>.Broadcast("new_wave_start", waveIndex + 1, WaveList.Count == (waveIndex + 1), MessengerMode.DONT_REQUIRE_LISTENER);

            // A WaitClick wave polls once a second until FastStartWave is set.
            while (currentSpWaveItem.WaitClick && !FastStartWave)
            {
                yield return new WaitForSeconds(1f);
            }

            if (FastStartWave)
            {
                FastStartWave = false;
            }

            if (progressBar != null)
            {
                progressBar.SetActive(false);
            }

            List<UnitStats> statsTemp = new List<UnitStats>();

            // Unit hp is scaled by the selected mission's DifficultyFactor only on HARD missions.
            // Otherwise, or with no MissionManager, the factor is 1.
            float hpFactor = MissionManager.Link == null ? 1 : MissionManager.Link.MissionT == MissionType.HARD ? ScriptableObjectDatabase.GetMissionbyLevelS(MissionManager.Link.GetSelectMission.Level).DifficultyFactor : 1;

            int maxUnitInWave = Mathf.Max(currentSpWaveItem.SpawnCount.ToArray());
            List<float> counCreate = new List<float>();
            foreach (var item in currentSpWaveItem.SpawnCount)
            {
                counCreate.Add(0);
            }

            float maxHp = 0;
            // Items with the largest count spawn once per round. An item with count c spawns every
            // max / (c + 1) rounds, starting after round 0. With max 6 and c = 2 the step is 2, so
            // that item spawns in rounds 2 and 4. A count of 0 never spawns.
            for (int u = 0; u < maxUnitInWave; u++)
            {
                for (int i = 0; i < currentSpWaveItem.SpawnItems.Count; i++)
                {
                    if (currentSpWaveItem.SpawnCount[i] == maxUnitInWave)
                    {
                        statsTemp.Add(currentSpWaveItem.SpawnItems[i]);
                        maxHp += currentSpWaveItem.SpawnItems[i].MaxHp * hpFactor;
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
                        maxHp += currentSpWaveItem.SpawnItems[i].MaxHp * hpFactor;
                    }
                }
            }

            // The summed, scaled hp of the wave is announced before any unit spawns.
            Messenger<float>.Broadcast("AddNewWave", maxHp, MessengerMode.DONT_REQUIRE_LISTENER);

            foreach (var unitStat in statsTemp)
            {
                if (unitStat == null)
                {
                    continue;
                }
                PoolSpawner.SpawnUnit(unitStat, path, 0, hpFactor);
                yield return new WaitForSeconds(currentSpWaveItem.TimeBetweenSpawnUnit);
            }

            // The flag is true when this was the last wave.
            Messenger<int, bool>.Broadcast("new_wave_complite", waveIndex + 1, WaveList.Count <= (waveIndex + 1), MessengerMode.DONT_REQUIRE_LISTENER);

            yield return new WaitForSeconds(currentSpWaveItem.TimeToKillWave);

            // If wave_is_clear already advanced the index, Enable is true and this step is
            // skipped.
            if (!Enable)
            {
                waveIndex++;
                dopIndex++;
            }

            // Past the last wave without repeatWave, this leaves Enable false, and the restarted
            // coroutine finds no wave and only waits a frame.
            Enable = WaveList.Count > waveIndex || repeatWave;
            StartSpawn();
        }
        yield return new WaitForEndOfFrame();
    }

    public void FastOnClick()
    {
        // Ignored while paused, and while a wave is underway unless repeatWave is set. The &&
        // binds before the ||.
        if (!Enable && !repeatWave || Time.timeScale <= 0)
        {
            return;
        }

        FastStartWave = true;
        StartSpawn();
    }

    /// <summary>
    /// Appends an empty wave with default timings of 1, 5 and 5 seconds.
    /// </summary>
    void AddNew()
    {
        WaveList.Add(new SpawnWaveItem());
    }

    void Remove(int index)
    {
        WaveList.RemoveAt(index);
    }
}
