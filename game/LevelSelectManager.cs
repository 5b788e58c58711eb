/*
 * Disables level-select buttons beyond the player's saved progress when the scene starts, reading
 * each tagged button's number from its child label; buttons whose label isn't an integer are left
 * as they are.
 */
using Boo.Lang;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;
[Serializable]
public class LevelSelectManager : MonoBehaviour
{
	private int levelReached;

	private GameObject[] lvlBtns;

	private int lvlBtnInt;

	private int lvlBtnBtnInt;

	public Color inactiveTxtColor;

	public virtual void Start()
	{
		lvlBtns = GameObject.FindGameObjectsWithTag("Level Button");
		levelReached = MainGameControl.control.thisPlayerData.reachedLevel;
		for (int i = 0; i < lvlBtns.Length; i++)
		{
			if (int.TryParse(lvlBtns[i].GetComponentInChildren<Text>().text, out lvlBtnInt) && lvlBtnInt > levelReached)
			{
				lvlBtns[i].GetComponent<Button>().interactable = false;
				lvlBtns[i].GetComponentInChildren<Text>().color = inactiveTxtColor;
				Image[] images = lvlBtns[i].GetComponentsInChildren<Image>();
				for (int j = 0; j < images.Length; j++)
				{
					// GetComponentsInChildren also returns the button's own Image, so comparing
					// instance IDs keeps that background visible while only the child images are
					// hidden.
					if (images[j].gameObject.GetInstanceID() != lvlBtns[i].GetInstanceID())
					{
						images[j].enabled = false;
					}
					else
					{
						images[j].enabled = true;
					}
				}
			}
		}
	}
}
