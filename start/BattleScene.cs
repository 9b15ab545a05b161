// The battle scene builder: one plain layout that serves every mission's LevelName. Units come out
// of the spawn (UnitsPool, z 30), walk past a waypoint to the core (PointOfPath_down, z 0), take a
// soul and walk back out to the exit (PointOfPath_upSpawn, z 34). The build-spot graph (MainPathPoint)
// joins the spawn to the core by three ways: a door (Door, closed for energy), a bridge (Bridge, shut
// on wave 1, open from wave 2) and the spot DropArea1; DropArea2 and DropArea3 lie off the way. The
// waves grow with the mission's level; the last mission (the infinity one) runs them endlessly.
// A button is named after the method it runs; objects that take the tap themselves say which one they
// are (DropArea1, TowerCard1 for prototype 1, DefaultDropArea); a tower is the game's clone of its
// prefab (GatlingTower(Clone)).
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using static SceneTools;

public static class BattleScene
{
    // The prefab names MyAssetStaticManager.GetPrefabName gives.
    static readonly string[] TowerPrefabs = { "GatlingTower", "LaserTower", "RocketTower", "DisruptorTower", "GaussGun", "MortarTower", "LaserTowerpremium", "RocketTowerpremium", "GaussGunPremium" };
    static readonly string[] CardModels = { "gauss", "gaussPremium", "rocket", "rocketPremium", "laser", "laserPremium", "gatling", "mortar", "distruptor" };
    static UnitBase unitPrefab;
    static GameObject bulletPrefab;
    static AOEOnKillVisualEffect blastPrefab;
    static AOEBurnVisual burnPrefab;
    static GameObject disablePrefab;
    static GameObject[] laserPrefabs, laserEndPrefabs;
    static GameObject beamPrefab;

