/*
 * Drives the battle HUD buttons and the game speed. Speed changes go through the
 * "time_scale_update" message, which SetTimeScale also listens for: any positive scale is stored
 * and applied, 0 pauses, and negative infinity restores the stored speed. Wave messages update the
 * wave label and switch between it and the force button, using the total from "number_of_waves".
 * "level_complite" fills the end-game view and shows it, which also stops time. The menu, restart
 * and main-menu buttons fade the dropdown menu and load scenes asynchronously.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class GameSceneButtons : MonoBehaviour 
{
    [SerializeField]
    UISprite speedButtonSprite;
    /// <summary>
    /// Tracks the fast button; speed changes are refused while paused.
    /// </summary>
    bool isSpeedUp = false;
    [SerializeField]
    UISprite pauseButtonSprite;
    bool isPause = false;
    [SerializeField]
    UISprite showMenuSprite;
    [SerializeField]
    UIWidget menuWidget;
    bool isMenuShown = false;
    [SerializeField]
    UISprite restartButtonSprite;
    [SerializeField]
    UISprite mainMenuButtonSprite;
    [SerializeField]
    GameObject forceButton;
    [SerializeField]
    UILabel waveLevelLabel;
    [SerializeField]
    UILabel nextWaveLabel;
	int wavesCount = 0;
	/// <summary>
	/// Last positive speed, restored on resume; starts at 1.
	/// </summary>
	float timeScale = 1;
	[SerializeField]
	EndGamePresenter EndGameView;
    /// <summary>
    /// Fade length in seconds; the tweens use SetUpdate(true), so they run on unscaled time and
    /// still play while paused.
    /// </summary>
    float timeToAnimate = 0.3f;

    /// <summary>
    /// MaxSoul and Soul are only read by WinAction.
    /// </summary>
    [SerializeField]
    private int MaxSoul = 10;
    [SerializeField]
    private int Soul = 10;
	
    public void WinAction()
    {
        // Sends the serialized values as a finished level, e.g. 10 and 10 for all souls kept.
        Messenger<int, int>.Broadcast("end_game_event", MaxSoul, Soul, MessengerMode.DONT_REQUIRE_LISTENER);
    }

	void Awake()
	{
		// Each listener is removed in OnDestroy; keys and argument types must match exactly.
		Messenger<bool,int>.AddListener("force_avaleble_change", ForceAvalebleStateChange);
        Messenger<bool,int,int>.AddListener("force_avaleble_change_r", ForceAvalebleStateChangeR);
		Messenger<int,int,int>.AddListener ("level_complite", ShowEndGameWindow);
		Messenger<int>.AddListener ("number_of_waves", SetNumbersOfWave);
		Messenger<float>.AddListener ("time_scale_update", SetTimeScale);

        nextWaveLabel.text = I2.Loc.ScriptLocalization.Get("GameScene/gs_next").ToUpper() + "\n" + I2.Loc.ScriptLocalization.Get("GameScene/gs_wave").ToUpper();
	}

	void OnDestroy()
	{
		Messenger<bool, int>.RemoveListener("force_avaleble_change", ForceAvalebleStateChange);
		Messenger<int, int, int>.RemoveListener ("level_complite", ShowEndGameWindow);
        Messenger<bool, int, int>.RemoveListener("force_avaleble_change_r", ForceAvalebleStateChangeR);
		Messenger<int>.RemoveListener ("number_of_waves", SetNumbersOfWave);
		Messenger<float>.RemoveListener ("time_scale_update", SetTimeScale);
		// The battle's speed ends with the battle.
		Time.timeScale = 1;
	}

	/// <summary>
	/// Sets the game speed: 0 stops it, negative infinity resumes the speed it had before.
	/// </summary>
	void SetTimeScale(float scale)
	{
		// Example: 2 stores and applies 2; then 0 applies 0 and keeps 2; then negative infinity
		// applies 2 again.
		if (scale > 0)
			timeScale = scale;
		Time.timeScale = float.IsNegativeInfinity(scale) ? timeScale : scale;
	}

	void SetNumbersOfWave(int count)
	{
		wavesCount = count;
	}

	void ShowEndGameWindow(int stars, int gold, int crystal)
	{
		EndGameView.Init(stars, gold, crystal);
		ShowEndGame();
	}

	public void ShowEndGame()
	{
		// Stops time through the shared message, so the stored speed stays available for a later
		// resume.
		Messenger<float>.Broadcast("time_scale_update", 0, MessengerMode.DONT_REQUIRE_LISTENER);
		EndGameView.Show();
	}

    void ForceAvalebleStateChangeR(bool state, int level,int dopLevels)
    {
		// Passes dopLevels in the level slot; the level argument is not used.
		ForceAvalebleStateChange (state, dopLevels);
    }

    void ForceAvalebleStateChange(bool state, int level)
    {
		// With no wave total known, only the next wave number is shown, e.g. level 2 shows 3.
		if (wavesCount <= 0) 
		{
			waveLevelLabel.text = I2.Loc.ScriptLocalization.Get ("GameScene/gs_wave").ToUpper () + "\n" + (level + 1);
		} 
		else 
		{
			// The shown number is capped at the total: with 5 waves, level 3 shows 4/5, and levels
			// 4 and 5 both show 5/5.
			waveLevelLabel.text = I2.Loc.ScriptLocalization.Get ("GameScene/gs_wave").ToUpper () + "\n" + ((level + 1) > wavesCount ? wavesCount : (level + 1)) + "/" + wavesCount;
		}
        // State true shows the force button and hides the label; false does the reverse.
        waveLevelLabel.gameObject.SetActive(!state);
        forceButton.SetActive(state);
    }

    public void ForceButtonClick()
    { 
		Messenger.Broadcast ("next_wave_send_by_user", MessengerMode.DONT_REQUIRE_LISTENER);
	}

    public void MainMenuButtonClick()
    {
        Messenger.Broadcast("show_loading_view", MessengerMode.DONT_REQUIRE_LISTENER);
        // ShowMenuButtonClick toggles, so this fades the menu out when it is shown and in when it
        // is hidden.
        ShowMenuButtonClick();
        SceneManager.LoadSceneAsync("MainMenuScene");
    }

    public void RestartButtonClick() 
    { 
        Messenger.Broadcast("show_loading_view", MessengerMode.DONT_REQUIRE_LISTENER);
        ShowMenuButtonClick();
        // Reloads the current scene by its active name.
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
	}

	public void ShowMenuButtonClick()
	{
        if (isMenuShown)
        {
            showMenuSprite.color = Color.white;
            showMenuSprite.spriteName = "gs_down_button";
            menuWidget.alpha = 1.0f;
            // Alpha is set to 1 first so the fade starts from fully visible; the widget is
            // deactivated only when the fade completes.
            DOTween.To(() => menuWidget.alpha, x => menuWidget.alpha = x, 0.0f, timeToAnimate).SetUpdate(true).OnComplete(
                delegate ()
                {
                    menuWidget.gameObject.SetActive(false);
                });
        }
        else
        {
            // Activated at alpha 0 so it fades in from invisible.
            menuWidget.alpha = 0.0f;
            menuWidget.gameObject.SetActive(true);
            DOTween.To(() => menuWidget.alpha, x => menuWidget.alpha = x, 1.0f, timeToAnimate).SetUpdate(true);
            // Pressed-state highlight, RGB 51, 255, 183 scaled to 0–1; the pause and fast buttons
            // use the same color.
            showMenuSprite.color = new Color(51.0f / 255.0f, 1, 183.0f / 255.0f,1);
            showMenuSprite.spriteName = "gs_up_button";
        }
        // Flipped after the branch, so the flag describes the state just requested.
        isMenuShown = !isMenuShown;
    }

    public void PauseButtonClick()
    {
		if (isPause) 
        {
			// Negative infinity restores the stored speed, so a doubled speed survives a pause.
			Messenger<float>.Broadcast ("time_scale_update", (float.NegativeInfinity), MessengerMode.DONT_REQUIRE_LISTENER);
            pauseButtonSprite.color = Color.white;
		} 
        else 
        {
			Messenger<float>.Broadcast ("time_scale_update", (0), MessengerMode.DONT_REQUIRE_LISTENER);
            pauseButtonSprite.color = new Color(51.0f / 255.0f, 1, 183.0f / 255.0f, 1);
            // WaitForSeconds counts scaled time, so while the scale is 0 "reloadMovement" waits
            // until the game resumes.
            StartCoroutine (Movement());
		}
        isPause = !isPause;
    }

    private IEnumerator Movement()
    {
        yield return new WaitForSeconds(.1f);
        Messenger.Broadcast("reloadMovement", MessengerMode.DONT_REQUIRE_LISTENER);
    }


    public void FastButtonClick()
    {
        // Broadcasting a positive speed here would end the pause, so clicks are ignored until it
        // ends.
        if (isPause)
        {
            return;
        }
        if (isSpeedUp)
        {
            speedButtonSprite.color = Color.white;
            // 1 is positive, so it also becomes the stored speed for the next resume.
            Messenger<float>.Broadcast ("time_scale_update", (1.0f), MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            speedButtonSprite.color = new Color(51.0f / 255.0f, 1, 183.0f / 255.0f, 1);
            Messenger<float>.Broadcast ("time_scale_update", (2.0f), MessengerMode.DONT_REQUIRE_LISTENER);
        }
        isSpeedUp = !isSpeedUp;
    }
}
