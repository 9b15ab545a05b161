/*
 * Fills a mission-briefing popup with level data and runs a caller-supplied start action when one
 * of its buttons is pressed. SetMission must be called first: it writes every label, star and
 * layout value and stores the action that the start, challenge, hard and restart handlers invoke
 * before hiding the window. In infinity mode counts show "∞", stars and the dialog button are
 * hidden, and saved infinity progress decides whether a continue label and a restart button
 * appear. On Start the window hands itself to any "init_window" listener and then hides until
 * SetMission calls Show.
 */
using I2.Loc;
using UnityEngine;

public class MissionWindow : MonoBehaviour
{
    [SerializeField] private GameObject DialogButton;
    [SerializeField] private UILabel levelLabel;
    [SerializeField] private UILabel wavesLabel;
    [SerializeField] private UILabel airCount;
    [SerializeField] private UILabel waterCount;
    [SerializeField] private UILabel earthCount;
    [SerializeField] private UILabel fireCount;
    [SerializeField] private UISprite[] stars;
    [SerializeField] private UISprite[] hardStarsSprites;
    [SerializeField] private GameObject normalMode;
    [SerializeField] private GameObject hardMode;
    [SerializeField] private UILabel firstButtonLabel;
    [SerializeField] private GameObject restartInfinityButton;
    [SerializeField] private UITexture bgTexture;
    [SerializeField] private UISprite challengeButton;
    [SerializeField] private GameObject challengeComplete;
    /// <summary>
    /// Set by SetMission; each start handler calls it and hides the window only when it is not
    /// null.
    /// </summary>
    private System.Action onClick;

    /// <summary>
    /// Parsed from the level string in SetMission and sent with the "show_plot_again" message.
    /// </summary>
    private int levelToShow;

	public AnaliticsManager analitics;

    private void Start()
    {
        Messenger<MissionWindow>.Broadcast("init_window", this, MessengerMode.DONT_REQUIRE_LISTENER);
        

        Hide();
    }

    public void SetMission(string lvl, ChaliangeState state, int starsCount, int hardStars, int wavesCount, int airCount, int waterCount, int earthCount, int fireCount, System.Action act, bool isInfinity = false)
    {
        // int.Parse throws on a non-numeric level string before Show runs, so lvl must be digits
        // even in infinity mode.
        levelToShow = int.Parse(lvl);
        Show();
        levelLabel.text = ScriptLocalization.Get("level") + " " + (isInfinity ? "∞":lvl+string.Empty);
        wavesLabel.text = ScriptLocalization.Get("waves_count") + " " + (isInfinity ? "∞" : wavesCount + string.Empty);
        switch (state)
        {
            case ChaliangeState.Complite:
                challengeButton.color = Color.grey;
                challengeButton.gameObject.SetActive(true);
                challengeComplete.SetActive(true);
                break;
            case ChaliangeState.NonComplite:
                challengeButton.color = Color.white;
                challengeButton.gameObject.SetActive(true);
                challengeComplete.SetActive(false);
                break;
            case ChaliangeState.None:
                challengeButton.gameObject.SetActive(false);
                break;
        }
        this.airCount.text = "-  " + (isInfinity ? "∞" : airCount + string.Empty);
        this.waterCount.text = "-  " + (isInfinity ? "∞" : waterCount + string.Empty);
        this.earthCount.text = "-  " + (isInfinity ? "∞" : earthCount + string.Empty);
        this.fireCount.text = "-  " + (isInfinity ? "∞" : fireCount + string.Empty);

        // Default layout is 600 wide, with the normal-mode stars centred and the hard panel
        // hidden; the three-star branch below widens it.
        bgTexture.width = 600;

        normalMode.transform.localPosition = new Vector3(0f, 9f, 0f);
        hardMode.gameObject.SetActive(false);

        DialogButton.SetActive(!isInfinity);

        int i = 0;
        foreach (UISprite s in stars)
        {
            // A sprite is white while its index is below the earned count: with starsCount 2,
            // indexes 0 and 1 turn white and the rest blue.
            s.spriteName = starsCount > i? "mm_white_star" : "mm_blue_star";
            s.gameObject.SetActive(!isInfinity);
            i++;
        }

        // Hard mode appears only after three normal stars; the window then widens from 600 to 730
        // and the two panels sit at x -165 and +165.
        if (starsCount == 3)
        {
            i = 0;
            foreach (UISprite s in hardStarsSprites)
            {
                s.spriteName = hardStars > i ? "mm_white_star" : "mm_blue_star";
                s.gameObject.SetActive(!isInfinity);
                i++;
            }
            hardMode.gameObject.SetActive(true);
            bgTexture.width = 730;
            normalMode.transform.localPosition = new Vector3(-165f, 9f, 0f);
            hardMode.transform.localPosition = new Vector3(165f, 9f, 0f);
        }

        bool infinity = isInfinity;
        // Continuing needs a saved infinity progress of at least 5; below that the window offers a
        // normal start.
        infinity = infinity && (PlayerPrefs.GetInt(PlayGamesScript.INFINITY_TAG, 0) >= 5);

        // Integer division rounds the saved value down to a multiple of 5: a stored 17 gives 17 /
        // 5 * 5 = 15, shown as "(15)".
        firstButtonLabel.text = infinity?
        ScriptLocalization.Get("continue_button") + "(" +(PlayerPrefs.GetInt(PlayGamesScript.INFINITY_TAG, 0)/ 5 * 5) + ")":
        ScriptLocalization.Get("start_button");


        restartInfinityButton.SetActive(infinity);
        // The window grows from 570 to 690 to make room for the restart button.
        bgTexture.height = infinity ? 690 : 570;

        onClick = act;
    }

    public void StartChallengeLevel()
    {
		if (analitics != null) 
		{
			analitics.StartChallenge ();
		}
        // The selected mission switches to its challenge variant and its challenge soul count and
        // start energy are broadcast before the start action runs; both steps happen even when no
        // action was stored.
        MissionManager.Link.SetMission(MissionManager.Link.GetSelectMission, MissionType.CHALIENGE);
        Messenger<int, int>.Broadcast("set_misssion_start_data", MissionManager.Link.GetSelectMission.mission.CountSoulChallenge, MissionManager.Link.GetSelectMission.mission.StartEnergyChallenge, MessengerMode.DONT_REQUIRE_LISTENER);
        if (onClick != null)
        {
            onClick();
            Hide();
        }
    }

    public void StartHardLevel()
    {
		if (analitics != null) 
		{
			analitics.StartHardLevel ();
		}
        // Same as the challenge start, but with the hard mission type and no start data broadcast.
        MissionManager.Link.SetMission(MissionManager.Link.GetSelectMission, MissionType.HARD);

        if (onClick != null)
        {
            onClick();
            Hide();
        }
    }

    public void OnStartButtonClick()
    {
        if (onClick != null)
        {
            onClick();
            Hide();
        }
    }

    public void OnRestartClick()
    {
        if (onClick != null)
        {
            // Progress is reset and saved before the start action runs, so the run begins from
            // zero and the next SetMission shows a plain start label.
            PlayerPrefs.SetInt(PlayGamesScript.INFINITY_TAG, 0);
            PlayerPrefs.Save();
            onClick();
            Hide();
        }
    }

    public void OnShowPlotAgainClick()
    {
        Messenger<int>.Broadcast("show_plot_again", levelToShow, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
