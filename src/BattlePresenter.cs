/*
 * Starts a battle scene by broadcasting the level settings from DataHolder.Link. It then starts
 * the background music and hides the loading view. Every broadcast uses DONT_REQUIRE_LISTENER, so
 * no broadcast depends on a subscriber being present.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattlePresenter : MonoBehaviour 
{
	public void Start()
	{
		// Without DataHolder.Link, none of the four setup messages are sent, but music and hiding
		// the loading view still happen.
		if (DataHolder.Link != null)
		{
			// Sent before "game_start", so CorePresenter.Init has set the soul count when the game
			// begins.
			Messenger<int>.Broadcast("set_max_soul", DataHolder.Link.GetMaxSoul,MessengerMode.DONT_REQUIRE_LISTENER);
			Messenger<List<Prototype>>.Broadcast("prototype_ready", DataHolder.Link.prototypes ,MessengerMode.DONT_REQUIRE_LISTENER);
			Messenger.Broadcast("game_start", MessengerMode.DONT_REQUIRE_LISTENER);
			Messenger<int>.Broadcast("set_start_energy", DataHolder.Link.GetStartEnergy, MessengerMode.DONT_REQUIRE_LISTENER);
		}
		PlayBackgroundSound();
        Messenger.Broadcast("hide_loading_view", MessengerMode.DONT_REQUIRE_LISTENER);
	}

    void PlayBackgroundSound()
    {
        // Sends the track name with the flag true and the value 0.1f to the "Play_music" handler.
        Messenger<string,bool,float>.Broadcast("Play_music", "ph2-biomorphs", true,0.1f, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
