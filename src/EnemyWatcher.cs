/*
 * Counts live enemy units and the souls the Watcher reports, and decides when the battle ends.
 * Awake subscribes to messages: spawn-end raises the unit count, die-end and unspawn-end lower it
 * and may broadcast "wave_is_clear", and the Watcher's UnitsUpdated event adds collected souls.
 * CheckGameResult compares collected souls with MaxSoul, which "set_max_soul" sets and
 * "add_extra_soul" raises by one. It sends "end_game_event" at most once, latched by gameEnd.
 * OnDestroy removes the same listeners.
 */
using UnityEngine;
using System;

public class EnemyWatcher : MonoBehaviour 
{
    [SerializeField]
    Watcher watcher;
    [SerializeField]
    private int SoulCollect = 0;
    /// <summary>
    /// Spawned UnitBase objects not yet dead or unspawned; checks use &lt;= 0, so a count pushed
    /// below zero still reads as clear.
    /// </summary>
    private int unitsSpawnCoun = 0;
    /// <summary>
    /// Overwritten by every "new_wave_complite" message, so a later message with lastWave false
    /// resets it.
    /// </summary>
    private bool waveComplite = false;
    /// <summary>
    /// Once set, spawn and death events are ignored and no second end event is sent.
    /// </summary>
    private bool gameEnd = false;
    private int MaxSoul = 10;
	
	void Awake () 
    {
		// Falls back to a Watcher on the same GameObject; without one, souls are never collected
		// but units are still counted.
		if (watcher == null) 
        {
			watcher = GetComponent<Watcher>();
		}

		if (watcher != null) 
        {
			watcher.UnitsUpdated += UnitsUpdated;
		}
        // OnDestroy removes these with the same keys and delegate types; the two lists must change
        // together.
        Messenger<int>.AddListener("set_max_soul", SetMaxSoul);
        Messenger.AddListener("add_extra_soul", AddExtraSoul);
        Messenger<int, bool>.AddListener("new_wave_complite", NewWaveComplite);
        Messenger<UnitBase>.AddListener ("Object_Die_End", UnitDieEnd);
        // An unspawn is counted like a death, so removed units also lower the count.
        Messenger<UnitBase>.AddListener ("UnspawnEnd", UnitDieEnd);
		Messenger<IBaseInfo>.AddListener ("Object_Spawn_End", UnitSpawnEnd);
	}

    private void SetMaxSoul(int max)
    { 
        MaxSoul = max;
    }

    private void AddExtraSoul()
    {
        MaxSoul+=1;
    }

    public void OnDestroy()
    {
        Messenger<int>.RemoveListener("set_max_soul", SetMaxSoul);
        Messenger.RemoveListener("add_extra_soul", AddExtraSoul);
        Messenger<int, bool>.RemoveListener("new_wave_complite", NewWaveComplite);
        Messenger<UnitBase>.RemoveListener("Object_Die_End", UnitDieEnd);
        Messenger<UnitBase>.RemoveListener("UnspawnEnd", UnitDieEnd);
        Messenger<IBaseInfo>.RemoveListener("Object_Spawn_End", UnitSpawnEnd);
    }

    private void NewWaveComplite(int level, bool lastWave) 
    {
        waveComplite = lastWave;
    }

    private void UnitSpawnEnd(IBaseInfo info)
    {
        // Spawn events whose info is not a UnitBase are not counted.
        UnitBase unit = info as UnitBase;

        if (gameEnd)
        {
            return;
        }
        if (unit != null)
        {
            unitsSpawnCoun++;
        }
    }

    private void UnitDieEnd(UnitBase unit)
    {
        if (unit == null)
        {
            return;
        }
        if (gameEnd)
        {
            return;
        }
		if (unit != null)
		{
			unitsSpawnCoun--;	
		}
        if (unitsSpawnCoun <= 0)
        {
            Messenger.Broadcast ("wave_is_clear", MessengerMode.DONT_REQUIRE_LISTENER);
        }
        // Deaths only trigger a result check after the last wave is flagged; e.g. count 1→0 with
        // waveComplite true ends the game with the souls kept.
        if (waveComplite)
        { 
            CheckGameResult();
        }
    }

    private void CheckGameResult()
    {
        if (gameEnd)
        {
            return;
        }
        // Soul loss is checked first: MaxSoul 10 and SoulCollect 10 ends with 0 kept even while
        // units remain.
        if (MaxSoul <= SoulCollect)
        {
            gameEnd = true;
            Messenger<int, int>.Broadcast("end_game_event", MaxSoul, 0,MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else if (unitsSpawnCoun <= 0 && waveComplite)
        { 
            gameEnd = true;
            // Example: MaxSoul 10, SoulCollect 3 sends 10 and 7.
            Messenger<int, int>.Broadcast("end_game_event", MaxSoul, MaxSoul - SoulCollect,MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

	private void UnitsUpdated (Watcher watcher)
    {
        try
        {
            // Iterates over a copy, so changes to watcher.units made while the loop runs do not
            // break the enumeration.
            foreach (IBaseControl baseControl in new System.Collections.Generic.List<IBaseControl>(watcher.units))
            {
                UnitBase unitControl = baseControl as UnitBase;
                if (unitControl != null && unitControl.HaveSoul)
                {
                    // Clearing the flag keeps the same unit from being counted twice if it is
                    // reported again.
                    unitControl.HaveSoul = false;
                    Messenger.Broadcast("SoulLost", MessengerMode.DONT_REQUIRE_LISTENER);
                    SoulCollect++;
                    UpdateSouls();
                }
                if (unitControl != null && unitControl.IsExitMove)
                {
                    unitControl.DieOnReachedTheExit();
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex);
        }
        if (watcher != null && watcher.units != null)
        {
            // Emptied after handling, even after an exception, so the same entries are not
            // processed on the next update.
            watcher.units.Clear();
        }
	}

    private void UpdateSouls()
    {
        CheckGameResult();
    }
}
