/*
 * Fills one mission button with its title, lock sprite and three star sprites from a MissionItem.
 * Clicking an unlocked mission sends its start data, registers it with MissionManager, counts a
 * played game and loads the level scene asynchronously behind the loading view. Drags are summed,
 * and on release a horizontal swipe of more than 150 units pages the owning MissionPanel.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MissionItemView : MonoBehaviour
{
    [SerializeField] private UILabel missionTitle;
    [SerializeField] private UISprite lockMissionSprite;
    [SerializeField] private List<UISprite> stars = new List<UISprite>();
    private MissionItem item;
    private MissionPanel panel;
    private float minTime = 1.5f;

    public void Init(MissionItem item, MissionPanel missionPanel) {
        panel = missionPanel;
        if (item != null) {
            this.item = item;
            lockMissionSprite.gameObject.SetActive(item.IsBlock);
            missionTitle.text = ScriptLocalization.Get("level")+" "+ item.Level;
            // The stars list needs at least three entries; Stars of 2 lights indices 0 and 1 and
            // leaves index 2 empty.
            for (int i = 0; i < 3; i++) {
                stars[i].spriteName = item.Stars > i ? "mm_star_gain" : "mm_star_none";
            }
        }
    }
    

    void OnClick() {
        if (item != null) {
            if (!item.IsBlock) {
                Messenger<int, int>.Broadcast("set_misssion_start_data", item.mission.CountSoul, item.mission.StartEnergy, MessengerMode.DONT_REQUIRE_LISTENER);
                MissionManager.Link.SetMission(item, MissionType.NORMAL);
                StatisticsManager.Link.GAMES_PLAYED++;
                StartCoroutine(LoadLevelWithProgress());
            }
        }
    }
    System.Collections.IEnumerator LoadLevelWithProgress()   {
        Messenger.Broadcast("show_loading_view", MessengerMode.DONT_REQUIRE_LISTENER);
        AsyncOperation async = SceneManager.LoadSceneAsync (item.LevelName, LoadSceneMode.Single);
        // Holding activation makes Unity stop loading progress at 0.9 until activation is allowed,
        // which the loop below waits for.
        async.allowSceneActivation = false;

        // WaitForSeconds runs on scaled time, so with timeScale 0 the waits below would never end.
        if (Time.timeScale == 0)
        {
            Time.timeScale = 1;
        }

        while (async.progress < 0.9f)
        {
            yield return new WaitForSeconds (0.1f);
        }
        // The extra minTime keeps the loading view on screen for at least that long after loading
        // is ready.
        yield return new WaitForSeconds(minTime);

        async.allowSceneActivation = true;
    }
    Vector2 temp = Vector2.zero;
    void OnDrag(Vector2 delta) {
        temp += delta;
    }
    void OnPress(bool pressed) {
        if (!pressed) {
            // A positive x total (a drag to the right) calls LeftClick and a negative one calls
            // RightClick; smaller drags only reset the total.
            if(Mathf.Abs(temp.x) > 150) {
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
