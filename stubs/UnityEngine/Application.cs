// Stand-in for Unity's platform services: Application, Time, Screen, Input, PlayerPrefs, Debug, SystemInfo, SceneManager, Analytics.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { Android, IPhonePlayer }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English, Spanish }
	public enum KeyCode { None = 0, Escape = 27 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public static class Application
	{
		/// <summary>
		/// Both paths default to the working directory and can be set, unlike Unity's read-only
		/// per-device paths.
		/// </summary>
		public static string persistentDataPath { get; set; } = ".";
		public static string dataPath { get; set; } = ".";
		public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
		/// <summary>
		/// Always Android, and systemLanguage is always English, where Unity reports the real
		/// device.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static string loadedLevelName { get { return EngineHost.sceneName; } }
		public static void LoadLevel(string name) { EngineHost.LoadScene(name); }
		/// <summary>
		/// Only logs the URL; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in device"; } }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		/// <summary>
		/// Fixed at 1/60 s, whereas Unity measures how long each frame really took.
		/// </summary>
		public static float deltaTime { get { return 1f / 60f; } }
	}

	public static class Screen
	{
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// The host gives touches and keys for the next frame.
	public static class Input
	{
		static List<Touch> next = new List<Touch>(), touches = new List<Touch>();
		static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
		public static void AddTouch(Touch touch) { next.Add(touch); }
		public static void PressKey(KeyCode key) { nextKeys.Add(key); }
		internal static void BeginFrame() { touches = next; next = new List<Touch>(); keys = nextKeys; nextKeys = new HashSet<KeyCode>(); }
		internal static void Reset() { next.Clear(); nextKeys.Clear(); BeginFrame(); }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
	}

	/// Kept in persistentDataPath/PlayerPrefs.json, written on each Set.
	public static class PlayerPrefs
	{
		static string loadedFrom;
		static Dictionary<string, string> values = new Dictionary<string, string>();

		static string File_ { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, string> Values
		{
			get
			{
				if (loadedFrom != File_)
				{
					loadedFrom = File_;
					values = File.Exists(File_) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(File_)) : new Dictionary<string, string>();
				}
				return values;
			}
		}
		internal static void Reset() { loadedFrom = null; }
		static void Set(string key, string value)
		{
			Values[key] = value;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(File_, JsonSerializer.Serialize(values));
		}
		static string Get(string key, string type)
		{
			return Values.TryGetValue(key, out var v) && v.StartsWith(type) ? v.Substring(2) : null;
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }
		public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
		public static string GetString(string key) { return Get(key, "s:") ?? ""; }
		public static int GetInt(string key) { return int.Parse(Get(key, "i:") ?? "0", CultureInfo.InvariantCulture); }
		public static float GetFloat(string key) { return float.Parse(Get(key, "f:") ?? "0", CultureInfo.InvariantCulture); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace); }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { EngineHost.LoadScene(sceneName); }
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			// Only logs the event; nothing is sent to the Unity Analytics service.
			Debug.Log("Analytics " + customEventName + ": " + string.Join(", ", eventData));
		}
	}
}
