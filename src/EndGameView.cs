/*
 * Fills the end-of-mission screen with win or lose visuals, localized result text, gold, crystal
 * and stars, and starts the result music. StartEffectAnimation then sweeps a clipped panel back
 * and forth across the screen without end.
 */
using UnityEngine;
using I2.Loc;
using DG.Tweening;

public class EndGameView : MonoBehaviour
{


    [SerializeField] private UILabel goldLabel;
    [SerializeField] private UILabel crystalLabel;
	[SerializeField] private starFxController starController;
	[SerializeField] private GameObject WinEffect;
	[SerializeField] private GameObject LoseEffect;

	[SerializeField] private GameObject WinEffectbg;
	[SerializeField] private GameObject LoseEffectbg;
	[SerializeField] private UILabel resultLabel;
	
	[SerializeField] private UIPanel softClipPanel;
	[SerializeField] private GameObject children;
	[SerializeField] private Texture winTextureBG;
	[SerializeField] private Texture loseTextureBG;

	[SerializeField] private UITexture bg;
	[SerializeField] private UISprite restartButton;
	[SerializeField] private UISprite menuButton;

	private int cameraWidth;
	private float timeToAnimate = 3f;
	private bool toRight = true;

    void Start()
    {
    }

    public void Show(int stars, bool isWin, int gold, int crystal)
    {
        if (isWin)
        {
            WinEffect.SetActive(true);
            LoseEffect.SetActive(false);
			WinEffectbg.SetActive(true);
			LoseEffectbg.SetActive(false);
			bg.mainTexture=winTextureBG;
			restartButton.spriteName="gs_restart_end_button";
			menuButton.spriteName="gs_menu_end_button";

        }
        else
        {
            WinEffect.SetActive(false);
            LoseEffect.SetActive(true);
			WinEffectbg.SetActive(false);
			LoseEffectbg.SetActive(true);
			bg.mainTexture=loseTextureBG;
			restartButton.spriteName = "gs_restart_end_button_lose";
			menuButton.spriteName = "gs_menu_end_button_lose";

        }

        // The result text comes from I2 localization terms, so it follows the current language.
        resultLabel.text = isWin ? ScriptLocalization.Get("GameScene/gs_victory") : ScriptLocalization.Get("GameScene/gs_defeat");
        goldLabel.text = gold + string.Empty;
        crystalLabel.text = crystal + string.Empty;
        starController.Reset();
        starController.ea = stars;
		NGUITools.BringForward (this.starController.gameObject);

        // The track name depends on the result, and the broadcast does not require a listener.
        Messenger<string, bool, float>.Broadcast("Play_music", isWin? "ph2-USSR" : "ph1_energy1", true, 0.1f, MessengerMode.DONT_REQUIRE_LISTENER);
    }

	public void StartEffectAnimation()
	{
		// Half the UI root's manual width plus half the panel's view width keeps the panel fully
		// off screen at both ends. For example, a manualWidth of 1280 and a view of 400 give 840,
		// so the panel moves from -840 to 840 over 3 seconds. SetUpdate(true) lets the tween run
		// while Time.timeScale is 0.
		cameraWidth = children.GetComponentInParent<UIRoot>().manualWidth / 2 + (int)(softClipPanel.GetViewSize().x / 2f);
		softClipPanel.transform.localPosition = new Vector3(-cameraWidth, 0, 0);
		softClipPanel.transform.DOLocalMoveX(cameraWidth, timeToAnimate).SetUpdate(true).OnComplete(MoveToAnotherSide);
	}

	/// <summary>
	/// toRight starts true, so the first completion flips it and sends the panel back to
	/// -cameraWidth. Each completion starts the next leg, so the sweep keeps repeating.
	/// </summary>
	void MoveToAnotherSide()
	{
		toRight = !toRight;
		softClipPanel.transform.DOLocalMoveX(toRight ? cameraWidth : -cameraWidth, timeToAnimate).SetUpdate(true).OnComplete(MoveToAnotherSide);
	}
}
