// Stand-in for the Vungle video-ad plug-in: an advert is always there, and playing one is recorded.
public static class Vungle
{
	public static bool AdvertAvailable = true;
	public static string AppId;
	public static int PlayCount;
	public static string LastUser;

	public static void init(string androidAppId, string iosAppId)
	{
		AppId = androidAppId;
	}

	public static bool isAdvertAvailable()
	{
		return AdvertAvailable;
	}

	public static void playAd(bool incentivized, string user)
	{
		PlayCount++;
		LastUser = user;
	}
}
