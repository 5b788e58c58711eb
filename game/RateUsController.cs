/*
 * Runs a staged rate-us dialog. Start opens the dialog and its opaque background, but only in the
 * level_select scene when the reached level equals 22 and the zero-reached update flag is set. The
 * buttons then call GoToRateStep, which logs the choice, swaps the paragraph and replaces the
 * first yes/no pair with the second or third. LeaveAReview opens the app's store page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using UnityEngine.Purchasing;
using System;

[Serializable]
public class RateUsController : MonoBehaviour
{	
	public Text paragraph;
	public GameObject yesOne;
	public GameObject noOne;
	public GameObject yesTwo;
	public GameObject noTwo;
	public GameObject yesThree;
	public GameObject noThree;
	private string reviewText = "Great!\n\nWould you like to leave a review for the game to make it easier for others to find?";
	private string emailText = "Aww, we’re sad to hear that.\n\nYou should get in touch with us, and tell us what we can improve!";
	

	public virtual void LeaveAReview()
	{
		// Chooses the store link scheme from a fixed device-model substring; any other device
		// model gets the market-scheme link.
		if (SystemInfo.deviceModel.Contains("Amazon"))
		{
			Application.OpenURL("amzn://apps/android?p=com.alrebex.apollonull");
		}
		else
		{
			Application.OpenURL("market://details?id=com.alrebex.apollonull");
		}

	}

	public virtual void GoToRateStep(string nextStep)
	{
		Dictionary<string, object> eventDictionary = new Dictionary<string, object>{};

		// Any other string sends no event and changes no text, but the first button pair is still
		// hidden below.
		if (nextStep == "review")
		{
			// The same event name is used for both paths; Feedback is 1 for the review path and 0
			// for the email path.
			eventDictionary.Add("Feedback", 1);
			Analytics.CustomEvent("Feedback given", eventDictionary);
			paragraph.text = reviewText;
			yesTwo.SetActive(true);
			noTwo.SetActive(true);
		}
		else if (nextStep == "email")
		{
			eventDictionary.Add("Feedback", 0);
			Analytics.CustomEvent("Feedback given", eventDictionary);
			paragraph.text = emailText;
			yesThree.SetActive(true);
			noThree.SetActive(true);
		}

		yesOne.SetActive(false);
		noOne.SetActive(false);
	}

	public virtual void Start()
	{
		MenuController menuCon = GetComponent<MenuController>();
		if (MainGameControl.control.thisPlayerData.reachedLevel == 22 && MainGameControl.control.updateZeroReached)
		{
			if (SceneManager.GetActiveScene().name == "level_select")
			{
				menuCon.ActivateThisMenu(GetComponent<Animator>());
				menuCon.ActivateThisOpaqueBg(GameObject.Find("rate_us_opaque_bg").GetComponent<Animator>());
			}
		}
	}
}
