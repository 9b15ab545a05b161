/*
 * Shows, one screen per click, what the player receives after a level: start or update messages,
 * crystals, plot pages, unlocked modules, elements and bases, then a help hint. Init fills the
 * queues from the old and new level, broadcasts unlock and inventory messages for everything
 * queued and saves progress. Show then calls CheckGifts, and each HideClick pops the next item in
 * a fixed priority order. When nothing remains, the mission panel is requested and the view hides.
 * After Init for level 0, hiding loads FirstSceneName behind the loading view. Extra plot pages
 * arrive by message and are shown once per index unless repeat is passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using I2.Loc;
using DG.Tweening;
using System;
using Extensions;

/// <summary>
/// Rewards stored under one giftsList index; Init grants entry i + 1 for each level i, so entry 0
/// is never granted there.
/// </summary>
[System.Serializable]
class GiftsWave
{
	public List<ModulePrototype> modules = new List<ModulePrototype>();
	public List<Element> elements = new List<Element>();
	public List<Basis> basis = new List<Basis>();
}

public class GiftByLevelView : PanelView 
{
	public bool repeat = true;
	public int indexDopPlot;
	[SerializeField]
	private GameObject plotObject;
	[SerializeField]
	private GameObject giftObject;
	[SerializeField]
	private GameObject startMessageDialog;
	[SerializeField]
	private GameObject updateMessage;
	[SerializeField]
	private GameObject helpObject;
	[SerializeField]
	private GameObject DarckBg;
	[SerializeField]
	private UITexture rightTexture;
	[SerializeField]
	private UITexture leftTexture;
	[SerializeField]
	private UILabel messageLabel;
	[SerializeField]
	private UILabel titleMessage;
	[SerializeField]
	private UILabel giftTypeOpenLabel;
	[SerializeField]
	private UILabel giftTypeTakeLabel;
	[SerializeField]
	private UISprite moduleSprite;
	[SerializeField]
	private UISprite crystalSprite;
	/// <summary>
	/// Set to GetCrystal when the update message shows, displayed on the next screen, then reset to
	/// 0.
	/// </summary>
	private int addCrystal = 0;
	[SerializeField]
	private string updateVersionFild = "1";
    [SerializeField]
    private int GetCrystal = 30;
	[SerializeField]
	private GameObject elementObject;
	[SerializeField]
	private List<UISprite> elementsSprite = new List<UISprite>();
	[SerializeField]
	private UISprite basisSprite;
	[SerializeField]
	private UILabel giftDescription;
	[SerializeField]
	List<PlotItem> dopPlotByLevel = new List<PlotItem>();
	[SerializeField]
	List<GiftsWave> giftsList = new List<GiftsWave>();
	[SerializeField]
	List<PlotItem> plotByLevel = new List<PlotItem>();
	/// <summary>
	/// Plot pages, shown front to back.
	/// </summary>
	private List<PlotDataItem> plotResultList = new List<PlotDataItem>();
	private readonly string updateVersionKey = "updateVersion";
	public string FirstSceneName;

	/// <summary>
	/// Seconds waited after loading reaches 0.9 before the scene is activated.
	/// </summary>
	float minTime  = 1.0f;

	private bool ShowVote = false;

	//dont save
	private int max;
	private int min;
	private bool startFirstLevel = false;
	private bool showStartMessage = false;
	private bool showhelpMessage = false;
	private bool showUpdateMessage = false;
	/// <summary>
	/// Queues that CheckGifts consumes from the front.
	/// </summary>
	private List<ModulePrototype> listModules = new List<ModulePrototype>();
	private List<Element> listElements = new List<Element>();
	private List<Basis> listBasis = new List<Basis>();


	private void HideAll()
	{

		updateMessage.SetActive (false);
		startMessageDialog.SetActive (false);
		giftTypeOpenLabel.gameObject.SetActive (false);
		giftTypeTakeLabel.gameObject.SetActive (false);
		moduleSprite.gameObject.SetActive (false);
		crystalSprite.gameObject.SetActive (false);
		elementObject.SetActive (false);
		basisSprite.gameObject.SetActive (false);
		plotObject.SetActive (false);
		giftObject.SetActive (false);
		helpObject.SetActive (false);
		// The dark background is on for every screen except help, which turns it off.
		DarckBg.SetActive (true);
	}

	void Awake ()
	{
		Messenger<bool, int>.AddListener ("check_show_dop_plot", CheckDopPlot);
		Messenger<int>.AddListener ("show_plot_again", OnShowPlotAgain);
		// startFirstLevel is still false here, so Hide only deactivates the object.
		Hide ();
	}

	void OnDestroy ()
	{
		Messenger<bool, int>.RemoveListener ("check_show_dop_plot", CheckDopPlot);
		Messenger<int>.RemoveListener ("show_plot_again", OnShowPlotAgain);
	}

	void OnShowPlotAgain (int level)
	{
		// Level is 1-based here: level 3 reads plotByLevel[2].
		if (plotByLevel.Count > level - 1) 
		{
			plotResultList = new List<PlotDataItem> (plotByLevel [level - 1].GetData ());
			Show (); 
		}
	}

	public int GetLevelActivationModule(ModulePrototype mod)
	{ 
		// Matches by SpriteName, not by reference, and returns the first index found; 0 means
		// either no match or a match in entry 0.
		for (int i = 0; i < giftsList.Count; i++) 
		{
			foreach (ModulePrototype mp in giftsList[i].modules) 
			{
				if (mp.SpriteName == mod.SpriteName) 
				{
					return i;
				}
			}
		}
		return 0;
	}

	private void CheckDopPlot(bool repeat, int index)
	{
		// Shown state is kept per index under "dop_plot" plus the index, e.g. "dop_plot2"; repeat
		// true shows it regardless.
		bool showed = PlayerPrefs.GetInt("dop_plot" + index, 0) == 1;
		if (repeat || !showed)
		{
			if (dopPlotByLevel.Count > index && dopPlotByLevel [index] != null) 
			{
				// Other queues are emptied so only the plot pages are shown.
				listModules.Clear ();
				listElements.Clear ();
				listBasis.Clear ();
				plotResultList.Clear ();
				plotResultList = new List<PlotDataItem> (dopPlotByLevel [index].GetData ());
				Show ();
				// Marked as shown only when the plot exists and was displayed.
				PlayerPrefs.SetInt ("dop_plot" + index, 1);
				PlayerPrefs.Save ();
			}
		}
	}

	public override void Hide ()
	{
		HideAll ();
		// Only true after Init for level 0; otherwise the view just deactivates.
		if (!startFirstLevel) 
		{
			gameObject.SetActive (false);
		}
		else 
		{
			MissionManager.Link.SetFirstMission ();
			StatisticsManager.Link.GAMES_PLAYED++;
			// The scene is loaded once, by the coroutine, behind the loading screen.
			StartCoroutine (LoadLevelWithProgress (FirstSceneName));
		}
	}

	public override void Show ()
	{
		gameObject.SetActive (true);
		CheckGifts ();
	}


	public bool checkUpdate()
	{
		string upd = PlayerPrefs.GetString (updateVersionKey, "1");
		// Same test that Init uses to decide on the update message.
		return upd != "1" && upd != updateVersionFild;
	}

	public void Init (int oldLevel, int newLevel)
	{
		// A negative stored value skips the vote check; otherwise it needs a different stored day
		// of year, a changed mission count and more than 5 missions.
		if (PlayerPrefs.GetInt ("show_vote_dialog", 0) >= 0) 
		{ 
			if (PlayerPrefs.GetInt ("show_vote_dialog", 0) != DateTime.Now.DayOfYear) 
			{
				// The default is the current count, so with nothing stored this test fails.
				if (PlayerPrefs.GetInt ("last_game_finish", MissionManager.Link.GetCountMissionComplite()) != MissionManager.Link.GetCountMissionComplite()) 
				{
					if (MissionManager.Link.GetCountMissionComplite () > 5) 
					{
						ShowVote = true;
					}
				}
			}
		}

		// Saved after the check, so the next Init compares with this count.
		PlayerPrefs.SetInt ("last_game_finish", MissionManager.Link.GetCountMissionComplite());
		PlayerPrefs.Save ();

		listModules.Clear ();
		listElements.Clear ();
		listBasis.Clear ();
		plotResultList.Clear ();
		string upd = PlayerPrefs.GetString (updateVersionKey, "1");
		// Example: stored "1", field "2": no message, stored becomes "2"; stored "2", field "3":
		// message, stored becomes "3".
		if (upd != "1" && upd != updateVersionFild) 
		{
			showUpdateMessage = true;
		}
		if (upd != updateVersionFild) 
		{
			PlayerPrefs.SetString (updateVersionKey, updateVersionFild);
			PlayerPrefs.Save ();
		}
		if (newLevel == 0) 
		{
			startFirstLevel = true;
			showStartMessage = true;
		} 
		// The help hint shows only when level 1 is reached from a lower level.
		if (newLevel == 1 && newLevel > oldLevel) 
		{
			showhelpMessage = true;
		}
        // The plot is indexed by newLevel directly, unlike OnShowPlotAgain, which uses level - 1.
        if (newLevel > oldLevel && plotByLevel.Count > newLevel && plotByLevel [newLevel] != null) 
        {
			plotResultList = new List<PlotDataItem> (plotByLevel[newLevel].GetData ());
        }

        // Example: oldLevel 1, newLevel 3, 5 entries: i runs 2 and 3, adding entries 3 and 4.
        if (giftsList.Count > oldLevel && giftsList.Count > newLevel && oldLevel < newLevel)
		{
			for (int i = oldLevel + 1; i <=newLevel; i++) 
			{
				if (giftsList.Count > i+1) {
					listModules.AddRange (giftsList [i+1].modules);
					listElements.AddRange (giftsList [i+1].elements);
					listBasis.AddRange (giftsList [i+1].basis);
				}
			}
		}
		if (showUpdateMessage) 
		{
			// After an update, also queues modules from entries 1 to newLevel + 1 that are not
			// queued and for which CheckModuleInShop returns false.
			for (int i = 0; i <=newLevel; i++) 
			{
				if (giftsList.Count > i+1) {
					foreach(ModulePrototype mp in giftsList [i+1].modules)
					{ 
						if (!listModules.Contains (mp) && !InventoryHolder.Link.CheckModuleInShop (mp.SpriteName)) 
						{
							listModules.Add (mp);
						}
					}
				}
			}
		}
		foreach (ModulePrototype mp in listModules) 
		{
			// Every queued module, basis and element is granted here, before any screen shows; the
			// screens only display them.
			Messenger<string>.Broadcast ("open_module", mp.SpriteName, MessengerMode.DONT_REQUIRE_LISTENER);
		}
		foreach (Basis bp in listBasis) 
		{
			Messenger<Basis>.Broadcast ("open_basis", bp, MessengerMode.DONT_REQUIRE_LISTENER);
		}
		foreach (Element ep in listElements) 
		{
			Messenger<Element>.Broadcast ("add_element_to_inventory", ep, MessengerMode.DONT_REQUIRE_LISTENER);
		}

		InventoryHolder.Link.SaveLevelGiftGotten (newLevel);
		StatisticsManager.Link.LEVELS_COMPLETED = newLevel;
	}

	private void SetModule(ModulePrototype prototype)
	{
		giftObject.SetActive (true);
		giftTypeOpenLabel.gameObject.SetActive (true);
		// The [33FFB7] ... [-] pair colors the title in the label markup.
		giftDescription.text = ScriptLocalization.Get ("module") + " [33FFB7]" + ScriptLocalization.Get ("modules/module_title_"+prototype.SpriteName) + "[-]";
		moduleSprite.gameObject.SetActive (true);
		moduleSprite.spriteName = prototype.SpriteName;
	}

	private void SetCrystal()
	{
		giftObject.SetActive (true);
		giftTypeTakeLabel.gameObject.SetActive (true);
		giftDescription.text = "+" + addCrystal;
		crystalSprite.gameObject.SetActive (true);
	}

	private void SetBasis(Basis basis)
	{
		giftObject.SetActive (true);
		giftTypeTakeLabel.gameObject.SetActive (true);
		giftDescription.text = ScriptLocalization.Get ("basis") + " [33FFB7]" + MyAssetStaticManager.GetTitleBasis (basis) + "[-]";
		basisSprite.gameObject.SetActive (true);
		basisSprite.spriteName = MyAssetStaticManager.GetSpriteNameByBasis (basis);
	}

	private void SetElement(Element element)
	{
		giftObject.SetActive (true);
		giftTypeTakeLabel.gameObject.SetActive (true);
		giftDescription.text = ScriptLocalization.Get ("element") + " [33FFB7]" + ScriptLocalization.Get ("element/element_title_"+element.name) + "[-]";
		elementObject.SetActive (true);
		foreach (UISprite esprite in elementsSprite) 
		{
			esprite.color = MyAssetStaticManager.GetEmmisionTowerColor (element.EType);
		}
	}

	private void CheckGifts ()
	{
		// Each call shows at most one screen, in this order: start, update, crystals, plot,
		// modules, elements, bases, help, then finish.
		HideAll ();
		if (showStartMessage) 
		{
			startMessageDialog.SetActive (true);
			showStartMessage = false;
		} else if (showUpdateMessage) 
		{
			updateMessage.SetActive (true);
			showUpdateMessage = false;
            // The update message grants the crystals now and leaves the "+N" screen for the next
            // click.
            addCrystal = GetCrystal;
			Messenger<int, ResourceOrigin>.Broadcast ("add_crystal_event", addCrystal, ResourceOrigin.Earned, MessengerMode.DONT_REQUIRE_LISTENER);
		} else if (addCrystal != 0) 
		{
			SetCrystal ();
			addCrystal = 0;
		} else if (plotResultList.Count > 0) 
		{
			SetPlot (plotResultList[0]);
			plotResultList.Remove (plotResultList [0]);
		} else if (listModules.Count > 0) 
		{
			SetModule (listModules[0]);
			listModules.Remove (listModules [0]);
		} else if (listElements.Count > 0) 
		{
			SetElement (listElements[0]);
			listElements.Remove (listElements [0]);
		} else if (listBasis.Count > 0) 
		{
			// A null basis is dropped and the next screen is shown in its place.
			if (listBasis [0] != null) {
				SetBasis (listBasis [0]);
				listBasis.Remove (listBasis [0]);
			} else {
				// Each null is dropped by a recursive call until a real item or another branch is
				// reached.
				listBasis.RemoveAt (0);
				CheckGifts ();
			}
		} else if (showhelpMessage) 
		{
			helpObject.SetActive (true);
			showhelpMessage = false;
			DarckBg.SetActive (false);

		} else 
		{
			// Finishing requests the mission panel and, if earned, the vote dialog, then hides or
			// loads the first scene.
			Messenger<PANEL_TYPE>.Broadcast ("switch_panel", PANEL_TYPE.MISSION, MessengerMode.DONT_REQUIRE_LISTENER);
			if (ShowVote) 
			{
				Messenger.Broadcast ("show_vote_dialog", MessengerMode.DONT_REQUIRE_LISTENER);
			}
			Hide ();
		}
	}

	private void SetPlot (PlotDataItem data)
	{
		max = Mathf.Max (rightTexture.depth,leftTexture.depth);
		min = Mathf.Min (rightTexture.depth,leftTexture.depth);
		plotObject.SetActive (true);
		try
		{
            if (data != null && data.rightCharacter != null)
            {
                rightTexture.mainTexture = data.rightCharacter;
            }
		}
		catch (Exception e)
		{
			Debug.LogError(e);
		}
		try
		{
            if (data != null && data.leftCharacter != null)
            {
                leftTexture.mainTexture = data.leftCharacter;
            }
        }
        catch (Exception e)
		{
			Debug.LogError(e);
		}
		leftTexture.gameObject.SetActive (data.leftCharacter != null);
		rightTexture.gameObject.SetActive (data.rightCharacter != null);

        // The left texture gets the higher depth when speakerPosition is 0, the right one when it
        // is RIGHT; e.g. depths 3 and 5 put the speaker at 5.
        leftTexture.depth = (int)data.speakerPosition == 0 ? max : min;
        rightTexture.depth = data.speakerPosition == CHARACTER_POSITION.RIGHT? max: min;
        // Text and name are localization keys under "plots/".
        messageLabel.text = ScriptLocalization.Get ("plots/"+data.speakerText);
        titleMessage.text = ScriptLocalization.Get("plots/"+data.speakerName);
	}

	IEnumerator LoadLevelWithProgress(string FirstSceneName)
	{
		Messenger.Broadcast ("show_loading_view", MessengerMode.DONT_REQUIRE_LISTENER);
		AsyncOperation async = SceneManager.LoadSceneAsync(FirstSceneName, LoadSceneMode.Single);
		// Loading stops at 0.9 progress while activation is held, so the loop below ends there and
		// the scene activates after minTime.
		async.allowSceneActivation = false;
		// WaitForSeconds uses scaled time, so a zero scale would stall this coroutine.
		if (Time.timeScale == 0) {
			Time.timeScale = 1;
		}
		while (async.progress < 0.9f)
		{
			yield return new WaitForSeconds (0.1f);
		}
		yield return new WaitForSeconds (minTime);
		async.allowSceneActivation = true;
	}

    public void HideClick ()
	{
		// Each click advances to the next screen.
		CheckGifts ();
	}

	public void SetModuleList(List<ModulePrototype> list)
	{
		// Copies the list, so later changes to the caller's list do not alter the queue.
		listModules = new List<ModulePrototype> (list);
	}

	public void SetElementList(List<Element> list)
	{
		listElements = new List<Element> (list);
	}

	public void SetBasisList(List<Basis> list)
	{
		listBasis = new List<Basis> (list);
	}
}
