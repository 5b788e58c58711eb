/*
 * Opens and closes menus, dimmed backgrounds and level GUI by setting Animator bools ("showMenu",
 * "showBg", "isButtonActive", "isMenuDisabled", "isHintDisabled", "isHintUsed") on animators held
 * by the MenuRefController found on "light_and_menu_controller". Start fills menuRefs,
 * gameManCalc, levelNavigator and currentScene, so the other methods depend on it having run
 * first. Start also uses the active scene's name to decide whether to show the start or generative
 * menu and lock the level GUI. Methods that open a menu pause the level's Calculator and freeze
 * the level-select camera, and methods that close one unpause it and free the camera again.
 * StartLevel, UseHint and the pause methods also write player data and analytics events.
 */
using System;
using Boo.Lang;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

[Serializable]
[RequireComponent(typeof(LevelNavigator))]
public class MenuController : MonoBehaviour
{
    /// <summary>
    /// Shared registry of menu animators and transforms. Most methods dereference it without a null
    /// check, so they need a "light_and_menu_controller" object in the scene.
    /// </summary>
    private MenuRefController menuRefs;
    /// <summary>
    /// Methods that go through this field skip pausing when it is null. Methods that use
    /// menuRefs.gameManCalc directly do not check it.
    /// </summary>
    private Calculator gameManCalc;
    private Image pauseButtonImg;
    private GameObject pauseButton;
    private Image restartButtonImgOnMenu;
    private Image restartButtonImg;
    private Animator adMenuAnimator;
    private Animator pauseMenuAnimator;
    private Animator startMenuAnimator;
    private Animator outOfLivesMenuAnimator;
    private Text outOfLivesPara;
    private Animator outOfHintsMenuAnimator;
    private Text outOfHintsPara;
    private Animator settingsAnimator;
    private RectTransform settingsParentTrans;
    private Animator lvlSettingsBtnAnimator;
    private Animator lvlSelSettingsBtnAnimator;
    private LevelSelectCameraMover lvlSelCamMover;
    private Animator opaqueBgPauseMenu;
    private Animator opaqueBgStart;
    private Animator opaqueBgSettings;
    private Animator opaqueBgLives;
    private Animator opaqueBgHint;
    private LevelNavigator levelNavigator;
    private Transform opaqueBgSettingsTrans;
    private Transform opaqueBgPauseMenuTrans;
    private SmartMenuController smartMenuController;
    private Canvas gui;
    private Canvas score;
    /// <summary>
    /// Set only by UseHint and never cleared here, so each instance lets UseHint run its hint at
    /// most once.
    /// </summary>
    private bool isHintUsed;
    /// <summary>
    /// Captured once in Start; every later scene check reads this snapshot.
    /// </summary>
    private UnityEngine.SceneManagement.Scene currentScene;

