// The host: starts the game as Unity would on a device and acts as the player (commands, one a line).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// Frames stepped after each acting command; at the 60 a second that wait assumes, 10 frames is
	/// a sixth of a second. Quit, screen, wait, unknown verbs, blank lines and # lines step none.
	/// </summary>
	public static int FramesPerCommand = 10;
	public static string Root { get; private set; }
	/// <summary>
	/// The address from ContentServer.Start, kept across Start calls so the server is launched only
	/// once until Stop clears it.
	/// </summary>
	static string server;

	// Clears the engine, points it at the repo's data and the content server, loads Scene 0.
	public static void Start(string dataFolder = "PlayerData", bool online = true)
	{
		EngineHost.Reset();
		Root = FindRoot();
		Application.dataPath = Path.Combine(Root, "src");
		// A relative folder resolves against the working directory; using the same folder again
		// keeps the saved data of earlier runs.
		Application.persistentDataPath = Path.GetFullPath(dataFolder);
		Directory.CreateDirectory(Application.persistentDataPath);
		Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		if (server == null) server = ContentServer.Start(Path.Combine(Root, "stubs", "server"));
		// WWW is pointed at the server's address on every Start, including when the server was
		// already running.
		WWW.redirectTo = server;
		Scenes.Register();
		EngineHost.LoadScene("Scene 0 - Loading");
		Frames(60); // the loading scene's work (lists, server, registration) is done within a second

	}

	public static void Stop()
	{
		ContentServer.Stop();
		server = null;
	}

	static string FindRoot()
	{
		// Walks up from the binary's folder to the nearest ancestor holding Game.csproj; passing
		// the filesystem root throws.
		for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			if (File.Exists(Path.Combine(d.FullName, "Game.csproj"))) return d.FullName;
		throw new DirectoryNotFoundException("no Game.csproj above " + AppContext.BaseDirectory);
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++) EngineHost.Frame();
	}

	// Runs one command, then a few frames; false for "quit".
	public static bool Run(string line)
	{
		// Repeated spaces produce no empty arguments; a[0] is the verb and the rest are its
		// arguments.
		string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and # lines return before any frame runs.
		if (a.Length == 0 || a[0].StartsWith("#")) return true;
		// The text after the verb with its spaces kept; only gui uses it, so a label there may
		// contain spaces.
		string rest = line.Trim().Substring(a[0].Length).Trim();
		// A missing argument or a failed parse throws here; it is logged, and the frames below
		// still run.
		try
		{
			switch (a[0].ToLowerInvariant())
			{
				case "quit": return false;
				case "screen": Console.Write(Screen()); return true;
				// Seconds become frames at 60 a second, so wait 1.5 runs 90 frames in place of
				// FramesPerCommand.
				case "wait": Frames((int)Math.Round(F(a[1]) * 60)); return true;
				case "click":
					// click NAME [N] takes the N-th interactable match, counted from 1, or the
					// first when N is absent.
					var b = Pick<Button>(a[1], a.Length > 2 ? int.Parse(a[2]) : 1, x => x.interactable);
					if (b != null) b.onClick.Invoke();
					break;
				case "toggle":
					var t = Pick<Toggle>(a[1], 1, x => x.interactable);
					// Only the exact word on switches the toggle on; any other word switches it
					// off.
					if (t != null) t.isOn = a[2] == "on";
					break;
				case "slider":
					var s = Pick<Slider>(a[1], 1, x => x.interactable);
					if (s != null) s.value = F(a[2]);
					break;
				case "touch":
					// touch X Y PHASE [DX DY]: the phase name is parsed ignoring case, and the
					// delta is zero when DX DY are left out.
					Input.AddTouch(new Touch {
						position = new Vector2(F(a[1]), F(a[2])),
						phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), a[3], true),
						deltaPosition = a.Length > 5 ? new Vector2(F(a[4]), F(a[5])) : Vector2.zero });
					break;
				case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); break;
				case "gui": GUILayout.Press(rest); break;
				case "network":
					// Only off cuts the network; any other word restores it.
					Application.internetReachability = a[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
					break;
				case "friends": Facebook.Unity.FB.InvitedFriends = int.Parse(a[1]); break;
				// Returns without stepping any frames.
				default: Console.WriteLine("unknown command: " + line); return true;
			}
		}
		catch (Exception e) { Debug.LogException(e); }
		Frames(FramesPerCommand);
		return true;
	}

	/// <summary>
	/// Parses with the invariant culture, so 0.5 reads with a dot on any machine locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// The n-th active object named NAME (or whose path ends with /NAME) holding a usable T.
	static T Pick<T>(string name, int n, Func<T, bool> usable) where T : Component
	{
		// A full path or a path ending in /NAME matches, so btnClose finds
		// Canvas/PanelLanguage/btnClose. Matches keep Active's order, which is the order N counts
		// in.
		var all = Active().Select(g => g.GetComponent<T>()).Where(c => c != null && (PathOf(c.gameObject) == name || PathOf(c.gameObject).EndsWith("/" + name))).ToList();
		var ok = all.Where(usable).ToList();
		if (ok.Count >= n) return ok[n - 1];
		// With fewer than n usable matches it says whether matches exist but are disabled or none
		// is active, and returns null so the caller does nothing.
		Console.WriteLine(all.Count > 0 ? typeof(T).Name + " " + name + " is not interactable" : "no active " + typeof(T).Name + " " + name);
		return null;
	}

	static string PathOf(GameObject g)
	{
		// Names from the root down, joined by slashes, for example Canvas/PanelSettings/chkSound.
		return g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;
	}

	// Active objects of the scene (and the kept ones), parents before children, in sibling order.
	static IEnumerable<GameObject> Active()
	{
		// Only active roots start the walk, pushed in reverse so the first root pops first;
		// children are pushed last to first for the same reason. An inactive object is never
		// pushed, which hides its whole subtree.
		var stack = new Stack<Transform>(EngineHost.Roots.Where(g => g.activeSelf).Select(g => g.transform).Reverse());
		while (stack.Count > 0)
		{
			var t = stack.Pop();
			yield return t.gameObject;
			for (int i = t.childCount - 1; i >= 0; i--) if (t.GetChild(i).gameObject.activeSelf) stack.Push(t.GetChild(i));
		}
	}

	// What the player sees: texts, open panels, buttons (with their label), toggles, sliders, IMGUI.
	public static string Screen()
	{
		var sb = new StringBuilder();
		sb.AppendLine("scene " + Application.loadedLevelName + " (time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + ")");
		foreach (var g in Active())
		{
			string n = g.name;
			if (n.StartsWith("Panel", StringComparison.OrdinalIgnoreCase)) sb.AppendLine("panel " + n);
			var text = g.GetComponent<Text>();
			var parent = g.transform.parent;
			// A Text is skipped when it is empty, or when it is a child named Text under a Button,
			// because the button line prints it as the label.
			if (text != null && text.text != "" && (parent == null || parent.GetComponent<Button>() == null || g.name != "Text"))
				sb.AppendLine("  text " + n + ": " + text.text.Replace("\n", " | "));
			var b = g.GetComponent<Button>();
			if (b != null)
			{
				var label = g.transform.Find("Text")?.GetComponent<Text>();
				// The label appears only while its object is active; [checked] marks a button
				// whose Check child is active, as the language buttons have.
				sb.AppendLine("  button " + n + (label != null && label.gameObject.activeSelf ? " \"" + label.text + "\"" : "") + (b.interactable ? "" : " (disabled)")
					+ (g.transform.Find("Check")?.gameObject.activeSelf == true ? " [checked]" : ""));
			}
			var tg = g.GetComponent<Toggle>();
			if (tg != null) sb.AppendLine("  toggle " + n + " " + (tg.isOn ? "on" : "off") + (tg.interactable ? "" : " (disabled)"));
			var au = g.GetComponent<AudioSource>();
			if (au != null && au.isPlaying) sb.AppendLine("  playing " + n + " " + au.clip.name + " at " + au.time.ToString("0.00", CultureInfo.InvariantCulture) + " volume " + au.volume.ToString("0.00", CultureInfo.InvariantCulture));
			var s = g.GetComponent<Slider>();
			// The format 0.## drops trailing zeros, so 0.5 prints as 0.5 and 1 prints as 1.
			if (s != null) sb.AppendLine("  slider " + n + " " + s.value.ToString("0.##", CultureInfo.InvariantCulture) + (s.interactable ? "" : " (disabled)"));
		}
		// GUI.Drawn entries are listed after all the objects.
		foreach (var d in GUI.Drawn) sb.AppendLine("  gui " + d);
		return sb.ToString();
	}
}
