// The MainMenuScene builder: the objects the menu scene holds, with the game's own components and the
// serialized fields a menu job reads; SceneTools.Fill gives every other one a blank placeholder.
// A button is named after the method it runs ("Class.Method" where several classes share the name);
// objects that take the tap themselves are named after their item (Mission1, Prototype1, ModuleSlot1,
// ShopLot1). Missions load the battle scenes "Level1".."Level11" and "LevelInfinity".
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static SceneTools;

/// <summary>
/// Builds the menu scene as loose objects and a UI tree. Build makes the lasting holders at the
/// scene root, then the UI root and its panels, and wires each panel into the ones that use it. The
/// small helpers below each return the component or object they make, so one Set call can store it.
/// </summary>
public static class MenuScene
{
    public const string Name = "MainMenuScene";
    /// <summary>
    /// Missions 1 to 11 fill the map, and Mission_12 is the infinity mission. With two pages of ten
    /// nodes, Node turns level 12 into the infinity node and levels 13 to 20 into empty nodes.
    /// </summary>
    public const int MissionCount = 11;
    /// <summary>
    /// Each name is also an asset path under Elements/. The five entries give the element window
    /// five buttons and five damage labels, index for index.
    /// </summary>
    static readonly string[] ElementNames = { "None", "Air", "Fire", "Water", "Earth" };