    public static void Build(Mission mission)
    {
        if (unitPrefab == null)
            Prefabs();
        bool infinity = mission.Level == LoadAll<Mission>("Missions").Max(m => m.Level);
        Transform field = Obj("Field", null).transform;
        Transform units = Obj("UnitsMap", field).transform;
        Obj("GlassCase", field);
        TouchCamera camera = Add<TouchCamera>("Camera", field);
        camera.camera1 = camera.gameObject.AddComponent<Camera>();
        // Above the field, looking down at it; the player pans it within these bounds.
        camera.transform.position = new Vector3(0, 25, -5);
        camera.transform.rotation = Quaternion.Euler(60, 0, 0);
        camera.LeftPoint = -60; camera.RightPoint = 60; camera.TopPoint = 80; camera.BotPoint = -30;
        Add<BattlePresenter>("BattlePresenter", field);
        Add<PriorityGenerator>("PriorityGenerator", field);
        EffectsVisualManager effects = Add<EffectsVisualManager>("EffectsVisualManager", field);
        Set(effects, "BulletPrefabs", Enumerable.Repeat(bulletPrefab, 6));
        effects.AOEDamageOnKill = blastPrefab;
        effects.AoeBurnPrefab = burnPrefab;
        Set(effects, "TowerDisablePrefab", disablePrefab);
        Set(effects, "LaserRender", laserPrefabs);
        Set(effects, "LaserDestruction", laserEndPrefabs);
        Set(effects, "LightningBeamPrefab", beamPrefab);
        Set(effects, "LightningTexture", Enum.GetNames(typeof(ElementType)).Select(e => new Texture { name = e }));

        // The route: the spawn, a waypoint, the core (its Watcher takes the souls) and the exit (its
        // Watcher counts the souls lost).
        UnitPoolSpawner pool = At(Add<UnitPoolSpawner>("UnitsPool", field), 0, 30);
        pool.DefaultUnit = unitPrefab;
        pool.UnitsMap = units.gameObject;
        pool.Side = 1;
        pool.forwardDirection = new Vector3(0, 0, -1);
        PointOfPath waypoint = At(Add<PointOfPath>("PointOfPath_middle", field), 0, 15);
        Trigger<BoxCollider>(waypoint).size = new Vector3(8, 2, 1);
        // The field: a unit can be attacked once it comes in, and is shielded when it leaves with a soul.
        At(Trigger<BoxCollider>(Add<SpawnerUnitActivator>("FieldActivator", field)), 0, 12).size = new Vector3(30, 10, 32);
        CorePresenter core = At(Add<CorePresenter>("Core", field), 0, 0);
        Set(core, "watcher", Watcher(core, 2));
        Transform down = Obj("PointOfPath_down", core.transform, typeof(SphereCollider)).transform;
        Set(core, "view", CoreView(core.transform));
        EnemyWatcher exit = At(Add<EnemyWatcher>("PointOfPath_upSpawn", field), 0, 34);
        Set(exit, "watcher", Watcher(exit, 1.5f));
        Path path = Add<Path>("Path", field);
        path.Points = new[] { pool.transform, waypoint.transform, down, exit.transform };
        Set(path, "pathPointGroup", new List<PathPointGroup>());
        SpawnManager spawner = (SpawnManager)Obj("SpawnManager", field, infinity ? typeof(InfinitySpawnManager) : typeof(SpawnManager)).GetComponent(typeof(SpawnManager));
        spawner.PoolSpawner = pool;
        spawner.WaveList = Waves(mission.Level);
        spawner.types = LoadAll<Element>("Elements").ToList();
        Set(spawner, "path", path);
        PathShower shower = Add<PathShower>("PathShower", pool.transform);
        shower.agent = shower.gameObject.AddComponent<NavMeshAgent>();
        Trigger<SphereCollider>(shower);
        shower.gameObject.AddComponent<Rigidbody>().isKinematic = true;

        // The build-spot graph and the spots.
        Transform graph = Obj("MainPathPoint", field).transform;
        PathPoint start = Point("Start", graph, PathPointType.START_POINT), finish = Point("Finish", graph, PathPointType.FINISH_POINT);
        PathPoint basePoint = Point("Base", graph, PathPointType.BASE_POINT);
        PathPoint[] ways = { Point("DoorWay", graph), Point("BridgeWay", graph), Point("Area1Way", graph) };
        PathPoint[] aside = { Point("Area2Way", graph), Point("Area3Way", graph) };
        start.listMovePoints = ways.Append(finish).ToList();
        foreach (PathPoint way in ways)
            way.listMovePoints = new List<PathPoint> { basePoint };
        basePoint.listMovePoints = aside.ToList();
        DropZonesController zones = Add<DropZonesController>("DropZonesController", field);
        DropArea area1 = Area<DropArea>("DropArea1", zones.transform, 3, 15, ways[2]);
        Area<DropArea>("DropArea2", zones.transform, -3, 10, aside[0]);
        Area<DropArea>("DropArea3", zones.transform, 3, 6, aside[1]).bonus = CurrentDropAreaBonus.Damage;
        DropArea ground = Area<DropArea>("DefaultDropArea", field, 10, 20, null);
        ground.IsDefaultDropZone = true;

        PathBlocker door = At(Add<PathBlocker>("Door", field), -2, 20);
        Set(door, "timeToBlock", 20f);
        Set(door, "costPerLift", new[] { 15, 25, 40 });
        Set(door, "dropArea", Area<PathBlockerDropArea>("DoorArea", zones.transform, -2, 20, ways[0]));
        Button("OnButtonClick", Part(door, "sprites", door.transform).transform, door.OnButtonClick);
        BridgePathBlocker bridge = At(Add<BridgePathBlocker>("Bridge", field), 2, 24);
        Set(bridge, "levelsSwithBridge", new[] { 2 });
        Set(bridge, "dropArea", Area<PathBlockerDropArea>("BridgeArea", zones.transform, 2, 24, ways[1]));
        Add<BridgePathBlockerVisual>("BridgeView", bridge.transform);

        Transform ui = Obj("UI Root", null, typeof(UIRoot)).transform;
        Obj("UICamera", ui, typeof(Camera), typeof(UICamera));
        Add<LoadingPanelView>("LoadingPanelView", ui);

        // Energy, the build cards and the selected tower's panel.
        EnergyGenerator energy = Add<EnergyGenerator>("EnergyGenerator", field);
        energy.EnergyPerWave = new List<int> { 0, 20, 30, 40, 50, 60 };
        EnergyGeneratorView energyView = Add<EnergyGeneratorView>("EnergyGeneratorView", ui);
        Set(energy, "view", energyView);
        UILabel energyLabel = Label("Energy", energyView.transform, "");
        Set(energyView, "label", energyLabel);
        TowerCreatorView cards = Add<TowerCreatorView>("TowerCreatorView", ui);
        Set(cards, "towerCreatorPanel", cards.gameObject.AddComponent<UIPanel>());
        Set(cards, "towersViews", Enumerable.Range(1, 9).Select(i => Card(i, cards.transform)));
        TowerCreator creator = Add<TowerCreator>("TowerCreator", field);
        Set(creator, "view", cards);
        Set(creator, "defaultDropArea", ground);
        Set(creator, "zone", zones);
        Set(creator, "UnitsMap", units.gameObject);
        TowerManager manager = Add<TowerManager>("TowerManager", ui);
        manager.gameObject.AddComponent<UIWidget>();
        TowerManagerView managerView = Add<TowerManagerView>("TowerManagerView", manager.transform);
        Set(manager, "view", managerView);
        Set(managerView, "ModeSprites", Enumerable.Range(1, 5).Select(k => Add<UISprite>("Module" + k, managerView.transform)));
        Set(managerView, "modeFrames", Enumerable.Range(1, 5).Select(k => Add<UISprite>("ModuleFrame" + k, managerView.transform)));
        Set(managerView, "button", Button("LevelUpClick", managerView.transform, manager.LevelUpClick, typeof(UISprite)).GetComponent<UISprite>());
        Part<UILabel>(managerView, "sellCostLabel", Button("SellClick", managerView.transform, manager.SellClick).transform);

        // The HUD: speed, pause, the in-battle menu, the wave and the early call, the end window.
        GameSceneButtons hud = Add<GameSceneButtons>("GameSceneButtons", ui);
        Transform h = hud.transform;
        Set(hud, "speedButtonSprite", Button("FastButtonClick", h, hud.FastButtonClick, typeof(UISprite)).GetComponent<UISprite>());
        Set(hud, "pauseButtonSprite", Button("PauseButtonClick", h, hud.PauseButtonClick, typeof(UISprite)).GetComponent<UISprite>());
        Set(hud, "showMenuSprite", Button("ShowMenuButtonClick", h, hud.ShowMenuButtonClick, typeof(UISprite)).GetComponent<UISprite>());
        UIWidget menu = Add<UIWidget>("Menu", h);
        Set(hud, "menuWidget", menu);
        Set(hud, "restartButtonSprite", Button("RestartButtonClick", menu.transform, hud.RestartButtonClick, typeof(UISprite)).GetComponent<UISprite>());
        Set(hud, "mainMenuButtonSprite", Button("MainMenuButtonClick", menu.transform, hud.MainMenuButtonClick, typeof(UISprite)).GetComponent<UISprite>());
        menu.gameObject.SetActive(false);
        GameObject force = Button("ForceButtonClick", h, hud.ForceButtonClick);
        Set(hud, "forceButton", force);
        Set(hud, "nextWaveLabel", Add<UILabel>("NextWave", force.transform));
        Set(hud, "waveLevelLabel", Add<UILabel>("Wave", h));
        EndGamePresenter end = Add<EndGamePresenter>("EndGameWindow", ui);
        Set(hud, "EndGameView", end);
        EndGameView endView = Add<EndGameView>("EndGameView", end.transform);
        Set(end, "view", endView);
        Set(endView, "resultLabel", Add<UILabel>("Result", endView.transform));
        Set(endView, "restartButton", Button("RestartButtonClick", endView.transform, hud.RestartButtonClick, typeof(UISprite)).GetComponent<UISprite>());
        Set(endView, "menuButton", Button("MainMenuButtonClick", endView.transform, hud.MainMenuButtonClick, typeof(UISprite)).GetComponent<UISprite>());
        Set(Add<StatusPanelView>("StatusPanelView", ui), "AdButton", Obj("ShowAdmob", ui, typeof(SimpleButton)));
        DoubleDamage skill = Add<DoubleDamage>("DoubleDamage", ui);
        skill.UnitsMap = units.gameObject;
        Button("Activate", skill.transform, skill.Activate);

        if (mission.Level == 1)
        {
            FirstGameTutorial tutorial = Add<FirstGameTutorial>("FirstGameTutorial", ui);
            tutorial.DropAreaTooltip = area1.gameObject;
            tutorial.CoreTooltip = core.gameObject;
            tutorial.EntranceTooltip = pool.gameObject;
            tutorial.EnergyTooltip = energyLabel.gameObject;
            tutorial.BuildTowerToolTip = cards.gameObject;
            tutorial.TowerView = cards;
        }
        Fill(field.gameObject);
        Fill(ui.gameObject);
        if (mission.HaveChalange)
            ChallengeHolder();
    }

