/*
 * Keeps one persistent controller alive across scenes and owns the player's saved progress, a
 * PlayerData written as JSON to a file under the persistent data path. Awake sets the static
 * control reference, loads or initialises the data, then pads each per-level string array to the
 * build's scene count. Per-level values are strings prefixed with the build index, such as "7,
 * 120"; the getters strip that prefix with a regex and parse the rest, returning -9999 when the
 * entry is missing or unparsable. Every Clear, Update and Save method rewrites the whole file
 * immediately.
 */
using Boo.Lang;
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityScript.Lang;
[Serializable]
public class MainGameControl : MonoBehaviour
{
	[HideInInspector]
	public string androidGameId;

	[HideInInspector]
	public string iosGameId;

	/// <summary>
	/// Static so scripts in any scene can reach the surviving instance; set by the first Awake.
	/// </summary>
	[NonSerialized]
	public static MainGameControl control;

	/// <summary>
	/// Static so the value outlives scene loads; written through SetCameFromLevel.
	/// </summary>
	[NonSerialized]
	public static int cameFromLevel;

	private IAPController iapCon;

	[HideInInspector]
	public bool updateNextLevel;

	[HideInInspector]
	public bool updateZeroReached;

	[HideInInspector]
	public bool updateSolutionsFound;

	[HideInInspector]
	public bool updateHighestScore;

	[HideInInspector]
	public bool showLifeTutorial;

	private Regex reg;
	
	[HideInInspector]
	public int solutionCount;

	private string fileName;

	[HideInInspector]
	public PlayerData thisPlayerData;

	public MainGameControl()
	{
		androidGameId = "YOUR_ANDROID_GAME_ID";
		iosGameId = "YOUR_IOS_GAME_ID";
		fileName = "/playerData.dat";
	}

	public virtual void Awake()
	{
		// Only the first instance is kept across scene loads; any later one destroys its own
		// GameObject.
		if (control == null)
		{
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
			control = this;
		}
		else if (control != this)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
		// Start from empty arrays sized to the scene count; LoadPlayerData replaces the whole
		// object when the file parses.
		thisPlayerData = new PlayerData();
		thisPlayerData.Instantiate();
		LoadPlayerData();
		// A loaded file may leave an array null; each null array is recreated here with default
		// entries.
		if (null == thisPlayerData.highScores)
		{
			thisPlayerData.highScores = new string[SceneManager.sceneCountInBuildSettings];
			ClearHighScores();
		}
		if (null == thisPlayerData.highestScores)
		{
			thisPlayerData.highestScores = new string[SceneManager.sceneCountInBuildSettings];
			ClearHighestScores();
		}
		if (null == thisPlayerData.solutionsFound)
		{
			thisPlayerData.solutionsFound = new string[SceneManager.sceneCountInBuildSettings];
			ClearSolutionsFound();
		}
		if (null == thisPlayerData.solutionsFoundAmount)
		{
			thisPlayerData.solutionsFoundAmount = new string[SceneManager.sceneCountInBuildSettings];
			ClearSolutionsFoundAmount();
		}
		if (null == thisPlayerData.possibleSolutionsAmount)
		{
			thisPlayerData.possibleSolutionsAmount = new string[SceneManager.sceneCountInBuildSettings];
			ClearPossibleSolutionsAmount();
		}
		// Adding scenes to the build leaves saved arrays shorter than the scene count; the Update
		// methods grow them while keeping existing entries.
		if (thisPlayerData.highScores.Length < SceneManager.sceneCountInBuildSettings)
		{
			UpdateHighScores();
		}
		if (thisPlayerData.highestScores.Length < SceneManager.sceneCountInBuildSettings)
		{
			UpdateHighestScores();
		}
		if (thisPlayerData.solutionsFound.Length < SceneManager.sceneCountInBuildSettings)
		{
			UpdateSolutionsFound();
		}
		if (thisPlayerData.solutionsFoundAmount.Length < SceneManager.sceneCountInBuildSettings)
		{
			UpdateSolutionsFoundAmount();
		}
		if (thisPlayerData.possibleSolutionsAmount.Length < SceneManager.sceneCountInBuildSettings)
		{
			UpdatePossibleSolutionsAmount();
		}
	}

