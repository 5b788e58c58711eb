/*
 * Keeps one persistent music player across scene loads and crossfades between level-select music
 * and level music. Other code sets a change flag through ChangeMusicToLvlSel or ChangeMusicToLvl.
 * Update then starts the transition clip, lowers the volume each frame until it reaches 0.1, and
 * swaps in the new track. The stored "isMusicOn" string controls whether the volume climbs again
 * once no change is pending.
 */
using UnityEngine;

[System.Serializable]
public class MusicPlayer : MonoBehaviour {

	/// <summary>
	/// Shared instance; the first object to run Awake claims it, and later copies destroy
	/// themselves.
	/// </summary>
	[System.NonSerialized]public static MusicPlayer music;

	private AudioSource audioSrc;

	public AudioSource celebration;

	/// <summary>
	/// A zero buffer schedules both sources at the current DSP time.
	/// </summary>
	private float buffer=0f;

	public AudioSource uiSounds;

	public AudioClip musicTransition;

	public AudioClip lvlMusic;

	public AudioClip lvlSelMusic;

	[HideInInspector]
	public bool isPlayerActive;

	[HideInInspector]
	public bool shouldChangeToLvlSel;

	[HideInInspector]
	public bool shouldChangeToLvl;

	private bool transitioning;

	private bool isTimeSet;

	private float lvlSelMusicTime;

	void Awake () {
		if (music == null) {
			DontDestroyOnLoad(gameObject);
			music = this;
		} else if (music != this) {
			Destroy(gameObject);
		}
	}

	void Start () {
		audioSrc = GetComponent<AudioSource> ();
		isPlayerActive = true;
		// On a first run with no stored value, this writes "true" and leaves the volume at the
		// source's own setting.
		if (PlayerPrefs.GetString ("isMusicOn") == string.Empty)
			PlayerPrefs.SetString ("isMusicOn", "true");
		else if (PlayerPrefs.GetString ("isMusicOn") == "true")
			audioSrc.volume = 1.0f; 
		else
			audioSrc.volume = 0f;
	}

	void Update () {
		// The volume rises 0.01 per frame; AudioSource clamps it to 1, so it climbs from 0 to full
		// in about 100 frames.
		if (!shouldChangeToLvlSel && !shouldChangeToLvl && PlayerPrefs.GetString ("isMusicOn")=="true") {
			audioSrc.volume += 0.01f;
		} else {
			if (audioSrc.volume>0.1f && (shouldChangeToLvlSel || shouldChangeToLvl)) {
				// The playback position is recorded once per switch, before Transition replaces
				// the clip, so it holds the position of the clip that was playing.
				if (shouldChangeToLvl && !isTimeSet) {
					lvlSelMusicTime = audioSrc.time;
					isTimeSet = true;
				}
				Transition ();
				// Starting from 1.0, the volume drops about 90 frames before it is at or below 0.1
				// and the swap branch runs.
				audioSrc.volume -= 0.01f;
				return;
			}
			if (audioSrc.volume<=0.1f) {
				if (shouldChangeToLvlSel) {
					audioSrc.clip = lvlSelMusic;
					audioSrc.Play ();
					// The time is set after Play so that level-select music resumes where it was
					// left.
					audioSrc.time = lvlSelMusicTime;
					isTimeSet = false;
					shouldChangeToLvlSel = false;
				} else if (shouldChangeToLvl) {
					audioSrc.time = 0f;
					audioSrc.clip = lvlMusic;
					// Both sources are scheduled for the same DSP time, so the celebration sound
					// and the level music start together.
					celebration.PlayScheduled (AudioSettings.dspTime + buffer);
					audioSrc.PlayScheduled(AudioSettings.dspTime + buffer);
					shouldChangeToLvl = false;
				}
				transitioning = false;
			}
		}
	}

	public void Transition () {
		// This guard stops the per-frame calls from Update restarting the transition clip; it is
		// cleared once the swap finishes.
		if (!transitioning) {
			audioSrc.Stop ();
			audioSrc.clip = musicTransition;
			audioSrc.time = 0f;
			audioSrc.Play ();
			transitioning = true;
		}
	}

	public void ChangeMusicToLvlSel () {
		shouldChangeToLvlSel = true;
	}

	public void ChangeMusicToLvl () {
		shouldChangeToLvl = true;
	}

	public void StartMusic () {
		audioSrc.clip = lvlSelMusic;
		audioSrc.Play ();
	}
}
