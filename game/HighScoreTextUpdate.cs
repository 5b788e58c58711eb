/*
 * Shows the level's maximum distance and whether it has been reached, reading scores from
 * MainGameControl.control and the reached flag from the Calculator. Start caches the child Text
 * and the images found by name, then finds the menu controller and the calculator by object name.
 * Update refreshes on the first frame and afterwards while the calculator reports all integers
 * active. It sets Animator flags that hide the high-score entry or mark it active, then writes the
 * label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[Serializable]
public class HighScoreTextUpdate : MonoBehaviour
{
	private Text thisText;
	private Image thisIcon;
	private Image thisIconBg;
	public Sprite activeIcon;
	public Sprite inactiveIcon;
	private Color32 activeColor;
	private Color32 inactiveColor;
	private string uiString = string.Empty;
	private float lastHighScore;
	private float highestScore;
	private string highestScoreTxt = string.Empty;
	private int i = 0;
	private Calculator calc;
	private MenuRefController menuRef;
	
	public void Start()
	{
		thisText = GetComponentInChildren<Text>();
		
		activeColor = new Color32(255, 196, 0, 255);
		inactiveColor = new Color32(96, 125, 139, 255);
		
		foreach (Image item in GetComponentsInChildren<Image>())
		{
			if (item.gameObject.name == "icon")
			{
				thisIcon = item;
			}
			
			if (item.gameObject.name == "button_bg")
			{
				thisIconBg = item;
			}
		}
		
		if (GameObject.Find("light_and_menu_controller") != null)
		{
			menuRef	= GameObject.Find("light_and_menu_controller").GetComponent<MenuRefController>();
		}
		
		if (GameObject.Find("GameManager") != null)
		{
			calc = GameObject.Find("GameManager").GetComponent<Calculator>();
		}
	}
	
	public void Update()
	{
		if (i == 0 || calc.AreAllIntegersActive())
		{
			uiString = string.Empty;
			
			lastHighScore = MainGameControl.control.GetHighScore();
			highestScore = MainGameControl.control.GetHighestScore();
			
			// A highest score near 0 or -9999 hides this entry here and in both menus.
			// Mathf.Approximately is used because the scores are floats.
			if (Mathf.Approximately(highestScore, 0) || Mathf.Approximately(highestScore, -9999))
			{
				GetComponent<Animator>().SetBool("isStatusIrrelevant", true);
				menuRef.endMenuAnimator.SetBool("hideHighscore", true);
				menuRef.startMenuAnimator.SetBool("hideHighscore", true);
			}
			
			// Marked active when the current high score equals the highest one, excluding the two
			// values that hide the entry above.
			if ((Mathf.Approximately(highestScore, lastHighScore)) && (!Mathf.Approximately(highestScore, 0)) && (!Mathf.Approximately(highestScore, -9999)))
			{
				GetComponent<Animator>().SetBool("isStatusActive", true);
			}
			
			// Infinite scores are written as the ∞ or -∞ symbol; finite scores use default float
			// formatting.
			if (Single.IsPositiveInfinity(highestScore))
			{
				highestScoreTxt = "∞";
			}
			else if (Single.IsNegativeInfinity(highestScore))
			{
				highestScoreTxt = "-∞";
			}
			else 
			{
				highestScoreTxt = highestScore.ToString();
			}
			
			// The label wording and icon colour follow the calculator's reached flag, not the
			// score comparison above.
			if (calc.isHighScoreReachedPreviously())
			{
				uiString = "MAX DISTANCE, " + highestScoreTxt + ", FOUND";
				thisIconBg.color = activeColor;
			}
			else 
			{
				uiString = "MAX DISTANCE, " + highestScoreTxt + ", NOT FOUND";
				thisIconBg.color = inactiveColor;
			}
			
			thisText.text = uiString;
			i++;
		}
	}
}
