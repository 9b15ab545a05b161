/*
 * Runs the module shop: it lists level-1 modules sorted by activation level and name, and a detail
 * panel shows a clicked module's description, crystal cost and combinations. Buying goes through a
 * confirm dialog, then spends crystals, adds the module to inventory and redraws the detail panel.
 * saveModule is the module shown in the detail panel and saveCrystal the crystal count at the time
 * it was drawn; a crystal update above that count redraws the panel so the buy button reflects the
 * new balance.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModuleShopPanel : PanelView
{
    [SerializeField]
    private GiftByLevelView gifts;
    /// <summary>
    /// Crystal balance captured each time the detail panel is drawn.
    /// </summary>
    private int saveCrystal;

    [SerializeField]
    private GameObject shopModuleItemPrefab;

    [SerializeField]
    private UIGrid moduleGrid;

    [SerializeField]
    private GameObject shopModulePanel;

    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private UILabel descriptionLabel;

    [SerializeField]
    private UILabel additionalDescriptionLabel;

    [SerializeField]
    private UILabel costLabel;

    [SerializeField]
    private UISprite buyButton;

    [SerializeField]
    private UISprite buyCrystalSprite;

    [SerializeField]
    private ModRelationshipsVisual mrv;

    private void Awake()
    {
        HideBuyModuleWindow();
        // The listener is added even while the panel is hidden and removed in OnDestroy;
        // CrystalUpdate itself ignores updates while the panel is inactive.
        Messenger<int>.AddListener("crystal_updated_event", CrystalUpdate);
        Hide(); 
    }

    void CrystalUpdate(int crystal)
    {
        // Redraws only on a rise above the saved balance while an unlocked module is shown; a drop
        // leaves the panel as it is.
        if (gameObject.activeInHierarchy && saveCrystal < crystal && saveModule != null)
        {
            ShowBuyModuleWindow(saveModule);
        }
    }

    private void Start()
    {
        InitModules();
    }

    public override void Show()
    {
        gameObject.SetActive(true);
    }

    public void RefreshModules()
    {
        // With no cells yet nothing is rebuilt; otherwise handlers are removed and the cells
        // destroyed before building again.
        if (shopItems.Count > 0)
        {

            foreach (var i in shopItems)
            {
                i.ModuleClick -= OnModuleShopClick;
                // DestroyImmediate removes old cells at once, so the Reposition in InitModules
                // counts only the new ones.
                DestroyImmediate(i.gameObject);
            }
            shopItems.Clear();

            InitModules();
        }
    }

    List<ModulePrototype> modules = new List<ModulePrototype>();
    List<ShopModuleItem> shopItems = new List<ShopModuleItem>();

    private void InitModules()
    {
        modules = new List<ModulePrototype>(ScriptableObjectDatabase.GetModuleByLevelS(1));

        modules.Sort((emp1, emp2) =>
        {
            if (gifts.GetLevelActivationModule(emp1) != gifts.GetLevelActivationModule(emp2))
            {
                return gifts.GetLevelActivationModule(emp1).CompareTo(gifts.GetLevelActivationModule(emp2));
            }

            return emp1.SpriteName.CompareTo(emp2.SpriteName);
        });

        var orgW = Screen.width;
        var orgH = Screen.height;

        // r is the short screen side over the long one: 1024x768 gives 0.75 and the sizes 130, 128
        // and 118, while 1920x1080 gives 0.5625 and 186, 176 and 158.
        var r = orgW > orgH ? (float)orgH / (float)orgW : (float)orgW / (float)orgH;

        moduleGrid.cellWidth = r > 0.7 ? 130 : 186;

        float iconSize = r > 0.7 ? 128 : 176;
        float iconBorderSize = r > 0.7 ? 118 : 158;

        var selected = false;

        foreach (var m in modules)
        {
            var moduleItem = NGUITools.AddChild(moduleGrid.gameObject, shopModuleItemPrefab).GetComponent<ShopModuleItem>();
            moduleItem.Init(m, iconSize, iconBorderSize);

            // Only the first unlocked module in sort order is highlighted and opened in the detail
            // panel.
            if (MyAssetStaticManager.CheckModuleActivation(m) && !selected)
            {
                moduleItem.Select(true);
                selected = true;
                ShowBuyModuleWindow(m);
            }

            moduleItem.ModuleClick += OnModuleShopClick;

            shopItems.Add(moduleItem);
        }
        moduleGrid.Reposition();

    }

    private void DeSelectAll()
    {
        foreach (var i in shopItems)
        {
            i.Select(false);
        }
    }

    private void ShowBuyModuleWindow(ModulePrototype module)
    {
        // Snapshot that CrystalUpdate compares against to spot a higher balance.
        saveCrystal = InventoryHolder.Link.Crystals;

        DeSelectAll();
        // Cells are matched by SpriteName, so any level of a listed module highlights its level-1
        // cell.
        foreach (var s in shopItems)
        {
            if (module != null && s.modulePrototype.SpriteName == module.SpriteName)
            {
                s.Select(true);
                break;
            }
        }

        shopModulePanel.SetActive(true);
        // A locked module shows the blocked text with no buy button, and saveModule is cleared.
        if (!MyAssetStaticManager.CheckModuleActivation(module))
        {
            saveModule = null;
            titleLabel.text = ScriptLocalization.Get("modules/module_block_title");
            descriptionLabel.text = ScriptLocalization.Get("modules/module_block_description");
            additionalDescriptionLabel.text = string.Empty;
            buyButton.gameObject.SetActive(false);
            mrv.HideAll();
        }
        else
        {
            buyButton.gameObject.SetActive(true);
            // saveModule is set to a module only here, for unlocked ones; the buy button is shown
            // only in this branch, so BuyModuleClick and ConfirmeAction have a module.
            saveModule = module;
            titleLabel.text = ScriptLocalization.Get("modules/module_title_" + module.SpriteName);
            descriptionLabel.text = ScriptLocalization.Get("modules/module_description_" + module.SpriteName);
            var additionalDesc = ScriptLocalization.Get("modules/module_advanced_description_" + module.SpriteName);
            if (!string.IsNullOrEmpty(additionalDesc))
            {
                additionalDesc = additionalDesc.Replace("\\n", "\n");
            }
            if ((module is LevelUp) || (module is CostDecrease)|| (module is Recycle))
            {
                additionalDescriptionLabel.text = additionalDesc;
            }
            else
            {
                additionalDescriptionLabel.text = additionalDesc + "\n" + ScriptLocalization.Get("modules/module_title_cost_factor") + " [ff6666]" + (module.AddOnCost * 100) + "%[-]";
            } costLabel.text = MyAssetStaticManager.GetModuleCost(saveModule.SpriteName).ToString();
            // Affordability picks the active or inactive button and crystal sprites; clicks still
            // reach BuyModuleClick either way.
            buyButton.spriteName = InventoryHolder.Link.CanSpendCrystal(MyAssetStaticManager.GetModuleCost(saveModule.SpriteName)) ? "button_active" : "button_inactive";
            buyCrystalSprite.spriteName = InventoryHolder.Link.CanSpendCrystal(MyAssetStaticManager.GetModuleCost(saveModule.SpriteName)) ? "crystal_icon" : "no_crystal_icon";

            // Combinations are computed against the level-1 module list with the shown module
            // added.
            var t = ScriptableObjectDatabase.GetModuleByLevelS(1);
            t.Add(module);
            mrv.SetRelationships(MyAssetStaticManager.Link.GetModuleCompound(module, t));
        }
    }

    public void HideBuyModuleWindow()
    {
        saveModule = null;
        shopModulePanel.SetActive(false);
    }

    private ModulePrototype saveModule;

    public void BuyModuleClick()
    {
        Messenger<string, float>.Broadcast("Play_sound", "button", 0.2f, MessengerMode.DONT_REQUIRE_LISTENER);
        // Crystals are rechecked at click time: enough opens a confirm dialog that calls
        // ConfirmeAction, too few offers the real-money shop.
        if (InventoryHolder.Link.CanSpendCrystal(MyAssetStaticManager.GetModuleCost(saveModule.SpriteName)))
        {
            Messenger<System.Action, string>.Broadcast("show_confirm_window", ConfirmeAction, ScriptLocalization.Get("modules/module_buy_confirm_title") + ": [33FFB7]" + ScriptLocalization.Get("modules/module_title_" + saveModule.SpriteName) + "[-] ?", MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            Messenger<System.Action, string>.Broadcast("show_confirm_window", ShowRealShop, ScriptLocalization.Get("you_do_not_have_matrixes"), MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    private void ShowRealShop()
    {
        Messenger.Broadcast("ShowRealShop", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void ConfirmeAction()
    {
        Messenger<string, float>.Broadcast("Play_sound", "buy_upgrade", 0.2f, MessengerMode.DONT_REQUIRE_LISTENER);

        Messenger<int>.Broadcast("spend_crystal_event", MyAssetStaticManager.GetModuleCost(saveModule.SpriteName), MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger<ModulePrototype>.Broadcast("add_module_prototype", saveModule, MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger.Broadcast("BuyModule", MessengerMode.DONT_REQUIRE_LISTENER);
        // Redraws the same module so the cost sprites are drawn again after the purchase.
        ShowBuyModuleWindow(saveModule);
    }

    private void OnDestroy()
    {
        foreach (var i in shopItems)
        {
            i.ModuleClick -= OnModuleShopClick;
        }

        Messenger<int>.RemoveListener("crystal_updated_event", CrystalUpdate);
    }

    public override void Hide()
    {
        gameObject.SetActive(false);
    }

    private void OnModuleShopClick(ModulePrototype module)
    {
        ShowBuyModuleWindow(module);
    }

    public void CloseButtonClick()
    {
        // Returns to the last active panel before hiding.
        Messenger<PANEL_TYPE>.Broadcast("switch_panel", PANEL_TYPE.LAST_ACTIV_WINDOW, MessengerMode.DONT_REQUIRE_LISTENER);
        Hide();
    }
}
