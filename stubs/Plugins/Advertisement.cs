// Stand-in for Unity Ads (UnityEngine.Advertisements): Show reports at once that the ad was watched to the end.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isInitialized;

		public static void Initialize(string appId, bool testMode)
		{
			isInitialized = true;
		}

		// Without Initialize the show fails, as the SDK's does.
		public static void Show(string placementId = null, ShowOptions options = null)
		{
			if (options != null && options.resultCallback != null)
				options.resultCallback(isInitialized ? ShowResult.Finished : ShowResult.Failed);
		}
	}
}