    /// <summary>
    /// Order matters here: Gifts and Encyclopedia come before Map, which takes the encyclopedia,
    /// and before Configure and Shop, which take the gifts view. The tutorial lookups need every
    /// panel to exist already. Only the roots listed at the end are filled, so AudioManager,
    /// StatisticsManager, ClearStart, IAPManager and TutorialPresenter keep only what is set here.
    /// </summary>
    public static void Build()
    {
        // The holders that survive scene loads, first, so their Awake runs before the views'.
        DataHolder data = Add<DataHolder>("DataHolder", null);
        // Only the first three prototypes get a basis. For example, i = 0 gets Basis/Arrows and i
        // = 2 gets Basis/Rocket, while i = 3 to 8 get a null basis.
        string[] bases = { "Arrows", "Laser", "Rocket" };
        data.prototypes = Enumerable.Range(0, 9).Select(i =>
        {
            Prototype p = Add<Prototype>("prototype_" + i, data.transform);
            p.PrototypeId = "prototype_" + i;
            p.MyBasis = i < bases.Length ? Load<Basis>("Basis/" + bases[i]) : null;
            // Every menu prototype starts with the None element, whatever its basis.
            p.MyElement = Load<Element>("Elements/None");
            // Five empty mode slots, one for each ModuleSlot view that Configure makes.
            p.MyModes = new ModulePrototype[5];
            return p;
        }).ToList();
        InventoryHolder inventory = Add<InventoryHolder>("InventoryHolder", null);
        // The starting inventory is the level-1 asset of each module. For example, DamageUp loads
        // Modules/DamageUp_1.
        inventory.inventoryModule = new[] { "DamageUp", "RangeUp", "AttackSpeedUp" }.Select(m => Load<ModulePrototype>("Modules/" + m + "_1")).ToList();
        MissionManager missions = Add<MissionManager>("MissionManager", null);
        missions.listMission = Enumerable.Range(1, MissionCount).Select(n => Load<Mission>("Missions/Mission_" + n)).ToList();
        // The infinity mission is kept out of listMission and only reaches the map, where Node
        // hands it to the level-12 node.
        Mission infinity = Load<Mission>("Missions/Mission_" + (MissionCount + 1));

        AudioManager audio = Add<AudioManager>("AudioManager", null);
        // Reflection pairs each public constant of AudioManager with a public field named after it
        // plus "Clip". That field gets a clip named after the constant's value. For example, a
        // constant Foo with value "foo" and a field FooClip gives FooClip a clip named "foo". The
        // value is cast to string, so a non-string constant with such a field would throw.
        foreach (var c in typeof(AudioManager).GetFields().Where(f => f.IsLiteral && typeof(AudioManager).GetField(f.Name + "Clip") != null))
            Set(audio, c.Name + "Clip", new AudioClip { name = (string)c.GetValue(null) });
        // Four one-shot and two looping source slots. The arrays hold nulls as built.
        Set(audio, "soundSources", new AudioSource[4]);
        Set(audio, "soundLoopSources", new AudioSource[2]);

        MyAssetStaticManager assets = Add<MyAssetStaticManager>("MyAssetStaticManager", null);
        assets.skills = LoadAll<SkillData>("Skills").ToList();
        assets.allModules = LoadAll<ModulePrototype>("Modules").ToList();
        Set(assets, "allBasis", LoadAll<Basis>("Basis"));
        Set(assets, "allUpgrade", LoadAll<Upgrade>("Upgrades"));
        Set(assets, "upgradeList", new[] { Load<UpgradeTree>("UpgradeTree") });
        // Both tier cost lists double at each step: 20, 40, 80 and 50, 100, 200.
        assets.costTear1 = new List<int> { 20, 40, 80 };
        assets.costTear2 = new List<int> { 50, 100, 200 };
        assets.unitStatsPoolList = LoadAll<UnitStatsPool>("UnitPools").ToList();

        Add<StatisticsManager>("StatisticsManager", null);
        AnaliticsManager analytics = Add<AnaliticsManager>("AnaliticsManager", null);
        Add<ClearStart>("ClearStart", null);
        Add<IAPManager>("IAPManager", null);
        PlayGamesScript playGames = Add<PlayGamesScript>("PlayGamesScript", null);
        MyTooltip tooltip = Prefab<MyTooltip>("Tooltip");
        tooltip.text = Add<UILabel>("Text", tooltip.transform);
        tooltip.background = Add<UISprite>("Background", tooltip.transform);
        // Not filled: the tooltip panel is made on first use, under the UI camera.
        Add<TutorialPresenter>("TutorialPresenter", null).tooltip = tooltip;

        Transform ui = Obj("UI Root", null, typeof(UIRoot)).transform;
        Obj("Camera", ui, typeof(Camera), typeof(UICamera));

        // Gold, crystals, the ad offer and their descriptions.
        StatusPanelView status = Add<StatusPanelView>("StatusPanelView", ui);
        Part<UILabel>(status, "goldLabel", status.transform);
        Part<UILabel>(status, "vipMoneyLabel", status.transform);
        Button("ShowGoldDescription", status.transform, status.ShowGoldDescription);
        Button("ShowCrystalDescription", status.transform, status.ShowCrystalDescription);
        // The ad offer is a plain object with a SimpleButton. Its reward count label sits under it
        // rather than under the status panel.
        GameObject ad = Obj("ShowAdmob", status.transform, typeof(SimpleButton));
        Set(status, "AdButton", ad);
        Part<UILabel>(status, "countReward", ad.transform);
        Part<UILabel>(status, "descriptionLabel", Part(status, "DescriptionObject", status.transform).transform);

        // The returned views are passed on below: gifts to Configure, Shop and the main menu, the
        // encyclopedia to the map, and the map to the Play Games buttons and the tutorial.
        GiftByLevelView gifts = Gifts(ui);
        EncyclopediaPanel encyclopedia = Encyclopedia(ui);
        MissionPanel map = Map(ui, encyclopedia, infinity);
        // The achievement and leaderboard buttons live on the map and run the map's methods, but
        // they are stored in the Play Games holder.
        Set(playGames, "AchivementsButton", Button("ShowAchivement", map.transform, map.ShowAchivement));
        Set(playGames, "RecordButton", Button("ShowLeaderboards", map.transform, map.ShowLeaderboards));

        MissionWindow window = Add<MissionWindow>("MissionWindow", ui);
        Transform w = window.transform;
        // The mission manager holds the window that shows a picked mission.
        Set(missions, "window", window);
        window.analitics = analytics;
        Set(window, "DialogButton", Button("OnShowPlotAgainClick", w, window.OnShowPlotAgainClick));
        // The normal-mode part holds the three stars and the start button. The hard mode is a
        // button object with its own three stars.
        GameObject normal = Part(window, "normalMode", w);
        Set(window, "stars", Stars("Star", normal.transform));
        Part<UILabel>(window, "firstButtonLabel", Button("OnStartButtonClick", normal.transform, window.OnStartButtonClick).transform);
        GameObject hard = Button("StartHardLevel", w, window.StartHardLevel);
        Set(window, "hardMode", hard);
        Set(window, "hardStarsSprites", Stars("HardStar", hard.transform));
        Set(window, "restartInfinityButton", Button("OnRestartClick", w, window.OnRestartClick));
        // The challenge button is stored by its sprite. Its completed mark sits under it as a
        // separate sprite object.
        GameObject challenge = Button("StartChallengeLevel", w, window.StartChallengeLevel, typeof(UISprite));
        Set(window, "challengeButton", challenge.GetComponent<UISprite>());
        Set(window, "challengeComplete", Sprite("ChallengeComplete", challenge.transform, "mm_challenge_complete").gameObject);
        Button("MissionWindow.Hide", w, window.Hide);

        PrototypeScene prototypes = Add<PrototypeScene>("PrototypeScene", ui);
        // Tiles are bound by index to the nine prototypes made above. Prototype i goes to tile
        // Prototype(i+1), so prototype_0 lands on Prototype1.
        Set(prototypes, "prototyps", Enumerable.Range(0, 9).Select(i => Tile(i, prototypes.transform, data.prototypes[i])));
        Button("PrototypeScene.CloseButtonClick", prototypes.transform, prototypes.CloseButtonClick);
        PrototypeConfigure configure = Configure(ui, gifts);
        ModuleShopPanel shop = Shop(ui, gifts);
        RealShopView realShop = RealShop(ui);
        ModuleInteraction(ui);

        OptionsWindow options = Add<OptionsWindow>("OptionsWindow", ui);
        // Each iteration declares a new button variable, so each lambda captures its own. The
        // lambda reads the variable at tap time, after Button has returned, so it passes the
        // tapped button's own object.
        foreach (string language in new[] { "EnglishButton", "RussinButton", "SpanishButton", "GermanButton", "ChainiseButton", "KoreanButton" })
        {
            GameObject button = null;
            button = Button(language, options.transform, () => options.SelectLanguagePublic(button));
        }
        Button("OptionsWindow.Hide", options.transform, options.Hide);
        Button("OptionsWindow.Show", ui, options.Show);
        // This object takes the tap itself through OnClick, with its sprite on the same object.
        SoundController sound = Add<SoundController>("SoundController.Click", ui);
        Set(sound, "mySprite", sound.gameObject.AddComponent<UISprite>());
        OnClick(sound.gameObject, sound.Click);

        ConfirmWindow confirm = Add<ConfirmWindow>("ConfirmWindow", ui);
        Set(confirm, "negativButton", Button("CloseClick", confirm.transform, confirm.CloseClick));
        // The negative button is stored as a GameObject and the positive one by its Transform.
        Set(confirm, "positivButton", Button("ConfirmClick", confirm.transform, confirm.ConfirmClick).transform);
        Add<LoadingPanelView>("LoadingPanelView", ui);

        MainMenuController menu = Add<MainMenuController>("MainMenuController", ui);
        Set(menu, "gifts", gifts);
        Set(menu, "prototypePanel", prototypes);
        Set(menu, "missionPanel", map);
        Set(menu, "moduleShop", shop);
        Set(menu, "realShop", realShop);

        MenuTutorial tutorial = Add<MenuTutorial>("MenuTutorial", ui);
        // Copied from the gifts view, so both hold "Level1".
        tutorial.FirstSceneName = gifts.FirstSceneName;
        // Each tooltip target is found by name under an already built panel. A missing name makes
        // First throw, and a repeated name returns the first one in hierarchy order.
        tutorial.BasisTooltip = Child(prototypes, "Prototype1");
        tutorial.ElementTooltip = Child(configure, "OnElementClick");
        tutorial.UpgradeToolTip = Child(configure, "ClickVerefication");
        tutorial.ModuleTooltip = Child(configure, "ModuleSlot1");
        tutorial.LaboratoryToolTip = Child(map, "ShowModuleShopPanel");
        tutorial.PrototypePanelTooltip = Child(map, "ShowPrototypePanel");

        // Runs last, so every object added beneath these roots by the code above is reached.
        foreach (GameObject root in new GameObject[] { data.gameObject, inventory.gameObject, missions.gameObject, assets.gameObject, analytics.gameObject, playGames.gameObject, ui.gameObject })
            Fill(root);
    }

