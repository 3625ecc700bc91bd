// Stand-in for the Igaworks analytics / LiveOps plug-in (IgaworksUnityAOS): sessions and popups are only noted.
using System.Collections.Generic;

namespace IgaworksUnityAOS
{
	public class IgaworksUnityPluginAOS
	{
		public static bool Initialized;

		public static void InitPlugin()
		{
			Initialized = true;
		}

		public static class Common
		{
			public static bool InSession;
			public static string UserId;

			public static void startApplication() { }
			public static void startSession() { InSession = true; }
			public static void endSession() { InSession = false; }
			public static void setUserId(string userId) { UserId = userId; }
		}

		public static class LiveOps
		{
			public static readonly List<string> PopupsShown = new List<string>();

			public static void initialize() { }
			public static void requestPopupResource() { }
			public static void showPopUp(string spaceKey) { PopupsShown.Add(spaceKey); }
			public static void resume() { }
		}
	}
}
