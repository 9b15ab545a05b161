// The battle jobs (B1-B20 of jobs.md), each played through the host's battle scene: level 1, the
// first launch goes straight into it; then the rules those jobs rest on.
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public sealed partial class BattleTests : IDisposable
{
    GameWorld world = new GameWorld();

    public void Dispose()
    {
        world.Dispose();
    }

    // The first launch's intro ends by loading level 1 (a tap more would start the load again). With a
    // module, the first prototype (the gatling) carries it in its first slot.
    void Level1(string module = null)
    {
        if (module != null)
            DataHolder.Link.prototypes[0].MyModes[0] = Module(module);
        while (GameObject.Find("LoadingPanelView") == null)
            world.Click("HideClick");
        world.Wait(2);
    }

    TowerBase Build(string area = "DropArea1")
    {
        world.Click(area, "TowerCard1");
        return Object.FindObjectsOfType<TowerBase>().Last();
    }

    void Restart()
    {
        world.Dispose();
        world = new GameWorld();
    }

    static ModulePrototype Module(string name)
    {
        return ScriptableObjectDatabase.GetModuleS(name, 1);
    }

    // The gatling with the module, raised to level 2, where its first slot opens.
    void ModuleTower(string module)
    {
        Level1(module);
        Build();
        world.Click("GatlingTower(Clone)", "LevelUpClick");
    }

    // Runs frames until the condition holds, for at most that many seconds of unscaled time.
    static bool Until(Func<bool> condition, float seconds)
    {
        for (int n = (int)(seconds * 50); n > 0 && !condition(); n--)
            Engine.RunFrame();
        return condition();
    }

    static int Energy
    {
        get { return int.Parse(GameObject.Find("Energy").GetComponent<UILabel>().text); }
    }

    static int Souls
    {
        get { return int.Parse(GameObject.Find("CoreView").GetComponentInChildren<TextMesh>().text); }
    }

    static UnitBase[] Units
    {
        get { return Object.FindObjectsOfType<UnitBase>(); }
    }

    static DropArea Area(string name)
    {
        return GameObject.Find(name).GetComponent<DropArea>();
    }

    static bool Ended
    {
        get { return GameObject.Find("EndGameWindow") != null; }
    }

    // Damaged by something other than a tower's own shot (a tower's shot records the attacker).
    static bool HitByAModule()
    {
        return Object.FindObjectsOfType<UnitTarget>().Any(u => u.HP < u.MaxHP && u.LastAttacker == null);
    }

    [Fact]
    public void B1_TheBattleStartsWithTheMissionsSoulsEnergyAndCards()
    {
        Level1();
        Assert.Contains("Core/CoreView/text \"10\"", world.Screen);
        Assert.Equal(10, Object.FindObjectsOfType<SoulAI>().Length);
        Assert.Equal(100, Energy);
        world.Click("DropArea1");
        Assert.Contains("TowerCard1/Cost \"40\"", world.Screen);
        Assert.Contains("TowerCard3/Cost \"56\"", world.Screen);
        Assert.DoesNotContain("TowerCard4", world.Screen);
    }

    [Fact]
    public void B2_AWaveCalledEarlyComesAtOnce()
    {
        Level1();
        world.Click("ForceButtonClick");
        world.Wait(1);
        Assert.NotEmpty(Units);
        Assert.Contains("GameSceneButtons/Wave \"GAMESCENE/GS_WAVE\n1/3\"", world.Screen);
        Assert.DoesNotContain("ForceButtonClick", world.Screen);
    }

    [Fact]
    public void B3_EnemiesTakeSoulsFromTheCoreAndCarryThemOut()
    {
        Level1();
        world.Click("ForceButtonClick");
        Time.timeScale = 4;
        Assert.True(Until(() => Souls == 6, 5));
        Assert.True(Until(() => UnitPoolSpawner.Link.PoolUnits.Count == 1, 5));
        Assert.False(UnitPoolSpawner.Link.PoolUnits[0].HaveSoul);
        Assert.Equal(6, Souls);
        // The soul lost at the exit goes with its carrier; the nine others are still about.
        Assert.Equal(9, Object.FindObjectsOfType<SoulAI>().Length);
    }

    [Fact]
    public void B4_ATowerBuiltOnASpotCostsItsEnergyAndTakesTheSpot()
    {
        Level1();
        Build();
        Assert.Equal(60, Energy);
        Assert.False(Area("DropArea1").Availiable);
        world.Wait(1);
        Assert.DoesNotContain("TowerCard1", world.Screen);
    }

    [Fact]
    public void B5_B8_ATowerShootsAUnitDeadAndTheKillPaysEnergy()
    {
        Level1();
        Build();
        world.Click("ForceButtonClick");
        Assert.True(Until(() => Units.Length == 4, 4));
        Assert.True(Until(() => Energy > 60, 10));
        Assert.Equal(60 + 4, Energy);
        Assert.Equal(3, Units.Length);
    }

    [Fact]
    public void B6_ABuffModuleSlowsTheUnitsItHits()
    {
        ModuleTower("SlowOnHit");
        world.Click("ForceButtonClick");
        Assert.True(Until(() => Units.Any(u => u.GetComponent<NavMeshAgent>().speed < 3.5f), 10));
    }

    [Fact]
    public void B7_ASelectedTowerIsUpgradedAndSoldForEnergy()
    {
        Level1();
        Build();
        world.Click("GatlingTower(Clone)");
        Assert.Contains("TowerManagerView/levellabel \"BASIS/BASIS_LEVEL 1\"", world.Screen);
        world.Click("LevelUpClick");
        Assert.Equal(30, Energy);
        Assert.Contains("TowerManagerView/levellabel \"BASIS/BASIS_LEVEL 2\"", world.Screen);
        world.Click("SellClick");
        Assert.Equal(30 + 49, Energy);
        Time.timeScale = 10;
        world.Wait(4.6f);
        Assert.True(Area("DropArea1").Availiable);
        Assert.Empty(Object.FindObjectsOfType<TowerBase>());
    }

    [Fact]
    public void B9_ASoulDroppedByAKilledCarrierGoesBackToTheCore()
    {
        Level1();
        world.Click("ForceButtonClick");
        Assert.True(Until(() => Souls == 9, 15));
        Units.First(u => u.HaveSoul).myTarget.DieMotherFuckerDie();
        Assert.True(Until(() => Souls == 10, 0.8f));
    }

    [Fact]
    public void B10_ClosingTheDoorCostsEnergyAndLeavesOneWayToBuildOn()
    {
        Level1();
        world.Click("ForceButtonClick");
        world.Wait(0.5f);
        Assert.True(Area("DropArea1").Availiable);
        world.Click("OnButtonClick");
        world.Wait(0.1f);
        Assert.Equal(85, Energy);
        Assert.False(Area("DropArea1").Availiable);
        Assert.Contains("Door/timeText \"20\"", world.Screen);
    }

    [Fact]
    public void B11_TheBridgeShutsForTheFirstWaveAndOpensForTheSecond()
    {
        Level1();
        Build();
        Assert.Contains("Door/sprites/OnButtonClick", world.Screen);
        world.Click("ForceButtonClick");
        world.Wait(0.5f);
        Assert.DoesNotContain("Door/sprites/OnButtonClick", world.Screen);
        Time.timeScale = 4;
        Assert.True(Until(() => world.Screen.Contains("Door/sprites/OnButtonClick"), 10));
        Assert.Contains("GAMESCENE/GS_WAVE\n2/3", world.Screen);
    }

    [Fact]
    public void B12_ThePathPreviewRunsFromTheSpawnToTheCoreAndAgain()
    {
        Level1();
        Transform preview = GameObject.Find("PathShower").transform;
        Time.timeScale = 4;
        Assert.True(Until(() => preview.position.z < 1, 3));
        Assert.True(Until(() => preview.position.z > 29, 1));
    }

    [Fact]
    public void B13_AWonMissionShowsTheEndWindowAndSavesItsStarsAndGold()
    {
        Level1();
        Build("DropArea1");
        Build("DropArea3");
        Time.timeScale = 4;
        Assert.True(Until(() => Ended, 30));
        Assert.Contains("EndGameView/Result \"GameScene/gs_victory\"", world.Screen);
        Assert.Contains("EndGameView/goldLabel \"66\"", world.Screen);
        Assert.Equal(0, Time.timeScale);
        world.Click("MainMenuButtonClick");
        world.Wait(1);
        world.SkipGifts();
        Assert.Contains("StatusPanelView/goldLabel \"66\"", world.Screen);
        Assert.Contains("Mission1/Star2 [mm_white_star]", world.Screen);
        Assert.Contains("Mission1/Star3 [mm_blue_star]", world.Screen);
    }

    [Fact]
    public void B13_ALostMissionGivesNoStars()
    {
        Level1();
        Time.timeScale = 4;
        Assert.True(Until(() => Ended, 30));
        Assert.Contains("EndGameView/Result \"GameScene/gs_defeat\"", world.Screen);
        Assert.Contains("EndGameView/goldLabel \"0\"", world.Screen);
        Assert.Equal(0, MissionManager.Link.GetSelectMission.Stars);
    }

    [Fact]
    public void B14_PauseStopsTheFieldAndTheFastButtonDoublesItsSpeed()
    {
        Level1();
        world.Click("ForceButtonClick");
        world.Wait(1);
        Transform unit = Units[0].transform;
        float z = unit.position.z;
        world.Click("PauseButtonClick");
        world.Wait(1);
        Assert.Equal(z, unit.position.z);
        world.Click("PauseButtonClick", "FastButtonClick");
        z = unit.position.z;
        world.Wait(1);
        Assert.Equal(7, z - unit.position.z, 1);
    }

    [Fact]
    public void B15_TheInBattleMenuRestartsTheLevelOrGoesBackToTheMap()
    {
        Level1();
        Build();
        world.Click("ShowMenuButtonClick", "RestartButtonClick");
        world.Wait(1);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.Equal(100, Energy);
        Assert.Empty(Object.FindObjectsOfType<TowerBase>());
        world.Click("ShowMenuButtonClick", "MainMenuButtonClick");
        world.Wait(1);
        Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
    }

    // An infinity run (InfinitySpawnManager): level after level with more health and energy. Three
    // towers kept upgraded clear the first levels; when the souls are gone the best level is kept and
    // the levels beyond the last best pay gold.
    [Fact]
    public void B16_AnInfinityRunClearsLevelsKeepsTheBestAndPaysGold()
    {
        world.Launch();
        world.SkipGifts();
        world.Click("StartInfinityWave", "OnStartButtonClick");
        world.Wait(2);
        Assert.Equal("LevelInfinity", SceneManager.GetActiveScene().name);
        world.Click("FastButtonClick", "DropArea1", "TowerCard1", "DropArea2", "TowerCard2");
        world.Wait(8);
        world.Click("DropArea3", "TowerCard3");
        for (int n = 0; n < 150 && !Ended; n++)
        {
            foreach (TowerBase tower in Object.FindObjectsOfType<TowerBase>())
                world.Click(tower.name, "LevelUpClick");
            world.Wait(1);
        }
        Assert.Contains("EndGameView/Result \"GameScene/gs_defeat\"", world.Screen);
        Assert.True(PlayerPrefs.GetInt(PlayGamesScript.INFINITY_TAG) >= 5, "best level " + PlayerPrefs.GetInt(PlayGamesScript.INFINITY_TAG));
        Assert.DoesNotContain("EndGameView/goldLabel \"0\"", world.Screen);
        Assert.Contains("EndGameView/goldLabel", world.Screen);
    }

    [Fact]
    public void B17_TheDoubleDamageSkillRaisesTheTowersDamage()
    {
        Level1();
        TowerBase tower = Build();
        world.Wait(0.1f);
        world.Click("Activate");
        Assert.Equal(8000 * 2, tower.MyAttackers[0].Damage);
    }

    [Fact]
    public void B18_TheFirstBattleTellsWhereToBuildUntilATowerIsBuilt()
    {
        Level1();
        Assert.Contains("\"Нажмите на Дроп зону\"", world.Screen);
        world.Click("DropArea1");
        world.Wait(0.5f);
        Assert.DoesNotContain("Нажмите на Дроп зону", world.Screen);
        Assert.Contains("\"Стройте вышки\"", world.Screen);
        world.Click("TowerCard1");
        world.Wait(0.5f);
        Assert.DoesNotContain("Стройте вышки", world.Screen);
    }

    [Fact]
    public void B19_DraggingTheFieldPansTheCameraTheOtherWay()
    {
        Level1();
        Transform camera = GameObject.Find("Camera").transform;
        Vector3 before = camera.position;
        Program.Drag("200 0");
        Assert.True(camera.position.x < before.x - 1, "camera at " + camera.position);
        Assert.Equal(before.y, camera.position.y);
    }

    [Fact]
    public void B20_AChallengeBattleUsesTheScenesPrototypes()
    {
        world.Launch();
        world.SkipGifts();
        world.Win(1);
        world.SkipGifts();
        world.Click("Mission2", "StartChallengeLevel");
        world.Wait(2);
        Assert.Equal(150, Energy);
        Assert.Equal(ElementType.Fire, DataHolder.Link.prototypes[0].MyElement.EType);
        world.Click("DropArea1");
        Assert.Contains("TowerCard2/Cost \"50\"", world.Screen);
    }

    // The rules the battle's jobs rest on.

    // The families of modules, each wired to its own hook of the tower's attacker (TowerBase.SetStats),
    // each in a battle of its own: energy for each hit, more energy for a kill, damage around a kill,
    // an added attack on the next unit, income over time.
    [Fact]
    public void EachFamilyOfModulesActsThroughItsOwnHook()
    {
        ModuleTower("EnergyOnHit");
        int energy = Energy;
        world.Click("ForceButtonClick");
        Assert.True(Until(() => Energy > energy, 10));
        Assert.Equal(4, Units.Length);
        Restart();
        ModuleTower("EnergyOnKill");
        energy = Energy;
        world.Click("ForceButtonClick");
        Assert.True(Until(() => Energy > energy, 10));
        Assert.Equal(energy + 4 + 4, Energy);
        foreach (string module in new[] { "AOEDamageOnKill", "ChainAttack" })
        {
            Restart();
            ModuleTower(module);
            world.Click("ForceButtonClick");
            Assert.True(Until(HitByAModule, 10), module);
        }
        Restart();
        ModuleTower("Income");
        energy = Energy;
        world.Wait(2);
        Assert.InRange(Energy, energy + 6, energy + 7);
    }

    // A tower's modules (Prototype.GetLevel, as TowerBase.SetLevel calls it; the gatling's damage is 8
    // times 1.3 at level 3, 1.45 at 4, 2.05 at 8): a slot opens every two levels, and its cost counts
    // from the level before; a Mirror copies the filled slot before it at SelfStackPercent (half) and
    // costs what it copies, but copies no Mirror; LevelUp raises the other modules a level.
    [Fact]
    public void ModulesOpenEveryTwoLevelsAndAMirrorCopiesTheModuleBeforeIt()
    {
        Prototype gatling = DataHolder.Link.prototypes[0];
        gatling.MyModes = new[] { null, Module("DamageUp"), Module("Mirror"), Module("Mirror"), null };
        Assert.Equal(8000 * 1.3f, gatling.GetLevel(3).Damage, 3);
        Assert.Equal(8000 * 1.45f * 1.1f, gatling.GetLevel(4).Damage, 3);
        TowerStats top = gatling.GetLevel(8);
        Assert.Equal(8000 * 2.05f * 1.15f, top.Damage, 3);
        Assert.Equal(80 + 80 * 2 / 10, top.Cost);
        gatling.MyModes = new[] { Module("DamageUp"), Module("LevelUp"), null, null, null };
        Assert.Equal(8000 * 1.45f * 1.15f, gatling.GetLevel(4).Damage, 3);
    }

    // Damage (UnitTarget.TakeDamage): a shot is scaled by the unit's element against the tower's
    // (Element.CalculateIncomingDamage: an earth shot does half again on an air scout of 35000 HP);
    // armour then takes its share of normal damage only.
    [Fact]
    public void DamageIsScaledByTheElementsAndNormalDamageByArmour()
    {
        DataHolder.Link.prototypes[0].MyElement = SceneTools.Load<Element>("Elements/Earth");
        Level1();
        Build();
        world.Click("ForceButtonClick");
        Assert.True(Until(() => Object.FindObjectsOfType<UnitTarget>().Any(u => u.HP < u.MaxHP), 10));
        UnitTarget scout = Object.FindObjectsOfType<UnitTarget>().First(u => u.HP < u.MaxHP);
        Assert.Equal(35000 - 8000 * 1.5f, scout.HP);
        scout.Armor = 50;
        scout.TakeDamage(10000, DamageType.NORMAL, ElementType.None);
        scout.TakeDamage(4000, DamageType.FIX_DAMAGE, ElementType.None);
        Assert.Equal(23000 - 5000 - 4000, scout.HP);
    }

    // A buff at its stack limit (Buff.AddBuff; the double damage skill allows one) renews the one
    // running instead of adding another, and its effect ends with its time (5 s).
    [Fact]
    public void ABuffAtItsLimitIsRenewedNotStackedAndEndsWithItsTime()
    {
        Level1();
        TowerBase tower = Build();
        world.Wait(0.1f);
        world.Click("Activate");
        world.Wait(1);
        world.Click("Activate");
        Assert.Equal(16000, tower.MyAttackers[0].Damage);
        world.Wait(4.5f);
        Assert.Equal(16000, tower.MyAttackers[0].Damage);
        world.Wait(1);
        Assert.Equal(8000, tower.MyAttackers[0].Damage);
    }

    // Energy buys only what it covers: a level-up (30, then 35) or a tower (40) that costs more than
    // is left is refused. A sale returns the Recycle module's share of what the tower cost, not 70%.
    [Fact]
    public void EnergyPaysOnlyWhatItCoversAndASaleReturnsRecyclesShare()
    {
        Recycle recycle = ScriptableObject.CreateInstance<Recycle>();
        recycle.sellPersent = 0.9f;
        DataHolder.Link.prototypes[0].MyModes[0] = recycle;
        Level1();
        TowerBase tower = Build();
        world.Click("GatlingTower(Clone)", "LevelUpClick", "LevelUpClick");
        Assert.Equal(2, tower.MyLevel);
        world.Click("DropArea3", "TowerCard1");
        Assert.Single(Object.FindObjectsOfType<TowerBase>());
        Assert.Equal(100 - 40 - 30, Energy);
        world.Click("GatlingTower(Clone)", "SellClick");
        Assert.Equal(30 + (40 + 30) * 9 / 10, Energy);
    }
}
