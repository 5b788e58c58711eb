/*
 * Drives one settings toggle button, and the object's name chooses which setting it controls.
 * "music_settings", "sound_settings" and "vibe_settings" map to the stored strings "isMusicOn",
 * "isSoundOn" and "isVibeOn". Start paints the button from the stored value. Each Toggle method
 * flips the value between "true" and "false" and repaints through UpdateMenuColor. The music
 * toggle also sets the volume on MusicPlayer's AudioSource directly. The credits methods drive the
 * settings Animator and scroller that MenuRefController cached.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Settings : MonoBehaviour {

	private Color32 activeColor;

	private Color32 inactiveColor;

	public Sprite activeSprite;

	public Sprite inactiveSprite;

	private MenuRefController menuRefs;

	private Image[] images;

	void Start () {
		// RGBA bytes for the active and inactive background colours.
		activeColor = new Color32 (76, 175, 80, 255);
		inactiveColor = new Color32 (244, 67, 54, 255);
		if (GameObject.Find("light_and_menu_controller")!=null)
			menuRefs = GameObject.Find ("light_and_menu_controller").GetComponent<MenuRefController> ();
		// GetComponentsInChildren also returns Images on this object itself, which is why
		// UpdateMenuColor skips matches by instance ID.
		images = GetComponentsInChildren<Image> ();

		if (this.gameObject.name=="music_settings") {
			if (PlayerPrefs.GetString ("isMusicOn") == "true") {
				// MusicPlayer.Start sets isPlayerActive to true, so the volume is forced here only
				// when that has not happened yet; otherwise MusicPlayer's own fading is left to
				// run.
				if (!MusicPlayer.music.isPlayerActive) {
					MusicPlayer.music.GetComponent<AudioSource>().volume = 1f;
				}
				UpdateMenuColor (true);
			} else if (PlayerPrefs.GetString ("isMusicOn") == "false") {
				if (!MusicPlayer.music.isPlayerActive) {
					MusicPlayer.music.GetComponent<AudioSource>().volume = 0f;
				}
				UpdateMenuColor (false);
			}
		}

		if (this.gameObject.name=="sound_settings") {
			if (PlayerPrefs.GetString ("isSoundOn") == "true") {
				UpdateMenuColor (true);
			} else if (PlayerPrefs.GetString ("isSoundOn") == "false") {
				UpdateMenuColor (false);
			}
		}

		if (this.gameObject.name=="vibe_settings") {
			if (PlayerPrefs.GetString ("isVibeOn") == "true") {
				UpdateMenuColor (true);
			} else if (PlayerPrefs.GetString ("isVibeOn") == "false") {
				UpdateMenuColor (false);
			}
		}
	}

	public void ToggleMusic() {
		if (this.gameObject.name == "music_settings") {
			// If the stored string is neither "true" nor "false", the toggle changes nothing.
			if (PlayerPrefs.GetString ("isMusicOn") == "true") {
				PlayerPrefs.SetString ("isMusicOn", "false");
				// Setting the volume to 0 takes effect at once, because MusicPlayer's Update only
				// raises the volume while the string is "true".
				MusicPlayer.music.GetComponent<AudioSource> ().volume = 0f;
				UpdateMenuColor (false);
			} else if (PlayerPrefs.GetString ("isMusicOn") == "false") {
				PlayerPrefs.SetString ("isMusicOn", "true");
				MusicPlayer.music.GetComponent<AudioSource> ().volume = 1f;
				UpdateMenuColor (true);
			}
		}
	}

	public void ToggleSound() {
		if (this.gameObject.name == "sound_settings") {
			if (PlayerPrefs.GetString ("isSoundOn") == "true") {
				PlayerPrefs.SetString ("isSoundOn", "false");
				UpdateMenuColor (false);
			} else if (PlayerPrefs.GetString ("isSoundOn") == "false") {
				PlayerPrefs.SetString ("isSoundOn", "true");
				UpdateMenuColor (true);
			}
		}
	}

	public void ToggleVibe() {
		if (this.gameObject.name == "vibe_settings") {
			if (PlayerPrefs.GetString ("isVibeOn") == "true") {
				PlayerPrefs.SetString ("isVibeOn", "false");
				UpdateMenuColor (false);
			} else if (PlayerPrefs.GetString ("isVibeOn") == "false") {
				PlayerPrefs.SetString ("isVibeOn", "true");
				UpdateMenuColor (true);
			}
		}
	}

	/// <summary>
	/// Children are matched by name: images named "button_bg" get the colour and images named
	/// "icon" get the sprite; other images are left alone.
	/// </summary>
	public void UpdateMenuColor(bool shouldActivate) {
		if (shouldActivate) {
			for (int i = 0; i < images.Length; i++) {
				if (images [i].gameObject.GetInstanceID () != this.gameObject.GetInstanceID ()&&images [i].gameObject.name == "button_bg")
					images [i].color = activeColor;
				if (images [i].gameObject.GetInstanceID () != this.gameObject.GetInstanceID ()&&images [i].gameObject.name == "icon")
					images [i].sprite = activeSprite;
			}
		} else {
			for (int i = 0; i < images.Length; i++) {
				if (images [i].gameObject.GetInstanceID () != this.gameObject.GetInstanceID ()&&images [i].gameObject.name == "button_bg")
					images [i].color = inactiveColor;
				if (images [i].gameObject.GetInstanceID () != this.gameObject.GetInstanceID ()&&images [i].gameObject.name == "icon")
					images [i].sprite = inactiveSprite;
			}
		}
	}

	public void EnterCredits() {
		menuRefs.settingsAnimator.SetBool ("showCredits", true);
	}

	public void ExitCredits() {
		menuRefs.settingsAnimator.SetBool ("showCredits", false);
		// Puts the credits scroll container back to menuScroller.minY on the y axis, keeping x and
		// z, so the credits open from that position next time.
		menuRefs.menuScroller.scrollCont.localPosition = new Vector3(menuRefs.menuScroller.scrollCont.localPosition.x, menuRefs.menuScroller.minY, menuRefs.menuScroller.scrollCont.localPosition.z);
	}

	public void GoToURL(string url) {
		Application.OpenURL (url);
	}
}
