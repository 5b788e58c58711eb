/*
 * Shows how many of a level's possible solutions have been found, reading both counts from
 * MainGameControl.control. Start caches the child Text and the child images named "icon" and
 * "button_bg". When those objects exist, it also finds the menu controller and the Calculator by
 * object name. Update rebuilds the label on the first frame, then only while the calculator
 * reports all integers active. It also sets Animator flags that hide the combinations entry in the
 * start and end menus, or that mark the status as active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[Serializable]
public class CombinationsTextUpdate : MonoBehaviour
{
	private Text thisText;
	private Image thisIcon;
	private Image thisIconBg;
	public Sprite activeIcon;
	public Sprite inactiveIcon;
	private Color32 activeColor;
	private Color32 inactiveColor;
	private Calculator calc;
	private MenuRefController menuRef;
	
	private string uiString = string.Empty;
	private int combinationsFound = -9999;
	private int solutionCount = 1;
	private int highestScore;
	private int i = 0;
	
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
		// The first frame always fills the label; after that it refreshes only while the
		// calculator reports all integers active, and never in a scene without one.
		if (i == 0 || (calc != null && calc.AreAllIntegersActive()))
		{
			uiString = string.Empty;
			
			solutionCount = MainGameControl.control.GetPossibleSolutionsAmount();
			combinationsFound = MainGameControl.control.GetSolutionsFoundAmount();
			
			// A solution count of 1 or -9999 sets the hide flags on this animator and on both menu
			// animators. These flags are only ever set to true here, never cleared.
			if (solutionCount == 1 || solutionCount == -9999)
			{
				GetComponent<Animator>().SetBool("isStatusIrrelevant", true);
				menuRef.endMenuAnimator.SetBool("hideCombinations", true);
				menuRef.startMenuAnimator.SetBool("hideCombinations", true);
			}
			else if (combinationsFound == solutionCount && combinationsFound != 0 && combinationsFound != -9999)
			{
				// Reached when every solution is found, e.g. 3 of 3; a found count of -9999 is
				// excluded.
				GetComponent<Animator>().SetBool("isStatusActive", true);
			}
			
			// A found count of -9999 is shown as 0, e.g. "0 OUT OF 4 SOLUTIONS FOUND".
			if (combinationsFound == -9999)
			{
				uiString += "0";
			}
			else 
			{
				uiString += combinationsFound.ToString();
			}
			
			uiString += " OUT OF " + solutionCount.ToString() + " SOLUTIONS FOUND";
			thisText.text = uiString;
			
			if (solutionCount == combinationsFound)
			{
				thisIconBg.color = activeColor;
			}
			else 
			{
				thisIconBg.color = inactiveColor;
			}
			
			// Once the counter is above 0, later refreshes depend only on the calculator.
			i++;
		}
	}
}