    // The challenge's fixed prototypes: a holder of the scene that hands them to the lasting one.
    static void ChallengeHolder()
    {
        DataHolder holder = Add<DataHolder>("DataHolder", null);
        Set(holder, "startAtScene", true);
        string[] bases = { "Arrows", "Rocket", "Laser" }, elements = { "Fire", "Earth", "Water" };
        holder.prototypes = Enumerable.Range(0, 9).Select(i =>
        {
            Prototype p = Add<Prototype>("prototype_" + i, holder.transform);
            p.PrototypeId = "prototype_" + i;
            p.MyBasis = i < bases.Length ? Load<Basis>("Basis/" + bases[i]) : null;
            p.MyElement = Load<Element>("Elements/" + (i < bases.Length ? elements[i] : "None"));
            p.MyModes = new ModulePrototype[5];
            return p;
        }).ToList();
    }

    // Three waves of the enemy kinds, one more unit of each kind every third level. The level's unit
    // pool (UnitPools/NewUnitPool_N, the mission window's counts) holds the same numbers; the balance
    // tool rates these waves.
    public static List<SpawnManager.SpawnWaveItem> Waves(int level)
    {
        int more = level / 3;
        return new List<SpawnManager.SpawnWaveItem>
        {
            Wave(("Scout", 4 + more)),
            Wave(("Scout", 3 + more), ("Brute", 3 + more)),
            Wave(("Paladin", 3 + more), ("Hydra", 1 + more)),
        };
    }

