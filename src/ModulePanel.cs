/*
 * Edits the module installed in a prototype slot: picking a slot shows its details and a grid of
 * inventory modules, and picking an inventory entry swaps it into the slot. Replaced modules go
 * back through "add_module_prototype", installs go through the slot's SetNewModule broadcasts, and
 * level-ups spend gold and install the next level. Every change ends in SelectModule, which
 * rebuilds the labels and the grid. The item field holds the slot being edited and nextLevel its
 * next-level module, both set by SelectModule.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModulePanel : PanelView 
{
    [SerializeField]
    private GameObject mainModulePanel;

    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private UILabel descriptionLabel;

    [SerializeField]
    private UILabel costLevelUpLabel;

    [SerializeField]
    private UISprite buttonLevelUp;

    [SerializeField]
    private UISprite goldSprite;

    [SerializeField]
    private UILabel LevelLabel;

    [SerializeField]
    private UILabel dataLabel;

    [SerializeField]
    private UILabel shortDescription;

    [SerializeField]
    private GameObject moduleItemPrefab;

    [SerializeField]
    private UIGrid gridModule;

    /// <summary>
    /// The slot being edited; it is kept when SelectModule gets a null argument.
    /// </summary>
    private ModuleItemView item;

    [SerializeField]
    private GameObject infoButton;

    [SerializeField]
    private PrototypeConfigure conf;

    [SerializeField]
    private GiftByLevelView gifts;

    private void ClearGrid()
    {
        // Handlers are removed before each cell is destroyed so destroyed cells never call back.
        foreach (var m in mainModulePanel.GetComponentsInChildren<ModuleInventoryItem>())
        {
            m.ModulePrototypeClick -= OnInventoryModuleClick;
            Destroy(m.gameObject);
        }
        gridModule.Reposition();
    }

    public void LevelUpButtonClick()
    {
        Messenger<string, float>.Broadcast("Play_sound", "buy_upgrade", 0.2f, MessengerMode.DONT_REQUIRE_LISTENER);
        // Level-up needs a next level, a filled slot and enough gold for the current module's
        // levelUpCost; any failed check falls to the not-enough-money dialog.
        if (nextLevel != null && item != null && item.module != null && InventoryHolder.Link.CanSpendGold(item.module.levelUpCost))
        { 
            // The next-level module is added to inventory before SetNewModule installs it and
            // announces its use; gold is spent at the current level's cost, then SelectModule
            // redraws the panel.
            Messenger<ModulePrototype>.Broadcast("add_module_prototype", nextLevel, MessengerMode.DONT_REQUIRE_LISTENER);
            Messenger<int>.Broadcast("spend_gold_event", item.module.levelUpCost, MessengerMode.DONT_REQUIRE_LISTENER);
            item.SetNewModule(nextLevel);
            SelectModule(item);
        }
        else
        {
            Messenger<System.Action, string>.Broadcast("show_confirm_window", ShowRealShop, ScriptLocalization.Get("you_do_not_have_money"), MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    private void ShowRealShop()
    {
        Messenger.Broadcast("ShowRealShop", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void ClearModClick()
    {
        Messenger<string, float>.Broadcast("Play_sound", "bubble_red_tap", 0.2f, MessengerMode.DONT_REQUIRE_LISTENER);
        // A null choice empties the slot and returns its module to inventory.
        OnInventoryModuleClick(null);
    }

    /// <summary>
    /// Set in SelectModule from the slot module's level + 1 and read by LevelUpButtonClick.
    /// </summary>
    ModulePrototype nextLevel;
    public void OnInventoryModuleClick(ModulePrototype modulePrototype)
    {
        if (item != null)
        {
            if (item.module != null)
            {
                // The replaced module goes back to inventory before the new one is installed.
                Messenger<ModulePrototype>.Broadcast("add_module_prototype", item.module, MessengerMode.DONT_REQUIRE_LISTENER);
            }

            item.SetNewModule(modulePrototype);
        }

        ClearGrid();
        if (conf != null)
        {
            conf.SelectDopModule(item);
        }
        SelectModule(item);
    }

    public void OnModuleClick(ModuleItemView item, PrototypeItemView prototype)
    {
        Debug.LogError(prototype.IsBlock);
        // Blocked prototypes ignore slot clicks.
        if (prototype.IsBlock)
        {
            return;
        }
        SelectModule(item);
    }

    public void SelectModule(ModuleItemView item)
    {
        if (item != null)
        {
            this.item = item;
            this.item.Select = true;
        }

        if (item != null && item.module != null)
        {
            LevelLabel.text = ScriptLocalization.Get("level") + " " + item.module.level;
            shortDescription.text = ScriptLocalization.Get("modules/module_description_" + item.module.SpriteName);

            var advancedDescription = ScriptLocalization.Get("modules/module_advanced_description_" + item.module.SpriteName);
            if (!string.IsNullOrEmpty(advancedDescription))
            {
                // Localized texts store line breaks as a literal backslash-n, which is turned into
                // real newlines here.
                advancedDescription = advancedDescription.Replace("\\n", "\n");
            }

            // These three module kinds omit the cost-factor line; the others show AddOnCost as a
            // percentage, so 0.25 becomes "25%".
            if ((item.module is LevelUp) || (item.module is CostDecrease) || (item.module is Recycle))
            {
                dataLabel.text = advancedDescription;
            }
            else
            {
                dataLabel.text = advancedDescription + "\n" + ScriptLocalization.Get("modules/module_title_cost_factor") + " [ff6666]" + (item.module.AddOnCost*100) + "%[-]";
            }


            titleLabel.text = ScriptLocalization.Get("modules/module_title_" + item.module.SpriteName);
            descriptionLabel.text = ScriptLocalization.Get("modules/module_description_" + item.module.SpriteName);
            nextLevel = ScriptableObjectDatabase.GetModuleS(item.module.SpriteName, item.module.level + 1);
            // The level-up button shows only when a higher level exists below 6, so level 5 is the
            // highest reachable by upgrading.
            buttonLevelUp.gameObject.SetActive(nextLevel.level > item.module.level && nextLevel.level < 6);
            buttonLevelUp.spriteName = InventoryHolder.Link.CanSpendGold(item.module.levelUpCost) ? "button_active" : "button_inactive";
            goldSprite.spriteName = InventoryHolder.Link.CanSpendGold(item.module.levelUpCost) ? "money_icon" : "no_money_icon";
            costLevelUpLabel.text = item.module.levelUpCost + string.Empty;
            infoButton.SetActive(true);
        }
        else
        {
            LevelLabel.text = string.Empty;
            shortDescription.text = string.Empty; 
            dataLabel.text = string.Empty;
            titleLabel.text = ScriptLocalization.Get("modules/module_title_None");
            descriptionLabel.text = ScriptLocalization.Get("modules/module_description_None");
            buttonLevelUp.gameObject.SetActive(false);
            infoButton.SetActive(false);
        }


        Messenger<WindowType, bool>.Broadcast("window_open", WindowType.MODULE_PICK, true,  MessengerMode.DONT_REQUIRE_LISTENER);
        mainModulePanel.gameObject.SetActive(true);


        // A filled slot gets a leading empty cell whose click passes null and clears the slot.
        var isClearNeed = item != null && item.module != null;

        ClearGrid();
        if (isClearNeed)
        {
            var moduleItem = NGUITools.AddChild(gridModule.gameObject, moduleItemPrefab).GetComponent<ModuleInventoryItem>();
            moduleItem.Init(null);
            moduleItem.ModulePrototypeClick += OnInventoryModuleClick;
        }


        // Sorts the shared inventory list in place by activation level ascending, then by sprite
        // name, then by level descending, so the highest level of each module comes first.
        InventoryHolder.Link.inventoryModule.Sort((emp1, emp2) =>
        {
            if (gifts.GetLevelActivationModule(emp1) != gifts.GetLevelActivationModule(emp2))
            {
                return gifts.GetLevelActivationModule(emp1).CompareTo(gifts.GetLevelActivationModule(emp2));
            }
            if (emp1.SpriteName != emp2.SpriteName)
            {
                return emp1.SpriteName.CompareTo(emp2.SpriteName);
            }

            return emp2.level.CompareTo(emp1.level);
        });

        foreach (var m in InventoryHolder.Link.inventoryModule)
        {
            var moduleItem = NGUITools.AddChild(gridModule.gameObject, moduleItemPrefab).GetComponent<ModuleInventoryItem>();
            moduleItem.Init(m);
            moduleItem.ModulePrototypeClick += OnInventoryModuleClick;
        }

        // Destroy takes effect only after the current frame's update, so the grid is repositioned
        // at the end of the frame, once the old cells are gone.
        StartCoroutine(GridRepositionCoroutine());
    }

    System.Collections.IEnumerator GridRepositionCoroutine()
    {
        yield return new WaitForEndOfFrame();
        gridModule.Reposition();
    }

    public override void Show()
    {
        gameObject.SetActive(true);
    }

    public override void Hide()
    {
        gameObject.SetActive(false);
    }
}
