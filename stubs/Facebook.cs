// Stand-in for the Facebook SDK: init and login succeed, invites return the friends picked in FB.InvitedFriends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult { string Error { get; } string RawResult { get; } bool Cancelled { get; } }
	public interface ILoginResult : IResult { }
	public interface IAppRequestResult : IResult { }
	public interface IShareResult : IResult { }

	class Result : ILoginResult, IAppRequestResult, IShareResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
	}

	public static class FB
	{
		public static int InvitedFriends = 0;
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
		{
			// Init finishes before it returns and calls onInitComplete at once, whereas the SDK
			// initializes asynchronously and calls it later.
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			// Login always succeeds without a dialog and never reports an error or a cancel,
			// unlike the SDK.
			IsLoggedIn = true;
			Debug.Log("FB login: " + string.Join(",", permissions));
			if (callback != null) callback(new Result { RawResult = "{\"access_token\":\"stub\"}" });
		}

		public static void LogOut() { IsLoggedIn = false; }

		public static void AppRequest(string message, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			// The data and title arguments are ignored, and no request dialog is shown.
			var to = Enumerable.Range(1, InvitedFriends).Select(i => (1000000 + i).ToString()).ToList();
			var raw = JsonSerializer.Serialize(new Dictionary<string, object> { { "request", "1" }, { "to", to } });
			Debug.Log("FB app request: " + message + " -> " + to.Count + " friends");
			if (callback != null) callback(new Result { RawResult = raw, Cancelled = to.Count == 0 });
		}

		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
		{
			Debug.Log("FB feed share: " + linkCaption + " | " + linkDescription + " | " + link);
			if (callback != null) callback(new Result { RawResult = "{\"id\":\"1\"}" });
		}
	}
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			using (var doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: long l; return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