    /// <summary>
    /// Deactivates the object and returns it, so a call such as Set(node, "open", Off(...)) can
    /// store the hidden object in one expression.
    /// </summary>
    static GameObject Off(Component c)
    {
        c.gameObject.SetActive(false);
        return c.gameObject;
    }

    static GameObject Child(Component c, string name)
    {
        // Passing true also searches inactive objects, such as the hidden second map page or nodes
        // switched off by Off.
        return c.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
    }

    static List<UISprite> Stars(string name, Transform parent)
    {
        // Three sprites named name1 to name3. For example, "Star" gives Star1, Star2 and Star3.
        return Enumerable.Range(1, 3).Select(i => Add<UISprite>(name + i, parent)).ToList();
    }

    // The story, gift, update and help screens after a level, and what each level gives.
    static GiftByLevelView Gifts(Transform ui)
    {
        GiftByLevelView gifts = Add<GiftByLevelView>("GiftByLevelView", ui);
        Transform g = gifts.transform;
        // The scene name for the first battle, also read by MenuTutorial.
        gifts.FirstSceneName = "Level1";
        // The screen's own hide button. The story part below holds a title and message label.
        Button("HideClick", g, gifts.HideClick);
        Set(gifts, "startMessageDialog", Label("StartMessage", g, "start_message").gameObject);
        Set(gifts, "updateMessage", Label("UpdateMessage", g, "update_message").gameObject);
        Set(gifts, "helpObject", Label("Help", g, "help_message").gameObject);
        Transform plot = Part(gifts, "plotObject", g).transform;
        Part<UILabel>(gifts, "titleMessage", plot);
        Part<UILabel>(gifts, "messageLabel", plot);
        // The gift part holds both title variants plus one sprite each for a module, a basis, a
        // crystal and an element.
        Transform gift = Part(gifts, "giftObject", g).transform;
        Set(gifts, "giftTypeOpenLabel", Label("giftTypeOpenLabel", gift, "gift_open_title"));
        Set(gifts, "giftTypeTakeLabel", Label("giftTypeTakeLabel", gift, "gift_take_title"));
        Part<UILabel>(gifts, "giftDescription", gift);
        Part<UISprite>(gifts, "moduleSprite", gift);
        Part<UISprite>(gifts, "basisSprite", gift);
        Set(gifts, "crystalSprite", Sprite("crystalSprite", gift, "crystal_icon"));
        Set(gifts, "elementObject", Sprite("elementObject", gift, "element_icon").gameObject);
        // Entry i+1 is given on reaching i completed levels: 1 on the first launch, 2 after level 1...
        Set(gifts, "giftsList", new[]
        {
            Wave(),
            Wave(new[] { "DamageUp", "RangeUp", "AttackSpeedUp" }),
            Wave(new[] { "Burn", "SlowOnHit" }, new[] { "Fire", "Water" }),
            Wave(new[] { "AOEUp", "Mirror" }, new[] { "Air", "Earth" }, new[] { "Mortar" }),
            Wave(new[] { "LevelUp", "CostDecrease" }),
            Wave(new[] { "StunOnHit", "Fear", "PercentDamage" }),
            Wave(new[] { "Charge", "DamageHeatUp", "AttackSpeedHeatUp" }),
            Wave(new[] { "RangeHeatUp", "DesolatorOnHit", "Overkill" }),
            Wave(new[] { "AOEBurn", "AOESlowOnKill", "AOEStunOnKill", "AOEDamageOnKill" }),
            Wave(new[] { "AOEKnockBackOnKill", "Infest", "LivesUpOnKill", "ChainAttack" }),
            Wave(new[] { "EnergyOnHit", "EnergyOnKill", "Income", "DamageFromEnergy" }),
            Wave(new[] { "SelfDestruct", "Recycle", "RaiseDead" })
        });
        // Three story items, Plot_0 to Plot_2, and one side story.
        Set(gifts, "plotByLevel", Enumerable.Range(0, 3).Select(i => Load<PlotItem>("Plots/Plot_" + i)));
        Set(gifts, "dopPlotByLevel", new[] { Load<PlotItem>("Plots/SideStory_0") });
        return gifts;
    }

