// The main menu's jobs (M1-M26, C1-C3 of jobs.md), each played through the host's MainMenuScene;
// then the rules those jobs rest on.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

public sealed partial class MenuTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts from its own first launch on
    /// a fresh PlayerPrefs file, and Dispose resets the engine and deletes that file.
    /// </summary>
    readonly GameWorld world = new GameWorld();

    public void Dispose()
    {
        world.Dispose();
    }

    // A player who quit during the first launch's intro comes back to the map.
    void Returning()
    {
        // Launch quits the first launch's intro and restarts on the same PlayerPrefs, and
        // SkipGifts taps HideClick until none is left, so this ends on the map.
        world.Launch();
        world.SkipGifts();
    }

    [Fact]
    public void M1_LaunchShowsTheSavedProgressOnTheMap()
    {
        Returning();
        // Win keeps five of ten souls and relaunches, so everything read below is what the game
        // saved and loaded back, not what the battle left in memory.
        world.Win(1, 5);
        world.SkipGifts();
        string screen = world.Screen;
        Assert.Contains("StatusPanelView/goldLabel \"66\"", screen);
        Assert.Contains("StatusPanelView/vipMoneyLabel \"20\"", screen);
        Assert.Contains("Page1/Mission1/Star2 [mm_white_star]", screen);
        Assert.Contains("Page1/Mission1/Star3 [mm_blue_star]", screen);
        Assert.Contains("Page1/Mission2/Open [mm_level_open]", screen);
        Assert.Contains("Page1/Mission3/Closed [mm_level_locked]", screen);
        // Unlike the first launch, a returning player is not sent into level 1's loading.
        Assert.DoesNotContain("LoadingPanelView", screen);
    }

    [Fact]
    public void M2_FirstLaunchTellsTheIntroUnlocksTheStarterModulesAndStartsLevel1()
    {
        // No Returning here: the constructor's first launch is what is on screen.
        Assert.Contains("GiftByLevelView/StartMessage \"start_message\"", world.Screen);
        world.Click("HideClick");
        Assert.Contains("plotObject/messageLabel \"plots/intro_1\"", world.Screen);
        // Two more taps move on to the first gift screen.
        world.Click("HideClick", "HideClick");
        Assert.Contains("giftObject/moduleSprite [DamageUp]", world.Screen);
        world.SkipGifts();
        // After the gifts the intro starts level 1's load, and two seconds let it finish.
        world.Wait(2);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.True(InventoryHolder.Link.CheckModuleInShop("RangeUp"));
        Assert.Equal(new[] { "AttackSpeedUp", "DamageUp", "RangeUp" }, InventoryHolder.Link.inventoryModule.Select(m => m.SpriteName).OrderBy(n => n));
        // The fourth prototype has no basis yet, so it is projected to null rather than
        // dereferenced.
        Assert.Equal(new[] { "Arrows", "Laser", "Rocket", null }, DataHolder.Link.prototypes.Take(4).Select(p => p.MyBasis == null ? null : p.MyBasis.Name));
    }

    [Fact]
    public void M3_AfterALevelTheStoryAndItsGiftsAreShownAndGiven()
    {
        Returning();
        // Win relaunches the game, and the level's completion story comes up before any tap.
        world.Win(1);
        Assert.Contains("plotObject/messageLabel \"plots/level_1_done\"", world.Screen);
        world.Click("HideClick");
        Assert.Contains("giftObject/moduleSprite [Burn]", world.Screen);
        world.Click("HideClick", "HideClick");
        Assert.Contains("giftObject/giftDescription \"element [33FFB7]element/element_title_Fire[-]\"", world.Screen);
        world.SkipGifts();
        // The gifts are checked in the inventory only after every screen has been tapped through.
        Assert.True(InventoryHolder.Link.CheckModuleInShop("SlowOnHit"));
        Assert.Equal(1, InventoryHolder.Link.GetElementCountByType(ElementType.Water));
    }

    [Fact]
    public void M4_TheMissionWindowReplaysTheLevelsStory()
    {
        Returning();
        world.Click("Mission1", "OnShowPlotAgainClick");
        Assert.Contains("plotObject/titleMessage \"plots/commander\"", world.Screen);
        // The replay shows the same intro_1 text the first launch showed.
        Assert.Contains("plotObject/messageLabel \"plots/intro_1\"", world.Screen);
    }

    [Fact]
    public void M5_TheArrowsTurnTheMapsPages()
    {
        Returning();
        world.Click("RightClick");
        // Each page change is a slide, and a second lets it finish before the screen is read.
        world.Wait(1);
        Assert.Contains("Page2/Mission11/Number \"11\"", world.Screen);
        Assert.DoesNotContain("Page1", world.Screen);
        // The page index is saved as soon as the page turns, with the second page stored as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("last_index_window"));
        world.Click("LeftClick");
        world.Wait(1);
        Assert.Contains("Page1/Mission1", world.Screen);
    }

    [Fact]
    public void M6_APickedLevelStartsAfterTheLoadingScreen()
    {
        Returning();
        // Mission 2 is locked for a player with no wins, so tapping it opens no window.
        world.Click("Mission2");
        Assert.DoesNotContain("MissionWindow", world.Screen);
        world.Click("Mission1");
        Assert.Contains("MissionWindow/levelLabel \"level 1\"", world.Screen);
        Assert.Contains("MissionWindow/wavesLabel \"waves_count 3\"", world.Screen);
        world.Click("OnStartButtonClick");
        // Only the prefix of the speaker message is checked, so any numbered loading message
        // passes.
        Assert.Contains("LoadingPanelView/messageOfSpeaker \"loading/loading_message_data_", world.Screen);
        world.Wait(2);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void M7_ThreeStarsOpenTheHardMode()
    {
        Returning();
        // A win keeping all ten souls gives the three stars that StartHardLevel needs.
        world.Win(1);
        world.SkipGifts();
        world.Click("Mission1", "StartHardLevel");
        Assert.Equal(MissionType.HARD, MissionManager.Link.MissionT);
        world.Wait(2);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void M8_AChallengeStartsWithItsOwnSoulsAndEnergy()
    {
        Returning();
        world.Win(1);
        world.SkipGifts();
        world.Click("Mission2");
        // A challenge not yet completed shows no completion mark.
        Assert.DoesNotContain("ChallengeComplete", world.Screen);
        world.Click("StartChallengeLevel");
        Assert.Equal(MissionType.CHALIENGE, MissionManager.Link.MissionT);
        // The challenge's souls and start energy are already set before the scene loads, because
        // these reads come before the wait.
        Assert.Equal(5, DataHolder.Link.GetMaxSoul);
        Assert.Equal(150, DataHolder.Link.GetStartEnergy);
        world.Wait(2);
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void M9_InfinityModeContinuesOrRestartsFromTheBest()
    {
        Returning();
        PlayerPrefs.SetInt(PlayGamesScript.INFINITY_TAG, 12);
        world.Click("StartInfinityWave");
        Assert.Contains("MissionWindow/levelLabel \"level ∞\"", world.Screen);
        // The continue label is read against a best of 12 stored just before the tap.
        Assert.Contains("firstButtonLabel \"continue_button(10)\"", world.Screen);
        world.Click("OnRestartClick");
        // Restarting zeroes the stored best before LevelInfinity loads.
        Assert.Equal(0, PlayerPrefs.GetInt(PlayGamesScript.INFINITY_TAG));
        world.Wait(2);
        Assert.Equal("LevelInfinity", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void M10_ThePrototypeListShowsTheBasesAndLockedSlots()
    {
        Returning();
        world.Click("ShowPrototypePanel");
        Assert.Contains("Prototype1/titleLabel \"basis/basis_title_gatling_tower\"", world.Screen);
        Assert.Contains("Prototype3/baseSprite [stw_rocket_tower]", world.Screen);
        // The fourth slot has no basis, so it shows the lock sprite.
        Assert.Contains("Prototype4/baseSprite [stw_lock_icon]", world.Screen);
        world.Click("PrototypeScene.CloseButtonClick");
        Assert.DoesNotContain("Prototype1", world.Screen);
    }

    [Fact]
    public void M11_APrototypeOpensWithItsHelpOnce()
    {
        Returning();
        world.Click("ShowPrototypePanel", "Prototype2");
        Assert.Contains("PrototypeConfigure/basisNameLabel \"basis/basis_title_laser_tower\"", world.Screen);
        Assert.Contains("upgradePanel/damageValue \"4000\"", world.Screen);
        world.Click("HideHelpPanel");
        // Closing the help is remembered across a relaunch, so the second opening shows no help
        // panel.
        world.Launch();
        world.Click("ShowPrototypePanel", "Prototype2");
        Assert.DoesNotContain("PrototypeConfigure/Help", world.Screen);
    }

    [Fact]
    public void M12_AnUpgradeBoughtWithGoldIsKept()
    {
        Returning();
        world.Win(1);
        world.SkipGifts();
        // After the first ClickVerefication the gold label reads 0 at upgrade level 1, so the
        // second tap has nothing to pay with and is refused.
        world.Click("ShowPrototypePanel", "Prototype1", "ClickVerefication");
        Assert.Contains("StatusPanelView/goldLabel \"0\"", world.Screen);
        Assert.Contains("upgradePanel/levelLabel \"basis/basis_level 1\"", world.Screen);
        world.Click("ClickVerefication");
        Assert.Contains("ConfirmWindow/messageLabel \"you_do_not_have_money\"", world.Screen);
        world.Launch();
        // Single also proves that the refused second tap saved no extra upgrade.
        Assert.Equal("Range", DataHolder.Link.prototypes[0].MyUpgrades.Single().name);
    }

    [Fact]
    public void M13_AnElementSetOnAPrototypeIsSaved()
    {
        Returning();
        world.Click("ShowPrototypePanel", "Prototype1", "OnElementClick");
        // The first secret code: water, air, fire, earth, air, none.
        world.Click("SetElement(Water)", "SetElement(Air)", "SetElement(Fire)", "SetElement(Earth)", "SetElement(Air)", "SetElement(None)");
        // The sequence above brings up the cheat confirmation and gives one fire element to spend.
        Assert.Contains("ConfirmWindow/messageLabel \"cheat_activated\"", world.Screen);
        Assert.Contains("selectElementView/fireLabelCount \"1x\"", world.Screen);
        world.Click("ConfirmClick", "SetElement(Fire)");
        Assert.Contains("selectElementView/titleLabel \"element/element_title_Fire\"", world.Screen);
        // After the relaunch, the fire glow on the first prototype and the gold both come from
        // saved data.
        world.Launch();
        world.Click("ShowPrototypePanel");
        Assert.Contains("Prototype1/ElementGlow1 [stw_left_up_glow_fire]", world.Screen);
        Assert.Equal(1000, InventoryHolder.Link.Gold);
    }

    [Fact]
    public void M14_AModulePutInASlotLeavesTheInventoryAndIsSaved()
    {
        Returning();
        world.Click("ShowPrototypePanel", "Prototype1", "ModuleSlot2");
        // Tapping a module in the open slot's list fits it into that slot.
        world.Click("DamageUp");
        Assert.Contains("ModuleSlot2/modeSprite [DamageUp]", world.Screen);
        world.Launch();
        Assert.Equal("DamageUp", DataHolder.Link.prototypes[0].MyModes[1].SpriteName);
        // The relaunch proves both sides were saved: the slot holds DamageUp and the inventory no
        // longer does.
        Assert.DoesNotContain(InventoryHolder.Link.inventoryModule, m => m.SpriteName == "DamageUp");
    }

    [Fact]
    public void M15_AFittedModuleLevelsUpForGold()
    {
        Returning();
        world.Win(1);
        world.SkipGifts();
        // Only after a win is there gold to pay for the module's second level, and the gold label
        // then reads 0.
        world.Click("ShowPrototypePanel", "Prototype1", "ModuleSlot1", "RangeUp", "LevelUpButtonClick");
        Assert.Contains("modulePanel/LevelLabel \"level 2\"", world.Screen);
        Assert.Contains("StatusPanelView/goldLabel \"0\"", world.Screen);
        Assert.Equal(2, DataHolder.Link.prototypes[0].MyModes[0].level);
    }

    [Fact]
    public void M16_TheInfoButtonShowsHowAModuleWorksWithTheOthers()
    {
        Returning();
        world.Click("ShowPrototypePanel", "Prototype1", "ModuleSlot1", "DamageUp", "InfoClick");
        Assert.Contains("ModuleIteractionWindow/tittleLabel \"modules/module_title_DamageUp\nmodules/module_description_DamageUp\"", world.Screen);
        Assert.Contains("ModuleStats(Clone)/DescritpionLabel \"modules/DamageIncrease: [55ff55]10%\"", world.Screen);
    }

    [Fact]
    public void M17_AModuleBoughtWithCrystalsIsKept()
    {
        Returning();
        world.Win(1);
        world.SkipGifts();
        // The win leaves 30 crystals: Burn at 20 leaves 10, and a second buy with 10 is refused.
        world.Click("ShowModuleShopPanel", "Burn");
        Assert.Contains("shopModulePanel/costLabel \"20\"", world.Screen);
        world.Click("BuyModuleClick", "ConfirmClick");
        Assert.Contains("StatusPanelView/vipMoneyLabel \"10\"", world.Screen);
        world.Click("BuyModuleClick");
        Assert.Contains("ConfirmWindow/messageLabel \"you_do_not_have_matrixes\"", world.Screen);
        world.Launch();
        Assert.Contains(InventoryHolder.Link.inventoryModule, m => m.SpriteName == "Burn");
        // Both the bought module and the remaining crystals survive a relaunch.
        Assert.Equal(10, InventoryHolder.Link.Crystals);
    }

    [Fact]
    public void M18_ARealMoneyPurchaseGrantsOnlyWhenPaid()
    {
        Returning();
        world.Click("ShowRealShopPanel");
        Assert.Contains("RealShopView/ShopLot1/quantity1 \"+1000\"", world.Screen);
        world.Click("ShopLot1");
        // Without TestPurchasesPay the purchase is not paid, so the lot grants no gold.
        Assert.Equal(0, InventoryHolder.Link.Gold);
        // The flag is static, so it is cleared in finally to keep a failing click from leaving
        // paid purchases on for later tests.
        UnityPurchasing.TestPurchasesPay = true;
        try
        {
            world.Click("ShowMatrices", "ShopLot6");
        }
        finally
        {
            UnityPurchasing.TestPurchasesPay = false;
        }
        Assert.Contains("StatusPanelView/vipMoneyLabel \"190\"", world.Screen);
        Assert.Contains("StatusPanelView/goldLabel \"3200\"", world.Screen);
    }

    [Fact]
    public void M19_ARewardedVideoPaysTwiceTheLastLevelsGoldAndComesAgainAfterItsDelay()
    {
        Returning();
        world.Win(1);
        world.SkipGifts();
        world.Win(2);
        world.SkipGifts();
        // A short wait lets the map show the video offer after the second relaunch.
        world.Wait(0.1f);
        Assert.Contains("ShowAdmob/countReward \"+300\"", world.Screen);
        world.Click("ShowAdmob");
        world.Wait(1);
        // After the video the offer is gone and its reward is already in the gold total.
        Assert.Equal(550, InventoryHolder.Link.Gold);
        Assert.DoesNotContain("ShowAdmob", world.Screen);
        // After its delay a new video is offered.
        PlayerPrefs.SetString("SAVE_TIME", "0");
        // The changed save time is read on the next frames, which bring the offer back without
        // waiting out the delay.
        world.Wait(0.1f);
        Assert.Contains("ShowAdmob/countReward", world.Screen);
    }

    [Fact]
    public void M20_TheCurrencyDescriptionsShowAndHide()
    {
        Returning();
        world.Click("ShowCrystalDescription");
        Assert.Contains("DescriptionObject/descriptionLabel \"cristal_description\"", world.Screen);
        // After 2.5 s the panel's Animator must have played its disappearing state.
        world.Wait(2.5f);
        Assert.Equal("frame_Disappear", GameObject.Find("StatusPanelView").GetComponent<StatusPanelView>().GetComponentInChildren<Animator>().playedState);
    }

    [Fact]
    public void M21_TheEncyclopediaShowsTheOpenedEntriesAndTheirBadge()
    {
        Returning();
        world.Win(1);
        world.SkipGifts();
        // The badge appears on the map only after the win.
        Assert.Contains("MissionPanel/NewEncyclopedia [mm_encyclopedia_new]", world.Screen);
        world.Click("ShowEncyckopedia");
        Assert.Contains("EncyclopediaPanel/descLabel \"Encyclopedia/enc_core_text\"", world.Screen);
        world.Click("Encyclopedia/enc_souls");
        Assert.Contains("EncyclopediaPanel/descLabel \"Encyclopedia/enc_souls_text\"", world.Screen);
        // Opening the encyclopedia and picking an entry clears the badge.
        Assert.DoesNotContain("NewEncyclopedia", world.Screen);
    }

    [Fact]
    public void M22_OptionsSetTheLanguageAndTheSound()
    {
        Returning();
        world.Click("OptionsWindow.Show", "GermanButton", "SoundController.Click");
        Assert.Equal("de", I2.Loc.LocalizationManager.CurrentLanguageCode);
        Assert.Contains("SoundController.Click [sound_off]", world.Screen);
        // Switching the sound off stops every source on the AudioManager, the music included.
        Assert.DoesNotContain(AudioManager.Link.GetComponents<AudioSource>(), s => s.isPlaying);
        world.Launch();
        // The relaunch reads the language and the sound switch back from PlayerPrefs.
        Assert.Equal("de", PlayerPrefs.GetString("current_language"));
        Assert.Contains("SoundController.Click [sound_off]", world.Screen);
    }

    [Fact]
    public void M24_TheConfirmDialogCanBeDeclined()
    {
        Returning();
        world.Win(1);
        world.SkipGifts();
        world.Click("ShowModuleShopPanel", "Burn", "BuyModuleClick", "CloseClick");
        Assert.DoesNotContain("ConfirmWindow", world.Screen);
        // CloseClick declines the purchase, so the 30 crystals from the win are untouched.
        Assert.Equal(30, InventoryHolder.Link.Crystals);
    }

    [Fact]
    public void M25_TheMenuTutorialPointsAtThePrototypes()
    {
        Returning();
        world.Click("ShowPrototypePanel");
        Assert.Contains("\"tooltip/tooltip_element_modes_and_ups\"", world.Screen);
        world.Click("PrototypeScene.CloseButtonClick");
        // The check covers the whole tooltip prefix, so closing the panel must remove every
        // tooltip, not only the prototypes' one.
        Assert.DoesNotContain("tooltip/", world.Screen);
        Assert.Equal(1, PlayerPrefs.GetInt("FirstTimeInMenu"));
    }

    [Fact]
    public void M26_TheBestInfinityLevelGoesToTheLeaderboard()
    {
        Returning();
        world.Click("StartInfinityWave");
        // The run is ended at level 52, and after the relaunch the score and the level-50
        // achievement are read back through Social.
        Messenger<bool, int, int>.Broadcast("force_avaleble_change_r", true, 0, 52, MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger<int, int>.Broadcast("end_game_event", 10, 0);
        world.Launch();
        world.Wait(0.1f);
        Assert.Contains("MissionPanel/ShowLeaderboards", world.Screen);
        long[] scores = null;
        Social.LoadScores("LEADERBOARD_ID_INFINITY", s => scores = s.Select(x => x.value).ToArray());
        Assert.Contains(52L, scores);
        bool[] unlocked = null;
        Social.LoadAchievements(a => unlocked = a.Where(x => x.id == "ACHIEVEMENT_ID_INFINITY_LEVEL_50").Select(x => x.completed).ToArray());
        Assert.Equal(new[] { true }, unlocked);
    }

    [Fact]
    public void C1_TheMenuPlaysItsMusicAndButtonSounds()
    {
        Returning();
        Assert.Contains(AudioManager.Link.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "ph1_USSR1");
        world.Click("ShowPrototypePanel", "Prototype1");
        // Opening the prototype plays the button clip on one of the AudioManager's sources.
        Assert.Contains(AudioManager.Link.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "button");
    }

    [Fact]
    public void C2_TheFirstLaunchTakesTheSystemsLanguage()
    {
        // No Returning here: this reads what the constructor's first launch stored.
        Assert.Equal("en", PlayerPrefs.GetString("current_language"));
        Assert.Equal("en", I2.Loc.LocalizationManager.CurrentLanguageCode);
    }

    [Fact]
    public void C3_EachLaunchSendsThePlayStatistics()
    {
        Returning();
        world.Click("Mission1", "OnStartButtonClick");
        world.Launch();
        var events = GameObject.Find("AnaliticsManager").GetComponent<AnaliticsManager>().googleAnalytics.Events;
        // The label counts three starts (the constructor, Returning's Launch and this one) and the
        // one game started from Mission1.
        Assert.Contains(events, e => e.GetEventCategory() == "Achievement" && e.GetEventLabel().Contains("GAMES_PLAYED:1 ; APP_STARTED:3"));
    }

    // The rules the menu's jobs rest on.

    // A finished level (MissionManager.MissionComplete): stars by the share of souls kept (under 40%
    // one, under 90% two), its gold on every play, crystals only for stars not had before; hard mode
    // is offered at three stars and pays GoldFactor (2) times. Upgrades (the UpgradeTree) cost more
    // at each level.
    [Fact]
    public void RewardsFollowTheStarsAndUpgradesCostMoreEachLevel()
    {
        Returning();
        // Keeping four of ten souls gives a first win with fewer than three stars, paying 66 gold
        // and bringing the crystals to 20.
        world.Win(1, 4);
        world.SkipGifts();
        Assert.Equal(66, InventoryHolder.Link.Gold);
        Assert.Equal(20, InventoryHolder.Link.Crystals);
        world.Click("Mission1");
        // Without three stars the mission window offers no hard mode.
        Assert.DoesNotContain("StartHardLevel", world.Screen);
        world.Click("MissionWindow.Hide");
        // Two more wins, with nine souls and then all ten, add 100 gold each and bring the
        // crystals to 30.
        world.Win(1, 9);
        world.SkipGifts();
        world.Win(1);
        world.SkipGifts();
        Assert.Equal(66 + 100 + 100, InventoryHolder.Link.Gold);
        Assert.Equal(30, InventoryHolder.Link.Crystals);
        world.Click("Mission1", "StartHardLevel");
        // StartHardLevel selects hard mode, and this broadcast ends its battle with all souls
        // kept, as Win does.
        Messenger<int, int>.Broadcast("end_game_event", 10, 10);
        world.Launch();
        world.SkipGifts();
        Assert.Equal(30 + 60, InventoryHolder.Link.Crystals);
        world.Click("ShowPrototypePanel", "Prototype1", "ClickVerefication", "ClickVerefication");
        // The 266 gold plus the hard win's 200 (GoldFactor 2 times 100), less 100 and then 150 for
        // two upgrade levels, since each level costs more.
        Assert.Equal(266 + 200 - 100 - 150, InventoryHolder.Link.Gold);
    }

    // What the menu refuses: a module the shop has not opened yet, a prototype slot with no base, a
    // module's next level without the gold for it.
    [Fact]
    public void TheMenuRefusesWhatIsLockedOrUnpaid()
    {
        Returning();
        // lock_module is a shop entry not yet opened, so it shows the blocked title and no buy
        // button.
        world.Click("ShowModuleShopPanel", "lock_module");
        Assert.Contains("shopModulePanel/titleLabel \"modules/module_block_title\"", world.Screen);
        Assert.DoesNotContain("BuyModuleClick", world.Screen);
        world.Click("ModuleShopPanel.CloseButtonClick", "ShowPrototypePanel", "Prototype4");
        // The fourth prototype has no basis, so tapping it opens no configuration.
        Assert.DoesNotContain("PrototypeConfigure", world.Screen);
        world.Click("Prototype1", "ModuleSlot1", "DamageUp", "LevelUpButtonClick");
        // A player with no wins has no gold, so DamageUp's next level is refused and the module
        // stays at level 1.
        Assert.Contains("ConfirmWindow/messageLabel \"you_do_not_have_money\"", world.Screen);
        Assert.Contains("modulePanel/LevelLabel \"level 1\"", world.Screen);
    }

    // A module taken out of a slot, by a swap or by clearing the slot, goes back to the inventory,
    // and both are saved.
    [Fact]
    public void AModuleSwappedOrClearedOutOfASlotGoesBackToTheInventory()
    {
        Returning();
        // Tapping RangeUp while DamageUp fills slot 1 swaps them, sending DamageUp back to the
        // inventory.
        world.Click("ShowPrototypePanel", "Prototype1", "ModuleSlot1", "DamageUp", "RangeUp");
        // AttackSpeedUp is fitted into slot 2, and ClearModClick then empties that slot again.
        world.Click("ModuleSlot2", "AttackSpeedUp", "ClearModClick");
        world.Launch();
        Assert.Equal(new[] { "RangeUp", null }, DataHolder.Link.prototypes[0].MyModes.Take(2).Select(m => m == null ? null : m.SpriteName));
        // Of the three starter modules, only RangeUp, now in slot 1, is missing from the
        // inventory.
        Assert.Equal(new[] { "AttackSpeedUp", "DamageUp" }, InventoryHolder.Link.inventoryModule.Select(m => m.SpriteName).OrderBy(n => n));
    }
}
