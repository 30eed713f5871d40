using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine keeps its state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Each test is a new player: a fresh data folder (so fresh prefs), the host's scenes and commands, its log captured.
public abstract class GameTest : IDisposable
{
	protected readonly string data = Path.Combine(Path.GetTempPath(), "dance-test-" + Guid.NewGuid().ToString("N"));
	readonly StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		Console.SetOut(TextWriter.Synchronized(log));
		Facebook.Unity.FB.LogOut();
		Facebook.Unity.FB.InvitedFriends = 0;
		UnityEngine.Advertisements.Advertisement.Result = UnityEngine.Advertisements.ShowResult.Finished;
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Directory.Delete(data, true);
	}

	protected string Log { get { return log.ToString(); } }
	protected void Launch(bool online = true) { Host.Start(data, online); }
	protected static void Do(params string[] commands) { foreach (var c in commands) Host.Run(c); }
	protected static string Scene { get { return Application.loadedLevelName; } }
	protected static GameObject Obj(string path) { return GameObject.Find(path); }
	protected static T Get<T>(string path) { return GameObject.Find(path).GetComponent<T>(); }
	protected static string TextOf(string path) { return Get<Text>(path).text; }
	protected static int Coins { get { return PlayerPrefs.GetInt("game-points"); } }
	protected string DataFile(string name) { return Path.Combine(data, name); }
	protected SongListParameters SavedSong(int index)
	{
		return SongListInfo.SongListXML.Load(DataFile("SongList.xml")).songListParameters[index];
	}

	/// Coins are read by the points label when a scene starts: set them, then reload the scene.
	protected static void SetCoins(int coins, string scene = "Scene 1 - Main")
	{
		PlayerPrefs.SetInt("game-points", coins);
		EngineHost.LoadScene(scene);
		Host.Frames(60);
	}

	/// Main → carousel → the dancer in front → the song list.
	protected static void ToSongs() { Do("click btnPlay", "wait 1", "click btnSelect", "wait 1"); }

	/// From Main to the game with the first downloaded song (song1) at this level.
	protected static void ToGame(string level = "btnEasy") { ToSongs(); Do("click " + level, "wait 1"); }

	protected static GuitarGameplay Gameplay { get { return Get<GuitarGameplay>("Gameplay"); } }
	protected static ControllerGame Game { get { return Get<ControllerGame>("Game"); } }

	/// Touches the lanes of notes [from, to) at their times (or lets them pass), until the last of them is judged.
	protected static void PlayNotes(int from, int to, bool hit = true)
	{
		var player = Get<SongPlayer>("Gameplay");
		var notes = CurrentGameData.Instance.song.Notes;
		for (int i = from; i < to; i++)
		{
			for (int f = 0; f < 6000 && player.time < notes[i].Time - 0.05f; f++) Host.Frames(1);
			int x = Screen.width / 8 * (2 * notes[i].Lane + 1);
			if (hit) Do("touch " + x + " 640 began", "touch " + x + " 640 ended");
		}
		for (int f = 0; f < 6000 && player.time < notes[to - 1].Time + 0.2f; f++) Host.Frames(1);
	}

	protected static int NoteCount { get { return CurrentGameData.Instance.song.Notes.Count; } }
}
