// Stand-in for the Google Play Games plug-in: a social platform whose sign-in succeeds and which records achievement reports.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static bool DebugLogEnabled;
		public static string UserId = "g0000001";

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

		/// <summary>
		/// Sign-in always succeeds at once with no account or network step, unlike the plug-in,
		/// where Authenticate can report false.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			mAuthenticated = true;
			if (DebugLogEnabled)
				Debug.Log("[Play Games] sign-in succeeded");
			if (callback != null)
				callback(mAuthenticated);
		}

		public void SignOut() { mAuthenticated = false; }

		public string GetUserId() { return mAuthenticated ? UserId : "0"; }

		// Reports go through only while signed in.
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (mAuthenticated)
				AchievementReports.Add(new KeyValuePair<string, double>(achievementID, progress));
			if (callback != null)
				callback(mAuthenticated);
		}

		/// <summary>
		/// Only counts the call while signed in; the plug-in opens the achievements screen.
		/// </summary>
		public void ShowAchievementsUI() { if (mAuthenticated) AchievementsUIShown++; }
	}

	public class PlayGamesLocalUser : ILocalUser
	{
		readonly PlayGamesPlatform mPlatform;

		internal PlayGamesLocalUser(PlayGamesPlatform platform) { mPlatform = platform; }

		public string id { get { return mPlatform.GetUserId(); } }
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