    // A GiftsWave (a type private to the game's assembly) of level-1 modules, elements and bases.
    static object Wave(string[] modules = null, string[] elements = null, string[] bases = null)
    {
        // The type is looked up by name in the assembly of GiftByLevelView and needs a
        // parameterless constructor. If the name is not found, GetType returns null and
        // CreateInstance throws.
        object wave = Activator.CreateInstance(typeof(GiftByLevelView).Assembly.GetType("GiftsWave"));
        // A missing list becomes an empty one, so Wave() gives a wave with no modules, elements or
        // bases. Modules load at level 1, for example Modules/Burn_1.
        Set(wave, "modules", (modules ?? new string[0]).Select(m => Load<ModulePrototype>("Modules/" + m + "_1")));
        Set(wave, "elements", (elements ?? new string[0]).Select(e => Load<Element>("Elements/" + e)));
        Set(wave, "basis", (bases ?? new string[0]).Select(b => Load<Basis>("Basis/" + b)));
        return wave;
    }

    // The mission map: two pages of ten nodes (missions 1-10; mission 11 and the infinity node).
    static MissionPanel Map(Transform ui, EncyclopediaPanel encyclopedia, Mission infinity)
    {
        MissionPanel map = Add<MissionPanel>("MissionPanel", ui);
        Transform m = map.transform;
        Set(map, "infinityMission", infinity);
        Set(map, "encyclopediaPanel", encyclopedia);
        Set(map, "encyclopediaObject", Sprite("NewEncyclopedia", m, "mm_encyclopedia_new").gameObject);
        Set(map, "leftButton", Button("LeftClick", m, map.LeftClick));
        Set(map, "rightButton", Button("RightClick", m, map.RightClick));
        Button("ShowPrototypePanel", m, map.ShowPrototypePanel);
        Button("ShowModuleShopPanel", m, map.ShowModuleShopPanel);
        Button("ShowRealShopPanel", m, map.ShowRealShopPanel);
        Button("ShowEncyckopedia", m, map.ShowEncyckopedia);
        Button("StartInfinityWave", m, map.StartInfinityWave);
        var packs = new List<MissionPack>();
        // Page 0 holds nodes 1 to 10. Page 1 holds nodes 11 to 20: Mission11, Infinity and the
        // empty nodes Node13 to Node20.
        for (int page = 0; page < 2; page++)
        {
            MissionPack pack = Add<MissionPack>("Page" + (page + 1), m);
            Set(pack, "items", Enumerable.Range(page * 10 + 1, 10).Select(n => Node(n, pack.transform, infinity)));
            // Off-screen pages: MissionPanel shows the current one and slides the next one in.
            pack.gameObject.SetActive(page == 0);
            packs.Add(pack);
        }
        Set(map, "packs", packs);
        return map;
    }

