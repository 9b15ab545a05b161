/*
 * Every counter is a property over PlayerPrefs, so each increment reads the stored value, adds to
 * it, and writes and saves it at once. Awake subscribes the handlers to Messenger only for the
 * Link instance, and OnDestroy removes the same subscriptions, so handlers run once per broadcast.
 * Each handler bumps one or more counters. The list of bases built in the current game lives only
 * in memory and is cleared on game_start.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Play statistics, kept in PlayerPrefs under the AllPlayerPreffKeys keys and counted from the
/// game's messages. Only the first instance becomes Link, survives scene loads and listens; the
/// counters read the same keys from any instance.
/// </summary>
public class StatisticsManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later instance sees it already set and removes itself.
    /// </summary>
    public static StatisticsManager Link;

    /// <summary>
    /// Basis names of the towers built since the last game_start.
    /// </summary>
    private List<string> basisInGame = new List<string>();

    void Awake()
    {
        if (Link == null)
        {
            Link = this;
            // Passing the component still keeps its whole GameObject alive across scene loads.
            DontDestroyOnLoad(this);
            // Reached once per run, since Link is static and only the first instance gets here, so
            // this counts app launches.
            APP_STARTED++;

            // Every subscription here has a matching RemoveListener in OnDestroy with the same
            // name and type arguments; adding a message means adding both.
            Messenger<IBaseInfo>.AddListener("Object_Die_Start", ObjectDieStart);
            Messenger<TowerBase>.AddListener("TowerBuild", TowerBuild);
            Messenger<TowerBase>.AddListener("tower_sale", TowerSale);
            Messenger<int>.AddListener("EnergySpent", EnergySpent);
            Messenger.AddListener("SoulLost", SoulLost);
            Messenger.AddListener("door_opened", DoorOpened);
            Messenger.AddListener("game_start", GameStart);
            Messenger<int, bool>.AddListener("new_wave_complite", WaveComplite);
            Messenger<int, int>.AddListener("end_game_event", EndGame);
            Messenger<int, int, int>.AddListener("level_complite", LevelComplite);
            Messenger<int, ResourceOrigin>.AddListener("add_gold_event", AddGold);
            Messenger<int, ResourceOrigin>.AddListener("add_crystal_event", AddCrystal);
            Messenger<int>.AddListener("spend_gold_event", SpendGold);
        }
        else
        {
            // Destroys only this component, as the other holders do.
            Destroy(this);
        }
    }

    void OnDestroy()
    {
        // Only Link subscribed, so a duplicate removed in Awake has nothing to unsubscribe.
        if (Link != this)
        {
            return;
        }
        Messenger<IBaseInfo>.RemoveListener("Object_Die_Start", ObjectDieStart);
        Messenger<TowerBase>.RemoveListener("TowerBuild", TowerBuild);
        Messenger<TowerBase>.RemoveListener("tower_sale", TowerSale);
        Messenger<int>.RemoveListener("EnergySpent", EnergySpent);
        Messenger.RemoveListener("SoulLost", SoulLost);
        Messenger.RemoveListener("door_opened", DoorOpened);
        Messenger.RemoveListener("game_start", GameStart);
        Messenger<int, bool>.RemoveListener("new_wave_complite", WaveComplite);
        Messenger<int, int>.RemoveListener("end_game_event", EndGame);
        Messenger<int, int, int>.RemoveListener("level_complite", LevelComplite);
        Messenger<int, ResourceOrigin>.RemoveListener("add_gold_event", AddGold);
        Messenger<int, ResourceOrigin>.RemoveListener("add_crystal_event", AddCrystal);
        Messenger<int>.RemoveListener("spend_gold_event", SpendGold);
    }

    /// <summary>
    /// Made once, on first use, and kept.
    /// </summary>
    public string ID
    {
        get
        {
            // A missing key reads as an empty string, so the first read of the ID creates and
            // stores a new GUID.
            if (PlayerPrefs.GetString(AllPlayerPreffKeys.ID) == string.Empty)
            {
                PlayerPrefs.SetString(AllPlayerPreffKeys.ID, System.Guid.NewGuid().ToString());
                // Saved at once so that every later read returns the same ID.
                PlayerPrefs.Save();
            }
            return PlayerPrefs.GetString(AllPlayerPreffKeys.ID);
        }
    }

    /// <summary>
    /// Only GAMES_PLAYED and LEVELS_COMPLETED can be set from outside; the other counters change
    /// only through this class's handlers.
    /// </summary>
    public int GAMES_PLAYED { get { return Get(AllPlayerPreffKeys.GAMES_PLAYED); } set { Set(AllPlayerPreffKeys.GAMES_PLAYED, value); } }
    public int APP_STARTED { get { return Get(AllPlayerPreffKeys.APP_STARTED); } private set { Set(AllPlayerPreffKeys.APP_STARTED, value); } }
    public int ENEMIES_KILLED { get { return Get(AllPlayerPreffKeys.ENEMIES_KILLED); } private set { Set(AllPlayerPreffKeys.ENEMIES_KILLED, value); } }
    public int TOWERS_BUILD { get { return Get(AllPlayerPreffKeys.TOWERS_BUILD); } private set { Set(AllPlayerPreffKeys.TOWERS_BUILD, value); } }
    public int TOWERS_SOLD { get { return Get(AllPlayerPreffKeys.TOWERS_SOLD); } private set { Set(AllPlayerPreffKeys.TOWERS_SOLD, value); } }
    public int ENERGY_SPENT { get { return Get(AllPlayerPreffKeys.ENERGY_SPENT); } private set { Set(AllPlayerPreffKeys.ENERGY_SPENT, value); } }
    public int GAMES_WON { get { return Get(AllPlayerPreffKeys.GAMES_WON); } private set { Set(AllPlayerPreffKeys.GAMES_WON, value); } }
    public int SOULS_LOST { get { return Get(AllPlayerPreffKeys.SOULS_LOST); } private set { Set(AllPlayerPreffKeys.SOULS_LOST, value); } }
    public int GOLD_EARNED { get { return Get(AllPlayerPreffKeys.GOLD_EARNED); } private set { Set(AllPlayerPreffKeys.GOLD_EARNED, value); } }
    public int GOLD_BOUGHT { get { return Get(AllPlayerPreffKeys.GOLD_BOUGHT); } private set { Set(AllPlayerPreffKeys.GOLD_BOUGHT, value); } }
    public int GOLD_ADVETISED { get { return Get(AllPlayerPreffKeys.GOLD_ADVETISED); } private set { Set(AllPlayerPreffKeys.GOLD_ADVETISED, value); } }
    public int CRYSTAL_EARNED { get { return Get(AllPlayerPreffKeys.CRYSTAL_EARNED); } private set { Set(AllPlayerPreffKeys.CRYSTAL_EARNED, value); } }
    public int CRYSTAL_BOUGHT { get { return Get(AllPlayerPreffKeys.CRYSTAL_BOUGHT); } private set { Set(AllPlayerPreffKeys.CRYSTAL_BOUGHT, value); } }
    public int GOLD_SPENT { get { return Get(AllPlayerPreffKeys.GOLD_SPENT); } private set { Set(AllPlayerPreffKeys.GOLD_SPENT, value); } }
    public int WAVES_ELEMINATED { get { return Get(AllPlayerPreffKeys.WAVES_ELEMINATED); } private set { Set(AllPlayerPreffKeys.WAVES_ELEMINATED, value); } }
    public int LEVELS_COMPLETED { get { return Get(AllPlayerPreffKeys.LEVELS_COMPLETED); } set { Set(AllPlayerPreffKeys.LEVELS_COMPLETED, value); } }
    public int DOOR_OPENED { get { return Get(AllPlayerPreffKeys.DOOR_OPENED); } private set { Set(AllPlayerPreffKeys.DOOR_OPENED, value); } }
    /// <summary>
    /// Stars of the last finished game.
    /// </summary>
    public int LAST_GAME_STARS { get { return Get(AllPlayerPreffKeys.LAST_GAME_STARS); } private set { Set(AllPlayerPreffKeys.LAST_GAME_STARS, value); } }
    /// <summary>
    /// Souls left at the end of the last game.
    /// </summary>
    public int LAST_GAME_SOUL_SAFE { get { return Get(AllPlayerPreffKeys.LAST_GAME_SOUL_SAFE); } private set { Set(AllPlayerPreffKeys.LAST_GAME_SOUL_SAFE, value); } }

    /// <summary>
    /// Different bases built in the current (or last) game; not saved.
    /// </summary>
    public int CountUniqBasisInOneGame
    {
        get { return basisInGame.Count; }
    }

    private int Get(string key)
    {
        // A key never written reads as 0, so every counter starts from zero.
        return PlayerPrefs.GetInt(key, 0);
    }

    private void Set(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        // Each write is saved immediately, so frequent events such as kills also write to storage
        // each time.
        PlayerPrefs.Save();
    }

    private void ObjectDieStart(IBaseInfo baseInfo)
    {
        // Only deaths of UnitBase objects count as kills; other dying objects are ignored.
        if (baseInfo is UnitBase)
        {
            ENEMIES_KILLED++;
        }
    }

    private void TowerBuild(TowerBase tower)
    {
        TOWERS_BUILD++;
        string basis = tower.MyPrototype.MyBasis.Name;
        // Besides the total, each basis has its own counter under a key built from its name: two
        // towers of the same basis add 2 to that key.
        Set(AllPlayerPreffKeys.BasisUses(basis), Get(AllPlayerPreffKeys.BasisUses(basis)) + 1);
        // The check keeps the list free of duplicates, so its Count is the number of different
        // bases, not of towers.
        if (!basisInGame.Contains(basis))
        {
            basisInGame.Add(basis);
        }
    }

    private void TowerSale(TowerBase tower)
    {
        TOWERS_SOLD++;
    }

    private void EnergySpent(int energy)
    {
        ENERGY_SPENT += energy;
    }

    private void SoulLost()
    {
        SOULS_LOST++;
    }

    private void DoorOpened()
    {
        DOOR_OPENED++;
    }

    private void GameStart()
    {
        // Cleared only at game start, so after a game ends the count still reflects that game.
        basisInGame.Clear();
    }

    private void WaveComplite(int wave, bool last)
    {
        // Each completed wave adds one; the wave number and the last-wave flag are not used.
        WAVES_ELEMINATED++;
    }

    private void EndGame(int maxSoul, int soul)
    {
        // Only the souls left are stored; maxSoul is not kept.
        LAST_GAME_SOUL_SAFE = soul;
    }

    /// <summary>
    /// A game with at least one star is won.
    /// </summary>
    private void LevelComplite(int stars, int gold, int crystal)
    {
        // Stored even when zero, so a lost game overwrites the previous star count.
        LAST_GAME_STARS = stars;
        if (stars > 0)
        {
            GAMES_WON++;
        }
    }

    private void AddGold(int gold, ResourceOrigin origin)
    {
        // Advertised and Bought gold have their own counters; Earned gold, and any other origin,
        // goes to GOLD_EARNED.
        if (origin == ResourceOrigin.Advertised)
        {
            GOLD_ADVETISED += gold;
        }
        else if (origin == ResourceOrigin.Bought)
        {
            GOLD_BOUGHT += gold;
        }
        else
        {
            GOLD_EARNED += gold;
        }
    }

    private void AddCrystal(int crystal, ResourceOrigin origin)
    {
        // Only Earned and Bought crystals are counted; crystals of any other origin leave no trace
        // here.
        if (origin == ResourceOrigin.Earned)
        {
            CRYSTAL_EARNED += crystal;
        }
        else if (origin == ResourceOrigin.Bought)
        {
            CRYSTAL_BOUGHT += crystal;
        }
    }

    private void SpendGold(int gold)
    {
        // Added as given, so the total is the sum of every amount broadcast on spend_gold_event.
        GOLD_SPENT += gold;
    }
}
