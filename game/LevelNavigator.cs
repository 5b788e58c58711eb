using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[Serializable]
public class LevelNavigator : MonoBehaviour
{
	private int amountOfFluffLevels = 2;
	private SmartMenuController smartMenuController;
	private MenuController menuController;
	private bool shouldRestart = false;
	private int levelToChangeTo = -1;
	private bool didTriggerLevelChange = false;
	private float transitionMax = 24.9f;
	private bool wasFingerMoved = false;
	private bool canChangeLevel = true;
	
	public void Start ()
	{
		//fit the transition image to camera and its initial position
		transitionMax = Camera.main.orthographicSize * 2 * 2;
		Vector3 rectPos = LevelTransitioner.transitioner.thisRect.position;
		rectPos.x = Camera.main.transform.position.x;
		rectPos.y = Camera.main.transform.position.y;
		LevelTransitioner.transitioner.thisRect.position = rectPos;
		Vector3 loadingPos = LevelTransitioner.transitioner.loadingContainer.position;
		loadingPos.x = Camera.main.transform.position.x;
		loadingPos.y = Camera.main.transform.position.y;
		LevelTransitioner.transitioner.loadingContainer.position = loadingPos;
		
		//position transition image on correct level button
		foreach (GameObject levelBtn in GameObject.FindGameObjectsWithTag(TagLibrary.levelBtn))
		{
			int levelId = 0;
			if (Int32.TryParse(levelBtn.GetComponentInChildren<Text>().text, out levelId))
			{
				if (MainGameControl.cameFromLevel == levelId)
				{
					SetTransformOfTransition(levelBtn.transform.position);
				}
			}
		}
		
		LevelTransitioner.transitioner.FadeIn();
		
		if (GetComponent<MenuController>() != null)
		{
			menuController = GetComponent<MenuController>();
		}
		
		if (Camera.main.gameObject.GetComponent<SmartMenuController>() != null)
		{
			// Only the camera is checked, but the component is fetched from this object, so this
			// can stay null.
			smartMenuController = GetComponent<SmartMenuController>();
		}
	}

	public virtual void RestartThisLevel()
	{
		//remember what level we are to properly transition when we return
		MainGameControl.control.SetCameFromLevel(SceneManager.GetActiveScene().buildIndex);
		
		//set the position of the transition image
		SetTransformOfTransition();
		LevelTransitioner.transitioner.ChangeLoadingText();
		
		LevelTransitioner.transitioner.FadeOut();
		// Both flags must be set, since Update only reloads when restart and a triggered change
		// are both set.
		shouldRestart = true;
		didTriggerLevelChange = true;
		
		//this assures us that the system isn't loading something it just shouldn't
		if (GeneratorManager.genManager != null)
		{
			GeneratorManager.genManager.isGenerating = true;
		}
	}
	
	public virtual void GoToLevelSelector()
	{
		//remember what level we are to properly transition when we return
		if (SceneManager.GetActiveScene().name != "title_screen")
		{
			if (!SceneManager.GetActiveScene().name.Contains("tutorial"))
			{
				MainGameControl.control.SetCameFromLevel(SceneManager.GetActiveScene().buildIndex);
				
				MusicPlayer.music.ChangeMusicToLvlSel();
			}
		}
		
		didTriggerLevelChange = true;
		// Index 0 is the level selector as loaded by Update.
		levelToChangeTo = 0;
		SetTransformOfTransition();
		LevelTransitioner.transitioner.ChangeLoadingText();
		
		LevelTransitioner.transitioner.FadeOut();
		
		//this assures us that the system isn't loading something it just shouldn't
		if (GeneratorManager.genManager != null)
		{
			GeneratorManager.genManager.isGenerating = true;
			//needed for it not to generate new seeds when you just entered the game, as that is reserved for the title screen
			GeneratorManager.genManager.shouldSetSeed = true;
		}
	}
	
	public void GoToTitle()
	{
		SceneManager.LoadSceneAsync("title_screen");
	}
	
	public virtual void GoToSelectedLevel()
	{
		if (!wasFingerMoved)
		{
			String luiString = gameObject.GetComponentInChildren<Text>().text;
			int luiInt = 0;
			// A label that fails to parse leaves 0, which leads to the level selector.
			Int32.TryParse(luiString, out luiInt);
			GoToThisLevel(luiInt);
		}
	}
	