    static MissionItemViewNew Node(int level, Transform parent, Mission infinity)
    {
        // Levels past the last mission get a bare node. Only level 12 gets the infinity mission
        // and a "∞" label, and levels 13 to 20 stay as named placeholders.
        if (level > MissionCount)
        {
            MissionItemViewNew empty = Add<MissionItemViewNew>(level == MissionCount + 1 ? "Infinity" : "Node" + level, parent);
            if (level == MissionCount + 1)
            {
                Set(empty, "mission", infinity);
                Label("Number", empty.transform, "∞");
            }
            return empty;
        }
        // A real mission node: its number, three state marks, three stars and hard stars in their
        // own container.
        MissionItemViewNew node = Add<MissionItemViewNew>("Mission" + level, parent);
        Transform t = node.transform;
        Label("Number", t, level.ToString());
        // Off until the map shows the node's mission.
        Set(node, "open", Off(Sprite("Open", t, "mm_level_open")));
        Set(node, "close", Off(Sprite("Closed", t, "mm_level_locked")));
        Set(node, "unknown", Off(Label("Unknown", t, "?")));
        node.stars = Stars("Star", t);
        node.hardStarsContainer = Obj("HardStars", t);
        // The hard stars are kept as an array, while the normal stars stay a list.
        node.hardStars = Stars("HardStar", node.hardStarsContainer.transform).ToArray();
        return node;
    }

