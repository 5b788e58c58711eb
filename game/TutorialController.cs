/*
 * Drives the on-screen tutorial panels of the early scenes, choosing by scene name what to show.
 * Start caches the Calculator, raises the hint button in scenes 03 to 05 and may show the
 * challenge overlay in scene_05. From the second frame on, Update asks the Calculator whether zero
 * was reached once every integer is active and switches the panel to the win or dead-end text with
 * matching buttons. GoToNextTutStep advances the scene_05 challenge tutorial by one step.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[Serializable]
public class TutorialController : MonoBehaviour {
  private Calculator calc;
  private MenuController menuCont;

  private Scene currScene;
  /// <summary>
  /// Counts advanced steps of the scene_05 challenge tutorial; it starts at 0 and only
  /// GoToNextTutStep raises it.
  /// </summary>
  private int tutStep;
  private bool hasLifeBeenDetracted = false;
  /// <summary>
  /// Frame gate: 0 during the first Update, then 1 for good, so the state checks begin on the
  /// second frame.
  /// </summary>
  private int delayer = 0;

  // Use this for initialization
  public virtual void Start() {
    // calc stays null when there is no GameManager; Update checks for the same object before using
    // calc.
    if(GameObject.Find("GameManager") != null) {
      calc = GameObject.Find("GameManager").GetComponent<Calculator>();
    }

    if(GameObject.Find(gameObject.name + "/continue_button") != null) {
      menuCont = GameObject.Find(gameObject.name + "/continue_button").GetComponent<MenuController>();
    }

    currScene = SceneManager.GetActiveScene();
    
    // Sets the hint button's local y to 5 and keeps its x and z.
    if(currScene.name == "scene_03" || currScene.name == "scene_04" || currScene.name == "scene_05") {
      GameObject.Find("2d camera prefab/top_menu_level/hint_button").transform.localPosition = new Vector3(GameObject.Find("2d camera prefab/top_menu_level/hint_button").transform.localPosition.x, 5f, GameObject.Find("2d camera prefab/top_menu_level/hint_button").transform.localPosition.z);
    }

    // Shows the overlay background only in scene_05, while the player's reached level is below 6
    // and the previous level was not this scene itself.
    if(currScene.name == "scene_05" && MainGameControl.control.thisPlayerData.reachedLevel < 6 && MainGameControl.cameFromLevel != currScene.buildIndex) {
      GameObject.Find("challenge_tutorial_overlay").GetComponent<Animator>().SetBool("showBg", true);
    }
  }

  // Update is called once per frame
  public virtual void Update() {
    if(GameObject.Find("GameManager") != null) {
      // Skipped on the first frame, since delayer is only raised after this check.
      if(delayer == 1) {
        // Reach Zero win state
        if(calc.isZeroReached()) {
          // Win panel for scenes 01 to 03: text 1 replaces text 0, retry is disabled and continue
          // is enabled and made visible.
          if(currScene.name == "scene_01" || currScene.name == "scene_02" || currScene.name == "scene_03") {
            if(calc.AreAllIntegersActive()) {
              GameObject.Find("tutorial_text_0").GetComponent<Text>().enabled = false;
              GameObject.Find("tutorial_text_1").GetComponent<Text>().enabled = true;

              GameObject.Find("2d_background/tutorial_container/retry_button").GetComponent<Button>().interactable = false;
              GameObject.Find("2d_background/tutorial_container/retry_button").GetComponent<Image>().raycastTarget = false;

              GameObject.Find("2d_background/tutorial_container/continue_button").GetComponent<Button>().interactable = true;
              GameObject.Find("2d_background/tutorial_container/continue_button/btn_container").GetComponent<Image>().enabled = true;
              GameObject.Find("2d_background/tutorial_container/continue_button/continue_button_text").GetComponent<Text>().enabled = true;
            }
          }
        } 
        // Reach a Dead End state
        if(!calc.isZeroReached()) {
          // Dead-end panel for scenes 02 to 04: all integers are used without reaching zero, so
          // text 2 appears and only retry can be used.
          if(currScene.name == "scene_02" || currScene.name == "scene_03" || currScene.name == "scene_04") {
            if(calc.AreAllIntegersActive()) {
              GameObject.Find("tutorial_text_0").GetComponent<Text>().enabled = false;
              GameObject.Find("tutorial_text_2").GetComponent<Text>().enabled = true;

              GameObject.Find("2d_background/tutorial_container/retry_button").GetComponent<Button>().interactable = true;
              GameObject.Find("2d_background/tutorial_container/retry_button").GetComponent<Image>().raycastTarget = true;

              GameObject.Find("2d_background/tutorial_container/continue_button").GetComponent<Button>().interactable = false;
              GameObject.Find("2d_background/tutorial_container/retry_button/btn_container").GetComponent<Image>().enabled = true;
              GameObject.Find("2d_background/tutorial_container/retry_button/retry_button_text").GetComponent<Text>().enabled = true;
            }
          }
        }
      }
    }

    // Raises delayer just once; it stays at 1 after that.
    if(delayer == 0)
      delayer++;
  }

  public virtual void GoToNextTutStep() {
    // Acts only at step 0 in scene_05; the increment at the end makes later calls do nothing.
    if(currScene.name == "scene_05" && tutStep == 0) {
      GameObject.Find("challenge_tut_text_00").GetComponent<Text>().enabled = false;
      GameObject.Find("continue_tut_button_00").GetComponent<Button>().interactable = false;
      GameObject.Find("continue_tut_button_00").GetComponent<Image>().raycastTarget = false;
      GameObject.Find("continue_tut_button_00/btn_container").GetComponent<Image>().enabled = false;
      GameObject.Find("continue_tut_button_00/continue_button_text").GetComponent<Text>().enabled = false;

      GameObject.Find("challenge_tut_text_01").GetComponent<Text>().enabled = true;
      GameObject.Find("continue_tut_button_01").GetComponent<Button>().interactable = true;
      GameObject.Find("continue_tut_button_01").GetComponent<Image>().raycastTarget = true;
      GameObject.Find("continue_tut_button_01/btn_container").GetComponent<Image>().enabled = true;
      GameObject.Find("continue_tut_button_01/continue_button_text").GetComponent<Text>().enabled = true;

      // Moves the overlay to local y -2.28 and keeps its x and z.
      GameObject.Find("challenge_tutorial_overlay").transform.localPosition = new Vector3(GameObject.Find("challenge_tutorial_overlay").transform.localPosition.x, -2.28f, GameObject.Find("challenge_tutorial_overlay").transform.localPosition.z);

      tutStep++;
    }
  }
}
