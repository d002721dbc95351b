// Stand-in for the Unity Ads service (UnityEngine.Advertisements). No ad is fetched or shown:
// Show answers on the next frame as an ad watched to the end, unless a test asked for another
// result through Advertisement.result.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
		public bool pause;
	}

	public static class Advertisement
	{
		[Flags]
		public enum DebugLevel { NONE = 0, ERROR = 1, WARNING = 2, INFO = 4, DEBUG = 8 }

		public static DebugLevel debugLevel;

		// What the next ads answer; only a test sets it.
		public static ShowResult result = ShowResult.Finished;

		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }
		public static bool isShowing { get; private set; }

		public static void Initialize(string gameId, bool testMode)
		{
			isInitialized = true;
		}

		public static bool isReady(string zoneId = null)
		{
			return isInitialized && !isShowing;
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			isShowing = true;
			Engine.Later(() =>
			{
				isShowing = false;
				options.resultCallback?.Invoke(result);
			});
		}
	}
}