    static PrototypeItemView Tile(int i, Transform parent, Prototype prototype)
    {
        // Four element glows and five module views per tile, matching the five mode slots of a
        // prototype.
        PrototypeItemView tile = Add<PrototypeItemView>("Prototype" + (i + 1), parent);
        Set(tile, "prototype", prototype);
        Set(tile, "elementSprites", Enumerable.Range(1, 4).Select(k => Add<UISprite>("ElementGlow" + k, tile.transform)));
        Set(tile, "modolesView", Enumerable.Range(1, 5).Select(k => Add<ModuleItemView>("Module" + k, tile.transform)));
        return tile;
    }

    // One prototype's configuration: basis upgrades, module slots and the element window.
    static PrototypeConfigure Configure(Transform ui, GiftByLevelView gifts)
    {
        PrototypeConfigure configure = Add<PrototypeConfigure>("PrototypeConfigure", ui);
        Transform c = configure.transform;
        // The help text object carries its own hide button under it.
        GameObject help = Label("Help", c, "prototype_help").gameObject;
        Set(configure, "helpObject", help);
        Button("HideHelpPanel", help.transform, configure.HideHelpPanel);
        Button("BasisClick", c, configure.BasisClick);
        Button("OnElementClick", c, configure.OnElementClick);
        Button("ClosePrototypeConfigure", c, configure.ClosePrototypeConfigure);
        // Five slots and five select lines, paired by index k.
        Set(configure, "listModules", Enumerable.Range(1, 5).Select(k => Add<ModuleItemView>("ModuleSlot" + k, c)));
        Set(configure, "selectModuleLines", Enumerable.Range(1, 5).Select(k => Obj("SelectLine" + k, c)));

        UpgradePanel upgrades = Part<UpgradePanel>(configure, "upgradePanel", c);
        Transform u = upgrades.transform;
        Set(upgrades, "vereficationButton", Button("ClickVerefication", u, upgrades.ClickVerefication, typeof(UISprite)).GetComponent<UISprite>());
        var buttons = new List<UISprite>();
        var types = new List<UILabel>();
        // Three upgrade buttons, buttonUp1 to buttonUp3, each with a "Type" label under it. The
        // buttons and types lists stay parallel, and each lambda captures its own button as in the
        // language loop.
        for (int k = 1; k <= 3; k++)
        {
            GameObject button = null;
            button = Button("buttonUp" + k, u, () => upgrades.onUpgradeClick(button), typeof(UISprite));
            buttons.Add(button.GetComponent<UISprite>());
            types.Add(Add<UILabel>("Type", button.transform));
        }
        Set(upgrades, "buttons", buttons);
        Set(upgrades, "types", types);

        ModulePanel modules = Part<ModulePanel>(configure, "modulePanel", c);
        Transform mp = modules.transform;
        Set(modules, "conf", configure);
        Set(modules, "gifts", gifts);
        // The module grid sits inside the mainModulePanel part, not directly under the module
        // panel.
        Set(modules, "gridModule", Add<UIGrid>("Grid", Part(modules, "mainModulePanel", mp).transform));
        // The cost label and gold sprite hang under the level-up button itself.
        GameObject levelUp = Button("LevelUpButtonClick", mp, modules.LevelUpButtonClick, typeof(UISprite));
        Set(modules, "buttonLevelUp", levelUp.GetComponent<UISprite>());
        Part<UILabel>(modules, "costLevelUpLabel", levelUp.transform);
        Part<UISprite>(modules, "goldSprite", levelUp.transform);
        // Lives on the module panel but runs the configure window's InfoClick.
        Set(modules, "infoButton", Button("InfoClick", mp, configure.InfoClick));
        Button("ClearModClick", mp, modules.ClearModClick);
        // A cell of the owned modules' grid: its own sprite shows the module.
        ModuleInventoryItem cell = Prefab<ModuleInventoryItem>("ModuleCell");
        Set(cell, "sprite", cell.gameObject.AddComponent<UISprite>());
        // The cell is a prefab outside the filled roots, so it is filled on its own here.
        Fill(cell.gameObject);
        Set(modules, "moduleItemPrefab", cell.gameObject);

        SelectElementView elements = Part<SelectElementView>(configure, "selectElementView", c);
        // The element buttons are the frames of the element window, in ElementType order.
        Set(elements, "borderSpriteList", ElementNames.Select(e => Button("SetElement(" + e + ")", elements.transform,
            () => configure.SetElement(Load<Element>("Elements/" + e)), typeof(UISprite)).GetComponent<UISprite>()));
        // One damage label per element name, DamageFromNone to DamageFromEarth, parallel to the
        // buttons.
        Set(elements, "valueList", ElementNames.Select(e => Add<UILabel>("DamageFrom" + e, elements.transform)));
        return configure;
    }

