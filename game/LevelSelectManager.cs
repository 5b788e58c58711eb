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
		int length = ((System.Array)lvlBtns).Length;
		for (int i = 0; i < length; i++)
		{
			// The button's child Text must parse as an int; buttons whose label is not a number
			// are left untouched.
			if (int.TryParse(lvlBtns[i].GetComponentInChildren<Text>().text, out lvlBtnInt) && lvlBtnInt > levelReached)
			{
				lvlBtns[i].GetComponent<Button>().interactable = false;
				Graphic component = lvlBtns[i].GetComponentInChildren<Text>();
				component.color = inactiveTxtColor;
				Image[] componentsInChildren = lvlBtns[i].GetComponentsInChildren<Image>();
				int num = 0;
				Image[] array = componentsInChildren;
				for (int length2 = ((System.Array)array).Length; num < length2; num++)
				{
					// Keeps only the Image on the button object itself and hides every child
					// Image, so a locked button shows its plain background without child artwork.
					if (array[num].gameObject.GetInstanceID() != lvlBtns[i].GetInstanceID())
					{
						array[num].enabled = false;
					}
					else
					{
						array[num].enabled = true;
					}
				}
			}
		}
	}
}