	public virtual void GoToThisLevel(int levelId)
	{
		// A touch that dragged is treated as scrolling, not as a press.
		if (!wasFingerMoved)
		{
			didTriggerLevelChange = true;
			levelToChangeTo = levelId;
			
			SetTransformOfTransition();
			LevelTransitioner.transitioner.ChangeLoadingText();
			
			LevelTransitioner.transitioner.FadeOut();
			
			MusicPlayer.music.ChangeMusicToLvl();
			
			//vibrate if supported
			Vibrator vibCon	= GameObject.Find("light_and_menu_controller").GetComponent<Vibrator>();
			vibCon.VibrateDuration(100);
		}
	}
	
	public void GoToFirstLevel()
	{
		SceneManager.LoadSceneAsync("scene_01");
	}
	
	/// <summary>
	/// While false, Update will not start a level load, even after the transition covers the
	/// screen.
	/// </summary>
	public virtual void SetCanChangeLevel(bool Bool)
	{
		canChangeLevel = Bool;
	}
	
	public virtual bool GetCanChangeLevel()
	{
		return canChangeLevel;
	}
	
	/// <summary>
	/// Centres the growing transition on this button, stops camera scrolling, and keeps the loading
	/// text centred on the camera.
	/// </summary>
	public virtual void SetTransformOfTransition()
	{
		Camera.main.gameObject.GetComponent<LevelSelectCameraMover>().StopCamera();
		Vector3 rectPos = LevelTransitioner.transitioner.thisRect.position;
		rectPos.x = this.transform.position.x;
		rectPos.y = this.transform.position.y;
		LevelTransitioner.transitioner.thisRect.position = rectPos;
		Vector3 loadingPos = LevelTransitioner.transitioner.loadingContainer.position;
		loadingPos.x = Camera.main.transform.position.x;
		loadingPos.y = Camera.main.transform.position.y;
		LevelTransitioner.transitioner.loadingContainer.position = loadingPos;
	}
	
	/// <summary>
	/// Same as above but centred on a given position, used to open from the level the player came
	/// back from.
	/// </summary>
	public virtual void SetTransformOfTransition(Vector3 thisPos)
	{
		Camera.main.gameObject.GetComponent<LevelSelectCameraMover>().StopCamera();
		Vector3 rectPos = LevelTransitioner.transitioner.thisRect.position;
		rectPos.x = thisPos.x;
		rectPos.y = thisPos.y;
		LevelTransitioner.transitioner.thisRect.position = rectPos;
		Vector3 loadingPos = LevelTransitioner.transitioner.loadingContainer.position;
		loadingPos.x = Camera.main.transform.position.x;
		loadingPos.y = Camera.main.transform.position.y;
		LevelTransitioner.transitioner.loadingContainer.position = loadingPos;
	}
	
	public void Update ()
	{
		if(gameObject.name.Contains("level_button"))
		{
			// Resets once all fingers lift, so the next tap counts as a press again.
			if(Input.touchCount < 1)
			{
				wasFingerMoved = false;
			}
			else if (Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				wasFingerMoved = true;
			}
		}
		
		//quit the game when the user uses the back button on the lvl selector
		if (SceneManager.GetActiveScene().name == "level_select")
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				Application.Quit();
			}
		}
		
		//if the transition image fully covers the screen
		if (LevelTransitioner.transitioner.thisRect.sizeDelta.x > transitionMax)
		{
			//check if the user wants to restart the level
			if (shouldRestart == true && didTriggerLevelChange == true)
			{
				SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
				// Flags are cleared at once so the load is not requested again on later frames.
				shouldRestart = false;
				didTriggerLevelChange = false;
			}
			
			//check if the user wants to change level
			if (levelToChangeTo > -1 && SceneManager.sceneCountInBuildSettings > levelToChangeTo && levelToChangeTo >= 0 && didTriggerLevelChange == true && canChangeLevel == true)
			{
				SceneManager.LoadSceneAsync(levelToChangeTo);
				// Blocks further loads from this navigator until re-enabled.
				canChangeLevel = false;
				didTriggerLevelChange = false;
			}
		}
	}
}
