using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's Facebook glue (Util.consolbase): SDK start, login with the friend lists, logout and
/// invites.
/// </summary>
public class ConsoleBase {

	public string user_picture = string.Empty;	// picture URL of the signed-in player

	public void CallFBInit()
	{
		FB.Init(OnInitComplete);
	}

	private void OnInitComplete()
	{
		Util.Debug_PJO("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
	}

	public void CallFBLogin()
	{
		FB.Login("public_profile,user_friends", LoginCallback);
	}

	/// <summary>
	/// On success keeps the Facebook id, name, picture and both friend lists, then fetches the
	/// friend pictures. The login-in-progress flag is cleared either way.
	/// </summary>
	private void LoginCallback(FBResult result)
	{
		if (result.Error == null && FB.IsLoggedIn) {
			User_Info.FACEBOOK_LOGIN = true;
			User_Info.user_FACEBOOK = FB.UserId;
			User_Info.user_name = FB.UserName;
			user_picture = FB.UserPicture;

			Rows(FB.Friends, User_Info.Friends_list);
			Rows(FB.InvitableFriends, User_Info.Invite_list);
			Util.Debug_PJO("FB login: " + User_Info.user_FACEBOOK + "  friends " + User_Info.Friends_list.Count + "  invitable " + User_Info.Invite_list.Count);

			Net_Connect.Instance.start_fri_Pic_coroutine();
		} else {
			Util.Debug_PJO("FB login failed: " + result.Error);
		}
		User_Info.FaceBook_login_ing = false;
	}

	// rows becomes {id, name, picture url} of each friend.
	private void Rows(List<FBFriend> friends, List<string[]> rows)
	{
		rows.Clear();
		for (int i = 0; i < friends.Count; i++) {
			rows.Add(new string[] {friends[i].id, friends[i].name, friends[i].picture});
		}
	}

	public void CallFBLogout()
	{
		FB.Logout();
		User_Info.FACEBOOK_LOGIN = false;
	}

	/// <summary>
	/// Sends an app request to the given ids (null slots skipped); the answer reports the invites
	/// to the server.
	/// </summary>
	public void CallInvite(string[] ids)
	{
		List<string> to = new List<string>();
		for (int i = 0; i < ids.Length; i++) {
			if (ids[i] != null) {
				to.Add(ids[i]);
			}
		}
		FB.AppRequest("Come and play with me!", to.ToArray(), "Invite", InviteCallback);
	}

	private void InviteCallback(FBResult result)
	{
		if (result.Error != null) {
			Util.Debug_PJO("FB invite failed: " + result.Error);
			return;
		}
		Util.Debug_PJO("FB invite: " + result.Text);
		Net_Control.Instance.PostINVITE_SEND(P_Control.Instance.invite_index);
	}
}
