/*
 * Shows the player's gold and crystal totals, short pop-up descriptions for them, and a button
 * that plays a rewarded video ad for bonus gold. Messenger events update the two labels, while
 * Awake sets up the ad SDK and requests the first video, which OnAdLoaded marks as ready. Update
 * shows the button only while a video is loaded, more than one mission is complete and the delay
 * since the last show, kept in PlayerPrefs as SAVE_TIME, has passed. The SDK's reward callback
 * queues RewardEnumerator for Update to start on the main thread; it grants the gold, clears the
 * ready flag and loads the next video.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class StatusPanelView : MonoBehaviour {

	private RewardBasedVideoAd rewardBasedVideoAd;

	[SerializeField]
	private UILabel goldLabel;
	[SerializeField]
	private UILabel vipMoneyLabel;
	[SerializeField]
	private float positionX1;
	[SerializeField]
	private float positionX2;
	[SerializeField]
	private GameObject AdButton;
	[SerializeField]
	private UILabel countReward;
	/// <summary>
	/// Set by OnAdLoaded and cleared only by RewardEnumerator, so a show that ends without a reward
	/// leaves it true.
	/// </summary>
	private bool isLoaded = false;

	private string MainKeyReward = "ca-app-pub-0000000000000000~0000000000";
	private string DopKeyReward = "ca-app-pub-0000000000000000/0000000000";

	private const string placementId = "rewardedVideo";

	/// <summary>
	/// Multiplies the gold of the last completed mission to get the bonus: 150 gold gives 300.
	/// </summary>
	private float rewardFactor = 2f;
	private bool timeComlite = false;
	/// <summary>
	/// In DateTime ticks of 100 ns: 3 × 3,000,000,000 = 9,000,000,000 ticks, which is 900 seconds,
	/// or 15 minutes between offers.
	/// </summary>
	private const long AdDelay = 3 * 3000000000L;

	private int rewardGold ;

	void Awake()
	{
		Messenger<int>.AddListener("gold_updated_event", UpdateGold);
		Messenger<int>.AddListener("crystal_updated_event", CrystalUpdated);
		DescriptionObject.SetActive(false);
		AdButton.gameObject.SetActive(false);

		// Random.Range with ints excludes the upper bound, so it yields 0, 1 or 2, and about one
		// Awake in three uses the second pair of ids for both initializing and loading.
		if (UnityEngine.Random.Range(0, 3) == 0)
		{
			MainKeyReward = "ca-app-pub-1111111111111111~1111111111";
			DopKeyReward =  "ca-app-pub-1111111111111111/1111111111";
		}

		MobileAds.Initialize(MainKeyReward);
		rewardBasedVideoAd = RewardBasedVideoAd.Instance;
		// Both handlers are removed in OnDestroy, since RewardBasedVideoAd.Instance is one shared
		// object that outlives this panel.
		rewardBasedVideoAd.OnAdLoaded += OnAdLoaded;
		rewardBasedVideoAd.OnAdRewarded += OnAdRewarded;
		LoadReward();

	}


	/// <summary>
	/// Requests a video with the second id, and OnAdLoaded sets isLoaded when it arrives. It is
	/// called at start, after a reward, and when a show finds no video ready.
	/// </summary>
	void LoadReward()
	{
		AdRequest request = new AdRequest.Builder().Build();
		rewardBasedVideoAd.LoadAd(request, DopKeyReward);
	}

	void UpdateGold(int gold) {
		goldLabel.text = gold.ToString();
	}

	void CrystalUpdated(int vipMoney) {
		vipMoneyLabel.text = vipMoney.ToString();
	}


	private bool AddIsLoaded
	{
		get
		{
			return isLoaded;
		}
	}


	void Update()
	{
		if (AdButton.activeInHierarchy && !AddIsLoaded)
		{
			AdButton.SetActive(false);
		}
			
	

		if (!timeComlite)
		{
			// SAVE_TIME holds the ticks of the last show as a string. When nothing is saved it
			// reads as 0, so the delay counts as already passed.
			if (DateTime.Now.Ticks > Convert.ToInt64(PlayerPrefs.GetString("SAVE_TIME","0"))+ AdDelay)
			{
				timeComlite = true;
			}
		}

		// The mission count must exceed 1, so the offer appears only from the second completed
		// mission on.
		if (AddIsLoaded && timeComlite && !AdButton.activeInHierarchy &&  MissionManager.Link.GetCountMissionComplite()>1)
		{
			// Cleared here, but the check above sets it again next frame while SAVE_TIME is
			// unchanged, so only ShowAdmobEnum restarts the wait.
			timeComlite = false;

			rewardGold   = (int)(rewardFactor * MissionManager.Link.GetGoldOnLastMissionComlite());
			countReward.text = "+" + rewardGold;
			// Clearing first keeps a single ShowAdmob handler, however often the button is shown
			// again.
			AdButton.GetComponent<SimpleButton>().onClick.Clear();
			AdButton.GetComponent<SimpleButton>().onClick.Add(new EventDelegate(ShowAdmob));
			AdButton.SetActive(true);
		}
		else if (AdButton.activeInHierarchy)
		{
            // Hides a visible button as soon as any condition for showing it stops holding.
            if (!AddIsLoaded || !timeComlite || MissionManager.Link.GetCountMissionComplite() <= 1)
            {
				AdButton.SetActive(false);
		
			}
		}
		// Starts the coroutines that OnAdRewarded queued, on the main thread, under the same lock
		// that guards enqueuing.
		lock (ExecuteOnMainThread)
		{
			while (ExecuteOnMainThread.Count > 0)
			{
				StartCoroutine(ExecuteOnMainThread.Dequeue());
			}
		}
	}

	#region Destroy
	private void OnDestroy()
	{
		rewardBasedVideoAd.OnAdLoaded -= OnAdLoaded;
		rewardBasedVideoAd.OnAdRewarded -= OnAdRewarded;

		Messenger<int>.RemoveListener("gold_updated_event", UpdateGold);
		Messenger<int>.RemoveListener("crystal_updated_event", CrystalUpdated);
	}

	#endregion

	#region Click

	public void ShowCrystalDescription()
	{
		ShowDescription(I2.Loc.ScriptLocalization.Get("cristal_description"), true);
	}

	public void ShowGoldDescription()
	{
		ShowDescription(I2.Loc.ScriptLocalization.Get("gold_description"), false);
	}

	#endregion

	#region Description
	[SerializeField]
	private float timeToHide = 2f;
	[SerializeField] private GameObject DescriptionObject;
	[SerializeField] private Animator animator;
	[SerializeField] private UILabel descriptionLabel;

	private IEnumerator hidEnum;

	/// <summary>
	/// isFirst picks the x position: true (crystal) uses positionX1 and false (gold) uses
	/// positionX2. hidEnum is never reset to null, so after the first call a pending hide is always
	/// stopped, and the pop-up is switched off and on again before the appear animation plays.
	/// </summary>
	private void ShowDescription(string message, bool isFirst)
	{
        if (hidEnum != null)
		{
			StopCoroutine(hidEnum);
			HidDescription();
			DescriptionObject.SetActive(false);
		}
		DescriptionObject.SetActive(true);
		DescriptionObject.transform.localPosition = new Vector3(isFirst ? positionX1 : positionX2, DescriptionObject.transform.localPosition.y, DescriptionObject.transform.localPosition.z);  
		animator.Play("frame_Appear");
		descriptionLabel.text = message;
		hidEnum = HideEnumerator();
		StartCoroutine(hidEnum);
	}

	/// <summary>
	/// Plays the disappear animation after timeToHide seconds, 2 by default; the object itself
	/// stays active.
	/// </summary>
	private IEnumerator HideEnumerator()
	{
		yield return new WaitForSeconds(timeToHide);
		HidDescription();
	}

	private void HidDescription()
	{
		animator.Play("frame_Disappear");
	}

	#endregion

	public void ShowAdmob()
	{
		StartCoroutine(ShowAdmobEnum());
	}

	/// <summary>
	/// Waits for two frame ends before acting. The button is hidden in both branches and SAVE_TIME
	/// is set to now, so the next offer waits the full AdDelay even when no video could be shown.
	/// </summary>
	private IEnumerator ShowAdmobEnum() {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		AdButton.SetActive(false);
		
		// Both the flag from OnAdLoaded and the SDK's own IsLoaded must agree; otherwise a new
		// load is requested instead.
		if (isLoaded  && rewardBasedVideoAd.IsLoaded())
		{
			rewardBasedVideoAd.Show();
			// Counts shows in PlayerPrefs; the Save call below writes it.
			PlayerPrefs.SetInt("show_reward_video", PlayerPrefs.GetInt("show_reward_video", 0) + 1);
		}
		else {
			LoadReward();
			Debug.LogError("rewardBasedVideoAd loading error");
		}
		
		timeComlite = false;
		PlayerPrefs.SetString("SAVE_TIME",DateTime.Now.Ticks+string.Empty);
		PlayerPrefs.Save();
	}

	public void OnAdLoaded(object sender, EventArgs args)
	{
		Debug.Log("OnAdLoaded");
		isLoaded = true;
	}

	/// <summary>
	/// Static, so it is shared by every StatusPanelView and outlives a destroyed panel. Locked
	/// while used, as ad callbacks may come on another thread.
	/// </summary>
	public static readonly Queue<IEnumerator> ExecuteOnMainThread = new Queue<IEnumerator>();

	/// <summary>
	/// Only queues the reward; Update starts it on the main thread.
	/// </summary>
	public void OnAdRewarded(object sender, EventArgs args)
	{
		lock (ExecuteOnMainThread)
		{
			ExecuteOnMainThread.Enqueue(RewardEnumerator());
		}
	}

	/// <summary>
	/// Grants rewardGold, the amount shown on the button, half a second after the reward, marks the ad
	/// as used and requests the next one.
	/// </summary>
	private IEnumerator RewardEnumerator () {
		yield return new WaitForSeconds(0.5f);
		isLoaded = false;
		LoadReward();
		Messenger<int, ResourceOrigin>.Broadcast("add_gold_event", rewardGold, ResourceOrigin.Advertised, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
