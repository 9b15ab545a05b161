/*
 * Drives a map-style mission node: Init switches between a locked and an opened look, shows normal
 * and hard-mode stars, shows side story items once any star is earned, and dims connecting lines
 * for locked nodes. Clicking an opened node selects it as a NORMAL mission; a locked node, or one
 * with no item, selects an INFINITY mission when a Mission is serialized on it. Unlike
 * MissionItemView it loads no scene and only passes the choice to MissionManager. Swipes page the
 * MissionPanel the same way.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using I2.Loc;

public class MissionItemViewNew : MonoBehaviour
{
    [SerializeField] public GameObject hardStarsContainer;
    [SerializeField] public UISprite[] hardStars;
    [SerializeField] private GameObject unknown;
    [SerializeField] private GameObject sidestoryIcon;
    [SerializeField] public UISprite line;
    [SerializeField] public GameObject container;
    [SerializeField] public UISprite colorSprite;
    [SerializeField] private GameObject open;
    [SerializeField] private GameObject close;
    [SerializeField] private GameObject sidestory;
    [SerializeField] private LineRenderer lr;
    private MissionItem item;
    private MissionPanel panel;
    [SerializeField] private Mission mission;
    [SerializeField, HideInInspector] public List<UISprite> stars = new List<UISprite>();
    [SerializeField] private List<UISprite> openedLines = new List<UISprite>();
    [SerializeField] private List<GameObject> storyItems = new List<GameObject>();

    public void Init(MissionItem item, MissionPanel missionPanel) {
        panel = missionPanel;
        if (item != null) {
            this.item = item;
            container.SetActive(!item.IsBlock);
            line.gameObject.SetActive(!item.IsBlock);
            // A locked node hides its stars, hard stars, side story icon and story items and shows
            // the unknown marker with a narrower line.
            if (item.IsBlock) {
                close.SetActive(true);
                open.SetActive(false);
                sidestory.SetActive(false);
                unknown.SetActive(true);
                for (int i = 0; i < 3; i++) {
                    stars[i].gameObject.SetActive(false);
                }

                sidestoryIcon.SetActive(false);
                line.width = 102;
                hardStarsContainer.SetActive(false);

                foreach (var go in storyItems) {
                    go.gameObject.SetActive(false);
                }
            }

            else {
                close.SetActive(false);
                line.width = 150;
                open.SetActive(true);
                sidestory.SetActive(false);
                unknown.SetActive(false);
                sidestoryIcon.SetActive(false);
                // Hard-mode stars appear only after all three normal stars are earned.
                hardStarsContainer.SetActive(item.Stars == 3);

                for (int i = 0; i < 3; i++) {
                    stars[i].gameObject.SetActive(true);
                    // The stars and hardStars collections each need at least three entries; with
                    // Stars 1, index 0 is white and indices 1 and 2 are blue.
                    stars[i].spriteName = item.Stars > i ? "mm_white_star" : "mm_blue_star";
                    hardStars[i].spriteName = item.StarsInHardMode > i ? "mm_white_star" : "mm_blue_star";
                }

                // Story items appear once a star is earned in either mode.
                if (item.Stars > 0 || item.StarsInHardMode > 0) {
                    foreach (var go in storyItems) {
                        go.gameObject.SetActive(true);
                    }
                }
                else {
                    foreach (var go in storyItems) {
                        go.gameObject.SetActive(false);
                    }
                }
            }

            // This loop variable hides the line field; locked nodes draw their connecting lines at
            // half alpha and opened ones fully opaque.
            foreach (var line in openedLines) {
                line.color = new Color(1f,1f,1f, item.IsBlock ? 0.5f : 1f);
            }
        }
    }

    /// <summary>
    /// Returns false before Init has been given an item.
    /// </summary>
    public bool IsOpened() {
        if (item != null) {
            return !item.IsBlock;
        }

        return false;
    }
    
    void OnClick() {
        if (item != null && !item.IsBlock) {
            SetMissinByType(MissionType.NORMAL);
        }
        else if (mission != null) {
            SetMissinByType(MissionType.INFINITY);
        }
    }

    /// <summary>
    /// For INFINITY the stored item is replaced by a new MissionItem carrying only the serialized
    /// mission's Level, and that object is what gets broadcast and passed to MissionManager.
    /// </summary>
    public void SetMissinByType(MissionType type)
    {
        if (type == MissionType.INFINITY)
        {
            item = new MissionItem();
            item.Level = mission.Level;
        }
        Messenger<int, int>.Broadcast("set_misssion_start_data", item.mission.CountSoul, item.mission.StartEnergy, MessengerMode.DONT_REQUIRE_LISTENER);
        MissionManager.Link.SetMission(item, type);
    }

    Vector2 temp = Vector2.zero;

    void OnDrag(Vector2 delta) {
        temp += delta;
    }

    /// <summary>
    /// Same swipe rule as MissionItemView: a release after more than 150 units of horizontal drag
    /// pages the panel, and the total is reset on every release.
    /// </summary>
    void OnPress(bool pressed) {
        if (!pressed) {
            if (Mathf.Abs(temp.x) > 150) {
                if (temp.x > 0) {
                    panel.LeftClick();
                }
                else {
                    panel.RightClick();
                }
            }

            temp = Vector2.zero;
        }
    }
}
