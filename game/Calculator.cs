/*
 * Runs a puzzle in which the player links integer tiles through operator tiles: each link is
 * checked with 2D raycasts, its arithmetic is evaluated, the shown result counts toward the value,
 * and the board is judged won or lost. SendHitMessage fills a first integer slot and, when a valid
 * second integer is hit, FinishConnection picks the operator between them and checks whether any
 * move remains. Public methods such as TrackActiveInteger, TrackActiveOperator, SetCalcResult,
 * SetStartObject and ResetCalculator let callers grow the chain lists and set the running result.
 * Each frame, once generation is idle, Update counts integers once and, when all of them are
 * active, scores the result against zero and the stored scores and saves progress; it then steps
 * the displayed number toward calcResult.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class Calculator : MonoBehaviour
{
	private LineMover LineMoverScript;
	private Celebration celebration;
	private GameObject GameManager;
	private int amountOfFluffLevels = 2;
	private int levelId;
	private Text consoleText;
	private bool isGamePaused;
	private bool shouldCelebrate = true;
	private Button nextButton;
	
	[HideInInspector]
	public Animator hintButtonAnim;
	
	private Animator restartBtnAnim;
	private float btnPopTime;
	private string calcString = "Put something together!";
	private string calculatingString = string.Empty;
	private float calculateTimer;
	/// <summary>
	/// Sentinel meaning "no value". calcResult and calculatingInt start with it, ParseNumber and
	/// CalculateResult return it on failure, and Update compares against it with
	/// Mathf.Approximately.
	/// </summary>
	private float calcResultNull = -9999f;
	/// <summary>
	/// Final value of the current chain, written through SetCalcResult; Update scores it and
	/// animates the display toward it.
	/// </summary>
	private float calcResult = -9999f;
	/// <summary>
	/// Number currently shown on the score text; Update moves it toward calcResult by at most 1 per
	/// tick to animate counting.
	/// </summary>
	private float calculatingInt = -9999f;
	/// <summary>
	/// Set by FinishConnection so the next counting tick waits a delay scaled by the distance still
	/// to cover.
	/// </summary>
	private bool shouldCount;
	private float highScore;
	private float highestScore;
	/// <summary>
	/// These three texts form the pending link; an empty string marks an unfilled slot, which
	/// SendHitMessage, GetFirstInt and GetSecondInt test.
	/// </summary>
	private string firstIntStr = string.Empty;
	private string @operator = string.Empty;
	private string secondIntStr = string.Empty;
	private GameObject firstIntObj;
	private GameObject secondIntObj;
	private GameObject operatorObj;
	/// <summary>
	/// Placeholder created in Start so the object slots hold a real object rather than null,
	/// letting GetInstanceID and tag checks work before any link exists.
	/// </summary>
	private GameObject emptyGmObj;
	public LayerMask operatorLayerMask;
	public LayerMask integerLayerMask;
	/// <summary>
	/// Lets SendHitMessage ignore an integer that is hit twice in a row.
	/// </summary>
	private GameObject lastHitObject;
	/// <summary>
	/// Integer the next link must begin from, copied from secondIntObj by SetStartObject; null lets
	/// any integer start.
	/// </summary>
	private GameObject startObject;
	private bool areIntegersCounted;
	private GameObject[] integersInLevel;
	private int integersInLevelAmount;
	/// <summary>
	/// Integers joined into the chain in join order; Update compares its length with
	/// integersInLevelAmount to tell when the board is full.
	/// </summary>
	private UnityScript.Lang.Array activeIntegers;
	/// <summary>
	/// Integers and operators in join order, read back as an array through GetActiveObjects.
	/// </summary>
	private UnityScript.Lang.Array activeObjects;
	private UnityScript.Lang.Array celebrationOrder;
	
	[HideInInspector]
	public int voiceIndex;
	
	public AudioClip[] voices;
	public AudioClip[] failVoices;
	private bool isFailVoiceSet;
	public Dictionary<string, object> @params = new Dictionary<string, object>();
	
	/// <summary>
	/// Finds scene objects by name, so objects named score_text and restart_button must exist,
	/// while the hint button is optional. The build index serves as the level id for every stored
	/// score lookup.
	/// </summary>
	public virtual void Start()
	{
		GameManager = GameObject.Find("GameManager");
		LineMoverScript = GetComponent<LineMover>();
		celebration = GetComponent<Celebration>();
		consoleText = GameObject.Find("score_text").GetComponent<Text>();
		if (GameObject.Find("top_menu_level/hint_button") != null)
		{
			hintButtonAnim = GameObject.Find("top_menu_level/hint_button").GetComponent<Animator>();
		}
		
		levelId = UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
		emptyGmObj = new GameObject();
		firstIntObj = emptyGmObj;
		secondIntObj = emptyGmObj;
		operatorObj = emptyGmObj;
		lastHitObject = emptyGmObj;
		activeIntegers = new UnityScript.Lang.Array();
		activeObjects = new UnityScript.Lang.Array();
		restartBtnAnim = GameObject.Find("restart_button").GetComponent<Animator>();
		btnPopTime = Time.time + 3;
		highestScore = MainGameControl.control.GetHighestScoreById(levelId);
		highScore = MainGameControl.control.GetHighScore();
	}
	
	/// <summary>
	/// Snapshots every integer-tagged object. Update calls this once after generation ends, so
	/// integers added later are not counted.
	/// </summary>
	public virtual void CountIntegers()
	{
		integersInLevel = GameObject.FindGameObjectsWithTag(TagLibrary.integer);
		integersInLevelAmount = integersInLevel.Length;
	}
	
	public virtual void Update()
	{
		// Nothing runs while a generator exists and is still generating, which keeps the count
		// below from seeing a half-built board.
		if ((GeneratorManager.genManager == null) || !GeneratorManager.genManager.isGenerating)
		{
			if (!areIntegersCounted)
			{
				CountIntegers();
				areIntegersCounted = true;
			}
			
			// The board is finished only when every counted integer has joined the chain.
			if (AreAllIntegersActive())
			{
				Debug.Log("WE WON");
				if (isZeroReached())
				{
					bool New = false;
					Dictionary<string, object> solutionParams = new Dictionary<string, object>();
					// shouldCelebrate limits the celebration, the new-solution check and the pause
					// to one frame; the rest of this block still runs on every later frame.
					if (shouldCelebrate)
					{
						celebration.Celebrate();
						CheckIfSolutionIsNew();
						shouldCelebrate = false;
						PauseGame();
						New = true;
						solutionParams.Add("Current Level", levelId);
					}
					
					// Only levels before the last scene in the build unlock a next level, and
					// reachedLevel is raised and saved only while it is behind this one.
					if (levelId < (UnityEngine.SceneManagement.SceneManager.sceneCountInBuildSettings - 1))
					{
						if (MainGameControl.control.thisPlayerData.reachedLevel < (levelId + 1))
						{
							MainGameControl.control.updateNextLevel = true;
							MainGameControl.control.updateZeroReached = true;
							MainGameControl.control.thisPlayerData.reachedLevel = levelId + 1;
							MainGameControl.control.UpdateTotalScore();
							MainGameControl.control.SavePlayerData();
						}
						
						if (MainGameControl.control.GetSolutionsFoundAmountById(levelId) == MainGameControl.control.solutionCount)
						{
							MainGameControl.control.updateSolutionsFound = true;
							New = true;
							solutionParams.Add("All solutions found", levelId);
						}
					}
					
					if (New)
					{
						Analytics.CustomEvent("Level Completed", solutionParams);
					}
					
					// In generated scenes a finished board asks for a new seed; the counter rises
					// only while no seed was already requested, so it increases once per finished
					// board.
					if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Contains("generative") 
						&& (GeneratorManager.genManager != null))
					{
						if (!GeneratorManager.genManager.shouldSetSeed)
						{
							Debug.Log("Increase scenesSinceDonationRequest");
							MainGameControl.control.thisPlayerData.scenesSinceDonationRequest = MainGameControl.control.thisPlayerData.scenesSinceDonationRequest + 1;
						}
						
						GeneratorManager.genManager.shouldSetSeed = true;
					}
				}
				
				// Runs only if the zero branch above has not already celebrated this board, and
				// never in scene_02, scene_03 or scene_04.
				if (isHighScoreReached() && shouldCelebrate)
				{
					if (!(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "scene_02"))
					{
						if (!(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "scene_03"))
						{
							if (!(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "scene_04"))
							{
								celebration.Celebrate();
								shouldCelebrate = false;
								PauseGame();
								// Flags a highest-score update only while the player's stored best
								// for this level differs from the level's highest score.
								if (MainGameControl.control.GetHighScoreById(levelId) != MainGameControl.control.GetHighestScoreById(levelId))
								{
									MainGameControl.control.updateHighestScore = true;
								}
								
								Dictionary<string, object> solutionParams = new Dictionary<string, object>();
								solutionParams.Add("Current Level", levelId);
								Analytics.CustomEvent("Highest Score Reached", solutionParams);
							}
						}
					}
				}
				
				// A stored high score of -9999 means none exists; otherwise the result is saved
				// only when its magnitude is larger. With highScore -3 and calcResult 5 it is
				// saved, since 3 < 5. A NaN result, such as a remainder by zero, is never saved.
				if (!float.IsNaN(calcResult) && (Mathf.Approximately(highScore, -9999f) || !(Math.Abs(highScore) >= Math.Abs(calcResult))))
				{
					highScore = MainGameControl.control.SaveHighScore(calcResult);
					MainGameControl.control.UpdateTotalScore();
				}
				
				// A full board that reaches neither zero nor the highest magnitude is lost. In
				// scene_02, scene_03 and scene_04, reaching zero without also matching the highest
				// score calls PlayerHasLost as well.
				if (!isZeroReached() && !isHighScoreReached())
				{
					PlayerHasLost();
				}
				else
				{
					if (!isHighScoreReached() && ((UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "scene_02") || (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "scene_03") || (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "scene_04")))
					{
						PlayerHasLost();
					}
				}
			}
			else
			{
				// Before the board is full, a sentinel result clears the displayed text.
				if (Mathf.Approximately(calcResult, calcResultNull))
				{
					calculatingString = string.Empty;
				}
			}
			
			if (Time.time > calculateTimer)
			{
				// The first tick after a result arrives starts counting from 0 instead of from the
				// sentinel.
				if (Mathf.Approximately(calculatingInt, calcResultNull) && !Mathf.Approximately(calcResult, calcResultNull))
				{
					calculatingInt = 0;
				}
				
				// Moves a whole step of 1 while at least 1 away, otherwise the remaining fraction,
				// so the counter lands exactly on the result. With 3 shown and a result of 0.5,
				// the distance goes 2.5 to 2, 1.5 to 1, then 0.5 becomes a fractional step to 0.5.
				float distanceBetweenNums = calculatingInt - calcResult;
				if (distanceBetweenNums > 1f || Mathf.Approximately(distanceBetweenNums, 1f))
				{
					calculatingInt = calculatingInt - 1;
				}
				else
				{
					if (!(distanceBetweenNums <= 0) && !(distanceBetweenNums >= 1f))
					{
						calculatingInt = calculatingInt - distanceBetweenNums;
					}
					else
					{
						if (distanceBetweenNums < -1f || Mathf.Approximately(distanceBetweenNums, -1f))
						{
							calculatingInt = calculatingInt + 1;
						}
						else
						{
							if (!(distanceBetweenNums >= 0) && !(distanceBetweenNums <= -1f))
							{
								calculatingInt = calculatingInt + -distanceBetweenNums;
							}
						}
					}
				}
				
				// Right after a link the next tick waits 0.3 s divided by the distance measured
				// before this step; a distance of 6 gives 0.05 s, so bigger jumps count faster.
				// Otherwise ticks come every 0.01 s.
				if (((!Mathf.Approximately(calcResult, calcResultNull) && !Mathf.Approximately(calculatingInt, calcResultNull)) && (Math.Abs(distanceBetweenNums) != 0)) 
					&& shouldCount)
				{
					calculateTimer = Time.time + (0.3f / Math.Abs(distanceBetweenNums));
					shouldCount = false;
				}
				else
				{
					if (Mathf.Approximately(calcResult, calculatingInt))
					{
						calculateTimer = Time.time + 0.01f;
					}
					else
					{
						calculateTimer = Time.time + 0.01f;
					}
				}
			}
			
			if (!Mathf.Approximately(calculatingInt, calcResultNull))
			{
				// Infinite results are shown as symbols rather than counted toward.
				if (float.IsPositiveInfinity(calcResult))
				{
					calculatingString = "∞";
				}
				else
				{
					if (float.IsNegativeInfinity(calcResult))
					{
						calculatingString = "-∞";
					}
					else
					{
						// Whole results show the counter as is, and fractional ones use two
						// decimals. "#.00" drops the leading zero, so it is put back: 0.5 formats
						// as ".50" and shows "0.50", and -0.5 formats as "-.50", which becomes
						// "-0.50".
						if (Mathf.Approximately(calcResult, Mathf.RoundToInt(calcResult)))
						{
							calculatingString = calculatingInt.ToString();
						}
						else
						{
							// A fractional result within 0.00001 of zero shows as 0.
							if (isZeroReached())
							{
								calculatingString = "0";
							}
							else
							{
								if ((calculatingInt < 1) && (calculatingInt > 0))
								{
									calculatingString = "0" + calculatingInt.ToString("#.00");
								}
								else
								{
									if ((calculatingInt > -1) && (calculatingInt < 0))
									{
										calculatingString = calculatingInt.ToString("#.00");
										calculatingString = "-0" + calculatingString.Substring(1, (calculatingString.Length - 1));
									}
									else
									{
										calculatingString = calculatingInt.ToString("#.00");
									}
								}
							}
						}
					}
				}
			}
			
			if (consoleText != null)
			{
				// Writes only on change and never writes the sentinel's own text.
				if ((consoleText.text != calculatingString) && (calculatingString != calcResultNull.ToString()))
				{
					consoleText.text = calculatingString;
				}
			}
		}
	}
	
	/// <summary>
	/// Marks each active integer to play its fail voice and counts them in voiceIndex, but only on
	/// this instance's first loss; Lament runs on every call, and Update calls this every frame
	/// while a lost board stays full.
	/// </summary>
	public virtual void PlayerHasLost()
	{
		voiceIndex = 0;
		GameObject[] activeObjects = GetActiveObjects();
		if (!isFailVoiceSet)
		{
			for (int i = 0; i < activeObjects.Length; i++)
			{
				if (activeObjects[i].tag == TagLibrary.integer)
				{
					activeObjects[i].GetComponent<ColorDecider>().SetFailVoice();
					activeObjects[i].GetComponent<ColorDecider>().shouldPlayFailVoice = true;
					voiceIndex = voiceIndex + 1;
				}
			}
			
			isFailVoiceSet = true;
		}
		
		celebration.Lament();
	}
	
	/// <summary>
	/// Stores each distinct solution per level as "id | A:B:C". The first time, "3 | " is stripped
	/// to "", the split gives one piece, and the new key is saved with a count of "3, 1". The next
	/// time, "3 | A:" becomes "A:", the split gives two pieces, and B is appended with a count of
	/// "3, 2". The trailing empty piece makes the count include the solution being added.
	/// </summary>
	public virtual void CheckIfSolutionIsNew()
	{
		string levelSolutionsFound = string.Empty;
		if ((MainGameControl.control.thisPlayerData.solutionsFound.Length > levelId) && (MainGameControl.control.thisPlayerData.solutionsFound[levelId] != string.Empty))
		{
			levelSolutionsFound = levelSolutionsFound + (MainGameControl.control.thisPlayerData.solutionsFound[levelId] + ":");
		}
		else
		{
			levelSolutionsFound = levelSolutionsFound + levelId;
			levelSolutionsFound = levelSolutionsFound + " | ";
		}
		
		string solutionFound = string.Empty;
		GameObject[] activeObjects = GetActiveObjects();
		for (int i = 0; i < activeObjects.Length; i++)
		{
			if (activeObjects[i].tag == TagLibrary.integer)
			{
				// The key is the joined integers' positions in join order with spaces removed, so
				// the same tiles linked in another order count as a different solution.
				solutionFound = solutionFound + Regex.Replace(activeObjects[i].transform.position.ToString(), " ", string.Empty);
			}
		}
		
		string levelSolutionsString = "\\d+ \\| ";
		Regex levelSolutionsRegex = new Regex(levelSolutionsString);
		string levelSolutionsStringResult = levelSolutionsRegex.Replace(levelSolutionsFound, string.Empty);
		string solutionsSeperator = ":";
		string[] allLevelSolutions = Regex.Split(levelSolutionsStringResult, solutionsSeperator);
		bool IsTheSame = false;
		for (int i = 0; i < allLevelSolutions.Length; i++)
		{
			if (allLevelSolutions[i] == solutionFound)
			{
				IsTheSame = true;
			}
		}
		
		if (!IsTheSame)
		{
			levelSolutionsFound = levelSolutionsFound + solutionFound;
			MainGameControl.control.thisPlayerData.solutionsFound[levelId] = levelSolutionsFound;
			MainGameControl.control.thisPlayerData.solutionsFoundAmount[levelId] = (levelId + ", ") + allLevelSolutions.Length;
			MainGameControl.control.UpdateTotalScore();
			MainGameControl.control.SavePlayerData();
		}
	}
	
	/// <summary>
	/// After a link, loses the game when no inactive integer other than the two just joined can be
	/// reached from toObject through exactly one operator with no integer between. The check is
	/// skipped when the active count is one less than the level's integer count, or when the level
	/// has exactly two integers.
	/// </summary>
	public virtual void AreThereNoMoreOptionsFromHere(GameObject fromObject, GameObject toObject)
	{
		if ((activeIntegers.length != (integersInLevel.Length - 1)) && (integersInLevel.Length != 2))
		{
			bool oneOptionLeft = false;
			for (int i = 0; i < integersInLevel.Length; i++)
			{
				if ((!CheckIfIntegerIsActive(integersInLevel[i]) && (integersInLevel[i].GetInstanceID() != fromObject.GetInstanceID())) 
					&& (integersInLevel[i].GetInstanceID() != toObject.GetInstanceID()))
				{
					if (CheckForInBetweenOperator(toObject.transform.position, integersInLevel[i].transform.position) && !CheckForInBetweenInteger(toObject, integersInLevel[i]))
					{
						oneOptionLeft = true;
					}
				}
			}
			
			if (!oneOptionLeft)
			{
				PlayerHasLost();
			}
		}
	}
	
	/// <summary>
	/// Pausing only blocks integer hits in SendHitMessage; Update keeps scoring and animating.
	/// </summary>
	public virtual void PauseGame()
	{
		isGamePaused = true;
	}
	
	public virtual void UnpauseGame()
	{
		isGamePaused = false;
	}
	
	public virtual void SendHitMessage(GameObject hitObject)
	{
		string hitText = null;
		// Fraction tiles spread their value over several child texts, which are concatenated in
		// child order.
		if (hitObject.transform.parent.name.Contains("fraction_number"))
		{
			Text[] components = hitObject.transform.GetComponentsInChildren<Text>();
			for (int i = 0; i < components.Length; i++)
			{
				hitText = hitText + components[i].text;
			}
		}
		else
		{
			hitText = hitObject.transform.GetComponentInChildren<Text>().text;
		}
		
		// Integer hits count only while unpaused and when they differ from the object hit last.
		if (((hitObject.tag == TagLibrary.integer) && !isGamePaused) && (hitObject.GetInstanceID() != lastHitObject.GetInstanceID()))
		{
			// An empty first slot means this hit starts a link. With no active integers any
			// integer may start and its voice is queued. Later starts must be startObject when one
			// is set, and otherwise an inactive integer.
			if ((firstIntStr == string.Empty) && (hitObject != firstIntObj))
			{
				if ((startObject == null) || (startObject == hitObject))
				{
					if (activeIntegers.length == 0)
					{
						firstIntObj = hitObject;
						voiceIndex = 1;
						hitObject.GetComponent<ColorDecider>().shouldPlayVoice = true;
						firstIntStr = hitText;
					}
					else
					{
						if (!CheckIfIntegerIsActive(hitObject) || (hitObject == startObject))
						{
							firstIntObj = hitObject;
							firstIntStr = hitText;
						}
					}
				}
			}
			else
			{
				// A second integer completes the link only if it is different, inactive, and
				// reached through exactly one operator with no integer between.
				if ((secondIntStr == string.Empty) && ((hitObject != secondIntObj) && (hitObject != firstIntObj)))
				{
					if (activeIntegers.length == 0)
					{
						if (CheckForInBetweenOperator(firstIntObj.transform.position, hitObject.transform.position) && !CheckForInBetweenInteger(firstIntObj, hitObject))
						{
							FinishConnection(hitObject, hitText);
						}
					}
					else
					{
						if (!CheckIfIntegerIsActive(hitObject))
						{
							if (CheckForInBetweenOperator(firstIntObj.transform.position, hitObject.transform.position) && !CheckForInBetweenInteger(firstIntObj, hitObject))
							{
								FinishConnection(hitObject, hitText);
							}
						}
					}
				}
			}
		}
		
		lastHitObject = hitObject;
		// calcString is refreshed on every hit, integer or not.
		calcString = calcResult.ToString();
	}
	
	/// <summary>
	/// secondIntObj is set first because SetInBetweenOperator and AreThereNoMoreOptionsFromHere
	/// both read it. shouldCount then makes the next counting tick use the distance-scaled delay.
	/// </summary>
	public virtual void FinishConnection(GameObject hitObj, string hitText)
	{
		secondIntObj = hitObj;
		voiceIndex = voiceIndex + 1;
		hitObj.GetComponent<ColorDecider>().shouldPlayVoice = true;
		secondIntStr = hitText;
		secondIntObj.GetComponent<ColorDecider>().MakeNexus();
		SetInBetweenOperator();
		AreThereNoMoreOptionsFromHere(firstIntObj, secondIntObj);
		shouldCount = true;
	}
	
	/// <summary>
	/// Adds an integer to both chain lists once, colours it active and reports it to the
	/// celebration order; an integer that is already active is ignored.
	/// </summary>
	public virtual void TrackActiveInteger(GameObject givenInt)
	{
		if (activeIntegers.length < 1)
		{
			activeIntegers.Push(givenInt);
			MakeObjectActiveColor(givenInt);
			activeObjects.Push(givenInt);
			celebration.UpdateCelebrationOrder(givenInt);
		}
		else
		{
			if (!CheckIfIntegerIsActive(givenInt))
			{
				activeIntegers.Push(givenInt);
				MakeObjectActiveColor(givenInt);
				activeObjects.Push(givenInt);
				celebration.UpdateCelebrationOrder(givenInt);
			}
		}
	}
	
	/// <summary>
	/// Operators enter activeObjects only once, but UpdateCelebrationOrder runs on every call,
	/// repeats included.
	/// </summary>
	public virtual void TrackActiveOperator(GameObject givenObject)
	{
		if (activeObjects.length < 1)
		{
			activeObjects.Push(givenObject);
		}
		else
		{
			if (!CheckIfObjectIsActive(givenObject))
			{
				activeObjects.Push(givenObject);
			}
		}
		
		celebration.UpdateCelebrationOrder(givenObject);
	}
	
	public virtual void MakeObjectActiveColor(GameObject objectToColor)
	{
		ColorDecider getColorDecider = objectToColor.GetComponent<ColorDecider>();
		getColorDecider.MakeActive();
	}
	
	/// <summary>
	/// Linear scan using Unity's GameObject equality. The return on the last element reports
	/// whether any element matched.
	/// </summary>
	public virtual bool CheckIfIntegerIsActive(GameObject checkingInt)
	{
		bool isIntegerActive = false;
		if (activeIntegers != null && activeIntegers.length > 0)
		{
			for (int i = 0; i < activeIntegers.length; i++)
			{
				if (checkingInt == activeIntegers[i])
				{
					isIntegerActive = true;
				}
				
				if (i == (activeIntegers.length - 1))
				{
					return isIntegerActive;
				}
			}
		}
		else
		{
			return false;
		}
		
		return false;
	}
	
	public virtual bool CheckIfObjectIsActive(GameObject checkingObj)
	{
		bool isObjectActive = false;
		if (activeObjects.length > 0)
		{
			for (int i = 0; i < activeObjects.length; i++)
			{
				if (checkingObj == activeObjects[i])
				{
					isObjectActive = true;
				}
				
				if (i == (activeObjects.length - 1))
				{
					return isObjectActive;
				}
			}
		}
		else
		{
			return false;
		}
		
		return false;
	}
	
	/// <summary>
	/// Casts a 2D ray over the exact distance from the first point to the second, ignoring z,
	/// against operatorLayerMask. Returns true only when exactly one collider is hit and it is
	/// tagged as an operator, so two operators or none give false.
	/// </summary>
	public virtual bool CheckForInBetweenOperator(Vector3 firstObject, Vector3 secondObject)
	{
		Vector2 point1 = new Vector2(firstObject.x, firstObject.y);
		Vector2 point2 = new Vector2(secondObject.x, secondObject.y);
		Vector2 dir = point1 - point2;
		float distance = dir.magnitude;
		// dir points from the second point to the first, so dividing by the negative length gives
		// the unit vector from first to second.
		Vector2 dirNorm = dir / (distance * -1);
		RaycastHit2D[] hit = Physics2D.RaycastAll(point1, dirNorm, distance, operatorLayerMask);
		bool inbetween = false;
		if (hit.Length == 1)
		{
			for (int i = 0; i < hit.Length; i++)
			{
				RaycastHit2D tempRay = hit[i];
				if (tempRay.collider != null)
				{
					if (tempRay.collider.gameObject.tag == TagLibrary.@operator)
					{
						inbetween = true;
					}
					else
					{
						inbetween = false;
					}
				}
				else
				{
					inbetween = false;
				}
			}
		}
		else
		{
			inbetween = false;
		}
		
		return inbetween;
	}
	
	/// <summary>
	/// Uses the same ray on integerLayerMask. Hits on the two end objects are ignored, another
	/// integer-tagged hit sets the result to true, and a hit with any other tag sets it to false.
	/// </summary>
	public virtual bool CheckForInBetweenInteger(GameObject firstObject, GameObject secondObject)
	{
		Vector2 point1 = new Vector2(firstObject.transform.position.x, firstObject.transform.position.y);
		Vector2 point2 = new Vector2(secondObject.transform.position.x, secondObject.transform.position.y);
		Vector2 dir = point1 - point2;
		float distance = dir.magnitude;
		Vector2 dirNorm = dir / (distance * -1);
		RaycastHit2D[] hit = Physics2D.RaycastAll(point1, dirNorm, distance, integerLayerMask);
		bool inbetween = false;
		if (hit.Length > 0)
		{
			for (int i = 0; i < hit.Length; i++)
			{
				RaycastHit2D tempRay = hit[i];
				if (tempRay.collider != null)
				{
					if (tempRay.collider.gameObject.tag == TagLibrary.integer)
					{
						if ((tempRay.collider.gameObject != firstObject) && (tempRay.collider.gameObject != secondObject))
						{
							inbetween = true;
						}
					}
					else
					{
						inbetween = false;
					}
				}
				else
				{
					inbetween = false;
				}
			}
		}
		else
		{
			return false;
		}
		
		return inbetween;
	}
	
	public virtual void SetInBetweenOperator()
	{
		Vector2 point1 = new Vector2(firstIntObj.transform.position.x, firstIntObj.transform.position.y);
		Vector2 point2 = new Vector2(secondIntObj.transform.position.x, secondIntObj.transform.position.y);
		Vector2 dir = point1 - point2;
		float distance = dir.magnitude;
		Vector2 dirNorm = dir / (distance * -1);
		RaycastHit2D hit = Physics2D.Raycast(point1, dirNorm, distance, operatorLayerMask);
		if ((hit.collider != null) && (hit.collider.gameObject.tag == TagLibrary.@operator))
		{
			operatorObj = hit.collider.gameObject;
			@operator = operatorObj.transform.GetComponentInChildren<Text>().text;
			MakeObjectActiveColor(firstIntObj);
			if ((activeIntegers.length + 2) == integersInLevelAmount)
			{
				MakeObjectActiveColor(secondIntObj);
			}
		}
	}
	
	/// <summary>
	/// Each overload turns tiles or raw texts into numbers with ParseNumber and applies
	/// CalculateResult; the float overloads continue a running result.
	/// </summary>
	public virtual float PrepareCalculateResult(GameObject startObj, GameObject endObj, string @operator)
	{
		string firstIntString = CreateFloatString(startObj);
		string secondIntString = CreateFloatString(endObj);
		float startNum = ParseNumber(firstIntString);
		float endNum = ParseNumber(secondIntString);
		return CalculateResult(startNum, endNum, @operator);
	}
	
	public virtual float PrepareCalculateResult(float startResult, GameObject endObj, string @operator)
	{
		string endIntString = CreateFloatString(endObj);
		float endNum = ParseNumber(endIntString);
		return CalculateResult(startResult, endNum, @operator);
	}
	
	public virtual float PrepareCalculateResult(string start, string end, string @operator)
	{
		float startNum = ParseNumber(start);
		float endNum = ParseNumber(end);
		return CalculateResult(startNum, endNum, @operator);
	}
	
	public virtual float PrepareCalculateResult(float startResult, string end, string @operator)
	{
		float endNum = ParseNumber(end);
		return CalculateResult(startResult, endNum, @operator);
	}
	
	/// <summary>
	/// Extracts the same text as SendHitMessage, but also works for an object with no parent.
	/// </summary>
	public virtual string CreateFloatString(GameObject gmObj)
	{
		string returnString = string.Empty;
		if ((gmObj.transform.parent != null) && gmObj.transform.parent.name.Contains("fraction_number"))
		{
			Text[] components = gmObj.transform.GetComponentsInChildren<Text>();
			for (int i = 0; i < components.Length; i++)
			{
				returnString = returnString + components[i].text;
			}
		}
		else
		{
			returnString = gmObj.transform.GetComponentInChildren<Text>().text;
		}
		
		return returnString;
	}
	
	/// <summary>
	/// Text without an em dash goes through float.TryParse, and a failure returns the sentinel.
	/// Text with one is a fraction: removing "—digits" keeps the numerator and removing "digits—"
	/// keeps the denominator, so "3—4" gives 3 / 4 = 0.75. If either side fails to parse, the
	/// result stays 0.
	/// </summary>
	public virtual float ParseNumber(string numStr)
	{
		float ipart;
		float fpart;
		string integerPartString = "\\—\\d+";
		Regex integerPart = new Regex(integerPartString);
		string fracPartString = "\\d+\\—";
		Regex fracPart = new Regex(fracPartString);
		float parsedNumber = 0;
		if (!numStr.Contains("—"))
		{
			if (!float.TryParse(numStr, out parsedNumber))
			{
				return calcResultNull;
			}
		}
		else
		{
			string integerString = integerPart.Replace(numStr, string.Empty);
			string fracString = fracPart.Replace(numStr, string.Empty);
			if (float.TryParse(integerString, out ipart) && float.TryParse(fracString, out fpart))
			{
				parsedNumber = ipart / fpart;
			}
		}
		
		return parsedNumber;
	}
	
	/// <summary>
	/// Maps each operator symbol to its arithmetic; an unknown symbol returns the sentinel.
	/// </summary>
	public virtual float CalculateResult(float firstNum, float secondNum, string @operator)
	{
		if (@operator == "-")
		{
			return firstNum - secondNum;
		}
		else
		{
			if (@operator == "+")
			{
				return firstNum + secondNum;
			}
			else
			{
				if (@operator == "×")
				{
					// Infinity times zero is defined as 0 here, where plain float multiplication
					// would give NaN.
					if (float.IsPositiveInfinity(firstNum) || float.IsNegativeInfinity(firstNum))
					{
						if (Mathf.Approximately(secondNum, 0))
						{
							return 0;
						}
					}
					
					if (float.IsPositiveInfinity(secondNum) || float.IsNegativeInfinity(secondNum))
					{
						if (Mathf.Approximately(firstNum, 0))
						{
							return 0;
						}
					}
					
					return firstNum * secondNum;
				}
				else
				{
					if (@operator == "÷")
					{
						// 0 ÷ 0 returns positive infinity; other divisions follow float rules, so
						// 5 ÷ 0 is +∞ and -5 ÷ 0 is -∞.
						if (!((firstNum == 0) && (secondNum == 0)))
						{
							return firstNum / secondNum;
						}
						else
						{
							return float.PositiveInfinity;
						}
					}
					else
					{
						if (@operator == "%")
						{
							// C# float remainder keeps the first operand's sign, so -7 % 3 is -1;
							// a zero divisor gives NaN, which Update does not save as a high
							// score.
							return firstNum % secondNum;
						}
						else
						{
							if (@operator == "½")
							{
								// Midpoint of the two operands: 2 and 8 give 5.
								return Mathf.Lerp(firstNum, secondNum, 0.5f);
							}
							else
							{
								if (@operator == "∆")
								{
									return Math.Abs(firstNum - secondNum);
								}
								else
								{
									if (@operator == "√")
									{
										// The secondNum-th root, taken as a power of 1 /
										// secondNum, so 27 and 3 give about 3.
										return Mathf.Pow(firstNum, (1 / secondNum));
									}
									else
									{
										if (@operator == "^")
										{
											return Mathf.Pow(firstNum, secondNum);
										}
										else
										{
											return calcResultNull;
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// calcResult is written here; Update scores and animates whatever value arrives.
	/// </summary>
	public virtual void SetCalcResult(float newResult)
	{
		calcResult = newResult;
	}
	
	/// <summary>
	/// Clears the pending link so the next hit starts a new one. The object slots go back to the
	/// placeholder rather than null, and calcString ends up empty.
	/// </summary>
	public virtual void ResetCalculator()
	{
		if ((firstIntStr != string.Empty) || (secondIntStr != string.Empty) || (@operator != string.Empty))
		{
			firstIntStr = string.Empty;
			@operator = string.Empty;
			secondIntStr = string.Empty;
		}
		
		lastHitObject = emptyGmObj;
		firstIntObj = emptyGmObj;
		secondIntObj = emptyGmObj;
		operatorObj = emptyGmObj;
		calcString = (firstIntStr + @operator) + secondIntStr;
	}
	
	/// <summary>
	/// Makes the just-linked second integer the required start of the next link, so links chain end
	/// to end.
	/// </summary>
	public virtual void SetStartObject()
	{
		startObject = secondIntObj;
	}
	
	/// <summary>
	/// Returns null rather than the placeholder while no first integer is chosen.
	/// </summary>
	public virtual GameObject GetFirstInt()
	{
		if (firstIntStr != string.Empty)
		{
			return firstIntObj;
		}
		else
		{
			return null;
		}
	}
	
	public virtual GameObject GetSecondInt()
	{
		if (secondIntStr != string.Empty)
		{
			return secondIntObj;
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// Returns first integer, operator and second integer only when all three slots hold correctly
	/// tagged objects; the placeholder is untagged, which makes this return null.
	/// </summary>
	public virtual GameObject[] GetHitObjects()
	{
		GameObject[] hitObjects = new GameObject[3];
		if (((secondIntObj.tag == TagLibrary.integer) && (firstIntObj.tag == TagLibrary.integer)) && (operatorObj.tag == TagLibrary.@operator))
		{
			hitObjects[0] = firstIntObj;
			hitObjects[1] = operatorObj;
			hitObjects[2] = secondIntObj;
			return hitObjects;
		}
		else
		{
			return null;
		}
	}
	
	public virtual bool GetPauseStatus()
	{
		return isGamePaused;
	}
	
	public virtual float GetCalcResult()
	{
		return calcResult;
	}
	
	/// <summary>
	/// Magnitudes below 0.00001 count as zero, a looser bound than Mathf.Approximately gives near
	/// 0.
	/// </summary>
	public virtual bool isZeroReached()
	{
		return Mathf.Approximately(calcResult, 0) || (Mathf.Abs(calcResult) < 0.00001f);
	}
	
	public virtual bool isZeroReached(float thisNum)
	{
		return Mathf.Approximately(thisNum, 0) || (Mathf.Abs(thisNum) < 0.00001f);
	}
	
	/// <summary>
	/// Compares magnitudes, so -12 matches a stored highest score of 12. Two infinities of either
	/// sign are tested separately because Mathf.Approximately does not treat them as equal.
	/// </summary>
	public virtual bool isHighScoreReached()
	{
		float getHighScore = MainGameControl.control.GetHighestScoreById(levelId);
		return Mathf.Approximately(Math.Abs(calcResult), Math.Abs(getHighScore)) || (float.IsPositiveInfinity(Math.Abs(calcResult)) && float.IsPositiveInfinity(Math.Abs(getHighScore)));
	}
	
	/// <summary>
	/// Same magnitude test, between the player's stored best for this level and the level's highest
	/// score.
	/// </summary>
	public virtual bool isHighScoreReachedPreviously()
	{
		float getHighestScore = MainGameControl.control.GetHighestScoreById(levelId);
		float getHighScore = MainGameControl.control.GetHighScoreById(levelId);
		return Mathf.Approximately(Math.Abs(getHighScore), Math.Abs(getHighestScore)) || (float.IsPositiveInfinity(Math.Abs(getHighScore)) && float.IsPositiveInfinity(Math.Abs(getHighestScore)));
	}
	
	public virtual GameObject GetStartObject()
	{
		if (startObject != null)
		{
			return startObject;
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// Update counts integers before calling this; a board with no integer-tagged objects would
	/// count as complete at once.
	/// </summary>
	public virtual bool AreAllIntegersActive()
	{
		return (activeIntegers != null) && (activeIntegers.length == integersInLevelAmount);
	}
	
	/// <summary>
	/// Copies the untyped list into a typed array in join order; an element that is not a
	/// GameObject would make the cast throw.
	/// </summary>
	public virtual GameObject[] GetActiveObjects()
	{
		GameObject[] gmObjects = new GameObject[activeObjects.length];
		for (int i = 0; i < activeObjects.length; i++)
		{
			gmObjects[i] = (GameObject)activeObjects[i];
		}
		
		return gmObjects;
	}
}
