// Stands in for the Facebook Unity SDK (FB, FBResult and the delegates the game's ConsoleBase uses): a local sign-in with friend lists from settings.
using System;
using System.Collections.Generic;
using System.Text;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);
public delegate void FacebookDelegate(FBResult result);

/// <summary>Answer of a Facebook call: Error is null on success, Text holds the JSON answer.</summary>
public class FBResult
{
	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}

/// <summary>A Facebook user as the friend lists hold it.</summary>
public class FBFriend
{
	public string id;
	public string name;
	public string picture;	// picture URL

	public FBFriend(string id, string name, string picture = null)
	{
		this.id = id;
		this.name = name;
		this.picture = picture ?? FB.DefaultPicture;
	}
}

public static class FB
{
	/// <summary>Friends who play the game, and friends who can be invited; each login adds the ids of env FB_FRIENDS and FB_INVITABLE_FRIENDS.</summary>
	public static readonly List<FBFriend> Friends = new List<FBFriend>();
	public static readonly List<FBFriend> InvitableFriends = new List<FBFriend>();

	/// <summary>Every app request sent: {message, title, recipient ids}.</summary>
	public static readonly List<string[]> SentRequests = new List<string[]>();

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; } = string.Empty;
	public static string UserName { get; private set; } = string.Empty;
	public static string UserPicture { get; private set; } = string.Empty;
	public static string AccessToken { get; private set; } = string.Empty;

	private static int requestCount = 0;

	/// <summary>The placeholder picture shipped with the game data.</summary>
	public static string DefaultPicture
	{
		get { return "file://" + UnityEngine.Application.dataPath + "/fb_picture.png"; }
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		IsInitialized = true;
		if (onInitComplete != null) onInitComplete();
	}

	/// <summary>
	/// Signs in as env FB_USER_ID (else "fb_user") with the friends of the settings, and answers the callback.
	/// </summary>
	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		FBResult result;
		if (!IsInitialized)
		{
			result = new FBResult(null, "FB.Init has not been called");
		}
		else
		{
			string id = Environment.GetEnvironmentVariable("FB_USER_ID");
			if (string.IsNullOrEmpty(id)) id = "fb_user";
			UserId = id;
			UserName = id;
			UserPicture = DefaultPicture;
			AccessToken = "token_" + id;
			AddFriends(Friends, "FB_FRIENDS");
			AddFriends(InvitableFriends, "FB_INVITABLE_FRIENDS");
			IsLoggedIn = true;
			result = new FBResult("{\"is_logged_in\":true,\"user_id\":\"" + UserId + "\",\"access_token\":\"" + AccessToken + "\"}");
		}
		if (callback != null) callback(result);
	}

	// Adds each id of the comma-separated setting not yet listed, named by its id, with the placeholder picture.
	static void AddFriends(List<FBFriend> friends, string setting)
	{
		foreach (string id in (Environment.GetEnvironmentVariable(setting) ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
		{
			if (!friends.Exists(f => f.id == id)) friends.Add(new FBFriend(id, id));
		}
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		UserId = string.Empty;
		UserName = string.Empty;
		UserPicture = string.Empty;
		AccessToken = string.Empty;
	}

	/// <summary>
	/// Sends a request to the given ids; the answer lists the request number and the ids sent.
	/// </summary>
	public static void AppRequest(string message, string[] to, string title = "", FacebookDelegate callback = null)
	{
		FBResult result;
		if (!IsLoggedIn)
		{
			result = new FBResult(null, "Not logged in");
		}
		else
		{
			requestCount++;
			SentRequests.Add(new string[] { message, title, string.Join(",", to) });
			StringBuilder sb = new StringBuilder();
			sb.Append("{\"request\":\"").Append(requestCount).Append("\",\"to\":[");
			for (int i = 0; i < to.Length; i++)
			{
				if (i > 0) sb.Append(',');
				sb.Append('"').Append(to[i]).Append('"');
			}
			sb.Append("]}");
			result = new FBResult(sb.ToString());
		}
		if (callback != null) callback(result);
	}
}
