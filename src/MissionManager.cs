/*
 * Tracks progress for each mission: stars, hard-mode stars, challenge completion and lock state.
 * Each mission is stored as XML in PlayerPrefs under its LevelKey, and rewards are paid when a
 * game ends. The first instance becomes Link and builds missionItems from listMission in Awake. It
 * then reacts to message-bus events: init_window supplies the window, force_avaleble_change_r
 * records the infinity wave reached, and end_game_event runs MissionComplete. SetMission passes
 * StartLevel to the window as the start callback, and StartLevel loads the selected mission's
 * scene. Saving a mission that has stars also unblocks the mission after it in the list.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine.SceneManagement;

/// <summary>
/// Selects the reward rules in MissionComplete and the starting souls in SetMission; INFINITY runs
/// are paid only through CollectGold.
/// </summary>
public enum MissionType
{
    NORMAL,
    CHALIENGE,
    HARD,
    INFINITY
}

public class MissionManager : MonoBehaviour 
{
	/// <summary>
	/// Set by the first Awake and read by SetOpenMissionS and by other classes that reach the
	/// manager.
	/// </summary>
	public static MissionManager Link = null;
    /// <summary>
    /// When true, FullLoading ignores stored progress and writes zeroed records back; it is read
    /// from the clear_start pref, which counts as true when the pref is absent.
    /// </summary>
    private bool clearStart = false;

    /// <summary>
    /// Set by SetMission or SetFirstMission; MissionComplete rewards and saves this record.
    /// </summary>
    private MissionItem selectMission;
    [SerializeField]
    private MissionWindow window;

    public List<Mission> listMission = new List<Mission> ();
    public int MaxSoul = 10;
    public int Soul = 10;
    public MissionType MissionT;
    /// <summary>
    /// Runtime records in listMission order; the entry at index i + 1 is the one ActivateMission
    /// unblocks after index i.
    /// </summary>
    private List<MissionItem> missionItems = new List<MissionItem>();

    void Awake()
    {
        if(clearStart) SaveAllMission();
        // The first instance loads progress, registers its handlers and survives scene loads; any
        // later copy destroys this component so that only Link handles the events.
        if(!Link){
            clearStart = PlayerPrefs.GetInt("clear_start", 1) == 1;
            Link = this;
            FullLoading();
            Messenger<int, int>.AddListener("end_game_event", MissionComplete);
            Messenger<bool, int, int>.AddListener("force_avaleble_change_r", ForceAvalebleStateChangeR);
            Messenger<MissionWindow>.AddListener("init_window", InitWindow);
 			DontDestroyOnLoad(this);
		} else {
			Destroy(this);
		}
	}

    private void InitWindow(MissionWindow wnd)
    {
        window = wnd;
    }

    private bool destroy = false;

    /// <summary>
    /// Highest infinity wave reported by force_avaleble_change_r; CollectGold pays from it and
    /// stores it as a new best.
    /// </summary>
    private int dopLevel = 0;

    void ForceAvalebleStateChangeR(bool state, int level, int dopLevels)
    {
        dopLevel = dopLevels;
    }

    private void OnDestroy()
    {
        Messenger<int, int>.RemoveListener("end_game_event", MissionComplete);
        Messenger<MissionWindow>.RemoveListener("init_window", InitWindow);
        Messenger<bool, int, int>.RemoveListener("force_avaleble_change_r", ForceAvalebleStateChangeR);
    }

    /// <summary>
    /// Converts the souls left into 0 to 3 stars: none left is 0, under 40% of maxSoul is 1, under
    /// 90% is 2, otherwise 3. With maxSoul 10, soul 3 gives 1 star, 8 gives 2 and 9 gives 3.
    /// Without a selected mission, a non-infinity game pays nothing but still broadcasts
    /// level_complite.
    /// </summary>
    private void MissionComplete(int maxSoul, int soul)
    {
        int countStart = 0;
        int gold = 0;
        int crystal = 0;
        if (MissionT != MissionType.INFINITY)
        {
            if (soul == 0)
            {
                countStart = 0;
            }
            else if (soul < maxSoul * 0.4f)
            {
                countStart = 1;
            }
            else if (soul < maxSoul * 0.9f)
            {
                countStart = 2;
            }
            else
            {
                countStart = 3;
            }
            if (selectMission != null)
            {

                // Integer division scales gold by stars: Gold 100 with 2 stars gives 200 / 3 = 66.
                gold = selectMission.mission.Gold * countStart / 3;
               
                if (MissionT == MissionType.HARD)
                {
                    // Hard mode pays crystals only for stars above the previous hard best, then
                    // scales both rewards by the mission's GoldFactor. With a best of 1, a new
                    // result of 3 and CrystalPerStar 5, the crystals are 10 before the factor.
                    crystal = countStart > selectMission.StarsInHardMode ? selectMission.mission.CrystalPerStar * (countStart - selectMission.StarsInHardMode) : 0;
                    crystal = (int)(crystal * ScriptableObjectDatabase.GetMissionbyLevelS(selectMission.Level).GoldFactor);
                    gold = (int)(gold * ScriptableObjectDatabase.GetMissionbyLevelS(selectMission.Level).GoldFactor);
                    selectMission.StarsInHardMode = countStart > selectMission.StarsInHardMode ? countStart : selectMission.StarsInHardMode;
                }
                else if (MissionT == MissionType.CHALIENGE)
                {
                    // A challenge pays full gold and three stars' worth of crystals only once, on
                    // the first run with at least one star; later runs pay nothing.
                    if (!selectMission.CompliteChallenge && countStart > 0)
                    {
                        gold = selectMission.mission.Gold;
                        crystal = selectMission.mission.CrystalPerStar * 3;
                        selectMission.CompliteChallenge = true;
                    }
                    else
                    {
                        gold = 0;
                        crystal = 0;
                    }
                }
                else
                {
                    // Normal mode pays crystals only for newly gained stars and never lowers the
                    // stored best.
                    crystal = countStart > selectMission.Stars ? selectMission.mission.CrystalPerStar * (countStart - selectMission.Stars) : 0;
                    selectMission.Stars = countStart > selectMission.Stars ? countStart : selectMission.Stars;
                }
                // Saving here also unblocks the next mission in memory once this one has stars.
                SaveMision(selectMission);
                Messenger<int, ResourceOrigin>.Broadcast("add_gold_event", gold, ResourceOrigin.Earned, MessengerMode.DONT_REQUIRE_LISTENER);
                Messenger<int, ResourceOrigin>.Broadcast("add_crystal_event", crystal, ResourceOrigin.Earned, MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
        else
        {
            gold = CollectGold();
            Messenger<int, ResourceOrigin>.Broadcast("add_gold_event", gold, ResourceOrigin.Earned, MessengerMode.DONT_REQUIRE_LISTENER);
        }

        // Any exception from the completion listeners is logged and swallowed so the game-end flow
        // is not interrupted.
        try{
            Messenger<int, int, int>.Broadcast("level_complite", countStart, gold, crystal, MessengerMode.DONT_REQUIRE_LISTENER);
        }catch (Exception e) {
            Debug.LogError(e);
        }
    }
    private int minGold = 30;
    private int step = 5;
    private float minTime = 1.5f;
    private XmlSerializer serializer = new XmlSerializer(typeof(MissionItem));
    private string data_strign = string.Empty;
    private MissionItem data = new MissionItem();

    private int CollectGold()
    {
        // The previous best wave, rounded down to a multiple of step and read before the best is
        // updated; a stored 13 gives 10.
        int lastLevel = (PlayerPrefs.GetInt(PlayGamesScript.INFINITY_TAG, 0) / step) * step;
     
        if(PlayerPrefs.GetInt(PlayGamesScript.INFINITY_TAG, 0) < dopLevel) {
            PlayerPrefs.SetInt(PlayGamesScript.INFINITY_TAG, this.dopLevel);
        }
        // Wave 2 pays the minimum and waves below 2 pay nothing. Later waves pay 30 + floor(6 *
        // (wave + 1)^1.45), so wave 3 with no earlier best gives 30 + floor(44.78) = 74. When
        // there is an earlier best, the same curve's value at that rounded best is subtracted, so
        // only progress past it pays.
        if (dopLevel == 2)
        {
            return minGold;
        }
        else if (dopLevel > 2)
        {
            if (lastLevel > 0)
            {
                // Never below minGold, which a run ending at or below lastLevel gets.
                return Mathf.Max(minGold, minGold + ((int)(6 * (Mathf.Pow(dopLevel + 1, 1.45f)))) - ((int)(6 * (Mathf.Pow(lastLevel + 1, 1.45f)))));
            }
            else
            {
                return minGold + ((int)(6 * (Mathf.Pow(dopLevel + 1, 1.45f))));
            }
        }
        return 0;
    }

    /// <summary>
    /// Linear search by LevelName; returns the first match, or null when none matches.
    /// </summary>
    public Mission GetMission(string key)
    {
        foreach (var item in listMission)
        {
            if (item.LevelName == key)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Counts the leading run of missions that have normal stars, loading each record from
    /// PlayerPrefs by level number from 1 to N. Stars of [3,2,0,3] give 2; hard-mode stars are not
    /// counted.
    /// </summary>
    public static int CompletedMissionsCount
    {
        get
        {
            MissionItem[] temp 
                = new MissionItem[ScriptableObjectDatabase.Link.MyMissions.Length];

            for (int i = 0; i < temp.Length; i++)
            {
                temp[i] = LoadMission(i + 1);
                if (temp[i].Stars == 0)
                {
                    return i;
                }
            }
            return temp.Length;
        }
    }

    public int GetCountStarsHardMissionComplite()
    {
        var res = 0;
        foreach (var item in missionItems)
        {
            if (item.StarsInHardMode > 0)
            {
                res += item.StarsInHardMode;
            }
        }
        return res;
    }
	public int GetCountHardMissionComplite ()
	{
		var res = 0;
		foreach (var item in missionItems)
		{
			if (item.StarsInHardMode > 0)
			{
				res ++;
			}
		}
		return res;
	}

	/// <summary>
	/// A mission counts as completed when it has stars in either mode.
	/// </summary>
	public int GetCountMissionComplite ()
	{
		var res = 0;
		foreach (var item in missionItems)
		{
			if (item.Stars > 0 || item.StarsInHardMode > 0)
			{
				res ++;
			}
		}
		return res;
	}
	/// <summary>
	/// Walks the missions in order and stops at the first uncompleted one, returning the Gold of
	/// the last completed mission before it; returns 0 when the first mission is uncompleted.
	/// </summary>
	public int GetGoldOnLastMissionComlite ()
	{
		var res = 0;
		foreach (var item in missionItems)
		{
			if (item.Stars > 0 || item.StarsInHardMode > 0)
			{
				res = item.mission.Gold;
			}
			else
			{
				break;
			}
		}
		return res;
	}

    MissionItem GetMissionItem(string key)
    {
        foreach (var item in missionItems)
        {
            if (item.LevelKey == key)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Changes to the returned list don't affect the manager's list, but the MissionItem objects
    /// are shared, so edits to them do reach it.
    /// </summary>
    public List<MissionItem> AllMission
    {
        get { return new List<MissionItem>(missionItems); }
    }

    #region // dev методы для установки уровней
    /// <summary>
    /// Rewrites stored progress: levels startLevel through EndLevel get 3 stars, levels above
    /// EndLevel get 0, and levels below startLevel keep their stored stars. Each level after the
    /// first is blocked exactly when the level before it has no stars. The result replaces Link's
    /// list when an instance exists and is written to PlayerPrefs.
    /// </summary>
    public static void SetOpenMissionS(int EndLevel, int startLevel = 0)
    {
        
        MissionItem[] temp = new MissionItem[ScriptableObjectDatabase.Link.MyMissions.Length];

        for (int i = 0; i < temp.Length; i++)
        {
            temp[i] = LoadMission(i + 1);
            if (i + 1 >= startLevel && i + 1 <= EndLevel)
            {
                temp[i].Stars = 3;
            }
            if (i + 1 > EndLevel)
            {
                temp[i].Stars = 0;
            }
            if (i > 0)
            {
                temp[i].IsBlock = (temp[i - 1].Stars == 0);
            }
        }

        // The first level is forced open only when the range starts at 1. A startLevel of 0 still
        // stars it through the loop but leaves its block flag as loaded.
        if (startLevel == 1)
        {
            temp[0].Stars = 3;
            temp[0].IsBlock = false;
        }

        XmlSerializer serializer = new XmlSerializer(typeof(MissionItem));
        if (Link != null)
        {
            Link.missionItems = new List<MissionItem>(temp);
        }
        foreach (var item in temp)
        {
            if (item != null)
            {
                using (StringWriter writer = new StringWriter())
                {
                    serializer.Serialize(writer, item);
                    PlayerPrefs.SetString(item.LevelKey, writer.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Gives the first level missions 3 stars and the rest 0 without touching block flags, then
    /// saves them all; each save unblocks the mission after a starred one.
    /// </summary>
    public void SetOpenMission(int level)
    {
        for (int i = 0; i < missionItems.Count; i++)
        {
            if (missionItems[i] != null)
            {
                missionItems[i].Stars = (i < level) ? 3 : 0;

            }
        }
        SaveAllMission();
    }
    #endregion

    /// <summary>
    /// Picks the first mission in list order and broadcasts its soul count and start energy.
    /// </summary>
    public void SetFirstMission()
    {
        selectMission = AllMission[0];
        Messenger<int, int>.Broadcast("set_misssion_start_data", AllMission[0].mission.CountSoul, AllMission[0].mission.StartEnergy, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public MissionItem GetSelectMission
    {
        get { return selectMission; }
    }

    /// <summary>
    /// Challenge state is None when the mission has no challenge, Complite once it was completed,
    /// otherwise NonComplite.
    /// </summary>
    public void SetMission(MissionItem item, MissionType type)
    {
        MissionT = type;
        ChaliangeState cs = (item.mission.HaveChalange) ? ((item.CompliteChallenge) ? ChaliangeState.Complite : ChaliangeState.NonComplite) : ChaliangeState.None;
        selectMission = item;
        // The unit stats pool for the mission's level supplies the per-element unit counts shown
        // in the window.
        UnitStatsPool pull = MyAssetStaticManager.Link.GetUnitStatsPoolByLevel(item.mission.Level);

        int air = pull.AirUnit;
        int water = pull.WaterUnit;
        int earth = pull.EarthUnit;
        int fire = pull.FireUnit;

        // Persists the level and the starting souls; challenge runs start with CountSoulChallenge
        // instead of CountSoul.
        PlayerPrefs.SetInt("start_mission_level", item.mission.Level);
        PlayerPrefs.SetInt("start_soul", (type == MissionType.CHALIENGE) ? item.mission.CountSoulChallenge : item.mission.CountSoul);

        // StartLevel is handed to the window as the callback that begins the run; the last
        // argument marks infinity mode.
        window.SetMission(item.mission.Level + string.Empty, cs, item.Stars, item.StarsInHardMode, pull.Count, air, water, earth, fire, StartLevel, MissionT == MissionType.INFINITY);
    }

    /// <summary>
    /// Resolves the level's name from the database, so the key is LevelName_level, the same key
    /// FullLoading reads.
    /// </summary>
    private static MissionItem LoadMission(int level)
    {
        return LoadMission(ScriptableObjectDatabase.GetMissionbyLevelS(level).LevelName, level);
    }

    /// <summary>
    /// Returns a copy of the stored record, block flag included, when one exists. Otherwise it
    /// returns a fresh record with no stars whose IsBlock keeps the class default of true.
    /// </summary>
    private static MissionItem LoadMission(string name, int level)
    {
        Debug.LogError("LoadMission");
        MissionItem item = new MissionItem();
        XmlSerializer serializer = new XmlSerializer(typeof(MissionItem));
        var data_strign = PlayerPrefs.GetString(name + "_" + level);
        MissionItem data = new MissionItem();
        if (data_strign.Length > 0)
        {
            using (StringReader reader = new StringReader(data_strign))
            {
                data = serializer.Deserialize(reader) as MissionItem;
            }
            item.Stars = data.Stars;
            item.LevelKey = data.LevelKey;
            item.Level = data.Level;
            item.StarsInHardMode = data.StarsInHardMode;
            item.CompliteChallenge = data.CompliteChallenge;
            item.LevelName = data.LevelName;
            item.IsBlock = data.IsBlock;
        }
        else
        {
            item.Stars = 0;
            item.StarsInHardMode = 0;
            item.CompliteChallenge = false;
            item.Level = level;
            item.LevelKey = name + "_" + level;
            item.LevelName = name;
        }
        return item;
    }

    private void StartLevel()
    {
        StatisticsManager.Link.GAMES_PLAYED++;
        StartCoroutine(LoadLevelWithProgress());
    }

    /// <summary>
    /// Loads the scene with activation held back. Unity reports progress 0.9 until activation is
    /// allowed, so the loop waits for the load to finish and then keeps the loading view up for
    /// minTime more. Time scale is restored first because WaitForSeconds uses scaled time and would
    /// never finish while time scale is 0.
    /// </summary>
    private IEnumerator LoadLevelWithProgress()
    {
        Messenger.Broadcast("show_loading_view", MessengerMode.DONT_REQUIRE_LISTENER);

        AsyncOperation async = SceneManager.LoadSceneAsync(selectMission.mission.LevelName, LoadSceneMode.Single);
        async.allowSceneActivation = false;
        if (Time.timeScale == 0)
            Time.timeScale = 1;
        while (async.progress < 0.9f)
        {
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(minTime);
        async.allowSceneActivation = true;
    }

    private void SaveAllMission()
    {
        foreach (var item in missionItems)
        {
            SaveMision(item);
        }
    }

    /// <summary>
    /// ActivateMission runs first. Its change to the next mission stays in memory until that
    /// mission is saved; only this item is written here, under its LevelKey.
    /// </summary>
    private void SaveMision(MissionItem item)
    {
        ActivateMission(item);
        XmlSerializer serializer = new XmlSerializer(typeof(MissionItem));
        if (item != null)
        {
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, item);
                PlayerPrefs.SetString(item.LevelKey, writer.ToString());
            }
        }
    }

    /// <summary>
    /// Finds the item by LevelKey and, if it has stars in either mode and is not the last entry,
    /// unblocks the following entry; this method never sets a block flag to true.
    /// </summary>
    private void ActivateMission(MissionItem item)
    {
        for (int i = 0; i < missionItems.Count; i++)
        {
            if (missionItems[i].LevelKey == item.LevelKey && (i + 1 < missionItems.Count))
            {
                if (item.Stars > 0 || item.StarsInHardMode > 0)
                {
                    missionItems[i + 1].IsBlock = false;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds missionItems in listMission order. Block flags are recomputed rather than read: the
    /// first mission is open, and every mission after the first one with no stars in either mode is
    /// blocked, so stars of [3,0,2] give blocked [false,false,true]. With clearStart, stored
    /// records are ignored and the zeroed records are written back.
    /// </summary>
    private void FullLoading()
    {
        missionItems.Clear();
        bool isBlock = false;
        foreach (var mission in listMission)
        {
            MissionItem item = new MissionItem();
            data_strign = PlayerPrefs.GetString(mission.LevelName + "_" + mission.Level);
            if (data_strign.Length > 0 && !clearStart)
            {
                using (StringReader reader = new StringReader(data_strign))
                {
                    data = serializer.Deserialize(reader) as MissionItem;
                }
                item.Stars = data.Stars;
                item.LevelKey = data.LevelKey;
                item.Level = data.Level;
                item.StarsInHardMode = data.StarsInHardMode;
                item.LevelName = data.LevelName;
                item.CompliteChallenge = data.CompliteChallenge;
            }
            else
            {
                item.StarsInHardMode = 0;
                item.Stars = 0;
                item.CompliteChallenge = false;
                item.Level = mission.Level;
                item.LevelKey = mission.LevelName + "_" + mission.Level;
                item.LevelName = mission.LevelName;
            }
            item.IsBlock = isBlock;
            if (item.Stars == 0 && item.StarsInHardMode == 0)
            {
                isBlock = true;
            }
            if (clearStart){
                SaveMision(item);
            }
            missionItems.Add(item);
        }
    }

	/// <summary>
	/// Performs the same rebuild spread over frames, yielding before the loop and after missions 1,
	/// 11, 21 and so on; here only normal stars decide blocking.
	/// </summary>
	IEnumerator FullLoadingCoroutine ()
	{	
		missionItems.Clear();
		bool isBlock = false;
		yield return new WaitForEndOfFrame ();
		var counter = 0;
		foreach (var mission in listMission)
		{
			MissionItem item = new MissionItem();
			XmlSerializer serializer = new XmlSerializer(typeof(MissionItem));
			var data_strign = PlayerPrefs.GetString(mission.LevelName + "_" + mission.Level);
			MissionItem data = new MissionItem();
			if (data_strign.Length > 0 && !clearStart)
			{
				using (StringReader reader = new StringReader(data_strign))
				{
					data = serializer.Deserialize(reader) as MissionItem;
				}
				item.Stars = data.Stars;
				item.StarsInHardMode = data.StarsInHardMode;
				item.LevelKey = data.LevelKey;
				item.Level = data.Level;
				item.LevelName = data.LevelName;
				item.CompliteChallenge = data.CompliteChallenge;
			}
			else
			{
				item.Stars = 0;
				item.StarsInHardMode = 0;
				item.Level = mission.Level;
				item.LevelKey = mission.LevelName + "_" + mission.Level;
				item.LevelName = mission.LevelName;
				item.CompliteChallenge = false;
			}
			item.IsBlock = isBlock;
			if (item.Stars == 0)
			{
				isBlock = true;
			}
			if (clearStart){
				SaveMision(item);
			}
			missionItems.Add(item);
			if (counter % 10 == 0)
			{
				yield return new WaitForEndOfFrame ();
			}
			counter ++;
		}
	}
}

/// <summary>
/// Progress record serialized to XML. XmlSerializer stores the public fields and skips mission,
/// which has only a getter and looks up the static data by Level on each read.
/// </summary>
public class MissionItem {
    public string LevelName;
    public string LevelKey;
    public int Level;
    public int Stars;
    public int StarsInHardMode;
    public bool CompliteChallenge;
    /// <summary>
    /// New records start blocked; FullLoading overrides this flag, while LoadMission keeps it when
    /// nothing is stored.
    /// </summary>
    public bool IsBlock = true;

    public Mission mission
    {
        get
        {
            return ScriptableObjectDatabase.GetMissionbyLevelS(Level);
        }
    }
}
