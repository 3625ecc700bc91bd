// Stand-in for the Google Mobile Ads plug-in: the game only imports the namespace.
namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
	}
}
