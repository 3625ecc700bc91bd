// Stand-in for the Vungle video-ad plug-in: an advert is always there, and playing one is recorded.
public static class Vungle
{
	public static int PlayCount;

	public static void init(string androidAppId, string iosAppId) { }

	public static bool isAdvertAvailable()
	{
		return true;
	}

	public static void playAd(bool incentivized, string user)
	{
		PlayCount++;
	}
}
