// Stand-in for the Google Play Games plug-in: a social platform whose sign-in succeeds (unless AuthenticateFails) and which records achievement reports.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static bool DebugLogEnabled;
		public static bool AuthenticateFails;
		public static string UserId = "g0000001";
		public static string UserName = "Player";

		static PlayGamesPlatform sInstance;

		public readonly List<KeyValuePair<string, double>> AchievementReports = new List<KeyValuePair<string, double>>();
		public int AchievementsUIShown;

		readonly PlayGamesLocalUser mLocalUser;
		bool mAuthenticated;

		PlayGamesPlatform() { mLocalUser = new PlayGamesLocalUser(this); }

		public static PlayGamesPlatform Instance
		{
			get { return sInstance ?? (sInstance = new PlayGamesPlatform()); }
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return mLocalUser; } }

		public bool IsAuthenticated() { return mAuthenticated; }

		public void Authenticate(Action<bool> callback)
		{
			mAuthenticated = !AuthenticateFails;
			if (DebugLogEnabled)
				Debug.Log("[Play Games] sign-in " + (mAuthenticated ? "succeeded" : "failed"));
			if (callback != null)
				callback(mAuthenticated);
		}

		public void Authenticate(ILocalUser user, Action<bool> callback) { Authenticate(callback); }

		public void SignOut() { mAuthenticated = false; }

		public string GetUserId() { return mAuthenticated ? UserId : "0"; }
		public string GetUserDisplayName() { return mAuthenticated ? UserName : ""; }

		// Reports go through only while signed in.
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (mAuthenticated)
				AchievementReports.Add(new KeyValuePair<string, double>(achievementID, progress));
			if (callback != null)
				callback(mAuthenticated);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (callback != null)
				callback(mAuthenticated);
		}

		public void ShowAchievementsUI() { if (mAuthenticated) AchievementsUIShown++; }
		public void ShowLeaderboardUI() { }
	}

	public class PlayGamesLocalUser : ILocalUser
	{
		readonly PlayGamesPlatform mPlatform;

		internal PlayGamesLocalUser(PlayGamesPlatform platform) { mPlatform = platform; }

		public string userName { get { return mPlatform.GetUserDisplayName(); } }
		public string id { get { return mPlatform.GetUserId(); } }
		public bool authenticated { get { return mPlatform.IsAuthenticated(); } }
		public void Authenticate(Action<bool> callback) { mPlatform.Authenticate(callback); }
	}
}

// The game imports this namespace without using it.
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
	}
}
