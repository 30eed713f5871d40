// Stand-in for Unity Ads: always initialized; a video reports Advertisement.Result (Finished unless a test sets another).
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static ShowResult Result = ShowResult.Finished;
		public static bool isInitialized { get { return true; } }

		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			Debug.Log("Ad shown: " + (zoneId ?? "default") + " -> " + Result);
			if (options != null && options.resultCallback != null) options.resultCallback(Result);
		}
	}
}
