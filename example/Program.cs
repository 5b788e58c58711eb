/*
 * Runs the game headless. Main reads a levels file path and an optional data folder, builds a
 * Session, then passes each line of standard input to Session.Run and prints its reply. Session
 * resets Host, lets Scenes register every scene, loads scene 0 and steps one frame before any
 * command is read. Commands either write touches, keys or tilt into Host's static state and step
 * frames through Frame, which runs Host.Step and then Animate, or read the scene back as text.
 * Session remembers the finger between Touch calls to derive touch phases, and keeps a counter per
 * recorded list so Show reports each entry once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Starts the game as the engine would: registers the build, boots the level selector, then
/// reads one command a line from standard input and answers on standard output.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		// The data folder comes from GAME_DATA_DIR unless --data names one. The last other
		// argument becomes the levels file.
		string levels = null, data = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		for (int i = 0; i < args.Length; i++)
		{
			// A trailing --data with no value fails the length check and is taken as the levels
			// file name.
			if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else levels = args[i];
		}
		// Without a levels file the run stops at once with exit code 2.
		if (levels == null)
		{
			Console.Error.WriteLine("usage: Example LEVELS_FILE [--data DIR]");
			return 2;
		}
		// If neither source gives a folder, saves go to a planet-puzzle folder under the user's
		// local application data.
		data = data ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "planet-puzzle");
		var session = new Session(File.ReadAllText(levels), data);
		string line;
		// QuitRequested is tested before each read, so once a command makes the game quit, no
		// further input is consumed.
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			// A line that is exactly quit after trimming ends the loop silently; only a quit
			// requested by the game prints quit below.
			if (line.Trim() == "quit") break;
			Console.Write(session.Run(line));
		}
		if (Host.QuitRequested) Console.WriteLine("quit");
		return 0;
	}
}

/// <summary>The host's part of one run: frames, input, the few animations the code waits on.</summary>
public class Session
{
	/// <summary>
	/// Holds the last showMenu value seen for each animator, so Animate plays the click sound only
	/// when a menu turns from hidden to shown.
	/// </summary>
	readonly Dictionary<Animator, bool> menusShown = new Dictionary<Animator, bool>();
	/// <summary>
	/// Holds the pixel position of the held finger, or null when no finger is down.
	/// </summary>
	Vector2? finger;
	/// <summary>
	/// Each counter is the index of the first entry Show has not yet printed in its list.
	/// </summary>
	int shownUrls, shownVibrations, shownEvents, shownExceptions;

	public Session(string levelsText, string dataPath)
	{
		// Host's static state is cleared first so nothing from an earlier session carries into
		// this one.
		Host.Reset();
		Host.SetDataPath(dataPath);
		// The Scenes instance is not kept, because the builders it registers with Host hold what
		// they need. emoji.txt is read from beside the executable.
		new Scenes(levelsText, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "emoji.txt")));
		Host.LoadScene(0);
		Frame();
	}

	public string Run(string command)
	{
		// Splits the verb from the rest, keeping inner spaces, so "touch 1 2" gives verb touch and
		// argument "1 2". A blank line returns nothing.
		string[] w = command.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		string arg = w.Length > 1 ? w[1] : "";
		switch (w[0])
		{
			case "touch": Touch(arg); return "";
			case "lift": Lift(); return "";
			case "tap": Tap(arg); return "";
			// Only escape is recognised, but a frame is stepped for any key argument.
			case "key": if (arg == "escape") Host.KeysDown.Add(KeyCode.Escape); Frame(); return "";
			// Tilt steps no frame, so the new acceleration is first seen on the next frame a later
			// command steps.
			case "tilt": float[] t = Numbers(arg); Host.Acceleration = new Vector3(t[0], t[1], 0); return "";
			case "frames": Frames(int.Parse(arg)); return "";
			case "show": return Show();
			case "inspect": return Inspect(arg);
			default: return "unknown command: " + command + "\n";
		}
	}

	static float[] Numbers(string text)
	{
		// Uses the invariant culture so a dot is the decimal sign whatever the machine's locale.
		return text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
	}

	public void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }

	/// <summary>One frame with one finger at a point in world units from the screen's centre.</summary>
	public void Touch(string at)
	{
		float[] xy = Numbers(at);
		Camera cam = Camera.main;
		// Dividing x by the half-width in world units (orthographicSize times aspect) gives -1 to
		// 1 across the screen. For example, a screen 800 pixels wide with orthographicSize 5 and
		// aspect 1.6 has a half-width of 8, so x = 4 lands at 400 × 1.5 = 600 pixels.
		var pixel = new Vector2(Screen.width / 2f * (1 + xy[0] / (cam.orthographicSize * cam.aspect)), Screen.height / 2f * (1 + xy[1] / cam.orthographicSize));
		Vector2 delta = finger.HasValue ? pixel - finger.Value : Vector2.zero;
		// The first touch after a lift is Began. A repeat at the same pixel is Stationary and any
		// other is Moved, with the delta taken from the last pixel.
		TouchPhase phase = !finger.HasValue ? TouchPhase.Began : delta.magnitude == 0 ? TouchPhase.Stationary : TouchPhase.Moved;
		Host.Touches = new[] { new Touch { position = pixel, deltaPosition = delta, phase = phase } };
		finger = pixel;
		Frame();
	}

	public void Lift()
	{
		// The Ended touch lasts one frame and only if a finger was down. Touches are then emptied
		// without stepping, so the next frame sees no finger.
		if (finger.HasValue)
		{
			Host.Touches = new[] { new Touch { position = finger.Value, phase = TouchPhase.Ended } };
			Frame();
		}
		Host.Touches = new Touch[0];
		finger = null;
	}

	/// <summary>Presses a button as a player would; an inactive or locked button does nothing.</summary>
	public void Tap(string path)
	{
		GameObject go = GameObject.Find(path);
		Button button = go != null ? go.GetComponent<Button>() : null;
		// A missing object, an object without a Button, or a disabled or non-interactable button
		// gets no click, yet a frame is still stepped.
		if (button != null && button.enabled && button.interactable) button.onClick.Invoke();
		Frame();
	}

	void Frame()
	{
		// Animate runs after the game's step so it reacts to parameters set during that frame.
		Host.Step();
		Animate();
	}

	// The few animations the code waits on, in the plainest way, and the animation events.
	void Animate()
	{
		RectTransform overlay = LevelTransitioner.transitioner.thisRect;
		bool grow = overlay.GetComponent<Animator>().GetBool("showMenu");
		// The transition overlay moves by 2 per frame within 0 to 30. From 0 with showMenu set it
		// reads 2, 4, … and reaches 30 after 15 frames; once cleared it falls back to 0 in 15
		// frames.
		float size = Mathf.Clamp01((overlay.sizeDelta.x + (grow ? 2f : -2f)) / 30f) * 30f;
		overlay.sizeDelta = new Vector2(size, size);
		// The list is copied so that objects made or removed by the messages sent below do not
		// disturb the loop.
		foreach (GameObject go in Host.Objects.ToArray())
		{
			if (!go.activeInHierarchy) continue;
			Animator anim = go.GetComponent<Animator>();
			if (anim == null) continue;
			if (go.GetComponent<MenuKiller>() != null && !anim.GetBool("showMenu"))
				go.transform.Find("smart_menu_one_parent").localScale = Vector3.zero;
			if (go.GetComponent<NumberSounds>() != null && anim.GetBool("shouldWobble"))
			{
				// The trigger is cleared when seen, so one wobble plays the hint sound once.
				anim.ResetTrigger("shouldWobble");
				go.SendMessage("PlayHintSound");
			}
			if (go.GetComponent<getUiSounds>() != null)
			{
				bool shown = anim.GetBool("showMenu");
				// An animator seen for the first time with showMenu set counts as a change and
				// clicks.
				if (shown && !(menusShown.TryGetValue(anim, out bool was) && was)) go.SendMessage("playUiSoundRef", "UIclick");
				menusShown[anim] = shown;
			}
		}
	}

	/// <summary>
	/// Joins names from the root down with slashes, e.g. 2d camera prefab/pausemenu/pause_button.
	/// </summary>
	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	/// <summary>The screen as text, and what the stand-ins recorded since the last show.</summary>
	public string Show()
	{
		var s = new StringBuilder("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "\n");
		int stars = 0, links = 0;
		foreach (GameObject go in Host.Objects)
		{
			if (!go.activeInHierarchy) continue;
			if (go.GetComponent<SetRandomStar>() != null) { stars++; continue; }
			LineRenderer line = go.GetComponent<LineRenderer>();
			if (line != null && go.GetComponent<LinePositions>() != null) links++;
			Text text = go.GetComponent<Text>();
			if (text != null && text.enabled && text.text != "") s.Append("text ").Append(PathOf(go.transform)).Append(": ").Append(text.text).Append('\n');
			Animator anim = go.GetComponent<Animator>();
			if (anim == null) continue;
			// False bools and zero ints are left out. Ints show as name=value, and every other
			// kept parameter, floats included, shows by its name alone.
			var on = anim.Parameters.Where(p => !(p.Value is bool b && !b) && !(p.Value is int i && i == 0)).Select(p => p.Value is int n ? p.Key + "=" + n : p.Key).ToList();
			if (on.Count > 0) s.Append("animator ").Append(PathOf(go.transform)).Append(": ").Append(string.Join(", ", on)).Append('\n');
		}
		s.Append("stars: ").Append(stars).Append('\n');
		if (links > 0) s.Append("links drawn: ").Append(links).Append('\n');
		// Each loop prints from its counter to the list's end and leaves the counter there, so a
		// second show with nothing new prints none of these.
		for (; shownUrls < Host.OpenedUrls.Count; shownUrls++) s.Append("url: ").Append(Host.OpenedUrls[shownUrls]).Append('\n');
		for (; shownVibrations < VibrationManager.Vibrations.Count; shownVibrations++) s.Append("vibration: ").Append(VibrationManager.Vibrations[shownVibrations]).Append('\n');
		// An event the game sends every frame is shown once, with its count.
		var events = new List<string>();
		for (; shownEvents < Analytics.Events.Count; shownEvents++)
		{
			var e = Analytics.Events[shownEvents];
			events.Add("event: " + e.Key + " {" + string.Join(", ", e.Value.Select(p => p.Key + ": " + p.Value)) + "}");
		}
		// Identical lines collapse into one in order of first appearance, so three equal entries
		// print once with x3.
		foreach (var group in events.GroupBy(e => e)) s.Append(group.Key).Append(group.Count() > 1 ? " x" + group.Count() : "").Append('\n');
		foreach (GameObject go in Host.Objects)
		{
			NativeShare share = go.GetComponent<NativeShare>();
			if (share != null && share.ScreenshotText != null) s.Append("share: ").Append(share.ScreenshotText.Replace("\n", " ")).Append('\n');
		}
		if (MusicPlayer.music != null)
		{
			AudioSource music = MusicPlayer.music.GetComponent<AudioSource>();
			if (music.clip != null) s.Append("music: ").Append(music.clip.name).Append(music.isPlaying ? " playing" : " stopped").Append(", volume ").Append(music.volume.ToString("0.00", CultureInfo.InvariantCulture)).Append('\n');
		}
		if (UIsounds.uiSoundsScript != null && UIsounds.uiSoundsScript.audioSource.clip != null)
			s.Append("ui sound: ").Append(UIsounds.uiSoundsScript.audioSource.clip.name).Append('\n');
		if (AudioMixerSnapshot.Current != null) s.Append("snapshot: ").Append(AudioMixerSnapshot.Current.name).Append('\n');
		for (; shownExceptions < Host.Exceptions.Count; shownExceptions++) s.Append("exception: ").Append(Host.Exceptions[shownExceptions].Split('\n')[0]).Append('\n');
		return s.ToString();
	}

	/// <summary>One object's place, scale, state and components.</summary>
	public string Inspect(string path)
	{
		// If Find returns nothing, the path built by PathOf is matched against every object Host
		// holds.
		GameObject go = GameObject.Find(path) ?? Host.Objects.FirstOrDefault(o => PathOf(o.transform) == path);
		if (go == null) return "not found: " + path + "\n";
		var s = new StringBuilder();
		s.Append(PathOf(go.transform)).Append(": position ").Append(go.transform.position).Append(", scale ").Append(go.transform.localScale)
			.Append(go.activeInHierarchy ? ", active" : ", inactive").Append(", tag ").Append(go.tag).Append(", layer ").Append(go.layer).Append('\n');
		foreach (Component c in go.GetComponents<Component>())
		{
			s.Append("  ").Append(c.GetType().Name);
			// GetMembers also returns methods and events; their value stays null and they are
			// dropped below.
			foreach (MemberInfo m in c.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public))
			{
				if (m.DeclaringType == typeof(UnityEngine.Object) || m.DeclaringType == typeof(Component)) continue;
				object value = m is FieldInfo f ? f.GetValue(c) : m is PropertyInfo p && p.GetIndexParameters().Length == 0 && p.CanRead ? p.GetValue(c) : null;
				if (value == null || value is Delegate) continue;
				if (value is System.Collections.IEnumerable list && !(value is string))
					value = "[" + string.Join(", ", list.Cast<object>().Select(x => x is System.Collections.Generic.KeyValuePair<string, object> kv ? kv.Key + "=" + kv.Value : x)) + "]";
				s.Append(' ').Append(m.Name).Append('=').Append(value);
			}
			s.Append('\n');
		}
		return s.ToString();
	}
}