    static SpawnManager.SpawnWaveItem Wave(params (string unit, int count)[] kinds)
    {
        return new SpawnManager.SpawnWaveItem
        {
            SpawnItems = kinds.Select(k => Load<UnitStats>("Units/" + k.unit)).ToList(),
            SpawnCount = kinds.Select(k => k.count).ToList()
        };
    }

    static T At<T>(T c, float x, float z) where T : Component
    {
        c.transform.position = new Vector3(x, 0, z);
        return c;
    }

    static T Trigger<T>(Component c) where T : Collider
    {
        T collider = c.gameObject.AddComponent<T>();
        collider.isTrigger = true;
        return collider;
    }

    static Watcher Watcher(Component c, float radius)
    {
        Trigger<SphereCollider>(c).radius = radius;
        return c.gameObject.AddComponent<Watcher>();
    }

    static PathPoint Point(string name, Transform parent, PathPointType type = PathPointType.NONE)
    {
        PathPoint point = Add<PathPoint>(name, parent);
        point.Type = type;
        return point;
    }

    static T Area<T>(string name, Transform parent, float x, float z, PathPoint way) where T : DropArea
    {
        T area = At(Add<T>(name, parent), x, z);
        area.gameObject.AddComponent<BoxCollider>();
        area.gameObject.AddComponent<NavMeshObstacle>();
        area.lockPathPoint = way;
        area.sprites = new[] { Add<SpriteRenderer>("Ring", area.transform), Add<SpriteRenderer>("Glow", area.transform) };
        return area;
    }

    // The core's orbs: rings of 10, 15 and 15 souls; a soul orb is cloned from an inactive template.
    static CoreView CoreView(Transform core)
    {
        CoreView view = Add<CoreView>("CoreView", core);
        view.Radius = new[] { 2f, 3f, 4f };
        view.Height = new[] { 1f, 2f, 3f };
        view.LevelCountMax = new[] { 10, 15, 15 };
        view.Speed = 30;
        SoulAI soul = Add<SoulAI>("Soul", view.transform);
        BoxCollider box = soul.gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.enabled = false;
        Set(soul, "BoxCollider", box);
        Set(soul, "watcher", soul.gameObject.AddComponent<Watcher>());
        Set(soul, "animator", soul.gameObject.AddComponent<Animator>());
        soul.gameObject.SetActive(false);
        Set(view, "soul", soul);
        return view;
    }

