/*
 * Labels the scene "SYSTEM " plus its build index, padded to two digits, e.g. index 7 shows
 * "SYSTEM 07".
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[Serializable]
public class LevelTextUpdate : MonoBehaviour
{
	private Text thisText;
	
	public void Start ()
	{
		thisText = GetComponent<Text>();
		string luiString = "SYSTEM ";
		int luiInt = SceneManager.GetActiveScene().buildIndex;
		if (luiInt < 10)
		{
			luiString += "0";
		}
		luiString += luiInt;
		thisText.text = luiString;
	}
}
