using UnityEngine;

/// <summary>
/// Google Play Games sign-in and achievements through Social (PlayGamesPlatform.Activate() makes it
/// the active platform).
/// </summary>
public class GoogleGameService {

	private static GoogleGameService _instance;

	public static GoogleGameService Instance
	{
		get
		{
			if (_instance == null) {
				_instance = new GoogleGameService();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Signs in; on success GOOGLE_LOGIN is set and user_GOOGLE holds the player id.
	/// </summary>
	public void Initialize()
	{
		Social.localUser.Authenticate((bool success) => {
			if (success) {
				User_Info.GOOGLE_LOGIN = true;
				User_Info.user_GOOGLE = Social.localUser.id;
			}
			Util.Debug_PJO("Google login : " + success + "  " + User_Info.user_GOOGLE);
		});
	}

	public void ReportAchievementProgress(string id, double progress)
	{
		Social.ReportProgress(id, progress, (bool success) => {
			Util.Debug_PJO("Achievement " + id + " " + progress + " : " + success);
		});
	}

	public void ShowAchievementUI()
	{
		Social.ShowAchievementsUI();
	}
}