    // A build card: its own collider takes the tap; one model of each basis beside its cost.
    static TowerProtatypeView Card(int i, Transform parent)
    {
        TowerProtatypeView card = Add<TowerProtatypeView>("TowerCard" + i, parent);
        card.gameObject.AddComponent<BoxCollider>();
        Set(card, "costLabel", Add<UILabel>("Cost", card.transform));
        Set(card, "borders", new[] { Add<UISprite>("Border", card.transform) });
        foreach (string model in CardModels)
        {
            VisualTowerForButtons look = Add<VisualTowerForButtons>(model, card.transform);
            Set(look, "meshes", new[] { look.gameObject.AddComponent<MeshRenderer>() });
            look.gameObject.SetActive(false);
            Set(card, model, look);
        }
        return card;
    }

    // The assets: the unit every wave clones and the towers, one prefab each under the names the game
    // loads them by, with the game's own components; a visual sits two levels below its base. Only the
    // visuals are filled: a base finds its parts when it wakes.
    static void Prefabs()
    {
        unitPrefab = Prefab<UnitBase>("DefaultUnit");
        GameObject unit = unitPrefab.gameObject;
        unit.layer = 9;
        unit.AddComponent<UnitTarget>();
        unit.AddComponent<Movement>().agent = unit.AddComponent<NavMeshAgent>();
        unit.AddComponent<FSMAI>();
        unit.AddComponent<Rigidbody>().isKinematic = true;
        unit.AddComponent<CapsuleCollider>();
        Fill(Add<UnitVisual>("Visual", Obj("Model", unit.transform).transform).gameObject);
        bulletPrefab = Engine.NewPrefab("Bullet");
        blastPrefab = Prefab<AOEOnKillVisualEffect>("Blast");
        blastPrefab.Duration = 0.5f;
        Fill(blastPrefab.gameObject);
        // A burning pool (AOEBurn) catches the units (side 1) that walk into it; the arc of a tower
        // switched off (SelfDestruct) is drawn through 11 points.
        burnPrefab = Prefab<AOEBurnVisual>("AoeBurn");
        burnPrefab.gameObject.AddComponent<SimpleWatcher>().Side = 1;
        Trigger<CapsuleCollider>(burnPrefab);
        disablePrefab = Engine.NewPrefab("TowerDisable");
        disablePrefab.AddComponent<LineRenderer>().positionCount = 11;
        // A laser's line and end of each element (ElementType order); the chain lightning's beam,
        // with a texture of each element.
        laserPrefabs = Enum.GetNames(typeof(ElementType)).Select(e => Engine.NewPrefab("Laser" + e)).ToArray();
        foreach (GameObject laser in laserPrefabs)
            laser.AddComponent<LineRenderer>();
        laserEndPrefabs = Enum.GetNames(typeof(ElementType)).Select(e => Engine.NewPrefab("LaserEnd" + e)).ToArray();
        beamPrefab = Engine.NewPrefab("LightningBeam");
        beamPrefab.AddComponent<LineRenderer>();
        foreach (string name in TowerPrefabs)
        {
            TowerBase tower = Prefab<TowerBase>(name);
            GameObject go = tower.gameObject;
            go.AddComponent<TowerClick>();
            go.AddComponent<TowerAI>();
            go.AddComponent<ModuleAttacker>();
            tower.col = go.AddComponent<BoxCollider>();
            TowerVisual visual = Add<TowerVisual>("Visual", Obj("Model", go.transform).transform);
            Set(visual, "myMeshRendersForEmission", new[] { visual.gameObject.AddComponent<MeshRenderer>() });
            GameObject popUp = Obj("EnergyPopUp", visual.transform, typeof(TextMesh));
            popUp.SetActive(false);
            Set(visual, "EnergyPopUpLabel", popUp);
            Fill(visual.gameObject);
            Engine.RegisterPrefab(name, go);
        }
    }
}
