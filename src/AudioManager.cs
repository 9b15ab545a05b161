/*
 * Plays game music and sound effects through one persistent instance that other code reaches
 * through Messenger events or the static Link. Sound names map to clips assigned in the inspector
 * through GetSound, and each lookup result is cached in a dictionary. One-shot effects rotate
 * through soundSources, looping effects through soundLoopSources, and music uses a single
 * AudioSource added in Awake. On/off flags live in PlayerPrefs: UpdateConfig reloads them and then
 * resumes or stops the last requested music. Every scene load stops all effects but leaves the
 * music playing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {

	#region Param
	/// <summary>
	/// Config for enableMusic 
	/// </summary>
	public static readonly string MUSICPREFS_ENABLE = "MUSIC";
	/// <summary>
	/// Both keys hold 1 for on and any other value for off; UpdateConfig reads a missing key as 1,
	/// so sound and music start enabled.
	/// </summary>
	public static readonly string SOUNDPREFS_ENABLE = "SOUND";
	#endregion

	#region Sound
	/// <summary>
	/// Path on Resource/Sounds for load
	/// </summary>
	private const string MusicPath = "Music";
	private const string SoundPath = "Sounds";

	/// <summary>
	/// name sound for import
	/// </summary>
	public const string ButtonClick = "button";
	/// <summary>
	/// Each name here is a key for GetSound and is what callers pass in Play_sound, Play_music and
	/// the other play messages; a name with no case in GetSound plays nothing.
	/// </summary>
	public const string BuySound = "buy_upgrade";
	public const string ButtonUnAvaleble = "bubble_red_tap";
	public const string SimpleShoot = "plane_red_explo";
	public const string LightningLoop = "lightning_loop";
	public const string WinMusic = "ph2-USSR";
	public const string LoseMusic = "ph1_energy1";
	public const string LighningShoot = "LightningImpact1";
	public const string LighningShootAOE = "mystic_explosion_lightning";
	public const string StarActivate = "RockImpact2";
	public const string GAUS_GUN_SHOOT = "gaus_gun";
	public const string MortarShot = "mystic_shoot_nuke";
	public const string MortarExplosion = "mystic_explosion_nuke3";
	public const string RocketLoop = "rocket_loop2";
	public const string RocketExplosion = "rocket_impact3";
	public const string MUSIC_INBUTTLE = "ph2-biomorphs";
	public const string MainMenu = "ph1_USSR1";

	#region Sounds
	/// <summary>
	/// One field per name constant; GetSound maps each name to its field.
	/// </summary>
	public AudioClip ButtonClickClip;
	public AudioClip BuySoundClip;
	public AudioClip ButtonUnAvalebleClip;
	public AudioClip SimpleShootClip;
	public AudioClip LightningLoopClip;
	public AudioClip WinMusicClip;
	public AudioClip LoseMusicClip;
	public AudioClip LighningShootClip;
	public AudioClip LighningShootAOEClip;
	public AudioClip StarActivateClip;
	public AudioClip GAUS_GUN_SHOOTClip;
	public AudioClip MortarShotClip;
	public AudioClip MortarExplosionClip;
	public AudioClip RocketLoopClip;
	public AudioClip RocketExplosionClip;
	public AudioClip MUSIC_INBUTTLEClip;
	public AudioClip MainMenuClip;
	#endregion

	/// <summary>
	/// Current music clip
	/// </summary>
	private AudioClip clip;

	/// <summary>
	/// The single live instance, set by the first Awake and cleared in OnDestroy.
	/// </summary>
	public static AudioManager Link;

	/// <summary>
	/// AudioSources for sounds and loop sounds
	/// </summary>
	[SerializeField]
	private AudioSource[] soundSources;
	/// <summary>
	/// Looping effects have their own pool, so the one-shot effects rotating through soundSources
	/// never cut off a loop.
	/// </summary>
	[SerializeField]
    private AudioSource[] soundLoopSources;
	private AudioSource musicSource;

	/// <summary>
	/// Actual sound
	/// </summary>
	private int _activSound = -1;
	/// <summary>
	/// Round-robin indices into the two pools; starting at -1 makes the first play use index 0.
	/// </summary>
	private int _activSoundLoop = -1;
	/// <summary>
	/// Last name passed to PlaySomeMusic, kept even while music is off, so UpdateConfig can start
	/// it again when music is turned back on.
	/// </summary>
	private string lastMusic = string.Empty;

	/// <summary>
	/// Current audio
	/// </summary>
	private Dictionary<string, AudioClip> audioClip = new Dictionary<string, AudioClip> ();

	private int countAwake;
	/// <summary>
	/// Property for load/save data on MUSICPREFS_ENABLE and SOUNDPREFS_ENABLE keys
	/// </summary>
	/// <value><c>true</c> if music enable; otherwise, <c>false</c>.</value>
	public bool MusicEnable { get; set; }

	/// <summary>
	/// Property for load/save data on MUSICPREFS_ENABLE and SOUNDPREFS_ENABLE keys
	/// </summary>
	/// <value><c>true</c> if sound enable; otherwise, <c>false</c>.</value>
	public bool SoundEnable { get; set; }

	/// <summary>
	/// EnableMusic on and off
	/// </summary>
	public void EnableMusic () {
		
		// Stores the inverse of the current MusicEnable under both keys. The properties stay as
		// they are until UpdateConfig handles the config_update broadcast below and reads the keys
		// back.
		PlayerPrefs.SetInt (MUSICPREFS_ENABLE, MusicEnable ? 0 : 1);
		PlayerPrefs.SetInt (SOUNDPREFS_ENABLE, MusicEnable ? 0 : 1);
		Messenger.Broadcast ("config_update", MessengerMode.DONT_REQUIRE_LISTENER);
	}
    /// <summary>
    /// Clasificator for load this sound
    /// </summary>
    /// <param name="name">Name loaded sound</param>
    /// <returns></returns>
	public AudioClip GetSound (string name) {
		
		// A name that matches no constant, including null, falls through to the null return.
		switch (name) {
		case ButtonClick: {
			return ButtonClickClip;
		}
		case BuySound: {
			return BuySoundClip;
		}
		case ButtonUnAvaleble: {
			return ButtonUnAvalebleClip;
		}
		case SimpleShoot: {
			return SimpleShootClip;
		}
		case LightningLoop: {
			return LightningLoopClip;
		}
		case WinMusic: {
			return WinMusicClip;
		}
		case LoseMusic: {
			return LoseMusicClip;
		}
		case LighningShoot: {
			return LighningShootClip;
		}
		case LighningShootAOE: {
			return LighningShootAOEClip;
		}
		case StarActivate: {
			return StarActivateClip;
		}
		case GAUS_GUN_SHOOT: {
			return GAUS_GUN_SHOOTClip;
		}
		case MortarShot: {
			return MortarShotClip;
		}
		case MortarExplosion: {
			return MortarExplosionClip;
		}
		case RocketLoop: {
			return RocketLoopClip;
		}
		case RocketExplosion: {
			return RocketExplosionClip;
		}
		case MUSIC_INBUTTLE: {
			return MUSIC_INBUTTLEClip;
		}
		case MainMenu: {
			return MainMenuClip;
		}
		}
	
		return null;
	}
	#endregion

	#region sound process
	void Awake () {

		// The first instance registers the message handlers, builds its music source and survives
		// scene loads. A later instance destroys only this component and never subscribes, so
		// handlers are not registered twice.
		if (Link == null) {
			Link = this;
			Messenger<string, bool, float>.AddListener ("Play_music", PlaySomeMusic);
			Messenger<string, float>.AddListener ("Play_sound", PlaySomeSound);
			Messenger<string, float, float>.AddListener ("Play_time_sound", PlaySoundAtTime);
            Messenger<string, float, bool>.AddListener("PlayLoopSound", PlayLoopSomeSound);
            Messenger.AddListener ("config_update", UpdateConfig);
            
            // Music gets its own source outside both pools, so effects never interrupt it.
            musicSource = gameObject.AddComponent<AudioSource> ();
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
			// Runs once here so the saved flags are loaded before any message arrives.
			UpdateConfig ();
			DontDestroyOnLoad (this);

		} else {
			Destroy (this);
		}
	}

	private void OnSceneLoaded (UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode) {
		// Only the effect pools stop on a scene change; musicSource keeps playing.
		StopAllSound ();
	}

	/// <summary>
	/// recive message for call update config
	/// </summary>
	void UpdateConfig () {
		MusicEnable = PlayerPrefs.GetInt (MUSICPREFS_ENABLE, 1) == 1;
		SoundEnable = PlayerPrefs.GetInt (SOUNDPREFS_ENABLE, 1) == 1;
		if (MusicEnable) {
			// Restarts the remembered track with looping at volume 0.2. Every config_update
			// therefore restarts the music from the beginning, and an empty lastMusic plays
			// nothing.
			PlaySomeMusic (lastMusic, true, 0.2f);
		} else {
			StopPlayMusic ();
		}
	}
    /// <summary>
    /// recive message for call PlaySound
    /// </summary>
    /// <param name="name">Name recived sound</param>
    /// <param name="volume">Volune recived sound</param>
    void PlaySomeSound (string name, float volume) {
		if (!SoundEnable)
			return;
		PlaySound (name, volume);
	}
    void PlayLoopSomeSound(string name, float volume, bool start)
    {
        // Passing false stops the named loop instead of starting it, even with sound off.
        if (!SoundEnable && start) return;
        if (!start)
            StopLoopSaound(name);
        else
            PlayLoopSound(name, volume);
    }
    /// <summary>
    /// recive message for call PlaySound
    /// </summary>
    /// <param name="name">Name recived sound</param>
    /// <param name="volume">Volune recived sound</param>
    void PlaySoundAtTime (string name, float volume, float time) {
		if (!SoundEnable)
			return;
		PlaySound (name, volume, time);
	}

	#region  work with sound
    public void StopLoopSaound(string name)
    {
        // Stops only the first playing looping source whose clip name equals name, so two running
        // copies of the same loop need two calls.
        foreach (var s in soundLoopSources)
        {
            if (s != null && s.clip != null && s.isPlaying && s.clip.name == name && s.loop)
            {
                
                s.Stop();
                return;
            }
        }
    }
    public void StopPlaySaound(string name)
    {
        foreach (var s in soundSources)
        {
            // Only looping sources match, which in this pool means sounds started by PlaySound
            // with a time above zero.
            if (s != null && s.clip != null && s.isPlaying && s.clip.name == name && s.loop)
            {
                
                s.Stop();
                return;
            }
        }
    }

    /// <summary>
    /// Stop all sound
    /// </summary>
    public void StopAllSound () {
		
		foreach (var s in soundSources) {
			if (s != null && s.clip != null && s.isPlaying) {
				s.Stop ();
			}
		}
        foreach (var s in soundLoopSources)
        {
            if (s != null && s.clip != null && s.isPlaying)
            {
                s.Stop();
            }
        }

    }

	/// <summary>
	/// PlaySound
	/// </summary>
	/// <param name="name">Name sound</param>
	/// <param name="volume">Volume play sound for clip by this AudioSource</param>
	void PlaySound (string name, float volume = 0.7f, float time = 0f) {
		
		if (soundSources == null || soundSources.Length == 0) {
			Debug.LogWarning ("Sound sources Init Problem");
			return;
		}
		if (name != null && name != string.Empty) {
			// Advances the index before playing. With three sources the indices run 0, 1, 2, 0, so
			// the fourth sound cuts off the first if that one is still playing.
			_activSound++;
			_activSound = _activSound >= soundSources.Length ? 0 : _activSound;
           
            AudioClip clip = null;
			// Whatever GetSound returns is cached, null included, so each name is looked up once
			// and an unknown name stays silent.
			if (!audioClip.ContainsKey (name)) {
				audioClip.Add (name, GetSound (name));
			}
			audioClip.TryGetValue (name, out clip);
			if (clip != null) {
				// An empty slot in the serialized array gets a new AudioSource on this object the
				// first time that slot is used.
				if (soundSources [_activSound] == null) {
					soundSources [_activSound] = gameObject.AddComponent<AudioSource> ();
				}
				soundSources [_activSound].Stop ();
				soundSources [_activSound].loop = false;
				// A time above zero only switches looping on and is not used otherwise; the sound
				// then repeats until something stops it, such as StopPlaySaound or a scene load.
				if (time > 0) {
					soundSources [_activSound].loop = true;
				}
				soundSources [_activSound].clip = clip;
				soundSources [_activSound].volume = volume;
				soundSources [_activSound].Play ();
			}
		}
	}
    void PlayLoopSound(string name, float volume = 0.7f, float time = 0)
    {
        if (soundLoopSources == null)
        {
            Debug.LogWarning("Sound sources Init Problem");
            return;
        }
        if (soundLoopSources.Length == 0)
        {
            // An empty array is replaced by two null slots, which the lazy AddComponent below
            // fills as the index reaches them.
            soundLoopSources = new AudioSource[2];
        }
        if (name != null && name != string.Empty)
        {
            _activSoundLoop++;
            _activSoundLoop = _activSoundLoop >= soundLoopSources.Length ? 0 : _activSoundLoop;

            AudioClip clip = null;
            if (!audioClip.ContainsKey(name))
            {
                audioClip.Add(name, GetSound(name));
            }
            audioClip.TryGetValue(name, out clip);
            if (clip != null)
            {
                if (soundLoopSources[_activSoundLoop] == null)
                {
                    soundLoopSources[_activSoundLoop] = gameObject.AddComponent<AudioSource>();
                }
                soundLoopSources[_activSoundLoop].Stop();
                soundLoopSources[_activSoundLoop].loop = true;
                if (time > 0)
                {
                    soundLoopSources[_activSoundLoop].loop = true;
                }
                soundLoopSources[_activSoundLoop].clip = clip;
                soundLoopSources[_activSoundLoop].volume = volume;
                soundLoopSources[_activSoundLoop].Play();
            }
        }
    }

    /// <summary>
    /// PlayMusic
    /// </summary>
    /// <param name="name">Name music</param>
    /// <param name="loop">is music loop</param>
    /// <param name="volume">Volume play music for clip by this AudioSource</param>
    public void PlaySomeMusic (string name, bool loop, float volume) {
		lastMusic = name;
		if (MusicEnable && name != null && name != string.Empty) {
			if (!audioClip.ContainsKey (name)) {
				audioClip.Add (name, GetSound (name));
			}
			// The result goes into the shared clip field, which PlayMusic also writes.
			audioClip.TryGetValue (name, out clip);
			if (clip != null && musicSource != null) {
				// Stopping and replacing the clip means a new request replaces the current track,
				// and asking for the same name again restarts it.
				musicSource.Stop ();
				musicSource.clip = clip;
				musicSource.loop = loop;
				musicSource.volume = volume;
				musicSource.Play ();
			}
		}
	}
	public void OnDestroy () {
		// Only the registered instance unhooks, because duplicate copies never subscribed.
		if (Link == this) {
			Link = null;
			Messenger<string, bool, float>.RemoveListener ("Play_music", PlaySomeMusic);
			Messenger<string, float>.RemoveListener ("Play_sound", PlaySomeSound);
			Messenger<string, float, float>.RemoveListener ("Play_time_sound", PlaySoundAtTime);
			Messenger.RemoveListener ("config_update", UpdateConfig);
            Messenger<string, float, bool>.RemoveListener("PlayLoopSound", PlayLoopSomeSound);
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;

		}
	}

	/// <summary>
	/// NOTICE: Not using
	/// PlayMusic with delay if other music now already playing
	/// </summary>
	/// <returns>PlayMusic</returns>
	/// <param name="name">Name music each </param>
	/// <param name="loop">is loop play sound</param>
	/// <param name="volume">Volume play sound for clip by this AudioSource</param>
	IEnumerator PlayMusic (string name, bool loop = true, float volume = 0.2f) {
		if (name != null && name != string.Empty) {
			clip = GetSound (name);
			if (clip != null && musicSource != null) {
				musicSource.Stop ();
				musicSource.clip = clip;
				musicSource.loop = loop;
				musicSource.volume = volume;
				// The clip is set right away, but playback starts only after a one-second wait,
				// and only when this is run as a coroutine.
				yield return new WaitForSeconds (1f);
				musicSource.Play ();
			}
		}
	}

	/// <summary>
	/// Stop music
	/// </summary>
	void StopPlayMusic () {
		if (musicSource != null && musicSource.isPlaying) {
			musicSource.Stop ();
		}
	}
	#endregion
	#endregion
}