    public virtual void Start()
    {
        if (Camera.main.gameObject.GetComponent<SmartMenuController>() != null)
            smartMenuController = Camera.main.gameObject.GetComponent<SmartMenuController>();
        if (GameObject.Find("light_and_menu_controller") != null)
            menuRefs = GameObject.Find("light_and_menu_controller").GetComponent<MenuRefController>();
        if (menuRefs != null)
            gameManCalc = menuRefs.gameManCalc;
        levelNavigator = GetComponent<LevelNavigator>();

        // Only scenes containing "scene_" but not 01 to 04 open the start menu, so "scene_05"
        // opens it, while "scene_03" and "level_select" do not.
        currentScene = SceneManager.GetActiveScene();
        if (currentScene.name.Contains("scene_") && currentScene.name != "scene_01" &&
            currentScene.name != "scene_02" && currentScene.name != "scene_03" && currentScene.name != "scene_04")
        {
            // Objects whose name contains "smart" skip opening the start menu but still lock the
            // GUI below.
            if (!gameObject.name.Contains("smart"))
            {
                ActivateThisMenu(menuRefs.startMenuAnimator);
                menuRefs.opaqueBgStart.SetBool("showBg", true);
            }

            DeActivateGUI();
        }

        // The flag is cleared right after the menu is shown, so the generative menu opens once per
        // entry into infinity mode.
        if (GeneratorManager.genManager != null && currentScene.name.Contains("generative") &&
            GeneratorManager.genManager.justStartedInfinityMode)
        {
            Debug.Log("Show that goddamn menu");
            ActivateThisMenu(menuRefs.generativeMenuAnimator);
            menuRefs.generativeBgAnimator.SetBool("showBg", true);
            GeneratorManager.genManager.justStartedInfinityMode = false;
        }

        // In scene_06 the tutorial hint background is shown while the player's reachedLevel is
        // below 7.
        if (currentScene.name == "scene_06" && MainGameControl.control.thisPlayerData.reachedLevel < 7)
            ActivateThisOpaqueBg(GameObject.Find("opaque_hint_tut_bg").GetComponent<Animator>());
        // In scene_01 and scene_02 the level's top menu is moved to world y = -55.
        if (currentScene.name == "scene_01" || currentScene.name == "scene_02")
        {
            var upperYpos = -55;
            var newPos = menuRefs.topMenuLvl.transform.position;
            newPos.y = upperYpos;
            menuRefs.topMenuLvl.transform.position = newPos;
        }

        // Only the MenuController on the hint button itself runs this. If the possible-solution
        // count isn't -9999 and all solutions are found, the hint button animator shows the hint
        // as used. This sets the animator bool, not the isHintUsed field.
        if (GameObject.Find(Camera.main.gameObject.name + "/top_menu_level/hint_button") != null &&
            gameObject.GetInstanceID() == GameObject.Find(Camera.main.gameObject.name + "/top_menu_level/hint_button")
                .GetInstanceID() && MainGameControl.control.GetPossibleSolutionsAmount() != -9999 &&
            MainGameControl.control.GetSolutionsFoundAmount() == MainGameControl.control.GetPossibleSolutionsAmount())
            gameObject.GetComponent<Animator>().SetBool("isHintUsed", true);
    }

    /// <summary>
    /// Pauses first, then moves the pause background to this object's position before fading it in,
    /// and only then shows the menu.
    /// </summary>
    public virtual void ActivatePauseMenu()
    {
        menuRefs.gameManCalc.PauseGame();
        ActivateThisOpaqueBg(menuRefs.opaqueBgPauseMenu, menuRefs.opaqueBgPauseMenuTrans);
        if (menuRefs.pauseMenuAnimator != null)
            menuRefs.pauseMenuAnimator.SetBool("showMenu", true);
    }

    public virtual void DeactivatePauseMenu()
    {
        menuRefs.gameManCalc.UnpauseGame();
        DeActivateThisOpaqueBg(menuRefs.opaqueBgPauseMenu, menuRefs.opaqueBgPauseMenuTrans);
        if (menuRefs.pauseMenuAnimator != null)
            menuRefs.pauseMenuAnimator.SetBool("showMenu", false);
        // Also closes the settings panel if it is open, so settings do not stay on screen after
        // unpausing.
        if (menuRefs.settingsAnimator != null && menuRefs.settingsAnimator.GetBool("showMenu"))
            ToggleSettingsMenu();
    }

    public virtual void TogglePauseMenu()
    {
        // pauseMenuAnimator is not null-checked here, unlike in Activate/DeactivatePauseMenu.
        if (menuRefs.pauseMenuAnimator.GetBool("showMenu"))
            DeactivatePauseMenu();
        else
            ActivatePauseMenu();
    }

    public virtual void ToggleSettingsMenu()
    {
        if (!menuRefs.settingsAnimator.GetBool("showMenu"))
            ActivateSettings();
        else
            DeActivateSettings();
    }