    static void ModuleInteraction(Transform ui)
    {
        ModuleIteractionWindow window = Add<ModuleIteractionWindow>("ModuleIteractionWindow", ui);
        // Five module sprites, one per slot, and a close button.
        Set(window, "mods", Enumerable.Range(1, 5).Select(k => Add<UISprite>("Mod" + k, window.transform)));
        Button("ModuleIteractionWindow.CloseButtonClick", window.transform, window.CloseButtonClick);
        // A stats row prefab with three count labels and three module sprites. It is filled on its
        // own because it sits outside the filled roots.
        ModuleIteractionLabelData row = Prefab<ModuleIteractionLabelData>("ModuleStats");
        Set(row, "countsLabel", Enumerable.Range(1, 3).Select(k => Add<UILabel>("Count" + k, row.transform)));
        Set(row, "bgSprite", Enumerable.Range(1, 3).Select(k => Add<UISprite>("Module" + k, row.transform)));
        Fill(row.gameObject);
        Set(window, "statsPrefab", row.gameObject);
    }

    static ModuleShopPanel Shop(Transform ui, GiftByLevelView gifts)
    {
        ModuleShopPanel shop = Add<ModuleShopPanel>("ModuleShopPanel", ui);
        Transform s = shop.transform;
        Set(shop, "gifts", gifts);
        Set(shop, "moduleGrid", Add<UIGrid>("Grid", s));
        Button("ModuleShopPanel.CloseButtonClick", s, shop.CloseButtonClick);
        Transform buy = Part(shop, "shopModulePanel", s).transform;
        // The four text labels of the buy window, all parts of shopModulePanel.
        foreach (string label in new[] { "titleLabel", "descriptionLabel", "additionalDescriptionLabel", "costLabel" })
            Part<UILabel>(shop, label, buy);
        Set(shop, "buyButton", Button("BuyModuleClick", buy, shop.BuyModuleClick, typeof(UISprite)).GetComponent<UISprite>());
        Button("HideBuyModuleWindow", buy, shop.HideBuyModuleWindow);
        ModRelationshipsVisual relations = Part<ModRelationshipsVisual>(shop, "mrv", buy);
        // Four positive and four negative relation sprites, Good1 to Good4 and Bad1 to Bad4.
        Set(relations, "positiveSprites", Enumerable.Range(1, 4).Select(k => Add<UISprite>("Good" + k, relations.transform)).ToList());
        Set(relations, "negativeSprites", Enumerable.Range(1, 4).Select(k => Add<UISprite>("Bad" + k, relations.transform)).ToList());
        // A tile of the shop: its own sprite shows the module (or the lock).
        ShopModuleItem item = Prefab<ShopModuleItem>("ShopModule");
        Set(item, "mainSprite", item.gameObject.AddComponent<UISprite>());
        Fill(item.gameObject);
        Set(shop, "shopModuleItemPrefab", item.gameObject);
        return shop;
    }

