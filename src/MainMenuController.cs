/*
 * Drives the main menu. On Start it asks the inventory to rebroadcast currency, hides the loading
 * overlay, opens either the level-gift view or the mission panel, and starts the music. Panel
 * changes arrive as "switch_panel" events: ShowNewPanel hides the panels that must not stay
 * visible, keeps a back stack of visited panel types in lastActivPanel and shows the chosen
 * PanelView. Window open and close events are mirrored into the static CurrentWindow so other code
 * can read it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum PANEL_TYPE
{
    /// <summary>
    /// LAST_ACTIV_WINDOW names no panel of its own; it asks ShowNewPanel to go back one step in the
    /// stack.
    /// </summary>
    MISSION, PROTOTYPE, REAL_SHOP, MODULE_SHOP, LAST_ACTIV_WINDOW, UPGRADE
}

public class MainMenuController : MonoBehaviour
{
    public static PANEL_TYPE CurrentPanel;
    public static WindowType CurrentWindow;
    [SerializeField] GiftByLevelView gifts;
    [SerializeField] PanelView prototypePanel, missionPanel, moduleShop, realShop;
    PanelView activPanel, previousPanel;
    [SerializeField] int testLevel = 10;
    
    List<PANEL_TYPE> lastActivPanel = new List<PANEL_TYPE>();

    void Awake() {
        Messenger<PANEL_TYPE>.AddListener("switch_panel", ShowNewPanel);
        Messenger<WindowType, bool>.AddListener("window_open", OnWindowOpened);
    }

    void OnWindowOpened(WindowType type, bool isOpened) {
        if (!isOpened) {
            CurrentWindow = WindowType.NONE;
        }
        else {
            CurrentWindow = type;
        }
    }

    void OnDestroy() {
        Messenger<PANEL_TYPE>.RemoveListener("switch_panel", ShowNewPanel);
        Messenger<WindowType, bool>.RemoveListener("window_open", OnWindowOpened);
    }

    void Start() {
        Messenger.Broadcast("call_start_data", MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger.Broadcast("hide_loading_view", MessengerMode.DONT_REQUIRE_LISTENER);
        // Needs InventoryHolder.Link and MissionManager.Link to exist already. The gift view opens
        // when the stored gift level differs from the number of completed missions, or when
        // gifts.checkUpdate reports true.
        if (InventoryHolder.Link.HaseGifts(MissionManager.Link.GetCountMissionComplite()) ||
            gifts.checkUpdate()) {
            gifts.Init(InventoryHolder.Link.GetLastOpenedLevel, MissionManager.Link.GetCountMissionComplite());
            gifts.Show();
        }
        else {
            ShowNewPanel(PANEL_TYPE.MISSION);
        }
        Messenger<string, bool, float>.Broadcast("Play_music", "ph1_USSR1", true, 0.1f, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Trace: MISSION clears the stack, giving [MISSION]; MODULE_SHOP then REAL_SHOP give [MISSION,
    /// MODULE_SHOP, REAL_SHOP]. A LAST_ACTIV_WINDOW request pops REAL_SHOP, becomes MODULE_SHOP,
    /// hides realShop and shows moduleShop. If the stack empties, the type stays LAST_ACTIV_WINDOW,
    /// the missionPanel is shown, and that value itself is pushed.
    /// </summary>
    void ShowNewPanel(PANEL_TYPE type) {
        if (type == PANEL_TYPE.LAST_ACTIV_WINDOW) {
            if (lastActivPanel.Count > 0) {
                lastActivPanel.RemoveAt(lastActivPanel.Count - 1);
            }
            
            type = lastActivPanel.Count > 0 ? lastActivPanel[lastActivPanel.Count - 1] : type;
        }
        
        switch (type) {
            case PANEL_TYPE.MISSION:
                prototypePanel.Hide();
                realShop.Hide();
                moduleShop.Hide();
                lastActivPanel.Clear();
                break;
            case PANEL_TYPE.PROTOTYPE:
                missionPanel.Hide();
                realShop.Hide();
                moduleShop.Hide();
                lastActivPanel.Clear();
                break;
            // The real-money shop hides nothing, so it opens over whatever panel is active.
            case PANEL_TYPE.REAL_SHOP:
                break;
            case PANEL_TYPE.MODULE_SHOP:
                realShop.Hide();
                break;
            case PANEL_TYPE.UPGRADE:
                realShop.Hide();
                moduleShop.Hide();
                lastActivPanel.Clear();
                break;
            default:
                break;
        }
        if (previousPanel == null) {
            previousPanel = missionPanel;
        }
        CurrentPanel = type;

        // Each panel type is kept at most once, so returning to a panel already in the stack adds
        // nothing.
        if (!lastActivPanel.Contains(CurrentPanel)) {
            lastActivPanel.Add(CurrentPanel);
        }
        
        previousPanel = activPanel;
        switch (CurrentPanel) {
            case PANEL_TYPE.MISSION:
                activPanel = missionPanel;
                break;
            case PANEL_TYPE.PROTOTYPE:
                activPanel = prototypePanel;
                break;
            case PANEL_TYPE.REAL_SHOP:
                activPanel = realShop;
                break;
            case PANEL_TYPE.MODULE_SHOP:
                activPanel = moduleShop;
                break;
            // UPGRADE and LAST_ACTIV_WINDOW have no PanelView of their own and fall back to the
            // mission panel.
            default:
                activPanel = missionPanel;
                break;
        }
        activPanel.Show();
    }
}
