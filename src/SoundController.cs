/*
 * Turns music and sound on or off together through PlayerPrefs and shows the current state on a
 * sprite.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {

    [SerializeField] private UISprite mySprite;

	private bool soundOn;

	public void EnableMusic()
    {
		soundOn = PlayerPrefs.GetInt(AudioManager.MUSICPREFS_ENABLE, 1) == 1;
		// Both prefs are set to the inverse of the music pref, which defaults to 1 (on); the sound
		// pref's own value is never read. config_update then tells listeners to reload their
		// settings.
		PlayerPrefs.SetInt(AudioManager.MUSICPREFS_ENABLE, soundOn ? 0 : 1);
		PlayerPrefs.SetInt(AudioManager.SOUNDPREFS_ENABLE, soundOn ? 0 : 1);
		Messenger.Broadcast("config_update", MessengerMode.DONT_REQUIRE_LISTENER);
		soundOn = !soundOn;
	    mySprite.spriteName = soundOn ? "sound_on" : "sound_off";
    }

    private void Awake()
    {
		soundOn = PlayerPrefs.GetInt(AudioManager.MUSICPREFS_ENABLE, 1) == 1;
		mySprite.spriteName = soundOn ? "sound_on" : "sound_off";
    }

    public void Click()
	{
		EnableMusic();
	}
}
