// Stand-in for the Igaworks analytics / LiveOps plug-in (IgaworksUnityAOS): every call is a no-op.
namespace IgaworksUnityAOS
{
	public class IgaworksUnityPluginAOS
	{
		public static void InitPlugin() { }

		public static class Common
		{
			public static void startApplication() { }
			public static void startSession() { }
			public static void endSession() { }
			public static void setUserId(string userId) { }
		}

		public static class LiveOps
		{
			public static void initialize() { }
			public static void requestPopupResource() { }
			public static void showPopUp(string spaceKey) { }
			public static void resume() { }
		}
	}
}
