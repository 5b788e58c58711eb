using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Audio;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A player's run through the example program: its scenes, frames and commands, on a levels
/// layout the test gives, with a data folder of its own.
/// </summary>
public class Play
{
	/// <summary>Levels 1 to 6 as the example ships them, and a few more.</summary>
	public const string Levels = @"
level 1 1@-2,0 +@-1,0 1@0,0 -@1,0 2@2,0
level 2 2@-2,0 -@-1,0 1@0,0 -@1,0 1@2,0
level 3 6@-2,0 ÷@-1,0 3@0,0 -@1,0 2@2,0
level 4 1/2@-2,0 ×@-1,0 4@0,0 -@1,0 2@2,0
level 5 1@-1.5,1.5 -@0,1.5 2@1.5,1.5 -@1.5,0 3@1.5,-1.5 +@0,-1.5 4@-1.5,-1.5 ×@-1.5,0
level 6 1@-1.5,1.5 +@0,1.5 2@1.5,1.5 -@1.5,0 3@1.5,-1.5 +@0,-1.5 -1@-1.5,-1.5 ×@-1.5,0
level 7 1@-2,0 +@-1,0 1@0,0 -@1,0 2@2,0
";

	// Level 5's square, linked A -> B -> C -> D: ((1 - 2) - 3) + 4 = 0.
	public static readonly float[] SquareToZero = { -1.5f, 1.5f, 0, 1.5f, 1.5f, 1.5f, 1.5f, 0, 1.5f, -1.5f, 0, -1.5f, -1.5f, -1.5f };

	public readonly string Data;
	public Session Session;

	/// <summary>The player data file, when given, is the saved JSON, else one with the reached level.</summary>
	public Play(string levels = Levels, string data = null, int reachedLevel = 0, string saved = null)
	{
		Data = data ?? Path.Combine(Path.GetTempPath(), "play-" + Path.GetRandomFileName());
		Directory.CreateDirectory(Data);
		if (saved != null || reachedLevel > 0)
			File.WriteAllText(Path.Combine(Data, "playerData.dat"), saved ?? "{\"reachedLevel\":" + reachedLevel + "}");
		Host.Log = TextWriter.Null;
		MainGameControl.cameFromLevel = 0;
		UnityPurchasing.PaysForTests = false;
		VibrationManager.Vibrations.Clear();
		Analytics.Events.Clear();
		AudioMixerSnapshot.Current = null;
		Session = new Session(levels, Data);
	}

	/// <summary>The levels above, then copies of level 1 up to the count.</summary>
	public static string LevelsUpTo(int count)
	{
		string levels = Levels;
		for (int i = 8; i <= count; i++) levels += "level " + i + " 1@-2,0 +@-1,0 1@0,0 -@1,0 2@2,0\n";
		return levels;
	}

	/// <summary>With the saved player data, opens the level of ten, starts it and goes back to the map.</summary>
	public static Play BackFromLevel(int level, string saved)
	{
		return new Play(LevelsUpTo(10), saved: saved).Do("tap start_game_button", "frames 60", "tap Canvas/level_buttons/level_button_" + level.ToString("00"), "frames 30",
			"tap start_menu_parent/start_button", "tap pause_menu_panel/level_select_button", "frames 40");
	}

	public Play Do(params string[] commands)
	{
		foreach (string c in commands) Session.Run(c);
		return this;
	}

	/// <summary>From the first start: the start button, then the level's button.</summary>
	public Play OpenLevel(int level)
	{
		return Do("tap start_game_button", "frames 60", "tap Canvas/level_buttons/level_button_" + level.ToString("00"), "frames 30");
	}

	/// <summary>Drags one finger through the points, resting two frames on each, then lifts.</summary>
	public Play Drag(params float[] xy)
	{
		for (int i = 0; i < xy.Length; i += 2)
			Do(FormattableString.Invariant($"touch {xy[i]} {xy[i + 1]}"), FormattableString.Invariant($"touch {xy[i]} {xy[i + 1]}"));
		return Do("lift");
	}

	/// <summary>
	/// Finds an order of the laid-out planets that the level's calculator links to 0, and drags
	/// it through each operator between.
	/// </summary>
	public Play LinkToZero()
	{
		Calculator calc = Calc;
		foreach (GameObject[] order in Orders(GameObject.FindGameObjectsWithTag("Integer")))
		{
			var points = new List<float> { order[0].transform.position.x, order[0].transform.position.y };
			float result = 0;
			for (int i = 1; i < order.Length; i++)
			{
				Vector3 a = order[i - 1].transform.position, b = order[i].transform.position;
				if (!calc.CheckForInBetweenOperator(a, b) || calc.CheckForInBetweenInteger(order[i - 1], order[i])) break;
				Collider2D op = Physics2D.Raycast(a, b - a, (b - a).magnitude, calc.operatorLayerMask).collider;
				string sign = op.GetComponentInChildren<Text>().text;
				result = i == 1 ? calc.PrepareCalculateResult(order[0], order[1], sign) : calc.PrepareCalculateResult(result, order[i], sign);
				points.AddRange(new[] { op.transform.position.x, op.transform.position.y, b.x, b.y });
			}
			if (points.Count == 4 * order.Length - 2 && calc.isZeroReached(result)) return Drag(points.ToArray());
		}
		throw new Xunit.Sdk.XunitException("no order of the planets links to 0");
	}

	static IEnumerable<GameObject[]> Orders(GameObject[] items)
	{
		if (items.Length == 1) return new[] { items };
		return items.SelectMany(first => Orders(items.Where(i => i != first).ToArray()).Select(rest => new[] { first }.Concat(rest).ToArray()));
	}

	public static GameObject Find(string path)
	{
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, "no active object at " + path);
		return go;
	}

	public static string Text(string path) { return Find(path).GetComponent<Text>().text; }

	public static bool Param(string path, string name) { return Find(path).GetComponent<Animator>().GetBool(name); }

	public static PlayerData Saved { get { return MainGameControl.control.thisPlayerData; } }

	public string SavedFile { get { return File.ReadAllText(Path.Combine(Data, "playerData.dat")); } }

	public static Calculator Calc { get { return Find("GameManager").GetComponent<Calculator>(); } }

	public static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

	public static void Clean() { Assert.Empty(Host.Exceptions); }
}
