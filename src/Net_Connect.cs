using UnityEngine;
using System.Collections;

/// <summary>
/// Server reachability (ping) and the Facebook picture downloads. Lives across scenes.
/// </summary>
public class Net_Connect : MonoBehaviour {

	private static Net_Connect _instance;

	public static Net_Connect Instance
	{
		get
		{
			if (_instance == null) {
				GameObject obj = new GameObject("Net_Connect");
				DontDestroyOnLoad(obj);
				_instance = obj.AddComponent<Net_Connect>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Pings the server: an answer sets Connect_Network; no answer clears it. A run whose title
	/// scene started offline (Main_Obj set, Start_Network false) stays offline until restart: its
	/// requests would return unanswered and the scenes would wait for them.
	/// </summary>
	public void Net_Connect_Check()
	{
		if (User_Info.Main_Obj != null && !User_Info.Start_Network) {
			return;
		}

		WWW www = new WWW(User_Info.Server_url + "ping");
		if (www.isDone) {
			Ping_Result(www);
		} else {
			StartCoroutine(Ping_Wait(www));
		}
	}

	private IEnumerator Ping_Wait(WWW www)
	{
		yield return www;
		Ping_Result(www);
	}

	private void Ping_Result(WWW www)
	{
		if (www.error == null) {
			User_Info.Connect_Network = true;
		} else {
			Util.Debug_PJO("Net_Connect ping Error: " + www.error);
			User_Info.Connect_Network = false;
		}
		www.Dispose();
	}

	/// <summary>
	/// Downloads the player's Facebook picture into facebook_pic.
	/// </summary>
	public void start_Pic_coroutine()
	{
		StartCoroutine(Down_Pic(Util.consolbase.user_picture));
	}

	private IEnumerator Down_Pic(string url)
	{
		WWW www = new WWW(url);
		yield return www;

		if (www.error == null) {
			User_Info.facebook_pic = www.texture;
		} else {
			Util.Debug_PJO("facebook_pic Error: " + www.error);
		}
		www.Dispose();
	}

	/// <summary>
	/// Downloads the friends' pictures into Friends_Map_pic, one material per Friends_list row
	/// (null until its picture arrives).
	/// </summary>
	public void start_fri_Pic_coroutine()
	{
		User_Info.Friends_Map_pic = new Material[User_Info.Friends_list.Count];
		StartCoroutine(Down_Friend_Pic(User_Info.Friends_Map_pic, User_Info.Friends_list.ToArray()));
	}

	private IEnumerator Down_Friend_Pic(Material[] pics, string[][] friends)
	{
		for (int k = 0; k < friends.Length; k++) {
			if (friends[k].Length < 3 || string.IsNullOrEmpty(friends[k][2])) {
				continue;
			}
			WWW www = new WWW(friends[k][2]);
			yield return www;

			if (www.error == null) {
				Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
				mat.mainTexture = www.texture;
				pics[k] = mat;
			} else {
				Util.Debug_PJO("friend pic Error: " + friends[k][0] + "  " + www.error);
			}
			www.Dispose();
		}
	}
}