    public virtual void ActivateSettings()
    {
        if (menuRefs.lvlSelSettingsBtnAnimator != null)
            ActivateThisButton(menuRefs.lvlSelSettingsBtnAnimator);
        if (menuRefs.lvlSettingsBtnAnimator != null)
            ActivateThisButton(menuRefs.lvlSettingsBtnAnimator);
        if (menuRefs.settingsAnimator != null)
        {
            // Works out where this button sits on screen in 0..1 terms. With orthographicSize 5
            // and aspect 0.5625, the width is 5.625, so a button at x = 1 gives posX = (1 +
            // 2.8125) / 5.625 ≈ 0.678. The y range is fixed at -5..5, not taken from the camera.
            float worldScreenHeight = Camera.main.orthographicSize * 2f;
            float worldScreenWidth = worldScreenHeight * Camera.main.aspect;
            var posX = Mathf.Lerp(0, 1,
                Mathf.InverseLerp(-worldScreenWidth / 2, worldScreenWidth / 2, transform.position.x));
            var posY = Mathf.Lerp(0, 1, Mathf.InverseLerp(-5, 5, transform.position.y));
            Vector2 pos = new Vector2(posX, posY);
            // A button on the left half puts the panel left of the button, otherwise right of it.
            // With posX 0.678 and x = 1, the panel x becomes 1 + 0.678 + 1 = 2.678.
            if (posX <= .5)
            {
                var newPosX = transform.position.x - posX - 1;
                var newPos1 = menuRefs.settingsParentTrans.position;
                newPos1.x = newPosX;
                menuRefs.settingsParentTrans.position = newPos1;
            }
            else if (posX >= .5)
            {
                var newPosX = transform.position.x + posX + 1;
                var newPos1 = menuRefs.settingsParentTrans.position;
                newPos1.x = newPosX;
                menuRefs.settingsParentTrans.position = newPos1;
            }
            else
            {
                var newPosX = 0;
                var newPos1 = menuRefs.settingsParentTrans.position;
                newPos1.x = newPosX;
                menuRefs.settingsParentTrans.position = newPos1;
            }

            // The vertical offset is asymmetric: the lower half goes down by posY + 0.5, and the
            // upper half goes up by posY + 1.5. For example, y = 4 gives posY 0.9 and a panel y of
            // 6.4.
            if (posY <= 0.5)
            {
                var newPosY = transform.position.y - posY - 0.5f;
                var newPos2 = menuRefs.settingsParentTrans.position;
                newPos2.y = newPosY;
                menuRefs.settingsParentTrans.position = newPos2;
            }
            else if (posY >= 0.5)
            {
                var newPosY = transform.position.y + posY + 1.5f;
                var newPos2 = menuRefs.settingsParentTrans.position;
                newPos2.y = newPosY;
                menuRefs.settingsParentTrans.position = newPos2;
            }
            else
            {
                var newPosY = 0;
                var newPos2 = menuRefs.settingsParentTrans.position;
                newPos2.y = newPosY;
                menuRefs.settingsParentTrans.position = newPos2;
            }

            // The pivot takes the same normalized pair, so the point of the panel placed at the
            // computed position follows the button's side of the screen.
            menuRefs.settingsParentTrans.pivot = pos;
            // Records the new anchored y as MenuMover's rest position and enables its easing.
            // MenuMover's Start leaves startPos unset for "settings_menu_parent", so this is what
            // sets it.
            menuRefs.settingsParentTrans.GetComponent<MenuMover>().startPos.y =
                menuRefs.settingsParentTrans.GetComponent<RectTransform>().anchoredPosition.y;
            menuRefs.settingsParentTrans.GetComponent<MenuMover>().canCreateSettingsMenu = true;
            menuRefs.settingsAnimator.SetBool("showMenu", true);
            // The settings background is dimmed only on the level select screen.
            if (currentScene.name == "level_select")
                ActivateThisOpaqueBg(menuRefs.opaqueBgSettings, menuRefs.opaqueBgSettingsTrans);
        }

        // The camera is frozen even when there is no settings animator.
        DisableLvlSelCameraMovement();
    }

