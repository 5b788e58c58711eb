using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[Serializable]
public class ZeroReachedTextUpdate : MonoBehaviour
{

    private Text thisText;
    private Image thisIcon;
	private Image thisIconBg;
	public Sprite activeIcon;
	public Sprite inactiveIcon;

	private Color32 activeColor;
	private Color32 inactiveColor;

    private string uiString = "";

    private int i = 0;

    private Calculator calc;

	// Use this for initialization

	public virtual void Start()
	{
		thisText = GetComponentInChildren<Text>();
		activeColor = new Color32(255, 196, 0, 255);
		inactiveColor = new Color32(96, 125, 139, 255);
		Image[] images = GetComponentsInChildren<Image>();
		// The icon and its background are found by child object name.
		for (int index = 0; index < images.Length; index++) { Image image = images[index]; if (image.gameObject.name == "icon") thisIcon = image; if (image.gameObject.name == "button_bg") thisIconBg = image; }
        

		if (GameObject.Find("GameManager") != null) calc = GameObject.Find("GameManager").GetComponent<Calculator>();
	}

	// Update is called once per frame


	public virtual void Update()
	{
		UnityEngine.Debug.Log(MainGameControl.control.thisPlayerData.reachedLevel);
		// Runs on the first frame, and again on every frame in which calc reports all integers
		// active; a scene without a GameManager has no calc and runs it once.
		if (i == 0 || (calc != null && calc.AreAllIntegersActive()))
		{
			// For example, build index 5 with reachedLevel 6 counts as reached.
			if (SceneManager.GetActiveScene().buildIndex < MainGameControl.control.thisPlayerData.reachedLevel)
			{
				thisText.text = "ZERO REACHED";
				thisIconBg.color = activeColor;
			}
			else
			{
				thisText.text = "ZERO NOT YET REACHED";
				thisIconBg.color = inactiveColor;
			}
            
            i++;
		}
	}
}
