/*
 * Drives Google Play Games sign-in, achievements and the infinity-mode leaderboard. Awake
 * publishes the instance through the static link and subscribes to prototype, upgrade, save and
 * encyclopedia messages, whose handlers test the prototype's modules and upgrades. Start activates
 * the platform, and once the user is signed in CheckAllAchivements re-tests counters from
 * MissionManager, StatisticsManager and PlayerPrefs. Every unlock goes through UnlockAchievement,
 * which does nothing while signed out and otherwise hands the report to a coroutine. The
 * unlockUchevement list is filled from the service after sign-in and from successful reports; it
 * stops the same id from being reported twice and feeds the Platina count.
 */
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class PlayGamesScript : MonoBehaviour
{
    /// <summary>
    /// Both buttons are hidden in Awake and shown only after sign-in succeeds, or in Start when the
    /// user is already authenticated.
    /// </summary>
    [SerializeField] private GameObject AchivementsButton;
    [SerializeField] private  GameObject RecordButton;
    /// <summary>
    /// Thirty-five achievement ids are declared from here down to CountStarsHardMission66; the
    /// Platina check in UnlockAchievementCour requires the cache to hold at least that many.
    /// </summary>
    const string putFirstElement = "ACHIEVEMENT_ID_PUT_FIRST_ELEMENT";
    const string putFirstModule = "ACHIEVEMENT_ID_PUT_FIRST_MODULE";
    const string ThreeStarsAtLastRound = "ACHIEVEMENT_ID_THREE_STARS_AT_LAST_ROUND";
    const string OneSoulAtLastRound = "ACHIEVEMENT_ID_ONE_SOUL_AT_LAST_ROUND";
    const string UseTenDoor = "ACHIEVEMENT_ID_USE_TEN_DOOR";
    const string UpgradeBasis = "ACHIEVEMENT_ID_UPGRADE_BASIS";
    const string Kill100 = "ACHIEVEMENT_ID_KILL_100";
    const string Kill1000 = "ACHIEVEMENT_ID_KILL_1000";
    const string PutThreeMods = "ACHIEVEMENT_ID_PUT_THREE_MODS";
    const string FullUpgrade = "ACHIEVEMENT_ID_FULL_UPGRADE";
    const string Kill10000 = "ACHIEVEMENT_ID_KILL_10000";
    const string BreakTheLaw = "ACHIEVEMENT_ID_BREAK_THE_LAW";
    const string TakeLevel40 = "ACHIEVEMENT_ID_TAKE_LEVEL_40";
    const string TakeLevel60 = "ACHIEVEMENT_ID_TAKE_LEVEL_60";
    const string TakeLevel80 = "ACHIEVEMENT_ID_TAKE_LEVEL_80";
    const string SixBasisInGame = "ACHIEVEMENT_ID_SIX_BASIS_IN_GAME";
    const string AllBasisInGame = "ACHIEVEMENT_ID_ALL_BASIS_IN_GAME";
    const string EqualModule= "ACHIEVEMENT_ID_EQUAL_MODULE";
    const string Bassis30Lvl = "ACHIEVEMENT_ID_BASIS_30_LVL";
    const string ModuleLevel9= "ACHIEVEMENT_ID_MODULE_LEVEL_9";
    const string ReadBook= "ACHIEVEMENT_ID_READ_BOOK";
    const string Open9Basis= "ACHIEVEMENT_ID_OPEN_9_BASIS";
    const string InfinityLevel50= "ACHIEVEMENT_ID_INFINITY_LEVEL_50";
    const string InfinityLevel100= "ACHIEVEMENT_ID_INFINITY_LEVEL_100";
    const string InfinityLevel150= "ACHIEVEMENT_ID_INFINITY_LEVEL_150";
    const string LevelWithOutSpesialArea= "ACHIEVEMENT_ID_LEVEL_WITHOUT_SPECIAL_AREA";
    /// <summary>
    /// Also used as a PlayerPrefs key: CheckAllAchivements grants this achievement when that key
    /// holds 1.
    /// </summary>
    public const string SoulHack= "ACHIEVEMENT_ID_SOUL_HACK";
    const string WatchRewardVideo40= "ACHIEVEMENT_ID_WATCH_REWARD_VIDEO_40";
    const string WatchRewardVideo= "ACHIEVEMENT_ID_WATCH_REWARD_VIDEO";
    const string CountHardMissionCimplite10= "ACHIEVEMENT_ID_HARD_MISSION_COMPLETE_10";
    const string CountHardMissionCimplite20="ACHIEVEMENT_ID_HARD_MISSION_COMPLETE_20";
    const string CountHardMissionCimplite40="ACHIEVEMENT_ID_HARD_MISSION_COMPLETE_40";
    const string CountStarsHardMission7= "ACHIEVEMENT_ID_STARS_HARD_MISSION_7";
    const string CountStarsHardMission21= "ACHIEVEMENT_ID_STARS_HARD_MISSION_21";
    const string CountStarsHardMission66= "ACHIEVEMENT_ID_STARS_HARD_MISSION_66";

    const string Platina= "ACHIEVEMENT_ID_PLATINA";

    /// <summary>
    /// PlayerPrefs keys for the best infinity level and for the last level successfully sent to the
    /// leaderboard; TrySendRecord compares the two.
    /// </summary>
    public static string INFINITY_TAG = "INFINIT_LEVEL_new";
    public static string INFINITY_SAVE_TAG = "INFINIT_SAVE_LEVEL_new";
    /// <summary>
    /// PlayerPrefs keys; BreakTheLaw is granted only when both hold 1.
    /// </summary>
    public static string KillBuyLaser = "kill_buy_laser";
    public static string KillBuyRocket = "kill_buy_rocket";
    /// <summary>
    /// Mission levels 71 to 80; starting one of them sets the DontUseSpesialDropArea flag.
    /// </summary>
    public static List<int> missionWithSpesialDropArea = new List<int>() {71,72,73,74,75,76,77,78,79,80 };
    /// <summary>
    /// Sets DontUseSpesialDropArea to 1 when the saved start_mission_level is in the list, and
    /// nothing here resets it; CheckAllAchivements turns the flag into LevelWithOutSpesialArea.
    /// With no saved level the default 1 is used, which is not in the list.
    /// </summary>
    public static void  CheckForUseDropArea()
    {
        if (PlayerPrefs.GetInt("DontUseSpesialDropArea", 0) == 0 && missionWithSpesialDropArea.Contains(PlayerPrefs.GetInt("start_mission_level",1)))
        {
            PlayerPrefs.SetInt("DontUseSpesialDropArea", 1);
        }
    }
    /// <summary>
    /// Leaderboard that TrySendRecord reports the best infinity level to.
    /// </summary>
    const string leaderBordId = "LEADERBOARD_ID_INFINITY";

    /// <summary>
    /// Last instance to run Awake; the static ShowAchievementsUI calls through it, so an instance
    /// must have woken first.
    /// </summary>
    public static PlayGamesScript link;
    /// <summary>
    /// Ids known to be unlocked, taken from the loaded achievement list after sign-in and from
    /// successful reports; entries are only ever added.
    /// </summary>
    private List<string> unlockUchevement = new List<string>();

    void Awake()
    {
        link = this;
        AchivementsButton.SetActive(false);
        RecordButton.SetActive(false);
        // Each listener added here is removed in OnDestroy with the same handler, so a destroyed
        // instance gets no more messages.
        Messenger<Prototype, Element>.AddListener("element_in_prototype_updated", ElementUpdated);
        Messenger<Prototype, Upgrade>.AddListener("add_upgrade_to_prototype", AddUpgrade);
        Messenger<int>.AddListener("save_prototype_event", DopCheckPrototype);
        Messenger<int>.AddListener("read_encyclopedia", CheckEncyclopedia);
    }

    private void CheckEncyclopedia(int count)
    {
        // Ten or more entries read are needed; a count of 9 does not qualify.
        if (count > 9)
        {
            UnlockAchievement(ReadBook,"ReadBook");
        }
    }

    /// <summary>
    /// Handles the save event by looking up the saved prototype by index and running the same
    /// checks as the other handlers; CheckPrototype ignores a null result.
    /// </summary>
    private void DopCheckPrototype(int index)
    {
        CheckPrototype(DataHolder.Link.GetPrototype(index));
    }

    void OnDestroy()
    {
        Messenger<Prototype, Element>.RemoveListener("element_in_prototype_updated", ElementUpdated);
        Messenger<Prototype, Upgrade>.RemoveListener("add_upgrade_to_prototype", AddUpgrade);
        Messenger<int>.RemoveListener("save_prototype_event", DopCheckPrototype);
        Messenger<int>.RemoveListener("read_encyclopedia", CheckEncyclopedia);
    }

    private void AddUpgrade(Prototype prototype, Upgrade up)
    {
        UnlockAchievement(UpgradeBasis,"UpgradeBasis");
        // More than 28 upgrades, that is 29 or more, grants Bassis30Lvl.
        if (prototype.MyUpgrades.Count > 28)
        {
            UnlockAchievement(Bassis30Lvl,"Bassis30Lvl");
        }
        CheckPrototype(prototype);
    }

    private void ElementUpdated(Prototype prototype, Element element)
    {
        // Only a real element counts; an update that sets the element to None skips both the
        // achievement and the prototype check.
        if (element.EType != ElementType.None)
        {
            UnlockAchievement(putFirstElement,"putFirstElement");
            
            CheckPrototype(prototype);
        }
    }

    /// <summary>
    /// Scans the five module slots in one pass and grants module achievements; nothing is checked
    /// without a basis. The three five-module achievements need every slot filled. For example,
    /// four LevelUp modules plus one other module at level 5 give countlvp 4 and a lastIndexAnother
    /// other than -1, which grants ModuleLevel9.
    /// </summary>
    private void CheckPrototype(Prototype prototype)
    {
        if (prototype == null)
        {
            return;  
        }
        if (prototype.MyBasis != null)
        {
            int countMod = 0;
            bool sameMod = true;
            int countlvp = 0;
            int lastIndexAnother = -1;
            for (int i = 0; i < 5; i++)
            {
                if (prototype.MyModes[i] != null)
                {
                    countMod++;
                }
                // Compares each filled slot with the one before it; once all five are filled,
                // sameMod stays true only if all five share a SpriteName.
                if (i > 0 && prototype.MyModes[i] != null && prototype.MyModes[i - 1] != null )
                {
                    if (prototype.MyModes[i].SpriteName!= prototype.MyModes[i-1].SpriteName )
                    {
                        sameMod = false;
                    }
                }
                // Exact type match, so types derived from LevelUp are not counted.
                if (prototype.MyModes[i] != null && prototype.MyModes[i].GetType() == typeof(LevelUp))
                {
                    countlvp++;
                }
                // Ends as the index of the last non-LevelUp module at level 5, or -1 if there is
                // none.
                if (prototype.MyModes[i] != null && prototype.MyModes[i].level == 5 && prototype.MyModes[i].GetType() != typeof(LevelUp))
                {
                    lastIndexAnother = i;
                }
            }
            if (countMod > 0)
            {
                UnlockAchievement(putFirstModule,"putFirstModule");
            }

            if (countMod > 2)
            {
                UnlockAchievement(PutThreeMods,"PutThreeMods");
            }

            if (countMod == 5)
            {

                // Ten or more upgrades plus a non-None element grants FullUpgrade.
                if (prototype.MyUpgrades.Count > 9 && prototype.MyElement.EType != ElementType.None)
                {
                    UnlockAchievement(FullUpgrade, "FullUpgrade");
                }
                
                if (sameMod)
                {
                    UnlockAchievement(EqualModule, "EqualModule");  
                }
                if (countlvp == 4 && lastIndexAnother != -1)
                {
                    UnlockAchievement(ModuleLevel9, "ModuleLevel9");  
                }
              
            }
            
        }

    }

    // Start is called before the first frame update
    void Start()
    {
        // Default configuration; the platform is initialized and activated before the Social calls
        // below, so they go to Play Games.
        var configuration = new PlayGamesClientConfiguration
            .Builder()
            .Build();
        PlayGamesPlatform.InitializeInstance(configuration);
        PlayGamesPlatform.Activate();
        // A missing new_game key reads as 0 and takes the sign-in path; any other value starts no
        // sign-in, and the checks run only if the user is already authenticated.
        if (PlayerPrefs.GetInt("new_game")==0)
        {
            if (!Social.localUser.authenticated) {
                SignIn();
            } else {
                CheckAllAchivements();
                AchivementsButton.SetActive(true);
                RecordButton.SetActive(true);
            }
        }else if (Social.localUser.authenticated) {
            CheckAllAchivements();
            AchivementsButton.SetActive(true);
            RecordButton.SetActive(true);
        }
    }

    void SignIn()
    {
        Debug.Log("test N2");
        // On failure nothing changes and the buttons stay hidden.
        Social.localUser.Authenticate((bool success) => {
            if (!success) {
              
                return;
            }
            Debug.Log("Authenticate");
            Messenger.Broadcast("PlayGamesAuthenticate", MessengerMode.DONT_REQUIRE_LISTENER);
            AchivementsButton.SetActive(true);
            RecordButton.SetActive(true);
            // Loads the player's achievements so that completed ones enter the cache before
            // CheckAllAchivements runs; the checks run even when the list is null or empty.
            Social.LoadAchievements (achievements => {
                  if (achievements != null && achievements.Length > 0) {
         
                        Debug.Log ("Got " + achievements.Length + " achievement instances");
                        string myAchievements = "My achievements:\n";
                        foreach (IAchievement achievement in achievements) {
                            myAchievements += "\t" + achievement.id + " " +
                                achievement.percentCompleted + " || " ;
                            if (achievement.completed && !unlockUchevement.Contains(achievement.id))
                            {
                                Debug.Log("Ready "+achievement.id);
                                unlockUchevement.Add(achievement.id);
                            }
                        }
                        Debug.Log (myAchievements);
                    }
                  CheckAllAchivements();
            });
        });
    }

    /// <summary>
    /// Requests an unlock; calls made while signed out are dropped. Only achievements tested in
    /// CheckAllAchivements are requested again later. The type string is used only in log output.
    /// </summary>
    public void UnlockAchievement(string id,string type)
    {
        if (!Social.localUser.authenticated) {
            return;
        }
        StartCoroutine(UnlockAchievementCour(id,type));
    }

    /// <summary>
    /// After the end of the frame, reports 100 percent progress unless the id is already cached.
    /// The id is cached only when the report succeeds, so after a failure a later request reports
    /// it again.
    /// </summary>
    IEnumerator UnlockAchievementCour(string id, string type)
    {
        Debug.LogError(id+" "+type);
        yield return new WaitForEndOfFrame();
        if (!unlockUchevement.Contains(id))
        {
            Social.ReportProgress(id, 100, (bool success) => {
                if (!unlockUchevement.Contains(id) && success)
                {
                    Debug.Log(type+" "+success);
                    unlockUchevement.Add(id);  
                }
            });
        }

        // Platina is requested once the cache holds 35 ids, the count of the other ids declared
        // above, and only ids whose report has already succeeded are counted. Excluding Platina as
        // the current id stops the call from requesting itself again.
        if (id != Platina && !unlockUchevement.Contains(Platina) && unlockUchevement.Count >= 35)
        {
                UnlockAchievement(Platina,"Platina");
        }
    }

    /// <summary>
    /// Re-runs all checks through link before opening the platform's achievement screen.
    /// </summary>
    public static void ShowAchievementsUI()
    {
        link.CheckAllAchivements();
        Social.ShowAchievementsUI();
    }
    /// <summary>
    /// onSent runs only when the report succeeds, and may be null.
    /// </summary>
    public static void AddScoreToLeaderboard(string leaderboardId,  long score, System.Action onSent = null) {
        Social.ReportScore(score, leaderboardId, (bool success) => {
            if (success && onSent != null) onSent();
        });
    }

    public static void ShowLeaderboardsUI() {
        Social.ShowLeaderboardUI();
    }

    /// <summary>
    /// Re-tests every counter-based achievement and then sends the record. It can run many times,
    /// since ids already in the cache are not reported again. The nested checks use strict
    /// comparisons, so each threshold is one below the count in the id: 40 completed missions pass
    /// the check greater than 39 for TakeLevel40.
    /// </summary>
    public void CheckAllAchivements()
    {
        Debug.Log("CheckAllAchivements");
        // 38 or more completed missions grant Open9Basis.
        if (MissionManager.Link.GetCountMissionComplite() >37 )
        {
            UnlockAchievement(Open9Basis,"Open9Basis");
        }
        // Exactly 100 kills grant nothing; 101 grant Kill100, and the higher tiers work the same
        // way.
        if (StatisticsManager.Link.ENEMIES_KILLED > 100)
        {
            UnlockAchievement(Kill100,"Kill100");
            if (StatisticsManager.Link.ENEMIES_KILLED > 1000)
            {
                UnlockAchievement(Kill1000,"Kill1000");
                if (StatisticsManager.Link.ENEMIES_KILLED > 10000)
                {
                    UnlockAchievement(Kill10000,"Kill10000");
                }
            }
        }

        if (MissionManager.Link.GetCountHardMissionComplite() > 9)
        {
            UnlockAchievement(CountHardMissionCimplite10,"CountHardMissionCimplite10");
            if (MissionManager.Link.GetCountHardMissionComplite() > 19)
            {
                UnlockAchievement(CountHardMissionCimplite20,"CountHardMissionCimplite20");
                if (MissionManager.Link.GetCountHardMissionComplite() > 39)
                {
                    UnlockAchievement(CountHardMissionCimplite40,"CountHardMissionCimplite40");
                }
            }
        }

        if (MissionManager.Link.GetCountStarsHardMissionComplite() > 6)
        {
            UnlockAchievement(CountStarsHardMission7,"CountStarsHardMission7");
            if (MissionManager.Link.GetCountStarsHardMissionComplite() > 20)
            {
                UnlockAchievement(CountStarsHardMission21,"CountStarsHardMission21");
                if (MissionManager.Link.GetCountStarsHardMissionComplite() > 65)
                {
                    UnlockAchievement(CountStarsHardMission66,"CountStarsHardMission66");
                }
            }
        }
        
        if (StatisticsManager.Link.DOOR_OPENED > 10)
        {
            UnlockAchievement(UseTenDoor,"UseTenDoor");
        }
        // Reads only the results of the last game played.
        if (StatisticsManager.Link.LAST_GAME_STARS > 0 && StatisticsManager.Link.LAST_GAME_SOUL_SAFE == 1)
        {
            UnlockAchievement(OneSoulAtLastRound,"OneSoulAtLastRound");
        }
        if (StatisticsManager.Link.LAST_GAME_STARS == 3)
        {
            UnlockAchievement(ThreeStarsAtLastRound,"ThreeStarsAtLastRound");
        }

        Debug.Log("GetCountMissionComplite "+MissionManager.Link.GetCountMissionComplite());
        if (MissionManager.Link.GetCountMissionComplite() >39 )
        {
            UnlockAchievement(TakeLevel40,"TakeLevel40");
            if (MissionManager.Link.GetCountMissionComplite() >59 )
            {
                UnlockAchievement(TakeLevel60,"TakeLevel60");
                if (MissionManager.Link.GetCountMissionComplite() >79 )
                {
                    UnlockAchievement(TakeLevel80,"TakeLevel80");
                }
            }
        }

        if (PlayerPrefs.GetInt(KillBuyLaser,0) == 1 && PlayerPrefs.GetInt(KillBuyRocket,0) == 1)
        {
            UnlockAchievement(BreakTheLaw,"BreakTheLaw");
        }

        // Six or more distinct bases in one game grant SixBasisInGame, and nine or more grant
        // AllBasisInGame.
        if (StatisticsManager.Link.CountUniqBasisInOneGame > 5)
        {
            UnlockAchievement(SixBasisInGame,"SixBasisInGame");
            if (StatisticsManager.Link.CountUniqBasisInOneGame > 8)
            {
                UnlockAchievement(AllBasisInGame,"AllBasisInGame");
            }
        }

        // Any reward video watched grants WatchRewardVideo; 40 or more grant WatchRewardVideo40.
        if (PlayerPrefs.GetInt( "show_reward_video", 0) > 0)
        {
            UnlockAchievement(WatchRewardVideo,"WatchRewardVideo");
            if (PlayerPrefs.GetInt( "show_reward_video", 0) >  39)
            {
                UnlockAchievement(WatchRewardVideo40,"WatchRewardVideo40");
            }
        }

        if (PlayerPrefs.GetInt("DontUseSpesialDropArea", 0) == 1)
        {
            UnlockAchievement(LevelWithOutSpesialArea,"LevelWithOutSpesialArea");
        }
        if (PlayerPrefs.GetInt(SoulHack, 0) == 1)
        {
            UnlockAchievement(SoulHack,"SoulHack");
        }

        // The leaderboard report and the infinity-level achievements are rechecked on every call.
        TrySendRecord();

    }

    /// <summary>
    /// Sends a score only when the best level differs from the last one sent. The saved value is
    /// set once the report succeeds, so a failed report is sent again at the next check.
    /// </summary>
    private void TrySendRecord()
    {
        int myBestLevel = PlayerPrefs.GetInt(INFINITY_TAG,0);
        if (myBestLevel != PlayerPrefs.GetInt(INFINITY_SAVE_TAG,0))
        {
            // The callback captures myBestLevel, so the saved value is the one actually reported
            // even if the best level changes before the callback runs.
            AddScoreToLeaderboard(leaderBordId,myBestLevel, () => PlayerPrefs.SetInt(INFINITY_SAVE_TAG,myBestLevel));
        }

        // Best levels of 50, 100 and 150 or more grant the three tiers in turn.
        if (myBestLevel > 49)
        {
            UnlockAchievement(InfinityLevel50,"InfinityLevel50");
            if (myBestLevel > 99)
            {
                UnlockAchievement(InfinityLevel100,"InfinityLevel100");
                if (myBestLevel > 149)
                {
                    UnlockAchievement(InfinityLevel150,"InfinityLevel150");
                }
            }
        }
    }

    private void UgradeTower()
    {
    }

    private void PutFirstElement()
    {
    }

    private void PutFirstModule()
    {
    }
}
