/*
 * Drives the mission map. Missions from MissionManager.AllMission are split into pages of
 * countPerMap, one MissionPack per page, and only the current page sits on screen. Show calls
 * Init, which fills the packs and restores the last viewed page from PlayerPrefs. Arrow clicks and
 * horizontal swipes move lastPosition, and UpdateWindowList clamps and saves it, then slides the
 * old pack, the new pack and the background with tweens. The panel also opens shop, story,
 * encyclopedia, achievement and leaderboard views from buttons and message-bus events.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class MissionPanel : PanelView
{
    [SerializeField]
    Mission infinityMission;
    [SerializeField]
    WindowStoryPanel storyPanel;

    [SerializeField]
    GameObject encyclopediaObject;
    [SerializeField]
    EncyclopediaPanel encyclopediaPanel;

    [SerializeField]
    GameObject LevelItemView;
    bool InitComplite = false;
    [SerializeField]
    UITexture bgTexture;
    [SerializeField]
    ComingSoonScript dopPanel;

    [SerializeField]
    GameObject leftButton;
    [SerializeField]
    GameObject rightButton;

    [SerializeField]
    List<Collider> mainColliders = new List<Collider>();
    [SerializeField]
    List<MissionPack> packs = new List<MissionPack>();

    int counMap = 0;
    /// <summary>
    /// Background shift per page: page 2 sits at startBgPosition.x - 400.
    /// </summary>
    float stepPerPack = 200;
    /// <summary>
    /// Off-screen parking spots to the right and left of the visible pack at x = 0.
    /// </summary>
    Vector3 invisiblePosition1 = new Vector3(3000, 0, 0);
    Vector3 invisiblePosition2 = new Vector3(-3000, 0, 0);
    /// <summary>
    /// lastPosition is the page to show and prevPosition the page currently shown; -1 in
    /// prevPosition means the background has not been placed yet.
    /// </summary>
    int lastPosition = -1;
    int prevPosition = -1;
    int countPerMap = 10;
    bool isShow;
    float swapTime = 0.7f;
    Vector3 startBgPosition = Vector3.zero;
    List<Tweener> tweeners = new List<Tweener>();
    /// <summary>
    /// Drag distance accumulated since the press, read on release.
    /// </summary>
    Vector2 temp = Vector2.zero;
    bool realShopReady = false;

    /// <summary>
    /// Builds a record with only Level set, which is enough for its mission lookup; it is not added
    /// to the manager's list before SetMission opens the window in infinity mode.
    /// </summary>
    public void StartInfinityWave()
    {
        if (infinityMission != null)
        {
            MissionItem mission = new MissionItem();
            mission.Level = infinityMission.Level;
            Messenger<int, int>.Broadcast("set_misssion_start_data", mission.mission.CountSoul, mission.mission.StartEnergy, MessengerMode.DONT_REQUIRE_LISTENER);
            MissionManager.Link.SetMission(mission, MissionType.INFINITY);
        }
    }

    public void ShowEncyckopedia()
    {
        if (isShow)
        {
            encyclopediaPanel.Show();
        }
    }

    public void CheckEncyclopedia()
    {
        encyclopediaObject.SetActive(encyclopediaPanel.haveNewEncyclopediaData());
    }

    void ShowStoryPanel(string titleKey, string messageKey)
    {
        storyPanel.Show(ScriptLocalization.Get("storys/" + titleKey), ScriptLocalization.Get("storys/" + messageKey));
    }

    void Awake()
    {
        Hide();
        Messenger<Product[]>.AddListener("products_updated", RealShopReady);
        Messenger.AddListener("ShowRealShop", ShowRealShopPanel);
        Messenger.AddListener("CheckEncyclopedia", CheckEncyclopedia);
        Messenger<string, string>.AddListener("ShowStoryWindow", ShowStoryPanel);
        CheckEncyclopedia();
    }

    void OnDestroy()
    {
        Messenger<Product[]>.RemoveListener("products_updated", RealShopReady);
        Messenger.RemoveListener("ShowRealShop", ShowRealShopPanel);
        Messenger.RemoveListener("CheckEncyclopedia", CheckEncyclopedia);
        Messenger<string, string>.RemoveListener("ShowStoryWindow", ShowStoryPanel);
    }

    public void ShowAchivement()
    {
        PlayGamesScript.ShowAchievementsUI();
    }
    public void ShowLeaderboards()
    {
        PlayGamesScript.ShowLeaderboardsUI();
    }

    /// <summary>
    /// Any product update enables ShowRealShopPanel, which does nothing until then.
    /// </summary>
    void RealShopReady(Product[] product)
    {
        realShopReady = true;
    }

    /// <summary>
    /// Hiding disables the input colliders and clears the shown flag; the packs stay where they
    /// are.
    /// </summary>
    public override void Hide()
    {
        foreach (var item in mainColliders) {
            item.enabled = false;
        }
        isShow = false;
    }

    /// <summary>
    /// Fills slot l of pack i with mission i * countPerMap + l, so with 10 per page, slot 3 of pack
    /// 1 gets index 13; slots past the end get null. Every pack starts parked off-screen on the
    /// right before UpdateWindowList places the current one.
    /// </summary>
    void Init()
    {
        var completedMissions = MissionManager.Link.AllMission;

        for (int i = 0; i < packs.Count; i++)
        {
            for (int l = 0; l < countPerMap; l++)
            {
                if (completedMissions.Count > i * countPerMap + l) {
                    packs[i].Init(l, completedMissions[i * countPerMap + l], this);
                } else {
                    packs[i].Init(l, null, this);
                }
            }
            packs[i].transform.localPosition = invisiblePosition1;
            mainColliders.AddRange(packs[i].GetComponents<BoxCollider>());
        }
        lastPosition = PlayerPrefs.GetInt("last_index_window", -1);
        counMap = packs.Count;
        UpdateWindowList(true);
    }

    /// <summary>
    /// Clamps lastPosition to the pack range, updates the arrow buttons and persists the page index
    /// before anything moves.
    /// </summary>
    void UpdateWindowList(bool first = false)
    {
        List<MissionItem> completedMissions = MissionManager.Link.AllMission;

        if (lastPosition >= counMap)
        {
            lastPosition = counMap - 1;
        }
        if (lastPosition < 0) {
            lastPosition = 0;
        }
        leftButton.SetActive(lastPosition != 0);
        rightButton.SetActive(lastPosition != counMap - 1);
        PlayerPrefs.SetInt("last_index_window", lastPosition);
        PlayerPrefs.Save();
        // On the first update, the background jumps straight to the saved page instead of
        // tweening.
        if (prevPosition == -1)
        {
            prevPosition = lastPosition;
            startBgPosition = bgTexture.transform.localPosition;
            bgTexture.transform.localPosition = new Vector3(startBgPosition.x - lastPosition * stepPerPack, 0, 0);
        }

        // Kill(true) completes running tweens, so a fast second swipe starts from final positions;
        // it runs before the packs are shown, so a completed slide hides only the pack it left.
        foreach (var item in tweeners)
        {
            item.Kill(true);
        }
        packs[prevPosition].Show();
        packs[lastPosition].Show();
        // With no page change, the pack simply lands at x = 0; the block below redoes these
        // positions when the page changes.
        packs[prevPosition].transform.localPosition = (prevPosition == lastPosition) ? invisiblePosition1 : Vector3.zero;
        packs[lastPosition].transform.localPosition = (prevPosition > lastPosition) ? invisiblePosition2 : ((prevPosition == lastPosition)) ? Vector3.zero : invisiblePosition1;
        // When moving right, the old pack leaves to the left while the new one enters from the
        // right, and the reverse when moving left; the old pack is hidden when the new pack's
        // tween ends.
        if (lastPosition != prevPosition)
        {
            packs[prevPosition].transform.localPosition = Vector3.zero;
            tweeners.Add(packs[prevPosition].transform.DOLocalMoveX((prevPosition > lastPosition) ? (invisiblePosition1.x) : (invisiblePosition2.x), swapTime));

            packs[lastPosition].transform.localPosition = (prevPosition < lastPosition) ? invisiblePosition1 : invisiblePosition2;

			var tTw = packs[lastPosition].transform.DOLocalMoveX(0, swapTime);
			tTw.onComplete = packs[prevPosition].Hide;

			tweeners.Add(tTw);

            tweeners.Add(bgTexture.transform.DOLocalMoveX(startBgPosition.x - lastPosition * stepPerPack, swapTime));
        }

        // Moving right onto a page whose first mission exists and is unblocked broadcasts
        // check_show_dop_plot with the page left behind; this is skipped on the first update.
        if (lastPosition > prevPosition && lastPosition != 0 && !first && (lastPosition * countPerMap < completedMissions.Count) && !completedMissions[(lastPosition * countPerMap)].IsBlock)
        {
            Messenger<bool, int>.Broadcast("check_show_dop_plot", false, prevPosition, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        prevPosition = lastPosition;
    }

    #region Click Window

    /// <summary>
    /// Steps one page forward; UpdateWindowList clamps an overshoot, so a click on the last page
    /// redraws that page in place.
    /// </summary>
    public void RightClick()
    {
        if (lastPosition + 1 > counMap)
        {
            lastPosition = counMap;
        }
        else
        {
            lastPosition++;
            UpdateWindowList();
        }
    }

    /// <summary>
    /// On page 0 the index stays put and nothing is redrawn.
    /// </summary>
    public void LeftClick()
    {
        if (lastPosition - 1 < 0)
        {
            lastPosition = 0;
        }
        else
        {
            lastPosition--;
            UpdateWindowList();
        }
    }

    #endregion

    /// <summary>
    /// Rebuilds the packs from current progress on every show, then enables input.
    /// </summary>
    public override void Show()
    {
        Init();
        foreach (var item in mainColliders) {
            item.enabled = true;
        }
        isShow = true;
    }

    public void StartGameScene()
    {
        SceneManager.LoadScene(1);
    }

    public void ShowPrototypePanel()
    {
        Messenger<PANEL_TYPE>.Broadcast("switch_panel", PANEL_TYPE.PROTOTYPE, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void ShowModuleShopPanel()
    {
        Messenger<PANEL_TYPE>.Broadcast("switch_panel", PANEL_TYPE.MODULE_SHOP, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void ShowRealShopPanel()
    {
        if (realShopReady)
        {
            Messenger<PANEL_TYPE>.Broadcast("switch_panel", PANEL_TYPE.REAL_SHOP, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    void OnDrag(Vector2 delta)
    {
        temp += delta;
    }

    /// <summary>
    /// On release, a horizontal swipe of more than 150 units turns the page: dragging right shows
    /// the previous page and dragging left the next. Shorter drags are ignored, and the drag total
    /// resets either way.
    /// </summary>
    void OnPress(bool pressed)
    {
        if (pressed == false)
        {
            if (Mathf.Abs(temp.x) > 150)
            {
                if (temp.x > 0)
                {
                    LeftClick();
                }
                else
                {
                    RightClick();
                }
            }
            temp = Vector2.zero;
        }
    }
}