    public virtual void DeActivateSettings()
    {
        if (menuRefs.lvlSelSettingsBtnAnimator != null)
            DeActivateThisButton(menuRefs.lvlSelSettingsBtnAnimator);
        if (menuRefs.lvlSettingsBtnAnimator != null)
            DeActivateThisButton(menuRefs.lvlSettingsBtnAnimator);
        if (menuRefs.settingsAnimator != null)
        {
            // Clears the credits flag and returns the credits scroller to minY, so the next
            // opening starts from the scroller's lower limit.
            menuRefs.settingsAnimator.SetBool("showMenu", false);
            menuRefs.settingsAnimator.SetBool("showCredits", false);
            DeActivateThisOpaqueBg(menuRefs.opaqueBgSettings, menuRefs.opaqueBgSettingsTrans);
            var newPos = menuRefs.menuScroller.scrollCont.localPosition;
            newPos.y = menuRefs.menuScroller.minY;
            menuRefs.menuScroller.scrollCont.localPosition = newPos;
        }

        EnableLvlSelCameraMovement();
    }

    public virtual void ToggleLvlSelCameraMovement()
    {
        // The else pairs with the inner if, so nothing happens when the camera lacks a
        // LevelSelectCameraMover.
        if (Camera.main.gameObject.GetComponent<LevelSelectCameraMover>() != null)
            if (!Camera.main.gameObject.GetComponent<LevelSelectCameraMover>().canMoveCamera)
                EnableLvlSelCameraMovement();
            else
                DisableLvlSelCameraMovement();
    }

    public virtual void DisableLvlSelCameraMovement()
    {
        if (Camera.main.gameObject.GetComponent<LevelSelectCameraMover>() != null)
            Camera.main.gameObject.GetComponent<LevelSelectCameraMover>().canMoveCamera = false;
    }

    public virtual void EnableLvlSelCameraMovement()
    {
        if (Camera.main.gameObject.GetComponent<LevelSelectCameraMover>() != null)
            Camera.main.gameObject.GetComponent<LevelSelectCameraMover>().canMoveCamera = true;
    }

    public virtual void ActivateThisMenu(Animator thisAnimator)
    {
        // Outside scene_04 any animator is shown. In scene_04 only the horo menu is shown, an
        // end-menu request goes straight to the level selector, and any other animator is ignored.
        // The camera is frozen in every case.
        if (currentScene.name != "scene_04")
        {
            if (thisAnimator != null)
                thisAnimator.SetBool("showMenu", true);
            // gameManCalc is the level's calculator from menuRefs; it stays null outside levels.
            if (gameManCalc != null)
                gameManCalc.PauseGame();
        }
        else if (thisAnimator == menuRefs.horoMenuAnimator && currentScene.name == "scene_04")
        {
            if (thisAnimator != null)
                thisAnimator.SetBool("showMenu", true);
            if (menuRefs.gameManCalc != null)
                menuRefs.gameManCalc.PauseGame();
        }
        else if (thisAnimator == menuRefs.endMenuAnimator && currentScene.name == "scene_04")
            levelNavigator.GoToLevelSelector();

        DisableLvlSelCameraMovement();
    }

    /// <summary>
    /// Unpauses and frees the camera even if another menu is still open.
    /// </summary>
    public virtual void DeActivateThisMenu(Animator thisAnimator)
    {
        if (thisAnimator != null)
            thisAnimator.SetBool("showMenu", false);
        if (gameManCalc != null)
            gameManCalc.UnpauseGame();
        EnableLvlSelCameraMovement();
    }

    /// <summary>
    /// gmObj itself must not be null; only a missing Animator on it is tolerated.
    /// </summary>
    public virtual void DeActivateThisMenu(GameObject gmObj)
    {
        if (gmObj.GetComponent<Animator>() != null)
            gmObj.GetComponent<Animator>().SetBool("showMenu", false);
        if (gameManCalc != null)
            gameManCalc.UnpauseGame();
        EnableLvlSelCameraMovement();
    }

