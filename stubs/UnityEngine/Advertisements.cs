// Stand-in for the Unity Ads service: initialised and a zone ready unless a test says otherwise;
// an ad "plays" for a second of real time, then reports Finished unless a test sets another
// result.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		/// <summary>Settings a test may change.</summary>
		public static bool initialized = true;
		public static bool ready = true;
		public static ShowResult result = ShowResult.Finished;
		public static float adSeconds = 1f;

		/// <summary>How many ads were shown.</summary>
		public static int shown;

		public static bool isInitialized { get { return initialized; } }

		public static bool IsReady(string zoneId) { return ready; }

		public static void Show(string zoneId, ShowOptions options)
		{
			shown++;
			Debug.Log("Ad showing in zone " + zoneId);
			EngineHost.After(adSeconds, () =>
			{
				Debug.Log("Ad ended: " + result);
				if (options != null && options.resultCallback != null) options.resultCallback(result);
			});
		}
	}
}
