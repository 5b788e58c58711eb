/*
 * Sets the look of one level-select button, found by this object's name under
 * Canvas/level_buttons. Start caches the button background, the level-id text and three status
 * badges. On the first Update the level number is compared with the reached level, the level just
 * left and MainGameControl's update flags, and Animator triggers are fired. Progress gained on the
 * last visit is not shown at once. It sets pending flags, and later frames fire those once the
 * level transitioner's rect width drops below 1. Each fired animation clears its global flag, so
 * it plays only once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.UI;
using UnityEngine.Assertions;
using System;

[Serializable]
public class UpdateLevelStatus : MonoBehaviour
{
	private Text levelIdTxt;
	private Animator buttonBgAnim;
	private Animator zeroReachedAnim;
	private Animator biggestDiffAnim;
	private Animator multipleSolutionsAnim;
	private bool shouldAnimateNextLevel = false;
	private bool shouldAnimateZeroReached = false;
	private bool shouldAnimateSolutions = false;
	private bool shouldAnimateHighscore = false;
	/// <summary>
	/// The status evaluation in Update runs only while this is 0, which means on the first Update
	/// only.
	/// </summary>
	private int i = 0;
    // Use this for initialization

	public virtual void Start()
	{
		// Each lookup is checked first, so a missing child leaves its field null instead of
		// failing in Start.
		if (GameObject.Find("Canvas/level_buttons/" + gameObject.name + "/zero_reached") != null) zeroReachedAnim = GameObject.Find("Canvas/level_buttons/" + gameObject.name + "/zero_reached").GetComponent<Animator>();
		if (GameObject.Find("Canvas/level_buttons/" + gameObject.name + "/biggest_difference") != null) biggestDiffAnim = GameObject.Find("Canvas/level_buttons/" + gameObject.name + "/biggest_difference").GetComponent<Animator>();
		if (GameObject.Find("Canvas/level_buttons/" + gameObject.name + "/multiple_solutions") != null) multipleSolutionsAnim = GameObject.Find("Canvas/level_buttons/" + gameObject.name + "/multiple_solutions").GetComponent<Animator>();
		if (GameObject.Find("Canvas/level_buttons/" + gameObject.name + "/button_bg") != null) buttonBgAnim = GameObject.Find("Canvas/level_buttons/" + gameObject.name + "/button_bg").GetComponent<Animator>();
		if (GameObject.Find("Canvas/level_buttons/" + gameObject.name + "/level_id_text/level_id") != null) levelIdTxt = GameObject.Find("Canvas/level_buttons/" + gameObject.name + "/level_id_text/level_id").GetComponent<Text>();
	}

	public virtual void Update()
	{
		if (i == 0)
		{
			int thisLevel = 0;
			// TryParse leaves thisLevel at 0 for non-numeric text; "7" gives 7, and "" gives 0.
			int.TryParse(levelIdTxt.text, out thisLevel);

			float thisScore = MainGameControl.control.GetHighScoreById(thisLevel);
			float highestScore = MainGameControl.control.GetHighestScoreById(thisLevel);
			int solutionsFound = MainGameControl.control.GetSolutionsFoundAmountById(thisLevel);
			int possibleSolutions = MainGameControl.control.GetPossibleSolutionsAmountById(thisLevel);

			// Only the first matching branch runs. For example, after leaving level 5 with
			// updateNextLevel set, button 6 hides its zero badge and queues its unlock pop.
			if (MainGameControl.control.updateNextLevel && thisLevel == MainGameControl.cameFromLevel + 1)
			{
				zeroReachedAnim.SetTrigger("isStatusIrrelevantTri");
				shouldAnimateNextLevel = true;
			}
			else if (MainGameControl.control.updateZeroReached && thisLevel == MainGameControl.cameFromLevel)
			{
				buttonBgAnim.SetTrigger("animateActiveLvlBtn");
				shouldAnimateZeroReached = true;
			}
			else if (MainGameControl.control.thisPlayerData.reachedLevel == 1 && thisLevel == 1)
			{
				// if the player is in level 1-2 he hasn't reached anything yet, so no ZERO status/info or City icons or highscore, we just animate
				buttonBgAnim.SetTrigger("animateActiveLvlBtn");
			}
			else if (thisLevel == MainGameControl.control.thisPlayerData.reachedLevel)
			{
				// This badge hides only if every check holds. For example, highest 10, score 7,
				// one possible solution and 0 found hides the badge.
				if (!Mathf.Approximately(highestScore, 0) && !Mathf.Approximately(highestScore, -9999))
				{
					if (highestScore != thisScore)
					{
						if (possibleSolutions == 1 || possibleSolutions == -9999)
						{
							if (solutionsFound != possibleSolutions)
							{
								zeroReachedAnim.SetTrigger("isStatusIrrelevantTri");
							}
						}
					}
				}
				// A current level whose number equals the build's scene count still gets its zero
				// badge shown active.
				if (thisLevel == SceneManager.sceneCountInBuildSettings)
				{
					zeroReachedAnim.SetTrigger("isStatusActive 0");
				}
				shouldAnimateNextLevel = true;
			}
			else if (thisLevel < MainGameControl.control.thisPlayerData.reachedLevel)
			{
				buttonBgAnim.SetTrigger("animateActiveLvlBtn");
				zeroReachedAnim.SetTrigger("isStatusActive 0");
			}
			else if (thisLevel > MainGameControl.control.thisPlayerData.reachedLevel)
			{
				DisableLevelStatuses();
			}

			// Levels 1 to 4, and levels with no highest score (0 or -9999), hide the
			// biggest-difference badge.
			if (Mathf.Approximately(highestScore, 0) || Mathf.Approximately(highestScore, -9999) || thisLevel == 1 || thisLevel == 2 || thisLevel == 3 || thisLevel == 4)
			{
				biggestDiffAnim.SetTrigger("isStatusIrrelevantTri");
			}

			// && binds tighter than ||, so this reads as equal magnitudes, or both magnitudes
			// infinite; a score of -12 against a highest of 12 counts as equal.
			if (Mathf.Approximately(Math.Abs(highestScore), Math.Abs(thisScore)) || float.IsPositiveInfinity(Math.Abs(thisScore)) && float.IsPositiveInfinity(Math.Abs(highestScore)))
			{
				if (MainGameControl.control.updateHighestScore && thisLevel == MainGameControl.cameFromLevel)
				{
					shouldAnimateHighscore = true;
				}
				else
				{
					biggestDiffAnim.SetTrigger("isStatusActive 0"); // we don't get here with the last condition because all the stats might not have been found yet
				}
			}

			// Levels 1 to 4, and levels whose possible-solution count is 1 or -9999, hide the
			// solutions badge.
			if (possibleSolutions == 1 || possibleSolutions == -9999 || thisLevel == 1 || thisLevel == 2 || thisLevel == 3 || thisLevel == 4)
			{
				multipleSolutionsAnim.SetTrigger("isStatusIrrelevantTri");
			}
			else if (solutionsFound == possibleSolutions && solutionsFound != 0 && solutionsFound != -9999)
			{
				if (MainGameControl.control.updateSolutionsFound && thisLevel == MainGameControl.cameFromLevel)
				{
					shouldAnimateSolutions = true;
				}
				else
				{
					multipleSolutionsAnim.SetTrigger("isStatusActive 0");
				}
			}
			
			i++;
		}

		// Each pending animation is re-checked every frame until the transitioner rect's width is
		// below 1.
		if (shouldAnimateNextLevel)
		{
			if (!(LevelTransitioner.transitioner.thisRect.sizeDelta.x >= 1))
			{
				buttonBgAnim.SetTrigger("animateActiveLvlBtn");
				// Unlike the other pending animations, the unlock also sets the shouldPopBtn bool
				// along with its trigger.
				buttonBgAnim.SetBool("shouldPopBtn", true);
				MainGameControl.control.updateNextLevel = false;
				shouldAnimateNextLevel = false;
			}
		}
		if (shouldAnimateZeroReached)
		{
			if (!(LevelTransitioner.transitioner.thisRect.sizeDelta.x >= 1))
			{
				zeroReachedAnim.SetTrigger("isStatusActive 0");
				MainGameControl.control.updateZeroReached = false;
				shouldAnimateZeroReached = false;
			}
		}
		if (shouldAnimateSolutions)
		{
			if (!(LevelTransitioner.transitioner.thisRect.sizeDelta.x >= 1))
			{
				multipleSolutionsAnim.SetTrigger("isStatusActive 0");
				MainGameControl.control.updateSolutionsFound = false;
				shouldAnimateSolutions = false;
			}
		}
		if (shouldAnimateHighscore)
		{
			if (!(LevelTransitioner.transitioner.thisRect.sizeDelta.x >= 1))
			{
				biggestDiffAnim.SetTrigger("isStatusActive 0");
				MainGameControl.control.updateHighestScore = false;
				shouldAnimateHighscore = false;
			}
		}
	}

	/// <summary>
	/// Hides all three badges; used for levels beyond the reached level.
	/// </summary>
	public virtual void DisableLevelStatuses()
	{
		zeroReachedAnim.SetTrigger("isStatusIrrelevantTri");
		biggestDiffAnim.SetTrigger("isStatusIrrelevantTri");
		multipleSolutionsAnim.SetTrigger("isStatusIrrelevantTri");
	}
}
