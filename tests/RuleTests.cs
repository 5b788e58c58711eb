/*
 * Checks the rules the jobs rest on: which drags make a link, how a chain grows and ends, how
 * solutions, largest results and hints are counted, and the generator's helpers. It also covers
 * the player-data getters, padding and reset, the level-button statuses, the emoji layout, and
 * when the donation prompt, hint button and menus take effect. Planet picks a planet by its exact
 * position. BackFromLevel5 plays level 5 and returns to the map 15 frames into the transition, so
 * a status can be read both before and after it animates.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on.</summary>
public class RuleTests
{
	// C -> B -> A -> D: ((3 - 2) - 1) x 4 = 0, the square's other solution.
	static readonly float[] SquareOtherZero = { 1.5f, -1.5f, 1.5f, 0, 1.5f, 1.5f, 0, 1.5f, -1.5f, 1.5f, -1.5f, 0, -1.5f, -1.5f };

	/// <summary>
	/// Single fails the test unless exactly one planet sits at (x, y, 0).
	/// </summary>
	static GameObject Planet(float x, float y)
	{
		return GameObject.FindGameObjectsWithTag("Integer").Single(p => p.transform.position == new Vector3(x, y, 0));
	}

	[Fact]
	public void ALinkNeedsExactlyOneOperatorAndNoPlanetBetween()
	{
		const string levels = "level 1 1@-3,0 +@-2,0 +@-1,0 1@0,0 2@0,3 +@1,3 3@2,3 1@0,-3 3@2,-3";
		// The first drag crosses two pluses and the second crosses none, so neither draws a link.
		// The top row crosses exactly one plus and draws the first link.
		var play = new Play(levels).OpenLevel(1).Drag(-3, 0, -1, 0, 0, 0).Drag(0, -3, 1, -3, 2, -3).Do("frames 30");
		Assert.DoesNotContain("links drawn", play.Session.Show());
		play.Drag(0, 3, 1, 3, 2, 3).Do("frames 30");
		Assert.Contains("links drawn: 1", play.Session.Show());

		play = new Play().OpenLevel(1);
		Calculator calc = Play.Calc;
		// In level 1 the planet at 0 lies between the planets at -2 and 2, so only the shorter
		// pair is free.
		Assert.True(calc.CheckForInBetweenInteger(Planet(-2, 0), Planet(2, 0)));
		Assert.False(calc.CheckForInBetweenInteger(Planet(-2, 0), Planet(0, 0)));
		Play.Clean();
	}

	[Fact]
	public void TheChainGoesOnOnlyFromItsLastPlanet()
	{
		// Going from A through the minus to B gives 1 - 2 = -1.
		var play = new Play(reachedLevel: 5).OpenLevel(5).Do("tap start_menu_parent/start_button").Drag(-1.5f, 1.5f, 0, 1.5f, 1.5f, 1.5f).Do("frames 30");
		Assert.Equal("-1", Play.Text("score_text"));
		// A drag from D through the plus to C does not start at B, the chain's end, so it adds no
		// link.
		play.Drag(-1.5f, -1.5f, 0, -1.5f, 1.5f, -1.5f).Do("frames 30");
		Assert.Contains("links drawn: 1", play.Session.Show());
		// Going on from B down to C gives -1 - 3 = -4, making the second link.
		play.Drag(1.5f, 1.5f, 1.5f, 0, 1.5f, -1.5f).Do("frames 30");
		Assert.Contains("links drawn: 2", play.Session.Show());
		Assert.Equal("-4", Play.Text("score_text"));
		Play.Clean();
	}

	[Fact]
	public void TheLastLinkIsNoDeadEnd()
	{
		// The last link of a two-planet level is no dead end: its result is judged.
		new Play("level 1 3@-1,0 -@0,0 2@1,0").OpenLevel(1).Drag(-1, 0, 0, 0, 1, 0).Do("frames 200");
		// 3 - 2 = 1 beats the reversed 2 - 3 = -1, so the result counts as the largest and the end
		// title is max distance.
		Assert.Equal("MAX DISTANCE REACHED!", Play.Text("end_level_title"));
		Play.Clean();
	}

	[Fact]
	public void ARepeatedSolutionIsNotCountedTwiceAndAllFoundIsKnown()
	{
		// The first solution is saved as one found out of two.
		var play = new Play(reachedLevel: 5).OpenLevel(5).Do("tap start_menu_parent/start_button").Drag(Play.SquareToZero).Do("frames 200");
		Assert.Equal("5, 1", Play.Saved.solutionsFoundAmount[5]);
		// Replaying the same path finds nothing new and leaves the update flag off. The other
		// solution brings the count to 2, sets the flag, sends the all-found event and shows the
		// count on the end menu.
		play.Do("tap pause_menu_panel/restart_button_onmenu", "frames 30", "tap start_menu_parent/start_button").Drag(Play.SquareToZero).Do("frames 200");
		Assert.Equal("5, 1", Play.Saved.solutionsFoundAmount[5]);
		Assert.False(MainGameControl.control.updateSolutionsFound);
		play.Do("tap pause_menu_panel/restart_button_onmenu", "frames 30", "tap start_menu_parent/start_button").Drag(SquareOtherZero).Do("frames 200");
		Assert.Equal("5, 2", Play.Saved.solutionsFoundAmount[5]);
		Assert.True(MainGameControl.control.updateSolutionsFound);
		Assert.Contains(Analytics.Events, e => e.Value.ContainsKey("All solutions found"));
		Assert.Equal("2 OUT OF 2 SOLUTIONS FOUND", Play.Text("end_menu_parent/combinations_status/status_text"));

		// On the map, the level button shows the multiple-solutions status as active, and the flag
		// is cleared once shown.
		play.Do("tap horoscope_menu_parent/continue_button", "frames 60");
		Assert.True(Play.Param("Canvas/level_buttons/level_button_05/multiple_solutions", "isStatusActive 0"));
		Assert.False(MainGameControl.control.updateSolutionsFound);
		Play.Clean();
	}

	[Fact]
	public void SolutionAlgoCountsSolutionsTheLargestResultAndAHint()
	{
		// Neither 3 - 2 nor 2 - 3 is zero, so there is no solution, the largest result is 1 and no
		// planet is marked as a hint.
		new Play("level 1 3@-1,0 -@0,0 2@1,0").OpenLevel(1);
		Assert.Equal("1, 0", Play.Saved.possibleSolutionsAmount[1]);
		Assert.Equal("1, 1", Play.Saved.highestScores[1]);
		Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Integer"), p => p.GetComponent<PlanetAnimator>().isHint);
		Play.Clean();
	}

	[Fact]
	public void GeneratorSumsRoundsAndLaysOutASolvableLevel()
	{
		new Play().Do("tap Canvas/infinity_button", "frames 60");
		GeneratorManager generator = GeneratorManager.genManager;
		// AddFactorial sums 1 to n, so 4 gives 4 + 3 + 2 + 1 = 10, and 0 gives -1.
		Assert.Equal(10, generator.AddFactorial(4));
		Assert.Equal(1, generator.AddFactorial(1));
		Assert.Equal(-1, generator.AddFactorial(0));
		// 0.37 rounds to 0.4 at steps of 0.2.
		Assert.Equal(0.4f, generator.RoundNumberToNearest(0.37f, 0.2f), 4);
		Assert.Equal(0f, generator.RoundNumberToNearest(2.6f, 2f));

		SolutionAlgo algo = Play.Find("GameManager").GetComponent<SolutionAlgo>();
		// Generation has finished, and the laid-out level has at least one solution.
		Assert.False(generator.isGenerating);
		Assert.True(algo.solutionCount > 0);
		// CalculateStringSequence links the numbers with the operators in turn: (3 + -3) × 2 = 0
		// is accepted, while 3 - 2 = 1 is not.
		Assert.True(algo.CalculateStringSequence(new[] { "3", "-3", "2" }.ToList(), new[] { "+", "×" }.ToList()));
		Assert.False(algo.CalculateStringSequence(new[] { "3", "2" }.ToList(), new[] { "-" }.ToList()));
		Play.Clean();
	}

	[Fact]
	public void InfinityModeEnteredAgainIsPlayable()
	{
		// Entered a second time from the level select, infinity mode lays out 3 to 5 planets with
		// no end menu left open. It sends no highest-score event and can still be won.
		var play = new Play().Do("tap Canvas/infinity_button", "frames 60", "tap generative_menu_parent/start_button",
			"tap pause_menu_panel/level_select_button", "frames 40", "tap Canvas/infinity_button", "frames 60");
		Assert.Equal("generative", Play.Scene);
		Assert.InRange(GameObject.FindGameObjectsWithTag("Integer").Length, 3, 5);
		Assert.False(Play.Param("end_menu_parent", "showMenu") || Play.Param("horoscope_menu_parent", "showMenu"));
		Assert.DoesNotContain(Analytics.Events, e => e.Key == "Highest Score Reached");
		play.LinkToZero().Do("frames 200");
		Assert.Equal("ZERO REACHED!", Play.Text("end_level_title"));
		Play.Clean();
	}

	[Fact]
	public void ScoreGettersGiveMinus9999WhenNothingIsThere()
	{
		// Unparseable, empty or missing entries make each getter return -9999, and
		// GetSolutionsFound returns a single "-9999.0". The readable entries "1, 4" and "1, 2"
		// give 4 and 2. The getters without an id land on entry 0 here, which is unreadable in
		// every list.
		new Play(saved: "{\"reachedLevel\":1,\"highScores\":[\"0, x\",\"1, 4\"],\"highestScores\":[null],\"solutionsFoundAmount\":[\"0, \",\"1, 2\"],\"possibleSolutionsAmount\":[\"0, two\"],\"solutionsFound\":[null]}");
		MainGameControl control = MainGameControl.control;
		Assert.Equal(-9999f, control.GetHighScore());
		Assert.Equal(4f, control.GetHighScoreById(1));
		Assert.Equal(-9999f, control.GetHighScoreById(99));
		Assert.Equal(-9999f, control.GetHighestScore());
		Assert.Equal(-9999, control.GetSolutionsFoundAmount());
		Assert.Equal(2, control.GetSolutionsFoundAmountById(1));
		Assert.Equal(-9999, control.GetPossibleSolutionsAmount());
		Assert.Equal(-9999, control.GetPossibleSolutionsAmountById(99));
		Assert.Equal(new[] { "-9999.0" }, control.GetSolutionsFound());
		Play.Clean();
	}

	[Fact]
	public void TotalScoreCountsReachedLevelsHighScoresAndAllSolutions()
	{
		new Play(saved: "{\"reachedLevel\":6,\"highScores\":[\"0, 0\",\"1, 0\",\"2, 0\",\"3, 0\",\"4, 0\",\"5, -7\",\"6, 3\"],\"highestScores\":[\"0, 0\",\"1, 0\",\"2, 0\",\"3, 0\",\"4, 0\",\"5, 7\",\"6, 4\"],"
			+ "\"solutionsFoundAmount\":[\"\",\"\",\"\",\"\",\"\",\"5, 2\",\"6, 1\"],\"possibleSolutionsAmount\":[\"\",\"\",\"\",\"\",\"\",\"5, 2\",\"6, 1\"]}");
		// Reaching level 6 counts 6 - 1. The other 2 matches levels 5 and 6, the two that have
		// found all their solutions; neither of their high scores equals its highest.
		Assert.Equal(6 - 1 + 2, Play.Saved.totalScore);
		Play.Clean();
	}

	[Fact]
	public void PlayerDataIsPaddedAndAnUnreadableFileResets()
	{
		// Saved lists shorter than the scene count are padded up to it, with new high scores as
		// "i, 0" and new highest scores as "i, -9999"; entries already saved are kept.
		new Play(saved: "{\"reachedLevel\":3,\"scenesSinceDonationRequest\":4,\"highScores\":[\"0, 0\",\"1, 5\"],\"solutionsFound\":[\"\",\"1 | (0.0,0.0,0.0)\"]}");
		int scenes = UnityEngine.SceneManagement.SceneManager.sceneCountInBuildSettings;
		Assert.Equal(scenes, Play.Saved.highScores.Length);
		Assert.Equal("1, 5", Play.Saved.highScores[1]);
		Assert.Equal("9, 0", Play.Saved.highScores[9]);
		Assert.Equal("9, -9999", Play.Saved.highestScores[9]);
		Assert.Equal("1 | (0.0,0.0,0.0)", Play.Saved.solutionsFound[1]);
		Assert.Equal(scenes, Play.Saved.possibleSolutionsAmount.Length);

		// A file that is not JSON resets the data to level 1, and the file is written again.
		var play = new Play(saved: "this is not JSON");
		Assert.Equal(1, Play.Saved.reachedLevel);
		Assert.Contains("\"reachedLevel\":1", play.SavedFile);
		Play.Clean();
	}

	// Plays level 5 along the path and comes back to the map while the transition still covers it.
	static Play BackFromLevel5(params float[] path)
	{
		return new Play(reachedLevel: 5).OpenLevel(5).Do("tap start_menu_parent/start_button").Drag(path)
			.Do("frames 200", "tap horoscope_menu_parent/continue_button", "frames 15");
	}

	[Fact]
	public void LevelButtonsShowEachStatus()
	{
		var play = new Play();
		// On a fresh start, level 1's button animates as the active one.
		Assert.True(Play.Param("Canvas/level_buttons/level_button_01/button_bg", "animateActiveLvlBtn"));

		// B -> A -> D -> C reaches the largest result, 7: no level is unlocked.
		play = BackFromLevel5(1.5f, 1.5f, 0, 1.5f, -1.5f, 1.5f, -1.5f, 0, -1.5f, -1.5f, 0, -1.5f, 1.5f, -1.5f);
		// Fifteen frames into the transition, level 5's largest-result status is not yet on, while
		// locked level 6 and finished level 4 already show theirs. After 60 more frames it is on,
		// the button pops, and the highest-score update flag has been used.
		Assert.Equal(5, Play.Saved.reachedLevel);
		Assert.False(Play.Param("Canvas/level_buttons/level_button_05/biggest_difference", "isStatusActive 0"));
		Assert.True(Play.Param("Canvas/level_buttons/level_button_06/multiple_solutions", "isStatusIrrelevantTri"));
		Assert.True(Play.Param("Canvas/level_buttons/level_button_04/zero_reached", "isStatusActive 0"));
		Assert.True(Play.Param("Canvas/level_buttons/level_button_04/biggest_difference", "isStatusIrrelevantTri"));
		play.Do("frames 60");
		Assert.True(Play.Param("Canvas/level_buttons/level_button_05/biggest_difference", "isStatusActive 0"));
		Assert.True(Play.Param("Canvas/level_buttons/level_button_05/button_bg", "shouldPopBtn"));
		Assert.False(MainGameControl.control.updateHighestScore);

		play = BackFromLevel5(Play.SquareToZero);
		// A zero unlocks level 6, but its button pops and level 5's zero status turns on only
		// after the transition; then both update flags are cleared.
		Assert.True(Play.Param("Canvas/level_buttons/level_button_06/zero_reached", "isStatusIrrelevantTri"));
		Assert.False(Play.Param("Canvas/level_buttons/level_button_06/button_bg", "shouldPopBtn"));
		Assert.False(Play.Param("Canvas/level_buttons/level_button_05/zero_reached", "isStatusActive 0"));
		play.Do("frames 60");
		Assert.True(Play.Param("Canvas/level_buttons/level_button_06/button_bg", "shouldPopBtn"));
		Assert.True(Play.Param("Canvas/level_buttons/level_button_05/zero_reached", "isStatusActive 0"));
		Assert.False(MainGameControl.control.updateNextLevel || MainGameControl.control.updateZeroReached);
		Play.Clean();
	}

	[Fact]
	public void EmojiGroupsArePutBackTogetherPerContainer()
	{
		new Play(reachedLevel: 5).OpenLevel(5);
		Text paragraph = Play.Find("horoscope_paragraph").GetComponent<Text>();
		// Each emoji goes into its own container in order, cropped to its sheet cell, and the
		// paragraph text ends up empty. A star followed by a variation selector is not in the
		// lookup and throws.
		ShowEmoji.showEmoji.SetUITextThatHasEmoji(paragraph, "🚀     x👍🏻     ⭐");
		RawImage[] containers = GameObject.FindGameObjectsWithTag("EmojiContainer").Select(c => c.GetComponent<RawImage>()).ToArray();
		Assert.Equal(0.375f, containers[0].uvRect.x);
		Assert.Equal(0.75f, containers[1].uvRect.x);
		Assert.Equal(new Vector3(65, -75, 0), containers[2].transform.localPosition);
		Assert.Equal("", paragraph.text);
		Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => ShowEmoji.showEmoji.SetUITextThatHasEmoji(paragraph, "🚀     ⭐\uFE0F     ⭐"));
		Play.Clean();
	}

	[Fact]
	public void MusicStartsSilentWhenItWasTurnedOff()
	{
		// Music turned off on the title screen stays silent when the game is opened again on the
		// same data.
		var play = new Play().Do("tap top_menu_level_select/settings_button", "tap settings_menu_parent/music_settings");
		play = new Play(data: play.Data).Do("frames 30");
		Assert.Equal(0f, MusicPlayer.music.GetComponent<AudioSource>().volume);
		Assert.Equal("false", PlayerPrefs.GetString("isMusicOn"));
		Play.Clean();
	}

	[Fact]
	public void TheDonationPromptNeeds13LevelsALevelPast9AndNoDonation()
	{
		// There is no prompt after 11 scenes since the last request, none after level 9, and none
		// once the player has donated. Level 10 after 20 scenes shows it.
		Play.BackFromLevel(10, "{\"reachedLevel\":11,\"scenesSinceDonationRequest\":11}");
		Assert.True(GameObject.Find("smart_menu(Clone)") == null);
		Play.BackFromLevel(9, "{\"reachedLevel\":11,\"scenesSinceDonationRequest\":20}");
		Assert.True(GameObject.Find("smart_menu(Clone)") == null);
		Play.BackFromLevel(10, "{\"reachedLevel\":11,\"scenesSinceDonationRequest\":20,\"userHasDonated\":true}");
		Assert.True(GameObject.Find("smart_menu(Clone)") == null);
		var play = Play.BackFromLevel(10, "{\"reachedLevel\":11,\"scenesSinceDonationRequest\":20}");
		Assert.True(GameObject.Find("smart_menu(Clone)") != null);
		// Tapping the prompt's backdrop closes it without opening the donation menu.
		play.Do("tap smart_menu(Clone)/smart_menu_one_opaque_bg", "frames 150");
		Assert.True(GameObject.Find("smart_menu(Clone)") == null);
		Assert.False(Play.Param("donation_menu_parent", "showMenu"));
		Play.Clean();
	}

	[Fact]
	public void TheHintButtonIsFoundUnderTheCamera()
	{
		new Play(reachedLevel: 5).OpenLevel(5);
		// The hint button stays disabled under the start menu and is enabled once the level
		// starts.
		Assert.True(Play.Param("2d camera prefab/top_menu_level/hint_button", "isHintDisabled"));
		Play.Clean();
		var play = new Play(reachedLevel: 5).OpenLevel(5).Do("tap start_menu_parent/start_button");
		Assert.False(Play.Param("2d camera prefab/top_menu_level/hint_button", "isHintDisabled"));
		// After both of level 5's solutions are found, the restarted level shows the hint as used.
		play.Drag(Play.SquareToZero).Do("frames 200", "tap pause_menu_panel/restart_button_onmenu", "frames 30").Do("tap start_menu_parent/start_button").Drag(SquareOtherZero)
			.Do("frames 200", "tap pause_menu_panel/restart_button_onmenu", "frames 30");
		Assert.True(Play.Param("2d camera prefab/top_menu_level/hint_button", "isHintUsed"));
		Play.Clean();
	}

	[Fact]
	public void MenusOpenedThroughActivateThisMenuPauseTheLevel()
	{
		// A drag under the start menu draws nothing, since the menu pauses the level; after start,
		// the same drag draws a link.
		var play = new Play(reachedLevel: 5).OpenLevel(5).Drag(-1.5f, 1.5f, 0, 1.5f, 1.5f, 1.5f).Do("frames 30");
		Assert.DoesNotContain("links drawn", play.Session.Show());
		play.Do("tap start_menu_parent/start_button").Drag(-1.5f, 1.5f, 0, 1.5f, 1.5f, 1.5f).Do("frames 30");
		Assert.Contains("links drawn: 1", play.Session.Show());
		Play.Clean();
	}

	[Fact]
	public void LevelsAfterInfinityModeKeepTheirOwnPlanetsAndPlay()
	{
		var play = new Play().Do("tap Canvas/infinity_button", "frames 60", "tap pause_menu_panel/level_select_button", "frames 40").OpenLevel(1).Do("frames 60");
		// After infinity mode, level 1 lays out its own three planets, and a win unlocks level 2.
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("Integer").Length);
		play.Drag(-2, 0, -1, 0, 0, 0, 1, 0, 2, 0).Do("frames 60");
		Assert.Equal(2, Play.Saved.reachedLevel);
		Play.Clean();
	}
}
