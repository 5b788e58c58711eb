/*
 * Builds every scene's objects in code and registers a builder for each scene with Host. The
 * constructor parses the levels text, sizes the voice arrays, makes the prefabs and resources,
 * then registers level_select, scene_01 onward, title_screen and generative in that order, which
 * is where the generative index of levels.Count + 2 comes from. Every builder starts with
 * BuildSingletons. Levels add the game manager, the camera with its menus, the background, the
 * tutorial and the planets, and generative also hands GeneratorManager its prefabs. Make, Ui,
 * Label and ButtonObject compose the objects, and each button's listener calls a game method on a
 * component of that button or of an object the builder captured.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code, as its scene file would: the names the scripts look up,
/// their components and the inspector values they read. Art is blank: sprites without pixels and
/// silent clips.
/// </summary>
public class Scenes
{
	/// <summary>
	/// These are the layers of number planets and operators. As masks for Calculator and LineMover
	/// they become 1 &lt;&lt; 8 = 256 and 1 &lt;&lt; 9 = 512.
	/// </summary>
	public const int IntegerLayer = 8;
	public const int OperatorLayer = 9;
	/// <summary>
	/// The one product id, given to IAPController, to the price table and to the donate button's
	/// IAPMenuController.
	/// </summary>
	public const string DonationProduct = "donation";

	/// <summary>
	/// One list per level, in level order, of [value, x, y] strings taken from the levels file.
	/// </summary>
	readonly List<List<string[]>> levels;
	readonly int generativeIndex;
	readonly int voiceCount;
	GameObject starPrefab, smartMenuPrefab;
	/// <summary>
	/// Prefabs keyed by planet value or operator sign, read back by key when the generative scene
	/// wires GeneratorManager.
	/// </summary>
	readonly Dictionary<string, GameObject> numberPrefabs = new Dictionary<string, GameObject>();
	readonly Dictionary<string, GameObject> operatorPrefabs = new Dictionary<string, GameObject>();
	readonly Sprite blank = new Sprite("blank");
	readonly AudioMixerSnapshot celebrate = new AudioMixerSnapshot("celebrate"), noCelebrate = new AudioMixerSnapshot("no_celebrate");
	/// <summary>
	/// Made once, so every scene's MusicPlayer gets the same clip objects.
	/// </summary>
	readonly AudioClip lvlMusic = Clip("level_music"), lvlSelMusic = Clip("level_select_music"), transition = Clip("music_transition");
	readonly TextAsset emojiList;

	/// <summary>Registers the build: level_select, the levels, title_screen, generative.</summary>
	public Scenes(string levelsText, string emojiListText)
	{
		levels = ParseLevels(levelsText);
		// Counting registrations from zero with 10 levels: level_select is 0, scene_01 to scene_10
		// are 1 to 10, title_screen is 11 and generative is 12.
		generativeIndex = levels.Count + 2;
		emojiList = new TextAsset(emojiListText);
		int largest = 5;
		foreach (List<string[]> level in levels) largest = Math.Max(largest, level.Count);
		// Two more than the largest level, counting at least 5. A largest level of 8 items gives
		// 10 voices; levels of at most 5 items give 7.
		voiceCount = largest + 2;
		MakePrefabs();
		Host.AddResource("button_icons/cross", new Sprite("cross"));
		Host.AddResource("planet_faces", new Sprite("face_0"), new Sprite("face_1"));
		Host.AddResource("planet_active_ring", new Sprite("ring_0"));
		UnityPurchasing.Prices[DonationProduct] = "€1.99";

		Host.RegisterScene("level_select", BuildLevelSelect);
		for (int i = 1; i <= levels.Count; i++)
		{
			// The copy gives each lambda its own level number. The loop variable is shared, so
			// capturing i would make every builder see levels.Count + 1.
			int index = i;
			// Names have two digits, e.g. scene_03, and level 1 builds from levels[0].
			Host.RegisterScene("scene_" + index.ToString("00"), () => BuildLevel(index, levels[index - 1]));
		}
		Host.RegisterScene("title_screen", BuildTitle);
		// The generative scene starts with no items; its planets come from GeneratorManager.
		Host.RegisterScene("generative", () => BuildLevel(generativeIndex, new List<string[]>()));
	}

	/// <summary>`level N VALUE@X,Y ...` a line; blank lines and # comments are skipped.</summary>
	static List<List<string[]>> ParseLevels(string text)
	{
		var levels = new List<List<string[]>>();
		foreach (string raw in text.Split('\n'))
		{
			// Trimming also drops a carriage return, so files with CRLF line endings parse the
			// same.
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			// Every remaining line must begin with level, or parsing stops with a FormatException.
			if (words[0] != "level") throw new FormatException("Not a level line: " + line);
			int n = int.Parse(words[1]);
			while (levels.Count < n) levels.Add(new List<string[]>());
			for (int i = 2; i < words.Length; i++)
			{
				// An item such as "1/2@-1.5,2" becomes ["1/2", "-1.5", "2"].
				string[] item = words[i].Split('@');
				string[] xy = item[1].Split(',');
				levels[n - 1].Add(new[] { item[0], xy[0], xy[1] });
			}
		}
		return levels;
	}

	/// <summary>
	/// A mono clip of 60 seconds at 44100 Hz, which is 2,646,000 samples.
	/// </summary>
	static AudioClip Clip(string name) { return AudioClip.Create(name, 44100 * 60, 1, 44100, false); }

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>
	/// The value must be a single character from the set. So "-" is an operator, but "-1" has
	/// length 2 and builds a number planet.
	/// </summary>
	static bool IsOperator(string value) { return "+-×÷%½∆√^".Contains(value) && value.Length == 1; }

	static GameObject Make(string name, Transform parent, params Type[] components)
	{
		var go = new GameObject(name, components);
		// Passing false keeps the new object's local transform as set, placing it at its parent's
		// origin.
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	static GameObject Ui(string name, Transform parent, params Type[] components)
	{
		var all = new List<Type>(components) { typeof(RectTransform) };
		return Make(name, parent, all.ToArray());
	}

	static Text Label(string name, Transform parent, string text, bool enabled = true)
	{
		Text label = Ui(name, parent).AddComponent<Text>();
		label.text = text;
		label.enabled = enabled;
		return label;
	}

	/// <summary>A button whose click runs the game method a player presses.</summary>
	static GameObject ButtonObject(string name, Transform parent, Action<GameObject> onClick, params Type[] components)
	{
		var all = new List<Type>(components) { typeof(Button), typeof(Image) };
		GameObject go = Ui(name, parent, all.ToArray());
		// The listener passes the button's own object, so the lambdas below reach the game
		// component added to that same button. A null action leaves the button with no listener.
		if (onClick != null) go.GetComponent<Button>().onClick.AddListener(() => onClick(go));
		return go;
	}

	void MakePrefabs()
	{
		starPrefab = Make("star", null, typeof(SpriteRenderer), typeof(Animator));
		starPrefab.AddComponent<SetRandomStar>().spritesToChooseFrom = new[] { blank, new Sprite("star_small") };
		Host.Prefab(starPrefab);

		smartMenuPrefab = Make("smart_menu", null, typeof(Animator), typeof(MenuKiller));
		// The smart menu starts shown. Session.Animate scales its smart_menu_one_parent child to
		// zero once showMenu is cleared, so that child's name must stay as it is.
		smartMenuPrefab.GetComponent<Animator>().SetBool("showMenu", true);
		Transform menu = Ui("smart_menu_one_parent", smartMenuPrefab.transform).transform;
		Label("smart_menu_one_title", menu, "");
		Label("smart_menu_one_paragraph", menu, "");
		Ui("icon", Ui("button_one_icon", ButtonObject("button_one", menu, null).transform).transform, typeof(Image));
		Label("button_two_text", ButtonObject("button_two", menu, null).transform, "");
		ButtonObject("smart_menu_one_opaque_bg", smartMenuPrefab.transform, null);
		Host.Prefab(smartMenuPrefab);

		foreach (string value in new[] { "1", "-1", "0", "1/2" })
			numberPrefabs[value] = Host.Prefab(Planet(value, 0, 0));
		foreach (string sign in new[] { "-", "+", "×", "÷", "^", "√" })
			operatorPrefabs[sign] = Host.Prefab(Operator(sign, 0, 0));
	}

	/// <summary>
	/// A number planet under the parent that spins and wobbles; a fraction's parent is named
	/// "fraction_number" and its texts are numerator, dash and denominator.
	/// </summary>
	GameObject Planet(string value, float x, float y)
	{
		// A value with exactly one slash is a fraction: "1/2" labels numerator 1 and denominator
		// 2. A value with no slash or with two slashes gets a single number label.
		string[] fraction = value.Split('/');
		// The holder takes the position and carries NumberSounds, whose wobble trigger
		// Session.Animate turns into a hint sound. The planet itself is the number_01 child.
		GameObject holder = Make(fraction.Length == 2 ? "fraction_number" : "number", null, typeof(Animator), typeof(NumberSounds));
		holder.transform.position = new Vector3(x, y, 0);
		GameObject planet = Make("number_01", holder.transform, typeof(SpriteRenderer), typeof(Animator), typeof(CircleCollider2D), typeof(AudioSource), typeof(PlanetAnimator), typeof(TouchCollisions));
		// The tag and IntegerLayer mark the planet for the integer mask set on Calculator.
		planet.tag = TagLibrary.integer;
		planet.layer = IntegerLayer;
		planet.GetComponent<SpriteRenderer>().sprite = blank;
		planet.GetComponent<AudioSource>().volume = 0.5f;
		planet.AddComponent<ColorDecider>().planetColor = new Color(0.3f, 0.6f, 1f);
		GameObject ring = Make("active_ring", planet.transform, typeof(SpriteRenderer), typeof(Animator));
		ring.tag = TagLibrary.activeRing;
		Transform canvas = Ui("canvas_01", planet.transform, typeof(Canvas)).transform;
		if (fraction.Length == 2)
		{
			Label("numerator", canvas, fraction[0]);
			Label("dash", canvas, "—");
			Label("denominator", canvas, fraction[1]);
		}
		else Label("number", canvas, value);
		return holder;
	}

	GameObject Operator(string sign, float x, float y)
	{
		GameObject op = Make("operator", null, typeof(Animator), typeof(CircleCollider2D), typeof(TouchCollisions));
		op.transform.position = new Vector3(x, y, 0);
		// Operators get a collider of radius 0.3 and the operator tag and layer, for the operator
		// masks on Calculator and LineMover.
		op.GetComponent<CircleCollider2D>().radius = 0.3f;
		op.tag = TagLibrary.@operator;
		op.layer = OperatorLayer;
		Label("sign", Ui("canvas", op.transform, typeof(Canvas)).transform, sign);
		return op;
	}

	// The objects the game keeps alive across scenes stand in every scene, so any scene can start
	// alone; the copies a later scene brings destroy themselves.
	void BuildSingletons()
	{
		GameObject control = Make("MainGameControl", null, typeof(MainGameControl), typeof(AudioSource));
		control.AddComponent<IAPController>().productIds = new[] { DonationProduct };
		UIsounds sounds = control.AddComponent<UIsounds>();
		sounds.audioSource = control.GetComponent<AudioSource>();
		// The hint clip comes first and the click clip second; Session.Animate asks for UIclick by
		// name.
		sounds.uiSounds = new[] { Clip("UIhint"), Clip("UIclick") };

		GameObject music = Make("MusicPlayer", null, typeof(AudioSource));
		MusicPlayer player = music.AddComponent<MusicPlayer>();
		// The celebration source is a child of the music player with a clip of its own.
		player.celebration = Make("celebration_music", music.transform, typeof(AudioSource)).GetComponent<AudioSource>();
		player.celebration.clip = Clip("celebration_music");
		player.musicTransition = transition;
		player.lvlMusic = lvlMusic;
		player.lvlSelMusic = lvlSelMusic;

		GameObject transitioner = Ui("LevelTransitioner", null);
		Ui("lvl_transition", transitioner.transform, typeof(Animator), typeof(Image));
		Transform loading = Ui("loading_stuff", transitioner.transform).transform;
		Label("loading_text", loading, "");
		Label("loading_text_02", loading, "");
		transitioner.AddComponent<LevelTransitioner>().loadingTxts = new[] { "ALIGNING THE PLANETS", "COUNTING DOWN TO ZERO", "CHARTING THE STARS" };

		ShowEmoji emoji = Make("ShowEmoji", null, typeof(ShowEmoji)).GetComponent<ShowEmoji>();
		emoji.textAsset = emojiList;
		Make("TagLibrary", null, typeof(TagLibrary));
		Make("ResourceControl", null, typeof(ResourceControl));
		// AddStars gets the star prefab; Show counts active objects that carry SetRandomStar.
		Make("AddStars", null).AddComponent<AddStars>().starPrefab = starPrefab;
	}

	GameObject BuildGameManager()
	{
		GameObject manager = Make("GameManager", null, typeof(AudioSource), typeof(Vibrator));
		manager.GetComponent<AudioSource>().clip = Clip("celebration");
		Calculator calc = manager.AddComponent<Calculator>();
		calc.operatorLayerMask = 1 << OperatorLayer;
		calc.integerLayerMask = 1 << IntegerLayer;
		// Each index gets one voice and one fail voice, named voice_0, fail_voice_0 and so on up
		// to voiceCount - 1.
		calc.voices = new AudioClip[voiceCount];
		calc.failVoices = new AudioClip[voiceCount];
		for (int i = 0; i < voiceCount; i++)
		{
			calc.voices[i] = Clip("voice_" + i);
			calc.failVoices[i] = Clip("fail_voice_" + i);
		}
		LineMover lines = manager.AddComponent<LineMover>();
		lines.operatorLayerMask = 1 << OperatorLayer;
		lines.lineMaterial = new Material("line");
		Celebration celebration = manager.AddComponent<Celebration>();
		celebration.snapCelebrate = celebrate;
		celebration.snapNoCelebrate = noCelebrate;
		manager.AddComponent<SolutionAlgo>();
		// These three objects sit at the root, not under the manager.
		Make("circle_one", null, typeof(SpriteRenderer));
		Make("circle_two", null, typeof(SpriteRenderer));
		Make("line_guide", null, typeof(LineRenderer));
		return manager;
	}

	/// <summary>The camera and the menus it carries, the same in the level selector and the levels.</summary>
	void BuildCamera(int index, bool levelSelect)
	{
		GameObject lights = Make("light_and_menu_controller", null, typeof(MenuRefController), typeof(Vibrator));
		GameObject cameraObject = Make("2d camera prefab", null, typeof(Camera));
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0, 0, -10);
		// Both camera movers sit on the camera. LevelCameraMover's top is 2, while the selector
		// mover's top is set only in BuildLevelSelect.
		cameraObject.AddComponent<LevelSelectCameraMover>().menuRefs = lights.GetComponent<MenuRefController>();
		cameraObject.AddComponent<LevelCameraMover>().maxCamPosition = 2;
		cameraObject.AddComponent<SmartMenuController>().TextMenu = smartMenuPrefab;
		cameraObject.AddComponent<DonationController>();
		Transform cam = cameraObject.transform;

		// The level's top menu, score and pause menu.
		Transform top = Ui("top_menu_level", cam, typeof(FitToScreen)).transform;
		// A local z of 10 on a camera at z -10 puts the top menus at world z 0.
		top.localPosition = new Vector3(0, 4.5f, 10);
		GameObject restart = ButtonObject("restart_button", top, b => b.GetComponent<LevelNavigator>().RestartThisLevel(), typeof(Animator), typeof(LevelNavigator));
		restart.transform.localPosition = new Vector3(-2, 0, 0);
		GameObject hint = ButtonObject("hint_button", top, b => b.GetComponent<MenuController>().UseHint(), typeof(Animator), typeof(MenuController));
		hint.transform.localPosition = new Vector3(2, 0, 0);
		Label("score_text", Ui("current_score", top, typeof(Canvas)).transform, "");

		// getUiSounds here makes Session.Animate play a click whenever this menu's showMenu turns
		// on.
		Transform pause = Ui("pausemenu", cam, typeof(Canvas), typeof(Animator), typeof(getUiSounds)).transform;
		ButtonObject("pause_button", pause, b => b.GetComponent<MenuController>().TogglePauseMenu(), typeof(MenuController)).transform.localPosition = new Vector3(0, 4.5f, 0);
		Ui("opaque_pausemenu_bg", pause, typeof(Animator));
		Transform panel = Ui("pause_menu_panel", pause).transform;
		ButtonObject("resume_button", panel, b => b.GetComponent<MenuController>().DeactivatePauseMenu(), typeof(MenuController));
		ButtonObject("restart_button_onmenu", panel, b => b.GetComponent<LevelNavigator>().RestartThisLevel(), typeof(LevelNavigator));
		ButtonObject("level_select_button", panel, b => b.GetComponent<LevelNavigator>().GoToLevelSelector(), typeof(LevelNavigator));
		ButtonObject("title_button", panel, b => b.GetComponent<LevelNavigator>().GoToTitle(), typeof(LevelNavigator));
		ButtonObject("options_button", panel, b => b.GetComponent<MenuController>().ToggleSettingsMenu(), typeof(Animator), typeof(MenuController)).transform.localPosition = new Vector3(1.5f, -1, 0);

		// The level selector's top menu.
		Transform selectTop = Ui("top_menu_level_select", cam, typeof(Animator), typeof(FitToScreen)).transform;
		selectTop.localPosition = new Vector3(0, 4.5f, 10);
		ButtonObject("settings_button", selectTop, b => b.GetComponent<MenuController>().ToggleSettingsMenu(), typeof(Animator), typeof(MenuController)).transform.localPosition = new Vector3(2, 0, 0);

		BuildSettings(cam);

		Transform start = Ui("startlevelmenu", cam).transform;
		Ui("opaque_start_bg", start, typeof(Animator));
		Transform startMenu = Ui("start_menu_parent", start, typeof(Animator)).transform;
		Label("level_title", startMenu, "").gameObject.AddComponent<LevelTextUpdate>();
		BuildStatuses(startMenu);
		ButtonObject("start_button", startMenu, b => b.GetComponent<MenuController>().StartLevel(), typeof(MenuController));

		Transform end = Ui("endlevelmenu", cam).transform;
		Ui("opaque_end_bg", end, typeof(Animator));
		Transform endMenu = Ui("end_menu_parent", end, typeof(Animator)).transform;
		Label("end_level_title", endMenu, "");
		BuildStatuses(endMenu);
		// Retry goes through MenuController.ActivateAdMenu rather than restarting directly.
		ButtonObject("retry_button", endMenu, b => b.GetComponent<MenuController>().ActivateAdMenu(), typeof(MenuController));
		ButtonObject("level_select_button", endMenu, b => b.GetComponent<LevelNavigator>().GoToLevelSelector(), typeof(LevelNavigator));

		Transform lives = Ui("outoflivesmenu", cam).transform;
		Ui("opaque_out_of_lives_bg", lives, typeof(Animator));
		Transform livesMenu = Ui("out_of_lives_parent", lives, typeof(Animator)).transform;
		Label("out_of_lives_paragraph", livesMenu, "TRY THIS SYSTEM AGAIN?");
		ButtonObject("continue_button", livesMenu, b => b.GetComponent<MenuController>().ContinueAfterAddingLives(), typeof(MenuController));

		Transform horoscope = Ui("horoscopemenu", cam).transform;
		Ui("opaque_horoscope_bg", horoscope, typeof(Animator));
		Transform horoMenu = Ui("horoscope_menu_parent", horoscope, typeof(Animator)).transform;
		Label("horoscope_paragraph", horoMenu, "");
		// Three emoji slots tagged emojiContainer.
		for (int i = 1; i <= 3; i++) Ui("emoji_" + i, horoMenu, typeof(RawImage)).tag = TagLibrary.emojiContainer;
		ButtonObject("share_button", horoMenu, null, typeof(NativeShare));
		// In infinity mode a win brings the next random level; elsewhere it leads back to the map.
		ButtonObject("continue_button", horoMenu, b =>
		{
			// This is the only use of index in BuildCamera. The level selector passes 0, which
			// never equals generativeIndex.
			if (index == generativeIndex) b.GetComponent<LevelNavigator>().RestartThisLevel();
			else b.GetComponent<LevelNavigator>().GoToLevelSelector();
		}, typeof(LevelNavigator));

		Transform generative = Ui("generativemenu", cam).transform;
		Ui("opaque_generative_bg", generative, typeof(Animator));
		ButtonObject("start_button", Ui("generative_menu_parent", generative, typeof(Animator)).transform, b => b.GetComponent<MenuController>().StartLevel(), typeof(MenuController));

		GameObject rate = Ui("rateusmenu", cam, typeof(Animator), typeof(MenuController));
		Animator rateBg = Ui("rate_us_opaque_bg", rate.transform, typeof(Animator)).GetComponent<Animator>();
		RateUsController rateUs = rate.AddComponent<RateUsController>();
		rateUs.paragraph = Label("rate_us_paragraph", rate.transform, "DO YOU ENJOY THE GAME?");
		// Closing goes through the MenuController on the rate menu object itself and hides both
		// the menu and its backdrop.
		Action<GameObject> closeRate = b => { rate.GetComponent<MenuController>().DeActivateThisMenu(rate.GetComponent<Animator>()); rate.GetComponent<MenuController>().DeActivateThisOpaqueBg(rateBg); };
		// The first answer picks the review or email step. The buttons of steps two and three
		// start inactive, below.
		rateUs.yesOne = ButtonObject("yes_one", rate.transform, b => rateUs.GoToRateStep("review"));
		rateUs.noOne = ButtonObject("no_one", rate.transform, b => rateUs.GoToRateStep("email"));
		rateUs.yesTwo = ButtonObject("yes_two", rate.transform, b => rateUs.LeaveAReview());
		rateUs.noTwo = ButtonObject("no_two", rate.transform, closeRate);
		rateUs.yesThree = ButtonObject("yes_three", rate.transform, closeRate);
		rateUs.noThree = ButtonObject("no_three", rate.transform, closeRate);
		foreach (GameObject step in new[] { rateUs.yesTwo, rateUs.noTwo, rateUs.yesThree, rateUs.noThree }) step.SetActive(false);

		// Only the level selector gets the donation menu.
		if (!levelSelect) return;
		Transform donation = Ui("donationmenu", cam).transform;
		Animator donationBg = Ui("opaque_donation_bg", donation, typeof(Animator)).GetComponent<Animator>();
		GameObject donationMenu = Ui("donation_menu_parent", donation, typeof(Animator));
		// PurchaseThis runs on click, after the next line has set the IAPMenuController's product
		// id.
		GameObject donate = ButtonObject("donate_button", donationMenu.transform, b => b.GetComponent<IAPMenuController>().PurchaseThis());
		donate.AddComponent<IAPMenuController>().productId = DonationProduct;
		Label("donation_text", donate.transform, "DONATE ");
		ButtonObject("close_button", donationMenu.transform, b =>
		{
			b.GetComponent<MenuController>().DeActivateThisMenu(donationMenu.GetComponent<Animator>());
			b.GetComponent<MenuController>().DeActivateThisOpaqueBg(donationBg);
		}, typeof(MenuController));
	}

	void BuildSettings(Transform cam)
	{
		GameObject settings = Ui("settings_menu_parent", cam, typeof(Animator), typeof(getUiSounds));
		settings.transform.localPosition = new Vector3(0, 0, 11);
		Ui("menu_bg_title", Ui("menu_bg", settings.transform).transform, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(3, 0.8f);
		settings.AddComponent<MenuMover>();
		// The settings backdrop hangs from the camera, not from the settings menu.
		Ui("opaque_settings_bg", cam, typeof(Animator));
		ToggleButton("music_settings", settings.transform, s => s.ToggleMusic());
		ToggleButton("sound_settings", settings.transform, s => s.ToggleSound());
		ToggleButton("vibe_settings", settings.transform, s => s.ToggleVibe());

		GameObject credits = Ui("credits", settings.transform, typeof(UIAnimator));
		// Credits start at scale zero. The credits buttons call both Settings and UIAnimator so
		// the panel scales in and out.
		credits.transform.localScale = Vector3.zero;
		GameObject mask = Ui("credits_mask", credits.transform, typeof(BoxCollider2D), typeof(MenuScroller));
		mask.GetComponent<BoxCollider2D>().size = new Vector2(4, 6);
		Label("scrolling_container", mask.transform, "CREDITS").transform.localPosition = new Vector3(0, 2.25f, 0);
		ButtonObject("credits_back_button", credits.transform, b => { b.GetComponent<Settings>().ExitCredits(); credits.GetComponent<UIAnimator>().ControlScaleAnimation(false); }, typeof(Settings));
		ButtonObject("credits_button", settings.transform, b => { b.GetComponent<Settings>().EnterCredits(); credits.GetComponent<UIAnimator>().ControlScaleAnimation(true); }, typeof(Settings));
		ButtonObject("link_button", settings.transform, b => b.GetComponent<Settings>().GoToURL("https://example.org/credits"), typeof(Settings));
	}

	void ToggleButton(string name, Transform parent, Action<Settings> toggle)
	{
		// The listener looks up Settings at click time, so it works even though the component is
		// added after the button is made.
		GameObject button = ButtonObject(name, parent, b => toggle(b.GetComponent<Settings>()));
		Ui("button_bg", button.transform, typeof(Image));
		Ui("icon", button.transform, typeof(Image));
		Settings settings = button.AddComponent<Settings>();
		// The sprites are named from the button, e.g. music_settings_on and music_settings_off.
		settings.activeSprite = new Sprite(name + "_on");
		settings.inactiveSprite = new Sprite(name + "_off");
	}

	static void BuildStatuses(Transform menu)
	{
		StatusPanel("zero_reached_status", menu, typeof(ZeroReachedTextUpdate));
		// Only the high score and combinations panels carry an Animator.
		StatusPanel("highscore_status", menu, typeof(HighScoreTextUpdate), typeof(Animator));
		StatusPanel("combinations_status", menu, typeof(CombinationsTextUpdate), typeof(Animator));
	}

	static void StatusPanel(string name, Transform menu, params Type[] components)
	{
		Transform panel = Ui(name, menu).transform;
		Label("status_text", panel, "");
		Ui("icon", panel, typeof(Image));
		Ui("button_bg", panel, typeof(Image));
		// The game components are added after the panel's children exist.
		foreach (Type t in components) panel.gameObject.AddComponent(t);
	}

	void BuildLevelSelect()
	{
		BuildSingletons();
		BuildCamera(0, true);
		GameObject cam = GameObject.Find("2d camera prefab");
		// One click both starts the camera's move and starts the music.
		ButtonObject("start_game_button", null, b => { cam.GetComponent<LevelSelectCameraMover>().StartGame(); MusicPlayer.music.StartMusic(); })
			.transform.position = new Vector3(0, -10, 0);
		GameObject bgPlanet = Make("bg_planet", null, typeof(SpriteRenderer), typeof(AutoRotate));
		bgPlanet.transform.position = new Vector3(-2, 5, 5);
		bgPlanet.AddComponent<BGItemController>().targetPos = new Vector3(2, 60, 5);

		GameObject canvas = Ui("Canvas", null, typeof(Canvas));
		canvas.AddComponent<LevelSelectManager>().inactiveTxtColor = new Color(0.4f, 0.4f, 0.4f);
		Transform buttons = Ui("level_buttons", canvas.transform).transform;
		for (int i = 1; i <= levels.Count; i++)
		{
			GameObject button = ButtonObject("level_button_" + i.ToString("00"), buttons, b => b.GetComponent<LevelNavigator>().GoToSelectedLevel(), typeof(LevelNavigator));
			button.tag = TagLibrary.levelBtn;
			// Buttons zigzag upward 3 units apart: level 1 at (-1, 0), level 2 at (1, 3), level 3
			// at (-1, 6).
			button.transform.position = new Vector3(i % 2 == 0 ? 1 : -1, 3 * (i - 1), 0);
			Ui("zero_reached", button.transform, typeof(Animator));
			Ui("biggest_difference", button.transform, typeof(Animator));
			Ui("multiple_solutions", button.transform, typeof(Animator));
			Ui("button_bg", button.transform, typeof(Animator), typeof(Image));
			Label("level_id", Ui("level_id_text", button.transform).transform, i.ToString());
			button.AddComponent<UpdateLevelStatus>();
		}
		// The map's top is the top level button's height.
		cam.GetComponent<LevelSelectCameraMover>().maxCamPosition = 3 * (levels.Count - 1);
		// The infinity button sits 3 units above the top level button and loads the generative
		// scene by index.
		ButtonObject("infinity_button", canvas.transform, b => b.GetComponent<LevelNavigator>().GoToThisLevel(generativeIndex), typeof(LevelNavigator))
			.transform.position = new Vector3(0, 3 * levels.Count, 0);

		GameObject debug = Ui("debug_tools", canvas.transform, typeof(DebuggerController), typeof(VibrationTest));
		ButtonObject("clear_level_button", debug.transform, b => debug.GetComponent<DebuggerController>().ClearLevelReached());
		ButtonObject("latest_level_button", debug.transform, b => debug.GetComponent<DebuggerController>().GoToLatestLevel());
		ButtonObject("clear_everything_button", debug.transform, b => debug.GetComponent<DebuggerController>().ClearEverything());
	}

	void BuildLevel(int index, List<string[]> items)
	{
		BuildSingletons();
		BuildGameManager();
		BuildCamera(index, false);
		// A 12 by 24 collider at z 10, with the backdrop further back at z 20.
		GameObject background = Make("2d_background", null, typeof(BoxCollider2D), typeof(CircleWaveMover));
		background.transform.position = new Vector3(0, 0, 10);
		background.GetComponent<BoxCollider2D>().size = new Vector2(12, 24);
		Make("circle_wave", background.transform, typeof(SpriteRenderer), typeof(Animator));
		Make("backdrop", null, typeof(SpriteRenderer), typeof(BackgroundMover), typeof(AutoRotate)).transform.position = new Vector3(0, 0, 20);
		BuildTutorial(index, background.transform);
		foreach (string[] item in items)
		{
			// Items are built after the manager, camera and background. Each becomes an operator
			// or a planet by IsOperator, with coordinates parsed in the invariant culture.
			if (IsOperator(item[0])) Operator(item[0], F(item[1]), F(item[2]));
			else Planet(item[0], F(item[1]), F(item[2]));
		}
		// Only the generative scene gets a GeneratorManager. Its keys must match those filled in
		// MakePrefabs.
		if (index != generativeIndex) return;
		GeneratorManager generator = Make("GeneratorManager", null).AddComponent<GeneratorManager>();
		generator.posNum = numberPrefabs["1"];
		generator.negNum = numberPrefabs["-1"];
		generator.zeroNum = numberPrefabs["0"];
		generator.fracNum = numberPrefabs["1/2"];
		generator.minusOpe = operatorPrefabs["-"];
		generator.plusOpe = operatorPrefabs["+"];
		generator.multiOpe = operatorPrefabs["×"];
		generator.diviOpe = operatorPrefabs["÷"];
		generator.powOpe = operatorPrefabs["^"];
		generator.rootOpe = operatorPrefabs["√"];
	}

	/// <summary>The tutorial objects of levels 1 to 6.</summary>
	void BuildTutorial(int index, Transform background)
	{
		// Levels 1 to 4 share the same texts. Continue loads index + 1, and both buttons start
		// hidden.
		if (index >= 1 && index <= 4)
		{
			Transform container = Ui("tutorial_container", background, typeof(TutorialController)).transform;
			Label("tutorial_text_0", container, "LINK THE PLANETS TO REACH ZERO");
			Label("tutorial_text_1", container, "ZERO REACHED!", false);
			Label("tutorial_text_2", container, "A DEAD END. TRY AGAIN!", false);
			TutorialButton("continue_button", container, false, b => b.GetComponent<LevelNavigator>().GoToThisLevel(index + 1), typeof(MenuController));
			TutorialButton("retry_button", container, false, b => b.GetComponent<LevelNavigator>().RestartThisLevel(), typeof(LevelNavigator));
		}
		if (index == 4)
			Ui("horoscope_tutorial_overlay", background, typeof(Animator));
		if (index == 5)
		{
			GameObject overlay = Ui("challenge_tutorial_overlay", background, typeof(Animator), typeof(TutorialController));
			Label("challenge_tut_text_00", overlay.transform, "EVERY LEVEL HIDES MORE THAN ONE WAY TO ZERO");
			// Only the first continue button starts shown.
			TutorialButton("continue_tut_button_00", overlay.transform, true, b => overlay.GetComponent<TutorialController>().GoToNextTutStep());
			Label("challenge_tut_text_01", overlay.transform, "FIND THEM ALL, AND THE LONGEST DISTANCE TOO", false);
			TutorialButton("continue_tut_button_01", overlay.transform, false, b => b.GetComponent<MenuController>().DeActivateThisOpaqueBg(overlay.GetComponent<Animator>()), typeof(MenuController));
		}
		if (index == 6)
		{
			GameObject overlay = Ui("opaque_hint_tut_bg", background, typeof(Animator));
			Label("hint_tut_text", overlay.transform, "STUCK? A HINT SHOWS WHERE TO START");
			ButtonObject("hint_tut_button", overlay.transform, b =>
			{
				// Hints are added first, then the overlay is closed.
				b.GetComponent<MenuController>().ContinueAfterAddingHints();
				b.GetComponent<MenuController>().DeActivateThisOpaqueBg(overlay.GetComponent<Animator>());
			}, typeof(MenuController));
		}
	}

	static void TutorialButton(string name, Transform parent, bool shown, Action<GameObject> onClick, params Type[] components)
	{
		GameObject button = ButtonObject(name, parent, onClick, components);
		// shown sets three things together: whether the button is clickable, its container image
		// and its label.
		button.GetComponent<Button>().interactable = shown;
		Ui("btn_container", button.transform, typeof(Image)).GetComponent<Image>().enabled = shown;
		// Names starting with retry get a RETRY label; any other name gets CONTINUE.
		bool retry = name.StartsWith("retry");
		Label(retry ? "retry_button_text" : "continue_button_text", button.transform, retry ? "RETRY" : "CONTINUE", shown);
	}

	void BuildTitle()
	{
		BuildSingletons();
		// The title camera has only LevelSelectCameraMover and none of the menus BuildCamera adds.
		GameObject cameraObject = Make("2d camera prefab", null, typeof(Camera), typeof(LevelSelectCameraMover));
		cameraObject.tag = "MainCamera";
		ButtonObject("first_level_button", null, b => b.GetComponent<LevelNavigator>().GoToFirstLevel(), typeof(LevelNavigator));
		ButtonObject("level_select_button", null, b => b.GetComponent<LevelNavigator>().GoToLevelSelector(), typeof(LevelNavigator));
	}
}