    public virtual void ToggleThisMenu(Animator thisAnimator)
    {
        // thisAnimator must be non-null here, since GetBool is called before any check.
        if (!thisAnimator.GetBool("showMenu"))
            ActivateThisMenu(thisAnimator);
        else
            DeActivateThisMenu(thisAnimator);
    }

    public virtual void ToggleThisButton(Animator thisAnimator)
    {
        // The state is read from the animator's own "isButtonActive" bool, so the toggle stays in
        // step with changes made elsewhere.
        if (thisAnimator != null)
            if (thisAnimator.GetBool("isButtonActive"))
                DeActivateThisButton(thisAnimator);
            else
                ActivateThisButton(thisAnimator);
    }

    public virtual void ActivateThisButton(Animator thisAnimator)
    {
        if (thisAnimator != null)
            thisAnimator.SetBool("isButtonActive", true);
    }

    public virtual void DeActivateThisButton(Animator thisAnimator)
    {
        if (thisAnimator != null)
            thisAnimator.SetBool("isButtonActive", false);
    }

    public virtual void ActivateThisOpaqueBg(Animator thisAnimator)
    {
        if (thisAnimator != null)
            thisAnimator.SetBool("showBg", true);
    }

    public virtual void ActivateThisOpaqueBg(Animator thisAnimator, Transform thisTrans)
    {
        // Moves the background onto this object's x and y, leaving z unchanged, so it centres on
        // the control that opened it.
        if (thisTrans != null)
        {
            var newPos = thisTrans.position;
            newPos.x = gameObject.transform.position.x;
            thisTrans.position = newPos;
            newPos = thisTrans.position;
            newPos.y = gameObject.transform.position.y;
            thisTrans.position = newPos;
        }

        if (thisAnimator != null)
            thisAnimator.SetBool("showBg", true);
    }

    public virtual void DeActivateThisOpaqueBg(Animator thisAnimator)
    {
        if (thisAnimator != null)
            thisAnimator.SetBool("showBg", false);
    }

    public virtual void DeActivateThisOpaqueBg(Animator thisAnimator, Transform thisTrans)
    {
        // Repositions the background on closing as well, then fades it out.
        if (thisTrans != null)
        {
            var newPos = thisTrans.position;
            newPos.x = gameObject.transform.position.x;
            thisTrans.position = newPos;
            newPos = thisTrans.position;
            newPos.y = gameObject.transform.position.y;
            thisTrans.position = newPos;
        }

        if (thisAnimator != null)
            thisAnimator.SetBool("showBg", false);
    }

    /// <summary>
    /// Each toggle overload reads "showBg" and calls the matching overload; a null animator does
    /// nothing.
    /// </summary>
    public virtual void ToggleThisOpaqueBg(Animator thisAnimator)
    {
        if (thisAnimator != null)
            if (!thisAnimator.GetBool("showBg"))
                ActivateThisOpaqueBg(thisAnimator);
            else
                DeActivateThisOpaqueBg(thisAnimator);
    }

    public virtual void ToggleThisOpaqueBg(Animator thisAnimator, Transform thisTrans)
    {
        if (thisAnimator != null)
            if (!thisAnimator.GetBool("showBg"))
                ActivateThisOpaqueBg(thisAnimator, thisTrans);
            else
                DeActivateThisOpaqueBg(thisAnimator, thisTrans);
    }

    /// <summary>
    /// The out-of-lives menu pauses through menuRefs.gameManCalc, as ActivateThisMenu does outside
    /// scene_04.
    /// </summary>
    public virtual void ActivateAdMenu()
    {
        // Shows the out-of-lives menu with its background.
        ActivateThisMenu(menuRefs.outOfLivesMenuAnimator);
        ActivateThisOpaqueBg(menuRefs.opaqueBgLives);
        menuRefs.gameManCalc.PauseGame();
    }

    public virtual void DeActivateGUI()
    {
        // Disables the pause control and the hint button. The hint button path is "<main camera
        // name>/top_menu_level/hint_button", and a failed Find is not checked here, unlike in
        // Start and UseHint.
        menuRefs.pauseMenuAnimator.SetBool("isMenuDisabled", true);
        GameObject.Find(Camera.main.gameObject.name + "/top_menu_level/hint_button").GetComponent<Animator>()
            .SetBool("isHintDisabled", true);
    }