    static RealShopView RealShop(Transform ui)
    {
        RealShopView shop = Add<RealShopView>("RealShopView", ui);
        Transform r = shop.transform;
        // Six lot views, ShopLot1 to ShopLot6, shared by both tabs.
        Set(shop, "views", Enumerable.Range(1, 6).Select(k => Add<ShopLotView>("ShopLot" + k, r)));
        GameObject matrices = Button("ShowMatrices", r, shop.ShowMatrices, typeof(UISprite));
        Set(shop, "matrixButton", matrices.GetComponent<UISprite>());
        // Both tab labels are named "Title" and told apart only by their parent button.
        Set(shop, "matrixLabel", Label("Title", matrices.transform, "matrix_tab"));
        GameObject metamaterials = Button("ShowMetamaterials", r, shop.ShowMetamaterials, typeof(UISprite));
        Set(shop, "metamaterialButton", metamaterials.GetComponent<UISprite>());
        Set(shop, "metamaterialsLabel", Label("Title", metamaterials.transform, "metamaterial_tab"));
        Button("HideClickButton", r, shop.HideClickButton);
        return shop;
    }

    static EncyclopediaPanel Encyclopedia(Transform ui)
    {
        EncyclopediaPanel book = Add<EncyclopediaPanel>("EncyclopediaPanel", ui);
        // The list grid is a bare object that the entry prefab below fills at run time.
        Set(book, "grid", Obj("Grid", book.transform));
        Button("EncyclopediaPanel.Hide", book.transform, book.Hide);
        // An entry of the list: its own label shows the entry's title.
        EncyclopediaListItem entry = Prefab<EncyclopediaListItem>("EncyclopediaEntry");
        Set(entry, "title", entry.gameObject.AddComponent<UILabel>());
        // The new mark is left on, while the selection mark starts hidden.
        Set(entry, "notice", Sprite("New", entry.transform, "enc_new").gameObject);
        Set(entry, "selector", Off(Sprite("Selected", entry.transform, "enc_selected")));
        Set(book, "prefab", entry.gameObject);
        // Entries open once more missions are complete than their level.
        string[] keys = { "enc_core", "enc_souls", "enc_towers", "enc_elements" };
        // Each key's level is its index halved, rounded down, and its position is its index. For
        // example, enc_towers at i = 2 gets level 1, position 2 and message key "enc_towers_text".
        // enc_core and enc_souls share level 0.
        Set(book, "listEncyclopediaData", keys.Select((k, i) => new encyclopediaData { encyclopediaKey = k, encyclopediaMessage = k + "_text", level = i / 2, position = i }));
        return book;
    }
}
