/*
 * Caches references to menu objects in the active scene, then shows or hides groups of those menus
 * to suit the kind of scene that was loaded. Awake looks up each object by name with
 * GameObject.Find and stores its Animator, Image, Text, Canvas, RectTransform or custom component
 * in a public field that is hidden from the Inspector, so other scripts can reach every menu
 * through this one component. If a named object is not found, its field stays null. After caching,
 * the active scene's name picks which menu groups are switched on and which are switched off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public class MenuRefController : MonoBehaviour {
	[HideInInspector]
	public Calculator gameManCalc;

	[HideInInspector]
	public LevelNavigator levelNavigator;

	[HideInInspector]
	public Image pauseButtonImg;

	[HideInInspector]
	public GameObject pauseButton;

	[HideInInspector]
	public Image restartButtonImgOnMenu;

	[HideInInspector]
	public Image restartButtonImg;

	[HideInInspector]
	public Animator adMenuAnimator;

	[HideInInspector]
	public Animator pauseMenuAnimator;

	[HideInInspector]
	public Animator startMenuAnimator;

	[HideInInspector]
	public Animator endMenuAnimator;

	[HideInInspector]
	public Animator outOfLivesMenuAnimator;

	[HideInInspector]
	public Text outOfLivesPara;

	[HideInInspector]
	public Animator outOfHintsMenuAnimator;

	[HideInInspector]
	public Text outOfHintsPara;

	[HideInInspector]
	public Animator settingsAnimator;

	[HideInInspector]
	public RectTransform settingsParentTrans;

	[HideInInspector]
	public Animator lvlSettingsBtnAnimator;

	[HideInInspector]
	public Animator lvlSelSettingsBtnAnimator;

	[HideInInspector]
	public Animator opaqueBgPauseMenu;

	[HideInInspector]
	public Animator opaqueBgStart;

	[HideInInspector]
	public Animator opaqueBgSettings;

	[HideInInspector]
	public Animator opaqueBgLives;

	[HideInInspector]
	public Animator opaqueBgHint;

	[HideInInspector]
	public Transform opaqueBgSettingsTrans;

	[HideInInspector]
	public Transform opaqueBgPauseMenuTrans;

	[HideInInspector]
	public Canvas gui;

	[HideInInspector]
	public Canvas score;

	[HideInInspector]
	public MenuScroller menuScroller;

	[HideInInspector]
	public GameObject topMenuLvl;

	[HideInInspector]
	public Animator horoMenuAnimator;

	[HideInInspector]
	public Animator generativeMenuAnimator;

	[HideInInspector]
	public Animator generativeBgAnimator;

	/// <summary>
	/// Read once in Awake; only its name is used, to choose a branch in the block that toggles
	/// menus.
	/// </summary>
	private Scene currentScene;

	void Awake () {
		currentScene = SceneManager.GetActiveScene ();
		// GameObject.Find returns only active objects, so every lookup must run before the
		// scene-name block below deactivates any of them; callers of these fields must allow for
		// null when an object is absent from the scene.
		if (GameObject.Find ("GameManager") != null)
			gameManCalc = GameObject.Find ("GameManager").GetComponent<Calculator> ();
		if (GameObject.Find ("pause_button") != null) {
			pauseButton = GameObject.Find ("pause_button");
			pauseButtonImg = GameObject.Find ("pause_button").GetComponent<Image> ();
		}
		if (GameObject.Find ("options_button") != null)
			lvlSettingsBtnAnimator = GameObject.Find ("options_button").GetComponent<Animator> ();
		// A name containing '/' makes Find treat it as a hierarchy path from a root object, so
		// this targets the settings button under this particular parent rather than any object
		// with that name.
		if (GameObject.Find ("2d camera prefab/top_menu_level_select/settings_button") != null)
			lvlSelSettingsBtnAnimator = GameObject.Find ("2d camera prefab/top_menu_level_select/settings_button").GetComponent<Animator> ();
		if (GameObject.Find ("restart_button") != null)
			restartButtonImg = GameObject.Find ("restart_button").GetComponent<Image> ();
		if (GameObject.Find ("restart_button_onmenu") != null)
			restartButtonImgOnMenu = GameObject.Find ("restart_button_onmenu").GetComponent<Image> ();
		if (GameObject.Find ("pausemenu") != null) {
			gui = GameObject.Find ("pausemenu").GetComponent<Canvas> ();
			pauseMenuAnimator = GameObject.Find ("pausemenu").GetComponent<Animator> ();
		}
		if (GameObject.Find ("start_menu_parent") != null)
			startMenuAnimator = GameObject.Find ("start_menu_parent").GetComponent<Animator> ();
		if (GameObject.Find ("end_menu_parent") != null)
			endMenuAnimator = GameObject.Find ("end_menu_parent").GetComponent<Animator> ();
		// Only the parent is tested; the background and paragraph lookups in this block expect
		// those objects to exist whenever the parent does.
		if (GameObject.Find ("out_of_lives_parent") != null) {
			outOfLivesMenuAnimator = GameObject.Find ("out_of_lives_parent").GetComponent<Animator> ();
			opaqueBgLives = GameObject.Find ("opaque_out_of_lives_bg").GetComponent<Animator> ();
			outOfLivesPara = GameObject.Find ("out_of_lives_paragraph").GetComponent<Text> ();
		}
		if (GameObject.Find ("out_of_hints_parent") != null) {
			outOfHintsMenuAnimator = GameObject.Find ("out_of_hints_parent").GetComponent<Animator> ();
			opaqueBgHint = GameObject.Find ("opaque_out_of_hints_bg").GetComponent<Animator> ();
			outOfHintsPara = GameObject.Find ("out_of_hints_paragraph").GetComponent<Text> ();
		}
		if (GameObject.Find ("opaque_pausemenu_bg") != null) {
			opaqueBgPauseMenu = GameObject.Find ("opaque_pausemenu_bg").GetComponent<Animator> ();
			// The Transform comes from the object that carries the Animator, so both fields point
			// at the same background object.
			opaqueBgPauseMenuTrans = opaqueBgPauseMenu.GetComponent<Transform> ();
		}
		if (GameObject.Find ("opaque_start_bg") != null)
			opaqueBgStart = GameObject.Find ("opaque_start_bg").GetComponent<Animator> ();
		if (GameObject.Find ("settings_menu_parent") != null) {
			settingsAnimator = GameObject.Find ("settings_menu_parent").GetComponent<Animator> ();
			// The RectTransform is read from the settings menu object that carries the Animator.
			settingsParentTrans = settingsAnimator.GetComponent<RectTransform> ();
		}
		if (GameObject.Find ("opaque_settings_bg") != null) {
			opaqueBgSettings = GameObject.Find ("opaque_settings_bg").GetComponent<Animator> ();
			opaqueBgSettingsTrans = opaqueBgSettings.GetComponent<Transform> ();
		}
		if (GameObject.Find ("current_score") != null)
			score = GameObject.Find ("current_score").GetComponent<Canvas> ();
		if (GameObject.Find ("credits_mask") != null)
			menuScroller = GameObject.Find ("credits_mask").GetComponent<MenuScroller> ();
		if (GameObject.Find ("top_menu_level") != null)
			topMenuLvl = GameObject.Find ("top_menu_level");
		if (GameObject.Find ("horoscope_menu_parent") != null)
			horoMenuAnimator = GameObject.Find ("horoscope_menu_parent").GetComponent<Animator> ();
		if (GameObject.Find ("generative_menu_parent") != null)
			generativeMenuAnimator = GameObject.Find ("generative_menu_parent").GetComponent<Animator> ();
		if (GameObject.Find ("opaque_generative_bg") != null)
			generativeBgAnimator = GameObject.Find ("opaque_generative_bg").GetComponent<Animator> ();
		// The first branch is tested first, so a name such as "scene_3" or "generative_1" shows
		// the level menus, while "level_select" reaches the second branch; a name matching neither
		// leaves every object as the scene placed it.
		if (currentScene.name.Contains("scene_") || currentScene.name.Contains("generative")) {
			gui.gameObject.SetActive (true);
			GameObject.Find ("startlevelmenu").SetActive(true);
			topMenuLvl.SetActive(true);
			GameObject.Find ("endlevelmenu").SetActive(true);
			// Here it is the parent of the horoscope menu that is activated, not the menu object
			// itself.
			horoMenuAnimator.transform.parent.gameObject.SetActive (true);
			GameObject.Find("top_menu_level_select").SetActive(false);
			GameObject.Find ("rateusmenu").SetActive (false);
		} else if (currentScene.name.Contains("_select")) {
			// These objects are found here by name and must still be active, because Find skips
			// inactive objects.
			GameObject.Find ("top_menu_level_select").SetActive (true);
			GameObject.Find ("rateusmenu").SetActive (true);
			gui.gameObject.SetActive (false);
			GameObject.Find ("startlevelmenu").SetActive (false);
			GameObject.Find ("generativemenu").SetActive (false);
			topMenuLvl.SetActive(false);
			GameObject.Find ("endlevelmenu").SetActive (false);
		}
	}
}
