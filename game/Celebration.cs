/*
 * Plays the end-of-level sequence. Objects register in order through UpdateCelebrationOrder.
 * Celebrate then takes the calculator's active objects, starts the music and hides the operators
 * that took no part. Update walks the recorded order one object per interval and spins each one.
 * After the last entry it shows the horoscope menu in most scenes, deactivates the GUI through
 * MenuController and sets the title by whether zero was reached. Lament is the failure path and
 * shows the end menu instead. Start must run first to find the scene objects, and Update does
 * nothing until Celebrate fills activeObjs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.Audio;
using UnityScript.Lang;

[System.Serializable]
public class Celebration : MonoBehaviour {
	public AudioMixerSnapshot snapCelebrate;
	public AudioMixerSnapshot snapNoCelebrate; 
	
	private Calculator calc;
	private MenuController menuController;

	private GameObject[] activeObjs;
	private int celebrateId = 0;
	private float celebrateTimer;
	private bool hasCelebrated = false;
	public float celebrateDelay = 2.0f;
	/// <summary>
	/// Celebrate sets this to celebrateDelay divided by the number of active objects, so the whole
	/// sequence takes about celebrateDelay: with 2.0 and four objects each step lasts 0.5 seconds.
	/// </summary>
	private float actualCelebrateDelay = 2.0f;
	/// <summary>
	/// Holds instance IDs in the order the objects were registered; celebrateId indexes into it and
	/// stops at its last entry.
	/// </summary>
	private Array celebrationOrder = new Array();
	private Animator horoMenuAnimator;
	private Animator horoBgAnimator;
	private Animator endMenuAnimator;
	private Animator endBgAnimator;
	private Text endLevelTitle;

	private AudioSource audioSrc;
	private bool hasVibrated = false;
	private int[] vibePattern = new int[] {10, 100, 50, 100, 50, 500};

	private ShowEmoji showEmoji;
	
	// Use this for initialization
	public void Start () {
		calc = GetComponent<Calculator>();
		audioSrc = GetComponent<AudioSource>();
		celebrationOrder = new Array();

		if (GameObject.Find("pause_button") != null)
			menuController = GameObject.Find("pause_button").GetComponent<MenuController>();
		if (GameObject.Find("horoscope_menu_parent") != null) {
			horoMenuAnimator = GameObject.Find("horoscope_menu_parent").GetComponent<Animator>();
			horoBgAnimator = GameObject.Find("opaque_horoscope_bg").GetComponent<Animator>();
			endLevelTitle = GameObject.Find("end_level_title").GetComponent<Text>();
		}
		if (GameObject.Find("end_menu_parent") != null) {
			endMenuAnimator = GameObject.Find("end_menu_parent").GetComponent<Animator>();
			endBgAnimator = GameObject.Find("opaque_end_bg").GetComponent<Animator>();
			endLevelTitle = GameObject.Find("end_level_title").GetComponent<Text>();
		}
		if (GameObject.Find("horoscope_paragraph") != null) {
		}
		
	}
	
	// Update is called once per frame
	public void Update () {
		// celebrateTimer starts at 0, so the first step runs on the first frame after Celebrate
		// sets activeObjs; hasCelebrated stops the sequence once the last entry has run.
		if (Time.time > celebrateTimer && activeObjs != null && !hasCelebrated) {
			celebrateTimer = Time.time + actualCelebrateDelay;

			for (int i = 0; i < activeObjs.Length; i++) {
				// The order holds boxed ints, so object.Equals compares the ID values rather than
				// references.
				if (object.Equals(activeObjs[i].GetInstanceID(), celebrationOrder[celebrateId])) {
					// An integer spins its parent object and fades its voice; any other object
					// spins itself.
					if (activeObjs[i].tag == TagLibrary.integer) {
			    		activeObjs[i].GetComponent<ColorDecider>().FadeOutVoice();
			    		activeObjs[i].transform.parent.GetComponent<Animator>().SetTrigger("shouldRotate");
			    	}
		    		else {
			    		activeObjs[i].GetComponent<Animator>().SetTrigger("shouldRotate");


			    	}
				}
			}

			if (celebrateId < celebrationOrder.length - 1) {
				celebrateId++;
				// The vibration happens once, on the first step that advances, so an order with a
				// single entry never vibrates.
				if (!hasVibrated) {
			    	calc.gameObject.GetComponent<Vibrator>().VibratePattern(vibePattern);
			    	hasVibrated = true;
			    }
			}
			else {
		    	hasCelebrated = true;
		    	// The first three scenes skip the horoscope menu. scene_04 also shows the tutorial
		    	// overlay while the player's reached level is below 6 and updateZeroReached is
		    	// set.
		    	if (SceneManager.GetActiveScene().name != "scene_01" && SceneManager.GetActiveScene().name != "scene_02" && SceneManager.GetActiveScene().name != "scene_03") {
		    		horoMenuAnimator.SetBool("showMenu", true);
		    		horoBgAnimator.SetBool("showBg", true);
		    		if (SceneManager.GetActiveScene().name == "scene_04" && MainGameControl.control.thisPlayerData.reachedLevel < 6 && MainGameControl.control.updateZeroReached) {
		    			GameObject.Find("horoscope_tutorial_overlay").GetComponent<Animator>().SetBool("showBg", true);
		    		}
				}
				menuController.DeActivateGUI();

				if (calc.isZeroReached())
					endLevelTitle.text = "ZERO REACHED!";
				else
					endLevelTitle.text = "MAX DISTANCE REACHED!";
		    } 
	    }
	}

	public void Celebrate () {
		activeObjs = calc.GetActiveObjects();

		var shouldPlayMusic = true;
		// In scene_02 and scene_03, music plays only on a zero result; in other scenes it plays
		// whenever the music preference string is "true".
		if (SceneManager.GetActiveScene().name == "scene_02" || SceneManager.GetActiveScene().name == "scene_03") {
			if (!calc.isZeroReached())
				shouldPlayMusic = false;
		}
		if (shouldPlayMusic && PlayerPrefs.GetString("isMusicOn") == "true") {
			snapCelebrate.TransitionTo(1);
			audioSrc.Play();
		}

		actualCelebrateDelay = celebrateDelay / activeObjs.Length;
		// Any operator that the calculator does not report as active is told to disappear before
		// the spin sequence starts.
		var operators = GameObject.FindGameObjectsWithTag(TagLibrary.@operator);
    	foreach (var op in operators) {
    		if (!calc.CheckIfObjectIsActive(op))
				op.GetComponent<Animator>().SetBool("shouldDisappear", true);
   		}

   		ShowEmoji.showEmoji.GetReadyToGenerateHoroscope(this.celebrationOrder.ToString());

	}

	public void UpdateCelebrationOrder (GameObject obj) {
		this.celebrationOrder.Push(obj.GetInstanceID());
	}

	/// <summary>
	/// Failure path: scenes 02 to 04 show nothing here; every other scene opens the end menu, sets
	/// the failed title and deactivates the GUI.
	/// </summary>
	public void Lament () {
		if (SceneManager.GetActiveScene().name != "scene_02" && SceneManager.GetActiveScene().name != "scene_03" && SceneManager.GetActiveScene().name != "scene_04") {
    		endMenuAnimator.SetBool("showMenu", true);
    		endBgAnimator.SetBool("showBg", true);
    		endLevelTitle.text = "LEVEL FAILED";
 			menuController.DeActivateGUI();
		}

	}
}
