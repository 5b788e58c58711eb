/*
 * Plays the game the way a player would, feeding Play its taps, touches, drags, frames, keys and
 * tilts, then checks what the screens, sounds, vibrations and the saved player file show. Each
 * Play clears the vibration record, analytics events, mixer snapshot and purchase flag, and starts
 * in a fresh data folder unless an existing one is passed in; a second Play over the same folder
 * stands for the game being opened again. UI state is read through Animator booleans, Text
 * contents and component fields. Every test ends with Play.Clean, which fails if any exception was
 * reported to the host.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Audio;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test a job of the game, played as a player would.</summary>
public class JobTests
{
	[Fact]
	public void LinkPlanets()
	{
		// Level 1 lies on the x axis as 1 + 1 - 2. Dragging from the planet at -2 through the plus
		// at -1 to the planet at 0 draws one link worth 1 + 1 = 2, and that value becomes the
		// score.
		var play = new Play().OpenLevel(1).Drag(-2, 0, -1, 0, 0, 0).Do("frames 60");
		Assert.Equal("2", Play.Text("score_text"));
		Assert.Contains("links drawn: 1", play.Session.Show());
		// The planet number_01 shows its active ring and gets its voice clip, and the link sets
		// off one 100 ms vibration.
		GameObject first = Play.Find("number/number_01");
		Assert.True(first.transform.Find("active_ring").GetComponent<Animator>().GetBool("isVisible"));
		Assert.Equal("voice_1", first.GetComponent<AudioSource>().clip.name);
		Assert.Contains("100 ms", VibrationManager.Vibrations);
		Play.Clean();
	}

	[Fact]
	public void WinALevel()
	{
		// Level 5 takes links only after its start menu is closed; SquareToZero then links all
		// four planets to 0.
		var play = new Play(reachedLevel: 5).OpenLevel(5).Do("tap start_menu_parent/start_button").Drag(Play.SquareToZero).Do("frames 200");
		Assert.Equal("ZERO REACHED!", Play.Text("end_level_title"));
		// A win opens the horoscope menu and disables both the pause menu and the hint button.
		Assert.True(Play.Param("horoscope_menu_parent", "showMenu"));
		Assert.True(Play.Param("pausemenu", "isMenuDisabled"));
		Assert.True(Play.Param("2d camera prefab/top_menu_level/hint_button", "isHintDisabled"));
		// Every planet's parent is set rotating, and the long win vibration pattern is recorded.
		Assert.All(GameObject.FindGameObjectsWithTag("Integer"), p => Assert.True(p.transform.parent.GetComponent<Animator>().GetBool("shouldRotate")));
		Assert.Contains("pattern 10,100,50,100,50,500 repeat -1", VibrationManager.Vibrations);
		// The mixer switches to the celebrate snapshot, and GameManager's own audio source plays.
		Assert.Equal("celebrate", AudioMixerSnapshot.Current.name);
		Assert.True(Play.Find("GameManager").GetComponent<AudioSource>().isPlaying);
		// The win unlocks level 6 and is saved at once. The file holds the new reached level, the
		// solution as level 5 followed by the planet positions in linking order A, B, C, D, and a
		// total score of 5, which is the reached level 6 less one.
		Assert.Equal(6, Play.Saved.reachedLevel);
		Assert.Contains("\"reachedLevel\":6", play.SavedFile);
		Assert.Contains("5 | (-1.5,1.5,0.0)(1.5,1.5,0.0)(1.5,-1.5,0.0)(-1.5,-1.5,0.0)", play.SavedFile);
		Assert.Contains("\"totalScore\":5", play.SavedFile);
		Play.Clean();
	}

	[Fact]
	public void LoseALevelOrReachTheMaxDistance()
	{
		// Going left from the middle planet links 1 + 1 and leaves the 2 at x = 2 out of reach, so
		// the level ends as failed with the end menu open.
		new Play().OpenLevel(1).Drag(0, 0, -1, 0, -2, 0).Do("frames 30");
		Assert.Equal("LEVEL FAILED", Play.Text("end_level_title"));
		Assert.True(Play.Param("end_menu_parent", "showMenu"));

		// B -> C -> D -> A: ((2 - 3) + 4) x 1 = 3, neither zero nor the largest, 7.
		new Play(reachedLevel: 5).OpenLevel(5).Do("tap start_menu_parent/start_button").Drag(1.5f, 1.5f, 1.5f, 0, 1.5f, -1.5f, 0, -1.5f, -1.5f, -1.5f, -1.5f, 0, -1.5f, 1.5f).Do("frames 30");
		Assert.Equal("LEVEL FAILED", Play.Text("end_level_title"));
		// After a loss, every planet's voice clip is a fail clip.
		Assert.All(GameObject.FindGameObjectsWithTag("Integer"), p => Assert.StartsWith("fail_voice_", p.GetComponent<AudioSource>().clip.name));

		// The right-to-left chain gives (2 - 1) + 1 = 2, while left to right gives 0. So 2 is the
		// larger of level 1's two full chains: the title reads max distance and level 1's high
		// score entry becomes "1, 2".
		new Play().OpenLevel(1).Drag(2, 0, 1, 0, 0, 0, -1, 0, -2, 0).Do("frames 200");
		Assert.Equal("MAX DISTANCE REACHED!", Play.Text("end_level_title"));
		Assert.Equal("1, 2", Play.Saved.highScores[1]);

		// 5 % 0 is NaN: no zero, and no high score to keep, played twice.
		var nan = new Play("level 1 5@-1,0 %@0,0 0@1,0").OpenLevel(1).Drag(-1, 0, 0, 0, 1, 0).Do("frames 200");
		Assert.Equal("LEVEL FAILED", Play.Text("end_level_title"));
		Assert.Equal("NaN", Play.Text("score_text"));
		// Restarting from the pause panel and playing the same chain again still leaves level 1 as
		// the reached level, and NaN is never written to the saved JSON.
		nan.Do("tap pause_menu_panel/restart_button_onmenu", "frames 30").Drag(-1, 0, 0, 0, 1, 0).Do("frames 200");
		Assert.Equal(1, Play.Saved.reachedLevel);
		Assert.DoesNotContain("NaN", nan.SavedFile);
		Play.Clean();
	}

	[Fact]
	public void SolveALevel()
	{
		// Opening level 5 runs the solution search before any move. It stores two solutions and a
		// largest result of 7, the game control holds the same count, and exactly one planet is
		// marked as the hint.
		new Play(reachedLevel: 5).OpenLevel(5);
		Assert.Equal("5, 2", Play.Saved.possibleSolutionsAmount[5]);
		Assert.Equal("5, 7", Play.Saved.highestScores[5]);
		Assert.Equal(2, MainGameControl.control.solutionCount);
		PlanetAnimator[] hints = GameObject.FindGameObjectsWithTag("Integer").Select(p => p.GetComponent<PlanetAnimator>()).Where(p => p.isHint).ToArray();
		Assert.Single(hints);
		Play.Clean();
	}

	[Fact]
	public void Hint()
	{
		// Tapping the hint button while the start menu is still up does nothing.
		var play = new Play(reachedLevel: 6).OpenLevel(6).Do("tap 2d camera prefab/top_menu_level/hint_button");
		Assert.False(Play.Param("2d camera prefab/top_menu_level/hint_button", "isHintUsed"));
		// Once the level runs, the hint counts as used, its UI sound plays and one analytics event
		// is sent. A second tap sends no further event.
		play.Do("tap start_menu_parent/start_button", "tap 2d camera prefab/top_menu_level/hint_button", "frames 2");
		Assert.True(Play.Param("2d camera prefab/top_menu_level/hint_button", "isHintUsed"));
		Assert.Equal("UIhint", UIsounds.uiSoundsScript.audioSource.clip.name);
		Assert.Single(Analytics.Events, e => e.Key == "Hint used");
		play.Do("tap 2d camera prefab/top_menu_level/hint_button");
		Assert.Single(Analytics.Events, e => e.Key == "Hint used");
		Play.Clean();
	}

	static string Layout()
	{
		// Lists each planet and then each operator as its text and position, so two layouts can be
		// compared as plain strings.
		return string.Join(" ", GameObject.FindGameObjectsWithTag("Integer").Concat(GameObject.FindGameObjectsWithTag("Operator"))
			.Select(o => o.GetComponentInChildren<Text>().text + "@" + o.transform.position));
	}

	[Fact]
	public void InfinityMode()
	{
		// Infinity mode loads the generative scene with a generated level of 3 to 5 planets.
		var play = new Play().Do("tap Canvas/infinity_button", "frames 60");
		Assert.Equal("generative", Play.Scene);
		int numbers = GameObject.FindGameObjectsWithTag("Integer").Length;
		Assert.InRange(numbers, 3, 5);
		// There is at least one operator per planet and at most one per pair of planets; with 4
		// planets, that means between 4 and 6.
		Assert.InRange(GameObject.FindGameObjectsWithTag("Operator").Length, numbers, numbers * (numbers - 1) / 2);
		Assert.True(Play.Param("generative_menu_parent", "showMenu"));
		string layout = Layout();
		// Restarting replays the same generated layout.
		play.Do("tap generative_menu_parent/start_button", "tap pause_menu_panel/restart_button_onmenu", "frames 60");
		Assert.Equal(layout, Layout());
		// LinkToZero searches the planet orders for one the calculator takes to 0 and drags it.
		// Winning here leaves the reached level at 1, and continuing generates a new layout in the
		// same scene.
		play.LinkToZero().Do("frames 200");
		Assert.Equal("ZERO REACHED!", Play.Text("end_level_title"));
		Assert.Equal(1, Play.Saved.reachedLevel);
		play.Do("tap horoscope_menu_parent/continue_button", "frames 60");
		Assert.Equal("generative", Play.Scene);
		Assert.NotEqual(layout, Layout());
		Play.Clean();
	}

	[Fact]
	public void KeepProgress()
	{
		// Wins level 1 by 1 + 1 - 2 = 0, then opens a new Play on the same data folder. The
		// progress read back from the file has level 2 unlocked and one solution found for level
		// 1.
		var first = new Play().OpenLevel(1).Drag(-2, 0, -1, 0, 0, 0, 1, 0, 2, 0).Do("frames 200");
		new Play(data: first.Data);
		Assert.Equal(2, Play.Saved.reachedLevel);
		Assert.True(Play.Find("Canvas/level_buttons/level_button_02").GetComponent<Button>().interactable);
		Assert.Equal("1, 1", Play.Saved.solutionsFoundAmount[1]);
		Play.Clean();
	}

	[Fact]
	public void LevelSelect()
	{
		// With 24 levels and level 12 reached, button 12 is open. Button 13 is locked, shows no
		// background and has its status marked irrelevant, while level 1 shows zero reached.
		var play = new Play(Play.LevelsUpTo(24), reachedLevel: 12);
		Assert.True(Play.Find("Canvas/level_buttons/level_button_12").GetComponent<Button>().interactable);
		Button locked = Play.Find("Canvas/level_buttons/level_button_13").GetComponent<Button>();
		Assert.False(locked.interactable);
		Assert.False(locked.transform.Find("button_bg").GetComponent<Image>().enabled);
		Assert.True(Play.Param("Canvas/level_buttons/level_button_13/zero_reached", "isStatusIrrelevantTri"));
		Assert.True(Play.Param("Canvas/level_buttons/level_button_01/zero_reached", "isStatusActive 0"));

		// The map opens at the reached level, 3 x 11 up, and a drag still scrolls it.
		play.Do("tap start_game_button", "frames 90");
		Transform cam = Camera.main.transform;
		Assert.InRange(cam.position.y, 32.9f, 33f);
		// Moving the finger down scrolls the map up past its opening height.
		play.Do("touch 0 0", "touch 0 -1", "touch 0 -2");
		Assert.True(cam.position.y > 33.5f);
		float dragged = cam.position.y;
		play.Do("lift", "frames 30");
		Assert.True(cam.position.y > dragged, "the map glides on after the drag");

		// Returning from level 2 through the pause panel brings the camera to 3, one level's
		// spacing above the first.
		play.Do("tap Canvas/level_buttons/level_button_02", "frames 30", "tap pause_menu_panel/level_select_button", "frames 40");
		Assert.Equal(3f, Camera.main.transform.position.y, 2);
		Play.Clean();
	}

	[Fact]
	public void Navigate()
	{
		// The finger moves half a unit before the level 2 button is tapped, so the tap counts as
		// part of a drag and the level select stays open.
		var play = new Play(reachedLevel: 2).Do("tap start_game_button", "frames 60", "touch 0 0", "touch 0 -0.5");
		play.Do("tap Canvas/level_buttons/level_button_02", "lift", "frames 30");
		Assert.Equal("level_select", Play.Scene);

		// A resting finger is no drag.
		play.Do("touch 0 0", "touch 0 0", "tap Canvas/level_buttons/level_button_02", "lift", "frames 1");
		// The transition covers the map from the tapped button's height and shows one of three
		// loading lines. After 30 more frames, level 2 is the active scene and the level music is
		// switching in.
		Assert.True(Play.Param("LevelTransitioner/lvl_transition", "showMenu"));
		Assert.Equal(Play.Find("Canvas/level_buttons/level_button_02").transform.position.y, Play.Find("LevelTransitioner/lvl_transition").transform.position.y);
		Assert.Contains(Play.Text("LevelTransitioner/loading_stuff/loading_text"), new[] { "ALIGNING THE PLANETS", "COUNTING DOWN TO ZERO", "CHARTING THE STARS" });
		Assert.StartsWith("Loading.", Play.Text("loading_text_02"));
		play.Do("frames 30");
		Assert.Equal("scene_02", Play.Scene);
		Assert.True(MusicPlayer.music.shouldChangeToLvl || MusicPlayer.music.GetComponent<AudioSource>().clip.name == "level_music");

		// Escape opens the pause menu in a level. The title, first level and level select buttons
		// each lead to their screen, and escape on the level select asks the host to quit.
		play.Do("key escape", "frames 2");
		Assert.True(Play.Param("pausemenu", "showMenu"));
		play.Do("tap pause_menu_panel/title_button", "frames 2");
		Assert.Equal("title_screen", Play.Scene);
		play.Do("tap first_level_button", "frames 2");
		Assert.Equal("scene_01", Play.Scene);
		play.Do("tap pause_menu_panel/level_select_button", "frames 40", "key escape");
		Assert.True(Host.QuitRequested);
		Play.Clean();
	}

	[Fact]
	public void LevelMenus()
	{
		// Level 5 opens paused behind its start menu. Starting hides the menu and its backdrop and
		// unpauses the calculator.
		var play = new Play(reachedLevel: 5).OpenLevel(5);
		Assert.True(Play.Param("start_menu_parent", "showMenu"));
		Assert.True(Play.Calc.GetPauseStatus());
		play.Do("tap start_menu_parent/start_button");
		Assert.False(Play.Param("start_menu_parent", "showMenu"));
		Assert.False(Play.Param("opaque_start_bg", "showBg"));
		Assert.False(Play.Calc.GetPauseStatus());

		// Pausing shows the menu and its backdrop and pauses the calculator. Options opens the
		// settings panel, slid into view at an x between 2.5 and 4.
		play.Do("tap pausemenu/pause_button");
		Assert.True(Play.Param("pausemenu", "showMenu") && Play.Param("opaque_pausemenu_bg", "showBg") && Play.Calc.GetPauseStatus());
		play.Do("tap pause_menu_panel/options_button");
		Assert.True(Play.Param("settings_menu_parent", "showMenu"));
		Assert.InRange(Play.Find("settings_menu_parent").transform.position.x, 2.5f, 4f);

		// In the credits, a finger moving up inside the mask scrolls the list up from its resting
		// 2.25, never past 8.5. The back button returns it to 2.25.
		play.Do("tap settings_menu_parent/credits_button", "frames 60");
		Assert.True(Play.Param("settings_menu_parent", "showCredits"));
		Transform scroll = Play.Find("scrolling_container").transform;
		Vector3 mask = Play.Find("credits_mask").transform.position;
		play.Do(FormattableString($"touch {mask.x} {mask.y}"), FormattableString($"touch {mask.x} {mask.y + 0.2f}"), FormattableString($"touch {mask.x} {mask.y + 0.4f}"), "lift");
		Assert.True(scroll.localPosition.y > 2.25f);
		Assert.True(scroll.localPosition.y <= 8.5f);
		play.Do("tap credits/credits_back_button");
		Assert.Equal(2.25f, scroll.localPosition.y);

		// Resume closes both the pause and settings menus and unpauses the level.
		play.Do("tap pause_menu_panel/resume_button");
		Assert.False(Play.Param("pausemenu", "showMenu") || Play.Param("settings_menu_parent", "showMenu") || Play.Calc.GetPauseStatus());

		// Retry from the end menu opens the out-of-lives menu with its backdrop and pauses the
		// level; its continue button closes it.
		play.Do("tap end_menu_parent/retry_button");
		Assert.True(Play.Param("out_of_lives_parent", "showMenu") && Play.Param("opaque_out_of_lives_bg", "showBg") && Play.Calc.GetPauseStatus());
		play.Do("tap out_of_lives_parent/continue_button", "frames 30");
		Assert.False(Play.Param("out_of_lives_parent", "showMenu"));
		Play.Clean();
	}

	/// <summary>
	/// Formats with the invariant culture, so numbers in touch commands keep a dot as the decimal
	/// separator on any machine.
	/// </summary>
	static string FormattableString(System.FormattableString s) { return System.FormattableString.Invariant(s); }

	[Fact]
	public void MenuDrag()
	{
		var play = new Play().Do("tap start_game_button", "frames 60", "tap top_menu_level_select/settings_button", "frames 2");
		Transform menu = Play.Find("settings_menu_parent").transform;
		// The touch takes the title's position relative to the camera.
		Vector3 title = Play.Find("menu_bg_title").transform.position - Camera.main.transform.position;
		float start = ((RectTransform)menu).anchoredPosition.y;
		// Dragging the menu one unit up by its title raises it by more than one unit of anchored
		// position. Sixty frames after lifting, it is back where it started.
		play.Do(FormattableString($"touch {title.x} {title.y}"), FormattableString($"touch {title.x} {title.y + 1}"));
		Assert.True(((RectTransform)menu).anchoredPosition.y > start + 1);
		play.Do("lift", "frames 60");
		Assert.Equal(start, ((RectTransform)menu).anchoredPosition.y, 2);
		Play.Clean();
	}

	[Fact]
	public void Settings()
	{
		// Turning music off stores "false" in PlayerPrefs, silences the music at once and turns
		// its button red. Turning it on again restores full volume.
		var play = new Play().Do("tap start_game_button", "frames 60", "tap top_menu_level_select/settings_button");
		AudioSource music = MusicPlayer.music.GetComponent<AudioSource>();
		play.Do("tap settings_menu_parent/music_settings");
		Assert.Equal("false", PlayerPrefs.GetString("isMusicOn"));
		Assert.Equal(0f, music.volume);
		Assert.Equal(new Color32(244, 67, 54, 255), (Color32)Play.Find("music_settings/button_bg").GetComponent<Image>().color);
		play.Do("tap settings_menu_parent/music_settings");
		Assert.Equal(1f, music.volume);
		// Sound and vibration are turned off the same way, and the link button opens the credits
		// page through the host.
		play.Do("tap settings_menu_parent/sound_settings", "tap settings_menu_parent/vibe_settings", "tap settings_menu_parent/link_button");
		Assert.Equal("false", PlayerPrefs.GetString("isSoundOn"));
		Assert.Equal("false", PlayerPrefs.GetString("isVibeOn"));
		Assert.Contains("https://example.org/credits", Host.OpenedUrls);

		// A new Play on the same data shows the saved choices on the icons: vibration off, and
		// music on after its two toggles.
		new Play(data: play.Data).Do("tap top_menu_level_select/settings_button");
		Assert.Equal("vibe_settings_off", Play.Find("vibe_settings/icon").GetComponent<Image>().sprite.name);
		Assert.Equal("music_settings_on", Play.Find("music_settings/icon").GetComponent<Image>().sprite.name);
		Play.Clean();
	}

	[Fact]
	public void LevelInfo()
	{
		// Level 5's start menu shows the level number, a largest result of 7 not yet found, 0 of 2
		// solutions found and zero not reached, and it shows the solutions row.
		var play = new Play(reachedLevel: 5).OpenLevel(5);
		Assert.Equal("SYSTEM 05", Play.Text("start_menu_parent/level_title"));
		Assert.Equal("MAX DISTANCE, 7, NOT FOUND", Play.Text("start_menu_parent/highscore_status/status_text"));
		Assert.Equal("0 OUT OF 2 SOLUTIONS FOUND", Play.Text("start_menu_parent/combinations_status/status_text"));
		Assert.Equal("ZERO NOT YET REACHED", Play.Text("start_menu_parent/zero_reached_status/status_text"));
		Assert.False(Play.Param("start_menu_parent", "hideCombinations"));

		// Level 1 sits below the reached level 5. It reads zero reached even though no solution
		// was saved for it, and it hides its solutions row as irrelevant.
		play.Do("tap pause_menu_panel/level_select_button", "frames 40", "tap Canvas/level_buttons/level_button_01", "frames 30");
		Assert.True(Play.Param("start_menu_parent", "hideCombinations"));
		Assert.True(Play.Param("start_menu_parent/combinations_status", "isStatusIrrelevant"));
		Assert.Equal("ZERO REACHED", Play.Text("start_menu_parent/zero_reached_status/status_text"));
		Play.Clean();
	}

	[Fact]
	public void Horoscope()
	{
		// After a win, the horoscope fills three emoji containers. Each is cropped to a cell of
		// the sheet whose line ends in the same four uv values, written to three decimals.
		var play = new Play(reachedLevel: 5).OpenLevel(5).Do("tap start_menu_parent/start_button").Drag(Play.SquareToZero).Do("frames 200");
		string[] sheet = File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "emoji.txt"));
		GameObject[] containers = GameObject.FindGameObjectsWithTag("EmojiContainer");
		Assert.Equal(3, containers.Length);
		foreach (GameObject c in containers)
		{
			Rect uv = c.GetComponent<RawImage>().uvRect;
			Assert.Contains(sheet, line => line.EndsWith(FormattableString($" {uv.x:0.000} {uv.y:0.000} {uv.width:0.000} {uv.height:0.000}")));
		}
		// The share text keeps a fixed opening and adds more text after it.
		string share = Play.Find("horoscope_menu_parent/share_button").GetComponent<NativeShare>().ScreenshotText;
		Assert.StartsWith("I balanced the planets, and they told me that my future was: ", share);
		Assert.True(share.Length > 62 + 3);
		Play.Clean();
	}

	[Fact]
	public void Donate()
	{
		// Coming back to the map from level 10, with 12 scenes since the last request, opens the
		// donation prompt and resets that counter.
		var play = Play.BackFromLevel(10, "{\"reachedLevel\":11,\"scenesSinceDonationRequest\":12}");
		Assert.Equal("WANNA DONATE?", Play.Text("smart_menu(Clone)/smart_menu_one_parent/smart_menu_one_title"));
		Assert.Equal(0, Play.Saved.scenesSinceDonationRequest);
		// The prompt's second button closes and removes the prompt, then opens the donation menu
		// with its backdrop and price.
		play.Do("tap smart_menu(Clone)/smart_menu_one_parent/button_two", "frames 150");
		Assert.True(GameObject.Find("smart_menu(Clone)") == null);
		Assert.True(Play.Param("donation_menu_parent", "showMenu"));
		Assert.True(Play.Param("opaque_donation_bg", "showBg"));
		Assert.Equal("DONATE (€1.99)", Play.Text("donate_button/donation_text"));
		// Purchases succeed only while UnityPurchasing.PaysForTests is set. The first tap changes
		// nothing, the second records and saves the donation, and the flag is cleared right after.
		play.Do("tap donation_menu_parent/donate_button");
		Assert.False(Play.Saved.userHasDonated);
		UnityPurchasing.PaysForTests = true;
		play.Do("tap donation_menu_parent/donate_button");
		UnityPurchasing.PaysForTests = false;
		Assert.True(Play.Saved.userHasDonated);
		Assert.Contains("\"userHasDonated\":true", play.SavedFile);
		Play.Clean();
	}

	[Fact]
	public void RateUs()
	{
		// Level 22 reached by a win: back on the map, the rate-us menu opens.
		Play WinLevel21()
		{
			// Wins level 21 of 22 by 1 + 1 - 2 = 0 and continues to the map, where the rate-us
			// menu opens.
			return new Play(Play.LevelsUpTo(22), reachedLevel: 21).OpenLevel(21).Do("tap start_menu_parent/start_button")
				.Drag(-2, 0, -1, 0, 0, 0, 1, 0, 2, 0).Do("frames 200", "tap horoscope_menu_parent/continue_button", "frames 40");
		}
		var play = WinLevel21();
		Assert.Equal("level_select", Play.Scene);
		Assert.True(Play.Param("rateusmenu", "showMenu"));
		Assert.True(Play.Param("rate_us_opaque_bg", "showBg"));
		// Saying yes twice opens the store page, and it is the only URL opened. A second run that
		// says no shows the other paragraph and a third button.
		play.Do("tap rateusmenu/yes_one");
		Assert.StartsWith("Great!", Play.Text("rate_us_paragraph"));
		play.Do("tap rateusmenu/yes_two");
		Assert.Contains("market://details?id=", Host.OpenedUrls.Single());
		WinLevel21().Do("tap rateusmenu/no_one");
		Assert.StartsWith("Aww", Play.Text("rate_us_paragraph"));
		Assert.True(Play.Find("rateusmenu/yes_three").activeSelf);
		Play.Clean();
	}

	[Fact]
	public void Tutorials()
	{
		// The first win of level 1 shows the first tutorial text with its continue button.
		var play = new Play().OpenLevel(1).Drag(-2, 0, -1, 0, 0, 0, 1, 0, 2, 0).Do("frames 5");
		Assert.True(Play.Find("tutorial_text_1").GetComponent<Text>().enabled);
		Assert.True(Play.Find("tutorial_container/continue_button").GetComponent<Button>().interactable);
		// On level 2 the chain from the right gives (1 - 1) - 2 = -2 and misses zero. The second
		// tutorial text shows, and its retry button hides it again.
		play.Do("tap tutorial_container/continue_button", "frames 30").Drag(2, 0, 1, 0, 0, 0, -1, 0, -2, 0).Do("frames 5");
		Assert.Equal("scene_02", Play.Scene);
		Assert.True(Play.Find("tutorial_text_2").GetComponent<Text>().enabled);
		play.Do("tap tutorial_container/retry_button", "frames 30");
		Assert.False(Play.Find("tutorial_text_2").GetComponent<Text>().enabled);

		// Level 5 opens with a two-step challenge tutorial overlay.
		play = new Play(reachedLevel: 5).OpenLevel(5);
		Assert.True(Play.Param("challenge_tutorial_overlay", "showBg"));
		play.Do("tap challenge_tutorial_overlay/continue_tut_button_00");
		Assert.True(Play.Find("challenge_tut_text_01").GetComponent<Text>().enabled);
		play.Do("tap challenge_tutorial_overlay/continue_tut_button_01");
		Assert.False(Play.Param("challenge_tutorial_overlay", "showBg"));

		// Once level 6 starts, it shows the hint tutorial; closing the tutorial also counts the
		// hint as used.
		play = new Play(reachedLevel: 6).OpenLevel(6).Do("tap start_menu_parent/start_button");
		Assert.True(Play.Param("opaque_hint_tut_bg", "showBg"));
		play.Do("tap opaque_hint_tut_bg/hint_tut_button");
		Assert.False(Play.Param("opaque_hint_tut_bg", "showBg"));
		Assert.True(Play.Param("2d camera prefab/top_menu_level/hint_button", "isHintUsed"));

		// Winning level 4 by (1/2 × 4) - 2 = 0 brings up the horoscope tutorial overlay.
		new Play(reachedLevel: 4).OpenLevel(4).Drag(-2, 0, -1, 0, 0, 0, 1, 0, 2, 0).Do("frames 200");
		Assert.True(Play.Param("horoscope_tutorial_overlay", "showBg"));
		Play.Clean();
	}

	[Fact]
	public void MusicAndSounds()
	{
		// The map plays its own track. Opening level 1 plays a transition clip, then the level
		// track, with the celebration source playing.
		var play = new Play().Do("tap start_game_button", "frames 300");
		AudioSource music = MusicPlayer.music.GetComponent<AudioSource>();
		Assert.Equal("level_select_music", music.clip.name);
		play.Do("tap Canvas/level_buttons/level_button_01", "frames 10");
		Assert.Equal("music_transition", music.clip.name);
		play.Do("frames 120");
		Assert.Equal("level_music", music.clip.name);
		Assert.True(MusicPlayer.music.celebration.isPlaying);
		// Tapping pause plays the click sound.
		play.Do("tap pausemenu/pause_button");
		Assert.Equal("UIclick", UIsounds.uiSoundsScript.audioSource.clip.name);
		play.Do("tap pause_menu_panel/level_select_button", "frames 200");
		Assert.Equal("level_select_music", music.clip.name);
		Assert.True(music.time > 5f, "the level selector's track goes on where it was");

		// With sounds turned off in settings, linking a planet in level 1 gives it no voice clip.
		play.Do("tap top_menu_level_select/settings_button", "tap settings_menu_parent/sound_settings", "tap Canvas/level_buttons/level_button_01", "frames 40");
		play.Drag(-2, 0, -1, 0, 0, 0);
		Assert.Null(Play.Find("number/number_01").GetComponent<AudioSource>().clip);
		Play.Clean();
	}

	[Fact]
	public void Vibration()
	{
		// A full win of level 1 records four 100 ms vibrations and then the win pattern.
		var play = new Play().OpenLevel(1).Drag(-2, 0, -1, 0, 0, 0, 1, 0, 2, 0).Do("frames 200");
		Assert.Equal("pattern 10,100,50,100,50,500 repeat -1", VibrationManager.Vibrations.Last());
		Assert.Equal(4, VibrationManager.Vibrations.Count(v => v == "100 ms"));
		// Vibration is turned off on a new Play over the same data. The record is cleared after
		// those taps, so the replayed win must add nothing.
		play = new Play(data: play.Data).Do("tap start_game_button", "frames 60", "tap top_menu_level_select/settings_button", "tap settings_menu_parent/vibe_settings");
		VibrationManager.Vibrations.Clear();
		play.Do("tap Canvas/level_buttons/level_button_01", "frames 30").Drag(-2, 0, -1, 0, 0, 0, 1, 0, 2, 0).Do("frames 200");
		Assert.Empty(VibrationManager.Vibrations);
		Play.Clean();
	}

	[Fact]
	public void DebugTools()
	{
		// Clear level drops the reached level to 1, and latest level raises it to the number of
		// scenes in the build.
		var play = new Play(reachedLevel: 4).Do("tap Canvas/debug_tools/clear_level_button");
		Assert.Equal(1, Play.Saved.reachedLevel);
		int top = UnityEngine.SceneManagement.SceneManager.sceneCountInBuildSettings;
		play.Do("tap Canvas/debug_tools/latest_level_button");
		Assert.Equal(top, Play.Saved.reachedLevel);
		// Clear everything needs a second tap soon after the first. Taps 70 frames apart change
		// nothing; taps 30 frames apart reset progress to level 1 and ask the host to quit.
		play.Do("tap Canvas/debug_tools/clear_everything_button", "frames 70", "tap Canvas/debug_tools/clear_everything_button");
		Assert.Equal(top, Play.Saved.reachedLevel);
		Assert.False(Host.QuitRequested);
		play.Do("tap Canvas/debug_tools/clear_everything_button", "frames 30", "tap Canvas/debug_tools/clear_everything_button");
		Assert.Equal(1, Play.Saved.reachedLevel);
		Assert.True(Host.QuitRequested);
		Play.Clean();
	}

	[Fact]
	public void Backdrop()
	{
		// The title screen scatters 120 stars between heights 0 and 77, and the top menu is as
		// wide as the camera's view width times 100.
		var play = new Play();
		GameObject[] stars = Host.Objects.Where(o => o.GetComponent<SetRandomStar>() != null).ToArray();
		Assert.Equal(120, stars.Length);
		Assert.All(stars, s => Assert.InRange(s.transform.position.y, 0f, 77f));
		Assert.Equal(Camera.main.orthographicSize * 2 * Camera.main.aspect * 100, Play.Find("top_menu_level_select").GetComponent<RectTransform>().sizeDelta.x, 2);
		Transform bgPlanet = Play.Find("bg_planet").transform;
		float turn = bgPlanet.eulerAngles.z;
		// After 240 frames every star twinkles and the background planet has turned.
		play.Do("frames 240");
		Assert.All(stars, s => Assert.True(s.GetComponent<Animator>().GetBool("shouldTwinkle")));
		Assert.NotEqual(turn, bgPlanet.eulerAngles.z);
		float before = bgPlanet.position.y;
		// Scrolling the map up carries the background planet up with it.
		play.Do("tap start_game_button", "frames 60", "touch 0 0", "touch 0 -2", "touch 0 -4", "lift", "frames 30");
		Assert.True(bgPlanet.position.y > before);

		// A level keeps 60 stars. A tilt of 0.5, -0.5 moves the backdrop to that x and y at depth
		// 20, and a drag moves the camera up.
		play.Do("tap Canvas/level_buttons/level_button_01", "frames 30", "tilt 0.5 -0.5", "frames 60");
		Assert.Equal(60, Host.Objects.Count(o => o.GetComponent<SetRandomStar>() != null));
		Assert.Equal(new Vector3(0.5f, -0.5f, 20), Play.Find("backdrop").transform.position);
		play.Do("touch 0 -3", "touch 0 -3.2", "touch 0 -3.4");
		Assert.True(Camera.main.transform.position.y > 0.5f);
		Play.Clean();
	}
}