	public virtual void Start()
	{
		// GetString returns an empty string for a key that was never set, so both settings default
		// to "true" on first launch.
		if (PlayerPrefs.GetString("isSoundOn") == string.Empty)
		{
			PlayerPrefs.SetString("isSoundOn", "true");
		}
		if(PlayerPrefs.GetString("isVibeOn") == string.Empty)
		{
			PlayerPrefs.SetString("isVibeOn", "true");
		}
		iapCon = GetComponent<IAPController>();
		if (iapCon != null)
		{
			// Purchases reported by the IAP controller mark the player as a donor and save.
			iapCon.OnProcessPurchase += RegisterDonation;
		}
		UpdateTotalScore();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	/// <summary>
	/// Resets every saved field to its defaults; each of the eight Clear calls saves, so the file
	/// is written eight times.
	/// </summary>
	public virtual void InitializePlayerData()
	{
		ClearReachedLevel();
		ClearTotalScore();
		ClearHighScores();
		ClearHighestScores();
		ClearSolutionsFound();
		ClearSolutionsFoundAmount();
		ClearPossibleSolutionsAmount();
		ClearDonation();
	}

	public virtual void SavePlayerData()
	{
		// Serialises the whole PlayerData to JSON and overwrites the file on each call.
		File.WriteAllText(Application.persistentDataPath + fileName, JsonUtility.ToJson(thisPlayerData));
	}

	public virtual void LoadPlayerData()
	{
		if (File.Exists(Application.persistentDataPath + fileName))
		{
			PlayerData playerData = null;
			try
			{
				// JsonUtility throws ArgumentException on malformed JSON; that case and a null
				// result both fall back to InitializePlayerData, which resets and saves defaults.
				playerData = JsonUtility.FromJson<PlayerData>(File.ReadAllText(Application.persistentDataPath + fileName));
			}
			catch (ArgumentException)
			{
			}
			if (playerData != null)
			{
				thisPlayerData = playerData;
			}
			else
			{
				InitializePlayerData();
			}
		}
		else
		{
			InitializePlayerData();
		}
	}

	public virtual void RegisterDonation()
	{
		thisPlayerData.userHasDonated = true;
		SavePlayerData();
	}

	public virtual void ClearReachedLevel()
	{
		// UpdateTotalScore subtracts one from reachedLevel, so a fresh profile with level 1 scores
		// 0 from progress.
		thisPlayerData.reachedLevel = 1;
		SavePlayerData();
	}

	public virtual void ClearTotalScore()
	{
		thisPlayerData.totalScore = 0;
		SavePlayerData();
	}

	public virtual void ClearDonation()
	{
		thisPlayerData.scenesSinceDonationRequest = 0;
		thisPlayerData.userHasDonated = false;
		SavePlayerData();
	}

	public virtual void UpdateTotalScore()
	{
		int totalScore = 0;
		// The loop starts at build index 5, so scenes 0 to 4 never score. Each level adds one
		// point when its high score matches the best score and one when all solutions are found,
		// then reachedLevel minus one is added. Example: reachedLevel 4 with two matched scores
		// and one complete set gives 2 + 1 + 4 - 1 = 6.
		for (int i = 5; i < SceneManager.sceneCountInBuildSettings; i++)
		{
			if (IsHighScoreReached(i))
			{
				totalScore++;
			}
			if (AreAllSolutionsFound(i))
			{
				totalScore++;
			}
		}
		totalScore += thisPlayerData.reachedLevel;
		totalScore--;
		thisPlayerData.totalScore = totalScore;
		SavePlayerData();
	}

	public virtual bool IsHighScoreReached(int levelId)
	{
		float highScoreById = GetHighScoreById(levelId);
		float highestScoreById = GetHighestScoreById(levelId);
		// -9999 means no score saved. Magnitudes are compared so a score's sign doesn't matter,
		// and two infinities are accepted separately because Approximately can't match them.
		return !Mathf.Approximately(highScoreById, -9999f) && (Mathf.Approximately(Math.Abs(highScoreById), Math.Abs(highestScoreById)) || (float.IsPositiveInfinity(Math.Abs(highScoreById)) && float.IsPositiveInfinity(Math.Abs(highestScoreById))));
	}

	public virtual bool AreAllSolutionsFound(int levelId)
	{
		// A level needs a known found count equal to its possible count; a found count of exactly
		// 1 never qualifies.
		return GetSolutionsFoundAmountById(levelId) == GetPossibleSolutionsAmountById(levelId) && GetSolutionsFoundAmountById(levelId) != -9999 && GetSolutionsFoundAmountById(levelId) != 1;
	}

	public virtual void UpdateHighScores()
	{
		// Copies existing entries and fills only new indices; the four Update methods below follow
		// the same pattern with -9999 or an empty string as the default.
		string[] array = new string[SceneManager.sceneCountInBuildSettings];
		for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
		{
			if (i < thisPlayerData.highScores.Length)
			{
				array[i] = thisPlayerData.highScores[i];
			}
			else
			{
				array[i] = i.ToString() + ", 0";
			}
		}
		thisPlayerData.highScores = array;
		SavePlayerData();
	}

	public virtual void UpdateHighestScores()
	{
		string[] array = new string[SceneManager.sceneCountInBuildSettings];
		for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
		{
			if (i < thisPlayerData.highestScores.Length)
			{
				array[i] = thisPlayerData.highestScores[i];
			}
			else
			{
				// New levels get -9999, which never matches their default high score of 0, so they
				// don't count toward the total.
				array[i] = i.ToString() + ", -9999";
			}
		}
		thisPlayerData.highestScores = array;
		SavePlayerData();
	}

	public virtual void UpdateSolutionsFound()
	{
		string[] array = new string[SceneManager.sceneCountInBuildSettings];
		for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
		{
			if (i < thisPlayerData.solutionsFound.Length)
			{
				array[i] = thisPlayerData.solutionsFound[i];
			}
			else
			{
				array[i] = string.Empty;
			}
		}
		thisPlayerData.solutionsFound = array;
		SavePlayerData();
	}

	public virtual void UpdateSolutionsFoundAmount()
	{
		string[] array = new string[SceneManager.sceneCountInBuildSettings];
		for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
		{
			if (i < thisPlayerData.solutionsFoundAmount.Length)
			{
				array[i] = thisPlayerData.solutionsFoundAmount[i];
			}
			else
			{
				// An empty entry fails int.TryParse, so its getter returns -9999 and
				// AreAllSolutionsFound stays false for that level.
				array[i] = string.Empty;
			}
		}
		thisPlayerData.solutionsFoundAmount = array;
		SavePlayerData();
	}

	public virtual void UpdatePossibleSolutionsAmount()
	{
		string[] array = new string[SceneManager.sceneCountInBuildSettings];
		for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
		{
			if (i < thisPlayerData.possibleSolutionsAmount.Length)
			{
				array[i] = thisPlayerData.possibleSolutionsAmount[i];
			}
			else
			{
				array[i] = string.Empty;
			}
		}
		thisPlayerData.possibleSolutionsAmount = array;
		SavePlayerData();
	}

	public virtual void ClearHighScores()
	{
		// Unlike the Update methods, each Clear method discards saved values and writes defaults
		// for every scene before saving.
		string[] array = new string[SceneManager.sceneCountInBuildSettings];
		thisPlayerData.highScores = array;
		for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
		{
			thisPlayerData.highScores[i] = i.ToString() + ", 0";
		}
		SavePlayerData();
	}

	public virtual void ClearHighestScores()
	{
		string[] array = new string[SceneManager.sceneCountInBuildSettings];
		thisPlayerData.highestScores = array;
		for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
		{
			// The sentinel is joined with the float's current-culture string, while
			// UpdateHighestScores writes "-9999"; both parse back to -9999.
			thisPlayerData.highestScores[i] = i.ToString() + ", " + -9999f;
		}
		SavePlayerData();
	}

	public virtual void ClearSolutionsFound()
	{
		string[] array = new string[SceneManager.sceneCountInBuildSettings];
		thisPlayerData.solutionsFound = array;
		for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
		{
			thisPlayerData.solutionsFound[i] = string.Empty;
		}
		SavePlayerData();
	}

	public virtual void ClearSolutionsFoundAmount()
	{
		string[] array = new string[SceneManager.sceneCountInBuildSettings];
		thisPlayerData.solutionsFoundAmount = array;
		for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
		{
			thisPlayerData.solutionsFoundAmount[i] = string.Empty;
		}
		SavePlayerData();
	}

	public virtual void ClearPossibleSolutionsAmount()
	{
		string[] array = new string[SceneManager.sceneCountInBuildSettings];
		thisPlayerData.possibleSolutionsAmount = array;
		for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
		{
			thisPlayerData.possibleSolutionsAmount[i] = string.Empty;
		}
		SavePlayerData();
	}

	public virtual float GetHighScore()
	{
		float result = 0f;
		// The regex removes the build index prefix, so "12, 340.5" becomes "340.5"; Replace
		// removes every match in the string, not only the first.
		string pattern = "\\d+, ";
		reg = new Regex(pattern);
		if (thisPlayerData.highScores.Length > SceneManager.GetActiveScene().buildIndex && thisPlayerData.highScores[SceneManager.GetActiveScene().buildIndex] != null)
		{
			string input = reg.Replace(thisPlayerData.highScores[SceneManager.GetActiveScene().buildIndex], string.Empty);
			if (float.TryParse(input, out result))
			{
				return result;
			}
		}
		return -9999f;
	}

	/// <summary>
	/// Same parsing as GetHighScore, but for any build index rather than the active scene.
	/// </summary>
	public virtual float GetHighScoreById(int buildIndex)
	{
		float result = 0f;
		string pattern = "\\d+, ";
		reg = new Regex(pattern);
		if (thisPlayerData.highScores.Length > buildIndex && thisPlayerData.highScores[buildIndex] != null)
		{
			string input = reg.Replace(thisPlayerData.highScores[buildIndex], string.Empty);
			if (float.TryParse(input, out result))
			{
				return result;
			}
		}
		return -9999f;
	}

	public virtual float GetHighestScore()
	{
		float result = 0f;
		string pattern = "\\d+, ";
		reg = new Regex(pattern);
		if (thisPlayerData.highestScores.Length > SceneManager.GetActiveScene().buildIndex && thisPlayerData.highestScores[SceneManager.GetActiveScene().buildIndex] != null)
		{
			string input = reg.Replace(thisPlayerData.highestScores[SceneManager.GetActiveScene().buildIndex], string.Empty);
			if (float.TryParse(input, out result))
			{
				return result;
			}
		}
		return -9999f;
	}

	public virtual float GetHighestScoreById(int buildIndex)
	{
		float result = 0f;
		string pattern = "\\d+, ";
		reg = new Regex(pattern);
		if (thisPlayerData.highestScores.Length > buildIndex && thisPlayerData.highestScores[buildIndex] != null)
		{
			string input = reg.Replace(thisPlayerData.highestScores[buildIndex], string.Empty);
			if (float.TryParse(input, out result))
			{
				return result;
			}
		}
		return -9999f;
	}

	public virtual string[] GetSolutionsFound()
	{
		string[] result = null;
		// Solutions use " | " after the index and ':' between entries, so "6 | a:b" gives ["a",
		// "b"]; an empty entry gives one empty string and a missing one gives ["-9999.0"].
		string pattern = "\\d+ \\| ";
		reg = new Regex(pattern);
		if (thisPlayerData.solutionsFound.Length > SceneManager.GetActiveScene().buildIndex && thisPlayerData.solutionsFound[SceneManager.GetActiveScene().buildIndex] != null)
		{
			string input = reg.Replace(thisPlayerData.solutionsFound[SceneManager.GetActiveScene().buildIndex], string.Empty);
			result = input.Split(':');
			return result;
		}
		return new string[1]
		{
			"-9999.0"
		};
	}

	public virtual int GetSolutionsFoundAmount()
	{
		int result = 0;
		string pattern = "\\d+, ";
		reg = new Regex(pattern);
		if (thisPlayerData.solutionsFoundAmount.Length > SceneManager.GetActiveScene().buildIndex && thisPlayerData.solutionsFoundAmount[SceneManager.GetActiveScene().buildIndex] != null)
		{
			string input = reg.Replace(thisPlayerData.solutionsFoundAmount[SceneManager.GetActiveScene().buildIndex], string.Empty);
			if (int.TryParse(input, out result))
			{
				return result;
			}
		}
		return -9999;
	}

	public virtual int GetSolutionsFoundAmountById(int buildIndex)
	{
		int result = 0;
		string pattern = "\\d+, ";
		reg = new Regex(pattern);
		if (thisPlayerData.solutionsFoundAmount.Length > buildIndex && thisPlayerData.solutionsFoundAmount[buildIndex] != null)
		{
			string input = reg.Replace(thisPlayerData.solutionsFoundAmount[buildIndex], string.Empty);
			if (int.TryParse(input, out result))
			{
				return result;
			}
		}
		return -9999;
	}

	/// <summary>
	/// Parsed like the found counts; when both are -9999, AreAllSolutionsFound still rejects the
	/// level through its -9999 check.
	/// </summary>
	public virtual int GetPossibleSolutionsAmount()
	{
		int result = 0;
		string pattern = "\\d+, ";
		reg = new Regex(pattern);
		if (thisPlayerData.possibleSolutionsAmount.Length > SceneManager.GetActiveScene().buildIndex && thisPlayerData.possibleSolutionsAmount[SceneManager.GetActiveScene().buildIndex] != null)
		{
			string input = reg.Replace(thisPlayerData.possibleSolutionsAmount[SceneManager.GetActiveScene().buildIndex], string.Empty);
			if (int.TryParse(input, out result))
			{
				return result;
			}
		}
		return -9999;
	}

	public virtual int GetPossibleSolutionsAmountById(int buildIndex)
	{
		int result = 0;
		string pattern = "\\d+, ";
		reg = new Regex(pattern);
		if (thisPlayerData.possibleSolutionsAmount.Length > buildIndex && thisPlayerData.possibleSolutionsAmount[buildIndex] != null)
		{
			string input = reg.Replace(thisPlayerData.possibleSolutionsAmount[buildIndex], string.Empty);
			if (int.TryParse(input, out result))
			{
				return result;
			}
		}
		return -9999;
	}

	public virtual float SaveHighScore(float newScore)
	{
		// Overwrites the active scene's entry without comparing it to the old value, stores
		// "index, score", saves, and returns the score unchanged.
		thisPlayerData.highScores[SceneManager.GetActiveScene().buildIndex] = SceneManager.GetActiveScene().buildIndex + ", " + newScore;
		SavePlayerData();
		return newScore;
	}

	public virtual void SetCameFromLevel(int levelId)
	{
		cameFromLevel = levelId;
	}
}
