// Stands in for UnityEngine.Social and the UnityEngine.SocialPlatforms interfaces (a platform such as
// Google Play Games sets Social.Active; until then a local platform that cannot sign in is active).
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
	}

	public class Local : ISocialPlatform
	{
		class User : ILocalUser
		{
			public string id { get { return ""; } }
			/// <summary>
			/// Sign-in fails at once in this stub, while Unity's own Local platform reports success
			/// and fills in a made-up local user.
			/// </summary>
			public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
		}

		readonly User m_User = new User();

		public ILocalUser localUser { get { return m_User; } }
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
		public void ShowAchievementsUI() { }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		static ISocialPlatform s_Active;

		public static ISocialPlatform Active { get { return s_Active ?? (s_Active = new Local()); } set { s_Active = value; } }

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
	}
}