    public virtual void ActivateGUI()
    {
        // Undoes DeActivateGUI.
        menuRefs.pauseMenuAnimator.SetBool("isMenuDisabled", false);
        GameObject.Find(Camera.main.gameObject.name + "/top_menu_level/hint_button").GetComponent<Animator>()
            .SetBool("isHintDisabled", false);
    }

    public virtual void StartLevel()
    {
        // The "scene_" match is tested first, so a name containing both substrings is treated as a
        // level scene.
        if (currentScene.name.Contains("scene_"))
        {
            DeActivateThisMenu(menuRefs.startMenuAnimator);
            menuRefs.opaqueBgStart.SetBool("showBg", false);
        }
        else if (currentScene.name.Contains("generative"))
        {
            DeActivateThisMenu(menuRefs.generativeMenuAnimator);
            menuRefs.generativeBgAnimator.SetBool("showBg", false);
        }

        ActivateGUI();

        // Every level except scene_01 and scene_02 adds one to scenesSinceDonationRequest and
        // saves player data on each start.
        if (currentScene.name != "scene_01" && currentScene.name != "scene_02")
        {
            MainGameControl.control.thisPlayerData.scenesSinceDonationRequest =
                MainGameControl.control.thisPlayerData.scenesSinceDonationRequest + 1;
            MainGameControl.control.SavePlayerData();
        }

        // Unpauses through menuRefs even after DeActivateThisMenu has already tried through
        // gameManCalc. The analytics event carries an empty parameter dictionary.
        menuRefs.gameManCalc.UnpauseGame();
        var localAnalyticsEvent = new Dictionary<string, object>();
        Analytics.CustomEvent("Level Started", localAnalyticsEvent);
    }

    public virtual void ContinueAfterAddingLives()
    {
        // Restarts the level if a navigator exists, then unpauses.
        if (levelNavigator != null)
            levelNavigator.RestartThisLevel();
        menuRefs.gameManCalc.UnpauseGame();
    }

    public virtual void ContinueAfterAddingHints()
    {
        // Unpausing must come first, because UseHint does nothing while GetPauseStatus reports
        // paused.
        menuRefs.gameManCalc.UnpauseGame();
        UseHint();
    }

    public virtual void UseHint()
    {
        // A hint needs all four of these: not yet used by this instance, some integers still
        // inactive, the game not paused, and the hint button not already marked used.
        if (!isHintUsed && !menuRefs.gameManCalc.AreAllIntegersActive() && !menuRefs.gameManCalc.GetPauseStatus() && !menuRefs.gameManCalc.hintButtonAnim.GetBool("isHintUsed"))
        {
            Debug.Log("Use this hint!");
            // Each object tagged "Integer" must carry a PlanetAnimator; only those flagged isHint
            // start hinting.
            var integers = GameObject.FindGameObjectsWithTag("Integer");
            for (int i = 0; i < integers.Length; i++)
            {
                var singleInt = integers[i].GetComponent<PlanetAnimator>();
                if (singleInt.isHint == true)
                    singleInt.StartHinting();
            }

            isHintUsed = true;
            if (GameObject.Find(Camera.main.gameObject.name + "/top_menu_level/hint_button") != null)
                GameObject.Find(Camera.main.gameObject.name + "/top_menu_level/hint_button").GetComponent<Animator>()
                    .SetBool("isHintUsed", true);
            var localAnalyticsEvent = new Dictionary<string, object>();
            Analytics.CustomEvent("Hint used", localAnalyticsEvent);
        }
    }

    public virtual void Update()
    {
        // Only scenes with build index above 1 react. Escape, which Unity also reports for the
        // Android back button, opens the pause menu; pressing it again reopens rather than
        // toggles.
        if (currentScene.buildIndex > 1)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
                ActivatePauseMenu();
        }
    }
}
