/*
 * Drives the tower upgrade panel. UpdateUpgrades loads the upgrade options for the prototype's
 * basis at its current upgrade count, fills the stat and cost labels, shows one button per option
 * and preselects an option when there is at most one. Selecting through onUpgradeClick or
 * ClickUpUpgrades highlights that button, and CheckVerefication recomputes the cost and whether
 * the gold covers it. ClickVerefication then broadcasts messages that apply the upgrade and spend
 * the gold before refreshing the panel, or it offers the shop when gold is short. UpdateUpgrades
 * must run before any selection, because CheckVerefication reads prototype even when nothing is
 * selected.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UpgradePanel : PanelView
{
    [SerializeField]
    private UILabel rangeValue;

    [SerializeField]
    private UILabel damageValue;

    [SerializeField]
    private UILabel speedValue;

    [SerializeField]
    private UILabel costValue;

    [SerializeField]
    private UILabel aoeValue;

    /// <summary>
    /// -1 means no option is selected; otherwise it is an index into the options for the current
    /// level.
    /// </summary>
    private int select_index = -1;

    private Prototype prototype;

    private List<Upgrade> list = new List<Upgrade>();

    /// <summary>
    /// Result of the last CheckVerefication, which ClickVerefication reads without rechecking.
    /// </summary>
    private bool canUpdate;

    /// <summary>
    /// Price computed by the last CheckVerefication that had a selection; it is not updated while
    /// select_index is -1.
    /// </summary>
    private int cost;

    [SerializeField]
    private UILabel levelLabel;
    [SerializeField]
    private UILabel costLabel;

    [SerializeField]
    private UISprite vereficationButton;

    [SerializeField]
    private UISprite goldSprite;

    /// <summary>
    /// buttons and types are parallel lists indexed by option position, so types needs at least as
    /// many entries as buttons.
    /// </summary>
    [SerializeField]
    private List<UISprite> buttons = new List<UISprite>();

    [SerializeField]
    private List<UILabel> types = new List<UILabel>();

    private const string vereficationActiv = "button_active";

    private const string vereficationNonActiv = "button_inactive";

    private const string activButtonSpriteName = "tuw_tower_upgrade_selector_active";

    private const string deActivButtonSpriteName = "tuw_tower_upgrade_selector_inactive";

    private void Awake()
    {
    }

    private void OnDestroy()
    {
    }

    public override void Show()
    {
        gameObject.SetActive(true);
    }

    public override void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ClickUpUpgrades(int upIndex)
    {
        select_index = upIndex;
        for (int i = 0; i < buttons.Count; i++)
        {
            // Only the button matching upIndex gets the active sprite and outline; an index of -1
            // resets all of them.
            buttons[i].spriteName = ((i != upIndex) ? deActivButtonSpriteName : activButtonSpriteName);
            types[i].effectStyle = ((i != upIndex) ? UILabel.Effect.None : UILabel.Effect.Outline8);
        }

        CheckVerefication();
    }

    private void CheckVerefication()
    {
        if (select_index == -1)
        {
            canUpdate = false;
        }
        else
        {
            // The cost depends only on the basis and the upgrade count, not on which option is
            // selected.
            cost = MyAssetStaticManager.GetCostUpgradesByLevelBasis(prototype.MyBasis, prototype.MyUpgrades.Count);
            // Gold is checked only at selection time, so canUpdate can go stale if the gold amount
            // changes before confirming.
            canUpdate = InventoryHolder.Link.CanSpendGold(cost);
        }

        vereficationButton.spriteName = ((!canUpdate) ? vereficationNonActiv : vereficationActiv);
        goldSprite.spriteName = ((!canUpdate) ? "no_money_icon" : "money_icon");
        // Hides the confirm button when the current level offers no options.
        vereficationButton.gameObject.SetActive(MyAssetStaticManager.GetUpgradesByLevelBasis(prototype.MyBasis, prototype.MyUpgrades.Count).Count > 0);
    }

    public void ClickVerefication()
    {
        // The purchase sound plays on every click, including clicks that buy nothing.
        Messenger<string, float>.Broadcast("Play_sound", "buy_upgrade", 0.2f, MessengerMode.DONT_REQUIRE_LISTENER);
        if (canUpdate)
        {
            // Fetches the same option list UpdateUpgrades loaded and takes the selected entry.
            Upgrade upgrade = MyAssetStaticManager.GetUpgradesByLevelBasis(prototype.MyBasis, prototype.MyUpgrades.Count)[select_index];
            Messenger<Prototype, Upgrade>.Broadcast("add_upgrade_to_prototype", prototype, upgrade, MessengerMode.DONT_REQUIRE_LISTENER);
            Messenger<int>.Broadcast("spend_gold_event", cost, MessengerMode.DONT_REQUIRE_LISTENER);
            // The refresh reads MyUpgrades.Count again, which moves the panel to the next level's
            // options once the upgrade is in the prototype's list.
            UpdateUpgrades(prototype);
        }
        else if (select_index != -1 && !InventoryHolder.Link.CanSpendGold(cost))
        {
            // ShowRealShop is passed as the action for the confirm window.
            Messenger<Action, string>.Broadcast("show_confirm_window", ShowRealShop, ScriptLocalization.Get("you_do_not_have_money"), MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    private void ShowRealShop()
    {
        Messenger.Broadcast("ShowRealShop", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void onUpgradeClick(GameObject button)
    {
        // Button names map to indices 0 to 2; any other name is ignored.
        switch (button.name)
        {
            case "buttonUp1":
                ClickUpUpgrades(0);
                break;
            case "buttonUp2":
                ClickUpUpgrades(1);
                break;
            case "buttonUp3":
                ClickUpUpgrades(2);
                break;
        }
    }

    public void UpdateUpgrades(Prototype prototype)
    {
        this.prototype = prototype;
        // The level shown is the number of upgrades already applied.
        levelLabel.text = ScriptLocalization.Get("basis/basis_level") + " " + prototype.MyUpgrades.Count;
        list = MyAssetStaticManager.GetUpgradesByLevelBasis(prototype.MyBasis, prototype.MyUpgrades.Count);
        vereficationButton.gameObject.SetActive(list.Count > 0);
        costLabel.gameObject.SetActive(!(list.Count == 0));
        costLabel.text = MyAssetStaticManager.GetCostUpgradesByLevelBasis(prototype.MyBasis, prototype.MyUpgrades.Count) + string.Empty;
        // Stats come from level 0 and are truncated to int, so 12.9 shows as 12. Cost is shown
        // without a cast.
        rangeValue.text = string.Empty + (int)prototype.GetLevel(0).Range;
        damageValue.text = string.Empty + (int)prototype.GetLevel(0).Damage;
        speedValue.text = string.Empty + (int)prototype.GetLevel(0).AtkSpeed;
        costValue.text = string.Empty + prototype.GetLevel(0).Cost;
        aoeValue.text = string.Empty + (int)prototype.GetLevel(0).AOE;
        for (int i = 0; i < buttons.Count; i++)
        {
            // Buttons beyond the option count are hidden, and all buttons are hidden when the
            // prototype has no basis.
            buttons[i].gameObject.SetActive(list.Count > i && prototype.MyBasis != null);
            if (list.Count <= i)
            {
                continue;
            }

            // An option name not listed here leaves the label with its previous text.
            switch (list[i].name)
            {
                case "HighAtkSpeed":
                case "AtkSpeed":
                    types[i].text = ScriptLocalization.Get("modules/TowerAtkSpeedBonus");
                    break;
                case "Range":
                    types[i].text = ScriptLocalization.Get("modules/RangeIncrease");
                    break;
                case "HighDamage":
                case "Damage":
                    types[i].text = ScriptLocalization.Get("modules/DamagePercentage");
                    break;
            }
        }

        // With zero or one option, index 0 is preselected; with two or more, the player must
        // choose. For example, 1 option gives 0 and 3 options give -1. With zero options,
        // CheckVerefication still keeps the confirm button hidden.
        select_index = ((list.Count <= 1) ? 0 : (-1));
        ClickUpUpgrades(select_index);
    }
}
