/*
 * Reports play statistics to Google Analytics through the GoogleAnalyticsV4 reference set on this
 * component. Awake looks up the scene's StatisticsManager and opens a session; Start then packs
 * the counters and per-tower use counts into a single event. StartChallenge and StartHardLevel log
 * level-start events when called from elsewhere. OnApplicationQuit closes the session.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class AnaliticsManager : MonoBehaviour
{

	public GoogleAnalyticsV4 googleAnalytics;

	StatisticsManager statistics;

    /// <summary>
    /// Appended to the event action in Start, so the action reads "Send Event" followed by this
    /// text.
    /// </summary>
    const string id = " asdas";

	private void Awake()
	{
		// Finds the scene object by the exact name "StatisticsManager". Start reads from it, and
		// Awake runs before Start, so the reference is ready in time.
		statistics = GameObject.Find("StatisticsManager").GetComponent<StatisticsManager>();
		googleAnalytics.StartSession();

	}
	private void Start()
	{
		// Counters come from StatisticsManager, and tower use counts come from PlayerPrefs through
		// AllPlayerPreffKeys.BasisUses. The "Gatling" entry reads the key built from "Arrows". A
		// missing pref reads as 0.
		Dictionary<string, object> dict = new Dictionary<string, object>
		{
			{ "GAMES_PLAYED", statistics.GAMES_PLAYED},
			{ "APP_STARTED", statistics.APP_STARTED},
			{ "ENEMIES_KILLED", statistics.ENEMIES_KILLED},
			{ "TOWERS_BUILD", statistics.TOWERS_BUILD},
			{ "TOWERS_SOLD", statistics.TOWERS_SOLD},
			{ "ENERGY_SPENT", statistics.ENERGY_SPENT},
			{ "GAMES_WON", statistics.GAMES_WON},
			{ "SOULS_LOST", statistics.SOULS_LOST},
			{ "GOLD_EARNED", statistics.GOLD_EARNED},
			{ "GOLD_BOUGHT", statistics.GOLD_BOUGHT},
			{ "GOLD_ADVETISED", statistics.GOLD_ADVETISED},
			{ "CRYSTAL_EARNED", statistics.CRYSTAL_EARNED},
			{ "CRYSTAL_BOUGHT", statistics.CRYSTAL_BOUGHT},
			{ "GOLD_SPENT", statistics.GOLD_SPENT},
			{ "WAVES_ELEMINATED", statistics.WAVES_ELEMINATED},
			{ "LEVELS_COMPLETED", statistics.LEVELS_COMPLETED},
			{ "id", statistics.ID},
			{ "Gatling", PlayerPrefs.GetInt( AllPlayerPreffKeys.BasisUses( "Arrows"))},
			{ "Disruptor", PlayerPrefs.GetInt( AllPlayerPreffKeys.BasisUses( "Disruptor"))},
			{ "Gauss", PlayerPrefs.GetInt( AllPlayerPreffKeys.BasisUses( "Gauss"))},
			{ "GaussPremium", PlayerPrefs.GetInt( AllPlayerPreffKeys.BasisUses( "GaussPremium"))},
			{ "Laser", PlayerPrefs.GetInt( AllPlayerPreffKeys.BasisUses( "Laser"))},
			{ "LaserPremium", PlayerPrefs.GetInt( AllPlayerPreffKeys.BasisUses( "LaserPremium"))},
			{ "Mortar", PlayerPrefs.GetInt( AllPlayerPreffKeys.BasisUses( "Mortar"))},
			{ "Rocket", PlayerPrefs.GetInt( AllPlayerPreffKeys.BasisUses( "Rocket"))},
			{ "RocketPremium", PlayerPrefs.GetInt( AllPlayerPreffKeys.BasisUses( "RocketPremium"))},
		};

		StringBuilder sb = new StringBuilder();
		// Builds one flat label from all entries, each written as "KEY:value ; ", for example
		// "GAMES_PLAYED:3 ; TOWERS_SOLD:0 ; ".
		foreach (KeyValuePair<string, object> entry in dict)
		{
			sb.Append(entry.Key + ":" + entry.Value + " ; ");
		}
		// The whole snapshot travels as the label of one "Achievement" event.
		googleAnalytics.LogEvent(
		  new EventHitBuilder()
			 .SetEventCategory("Achievement")
				.SetEventAction("Send Event" + id)
				.SetEventLabel(sb.ToString()));
	}

	public void StartChallenge()
	{
		// Skips logging when no GoogleAnalyticsV4 is assigned.
		if (googleAnalytics != null)
			googleAnalytics.LogEvent(
			  new EventHitBuilder()
				 .SetEventCategory("Start level")
					.SetEventAction("Challenge"));
	}
	public void StartHardLevel()
	{
		if (googleAnalytics != null)
			googleAnalytics.LogEvent(
			 new EventHitBuilder()
				.SetEventCategory("Start level")
				   .SetEventAction("Hard"));
	}
	/// <summary>
	/// Ends the session that Awake started.
	/// </summary>
	private void OnApplicationQuit()
	{
		googleAnalytics.StopSession();
	}
}
