// Stand-in for Unity Ads (UnityEngine.Advertisements): Show reports at once that the ad was watched to the end.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
		public string gamerSid;
	}

	public static class Advertisement
	{
		public static bool isInitialized;
		public static bool testMode;
		public static readonly List<string> Shown = new List<string>();

		public static void Initialize(string appId, bool testMode)
		{
			isInitialized = true;
			Advertisement.testMode = testMode;
		}

		public static bool IsReady(string placementId = null)
		{
			return isInitialized;
		}

		// Without Initialize the show fails, as the SDK's does.
		public static void Show(string placementId = null, ShowOptions options = null)
		{
			if (isInitialized)
				Shown.Add(placementId);
			if (options != null && options.resultCallback != null)
				options.resultCallback(isInitialized ? ShowResult.Finished : ShowResult.Failed);
		}
	}
}
