/*
 * Serializable save record that MainGameControl writes as JSON; its per-level string arrays hold
 * one entry per build scene, indexed by build index. Instantiate sizes those five arrays to the
 * scene count, leaving every entry null until filled.
 */
using System;
using UnityEngine.SceneManagement;
[Serializable]
public class PlayerData
{
	public int livesLeft;

	public int hintsLeft;

	public int reachedLevel;

	public int totalScore;

	public string[] highScores;

	public string[] highestScores;

	public string[] solutionsFound;

	public string[] solutionsFoundAmount;

	public string[] possibleSolutionsAmount;

	public bool userHasDonated;

	public int scenesSinceDonationRequest;

	public virtual void Instantiate()
	{
		highScores = new string[SceneManager.sceneCountInBuildSettings];
		highestScores = new string[SceneManager.sceneCountInBuildSettings];
		solutionsFound = new string[SceneManager.sceneCountInBuildSettings];
		solutionsFoundAmount = new string[SceneManager.sceneCountInBuildSettings];
		possibleSolutionsAmount = new string[SceneManager.sceneCountInBuildSettings];
	}
}
