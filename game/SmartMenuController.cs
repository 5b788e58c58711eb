/*
 * Builds a text popup from a prefab at run time. The TextMenuProps constructor clones the prefab
 * under the main camera and stores the title, paragraph, icon sprite and button label.
 * SetFunctions stores three callbacks. UpdateUI then moves the clone to the camera's height,
 * writes the stored values into named children and wires both buttons and the opaque background to
 * the callbacks. MakeDonationMenu runs this sequence for a donation prompt whose second button
 * opens a separate donation menu.
 */
using UnityEngine;
using System;
using UnityStandardAssets.ImageEffects;
using UnityEngine.UI;




[Serializable]public class TextMenuProps
{
	public string thisTitle = "";
	public string thisParagraph = "";
	public Sprite thisBut1Icon;
	public string thisBut2Text = "";
	public GameObject me;
	public Boo.Lang.ICallable func1;
	public Boo.Lang.ICallable func2;
	public Boo.Lang.ICallable bgFunc;
	public TextMenuProps(GameObject thisMenu, string title, string paragraph, string but1Icon, string but2Text)
	{
		// Unity names the clone after the prefab with a "(Clone)" suffix, and UpdateUI builds
		// every child lookup path from that clone name.
		me = UnityEngine.Object.Instantiate(thisMenu);
		me.transform.parent = UnityEngine.Camera.main.transform;
		thisTitle = title;
		thisParagraph = paragraph;
		// Resources.Load returns null when no sprite exists at that path, which leaves the button
		// icon empty.
		thisBut1Icon = Resources.Load<Sprite>("button_icons/" + but1Icon);
		thisBut2Text = but2Text;
	}

    /// <summary>
    /// Each argument must be an ICallable. The listeners read func1, func2 and bgFunc when clicked,
    /// so this must run before any click.
    /// </summary>
    public virtual void SetFunctions(object but1Function, object but2Function, object opaqueBgFunction)
	{
		func1 = (Boo.Lang.ICallable)but1Function;
		func2 = (Boo.Lang.ICallable)but2Function;
		bgFunc = (Boo.Lang.ICallable)opaqueBgFunction;
	}

	public virtual void UpdateUI()
	{
		float cameraY = UnityEngine.Camera.main.transform.position.y;
		// Only y follows the camera; x and z keep the clone's own position.
		Vector3 menuPosition = new Vector3(me.transform.position.x, 0f, me.transform.position.z);
		menuPosition.y = cameraY;
		me.transform.position = menuPosition;

		// These are hierarchy paths below the clone's root name, so the child names must match the
		// prefab's layout exactly.
		GameObject.Find(me.name + "/smart_menu_one_parent/" + "smart_menu_one_title").GetComponent<Text>().text = thisTitle;

		GameObject.Find(me.name + "/smart_menu_one_parent/" + "smart_menu_one_paragraph").GetComponent<Text>().text = thisParagraph;
		GameObject.Find(me.name + "/smart_menu_one_parent/" + "button_one/button_one_icon/icon").GetComponent<Image>().sprite = thisBut1Icon;
		GameObject.Find(me.name + "/smart_menu_one_parent/" + "button_two/button_two_text").GetComponent<Text>().text = thisBut2Text;
		
		Button buttonOne = GameObject.Find(me.name + "/smart_menu_one_parent/" + "button_one").GetComponent<Button>();
		Button buttonTwo = GameObject.Find(me.name + "/smart_menu_one_parent/" + "button_two").GetComponent<Button>();
		Button opaqueBgButton = GameObject.Find(me.name + "/smart_menu_one_opaque_bg/").GetComponent<Button>();
		// Button one and the background pass the menu object as the only argument, and button two
		// passes none. The lambdas read the fields at click time, so they invoke whatever
		// SetFunctions last stored.
		buttonOne.onClick.AddListener(() => func1.Call(new object[]{ me }));	
		buttonTwo.onClick.AddListener(() => func2.Call(new object[0]));	
		opaqueBgButton.onClick.AddListener(() => bgFunc.Call(new object[]{ me }));
	}
}

[Serializable][RequireComponent(typeof(LevelNavigator))] [RequireComponent(typeof(MenuController))]
public class SmartMenuController : MonoBehaviour
{
	private MenuController menuCon;
	private LevelNavigator lvlNavi;
	public GameObject TextMenu;
	[HideInInspector]
	public TextMenuProps donationMenu;

	/// <summary>
	/// Caches the two sibling components that the RequireComponent attributes guarantee.
	/// </summary>
	public virtual void Awake()
	{
		menuCon = GetComponent<MenuController>();
		lvlNavi = GetComponent<LevelNavigator>();
	}

	public virtual void MakeDonationMenu()
	{
		UnityEngine.Debug.Log("Making donation menu");
		donationMenu = new TextMenuProps(TextMenu, "WANNA DONATE?", "APOLLO NULL IS 100% FREE AND WITHOUT ADS. CARE TO DONATE TO SUPPORT THE CREATORS?", "cross", "LET ME DONATE");
		Boo.Lang.ICallable deactivateMenu = new CallableAction(delegate(object[] args)
		{
			// args[0] is the menu object passed by the button-one or background listener.
			menuCon.DeActivateThisMenu((GameObject)args[0]);
		});
		Boo.Lang.ICallable openDonationMenu = new CallableAction(delegate(object[] args)
		{
			// Closes the popup first, then opens the scene's donation menu and its background,
			// both found by name at click time.
			deactivateMenu.Call(new object[]{donationMenu.me});
			menuCon.ActivateThisMenu(GameObject.Find("donation_menu_parent").GetComponent<Animator>());
			menuCon.ActivateThisOpaqueBg(GameObject.Find("opaque_donation_bg").GetComponent<Animator>());
		});
		// One close callback serves both the cross button and a click on the background.
		donationMenu.SetFunctions(deactivateMenu, openDonationMenu, deactivateMenu);
		donationMenu.UpdateUI();
	}

	/// <summary>
	/// Wraps a C# delegate as a Boo ICallable so that lambdas can be stored in TextMenuProps; Call
	/// always returns null.
	/// </summary>
	private class CallableAction : Boo.Lang.ICallable
	{
		private Action<object[]> action;

		public CallableAction(Action<object[]> action)
		{
			this.action = action;
		}

		public object Call(object[] args)
		{
			action(args);
			return null;
		}
	}

}
