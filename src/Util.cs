using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;

/// <summary>
/// Shared helpers: number and string building, logging, sound, object search, labels, saved
/// settings, the achievement file cipher and the Android and Facebook glue.
/// </summary>
public static class Util {

	// Scratch input of string_connect.
	public static int[] inttostring = new int[4];

	public static AndroidJavaObject AndroidPlugin = null;
	public static ConsoleBase consolbase = new ConsoleBase();

	// Key and IV of the achievement file (Achieve_txt.txt).
	private static readonly byte[] aes_key = Encoding.UTF8.GetBytes("Pz3_Match3_Achieve_Key_256bit_!!");
	private static readonly byte[] aes_iv = Encoding.UTF8.GetBytes("Pz3_Achieve_IV16");

	// Saved setting keys.
	private const string KEY_SETTING = "Setting_";
	private const string KEY_LANGUAGE = "user_LANGUAGE";
	private const string KEY_GOOGLE_LOGIN = "GOOGLE_LOGIN";
	private const string KEY_GOOGLE_USER = "user_GOOGLE";
	private const string KEY_ITEM_OPEN = "item_open_pop_";
	private const string KEY_USER_ID = "user_ID";
	private const string KEY_USER_SEQ = "user_SEQ";
	private const string KEY_NOTICE = "dontShow";

	/// <summary>
	/// The first n numbers of inttostring written one after another; string_connect(1) is the
	/// number alone.
	/// </summary>
	public static string string_connect(int n)
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < n; i++) {
			sb.Append(inttostring[i]);
		}
		return sb.ToString();
	}

	public static string string_converting(string pre, int n, string post)
	{
		return pre + n.ToString() + post;
	}

	public static string String_Remove(string str, string remove)
	{
		return str.Replace(remove, string.Empty);
	}

	public static string[] String_Split(string str, char sep)
	{
		return str.Split(sep);
	}

	public static void Debug_PJO(string str)
	{
		Debug.Log(str);
	}

	public static void Debug_SELMEDEX(string str)
	{
		Debug.Log(str);
	}

	// Effects and music: there is no audio device here, so they play nowhere.
	public static void PlaySound(AudioClip clip)
	{
	}

	public static void PlayMusic(AudioClip clip)
	{
	}

	public static void StopMusic(bool on)
	{
	}

	public static void PlayVib(int ms)
	{
		if (User_Info.Setting[2]) {
			Handheld.Vibrate();
		}
	}

	/// <summary>
	/// The first descendant named childName (inactive ones included) of the active object named
	/// parentName.
	/// </summary>
	public static GameObject FindChild(string parentName, string childName)
	{
		return FindChild(parentName, childName, true);
	}

	public static GameObject FindChild(string parentName, string childName, bool includeInactive)
	{
		List<GameObject> found = Named(parentName, childName, includeInactive);
		return found.Count > 0 ? found[0] : null;
	}

	public static List<GameObject> FindChild_List(string parentName, string childName)
	{
		return Named(parentName, childName, true);
	}

	// Every descendant named childName of the active object named parentName, in hierarchy order.
	private static List<GameObject> Named(string parentName, string childName, bool includeInactive)
	{
		List<GameObject> found = new List<GameObject>();
		GameObject parent = GameObject.Find(parentName);
		if (parent == null) {
			return found;
		}
		List<GameObject> list = Select_FindChild_List(parent, includeInactive);
		for (int i = 0; i < list.Count; i++) {
			if (list[i].name == childName) {
				found.Add(list[i]);
			}
		}
		return found;
	}

	/// <summary>
	/// parent itself or its first descendant named name, inactive ones included.
	/// </summary>
	public static GameObject OBJ_FindChild(GameObject parent, string name)
	{
		if (parent.name == name) {
			return parent;
		}
		Transform tr = parent.transform;
		for (int i = 0; i < tr.childCount; i++) {
			GameObject found = OBJ_FindChild(tr.GetChild(i).gameObject, name);
			if (found != null) {
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Every descendant of root in hierarchy order (root excluded); inactive ones (and what is
	/// under them) only with includeInactive.
	/// </summary>
	public static List<GameObject> Select_FindChild_List(GameObject root, bool includeInactive)
	{
		List<GameObject> list = new List<GameObject>();
		Add_Children(root.transform, includeInactive, list);
		return list;
	}

	private static void Add_Children(Transform tr, bool includeInactive, List<GameObject> list)
	{
		for (int i = 0; i < tr.childCount; i++) {
			Transform child = tr.GetChild(i);
			if (!includeInactive && !child.gameObject.activeSelf) {
				continue;
			}
			list.Add(child.gameObject);
			Add_Children(child, includeInactive, list);
		}
	}

	/// <summary>
	/// Writes value into the object's label as a plain number. digits is the width of the field
	/// (2 counts and prices, 3 stage, 8 target score, 10 score); a label needs no padding.
	/// </summary>
	public static void Draw_UILabel_Text(GameObject obj, int digits, int value)
	{
		obj.GetComponent<UILabel>().text = value.ToString();
	}

	/// <summary>
	/// Restores the saved options, language, Google sign-in, item unlock popups and login identity
	/// (user_ID, user_SEQ). The first run makes a guest id and saves it.
	/// </summary>
	public static void GetSetting()
	{
		for (int i = 0; i < User_Info.Setting.Length; i++) {
			User_Info.Setting[i] = PlayerPrefs.GetInt(KEY_SETTING + i, User_Info.Setting[i] ? 1 : 0) == 1;
		}
		User_Info.user_LANGUAGE = PlayerPrefs.GetInt(KEY_LANGUAGE, User_Info.user_LANGUAGE);
		User_Info.GOOGLE_LOGIN = PlayerPrefs.GetInt(KEY_GOOGLE_LOGIN, User_Info.GOOGLE_LOGIN ? 1 : 0) == 1;
		User_Info.user_GOOGLE = PlayerPrefs.GetString(KEY_GOOGLE_USER, User_Info.user_GOOGLE);
		for (int i = 0; i < User_Info.item_open_pop.Length; i++) {
			User_Info.item_open_pop[i] = PlayerPrefs.GetInt(KEY_ITEM_OPEN + i, User_Info.item_open_pop[i] ? 1 : 0) == 1;
		}

		if (PlayerPrefs.HasKey(KEY_USER_ID)) {
			User_Info.user_ID = PlayerPrefs.GetString(KEY_USER_ID);
			User_Info.user_SEQ = PlayerPrefs.GetInt(KEY_USER_SEQ, User_Info.user_SEQ);
		} else {
			User_Info.user_ID = "guest" + UnityEngine.Random.Range(10000000, 100000000).ToString();
			PlayerPrefs.SetString(KEY_USER_ID, User_Info.user_ID);
			PlayerPrefs.Save();
		}
	}

	public static void SetSetting()
	{
		for (int i = 0; i < User_Info.Setting.Length; i++) {
			PlayerPrefs.SetInt(KEY_SETTING + i, User_Info.Setting[i] ? 1 : 0);
		}
		PlayerPrefs.SetInt(KEY_LANGUAGE, User_Info.user_LANGUAGE);
		PlayerPrefs.SetInt(KEY_GOOGLE_LOGIN, User_Info.GOOGLE_LOGIN ? 1 : 0);
		PlayerPrefs.SetString(KEY_GOOGLE_USER, User_Info.user_GOOGLE);
		for (int i = 0; i < User_Info.item_open_pop.Length; i++) {
			PlayerPrefs.SetInt(KEY_ITEM_OPEN + i, User_Info.item_open_pop[i] ? 1 : 0);
		}
		PlayerPrefs.SetString(KEY_USER_ID, User_Info.user_ID);
		PlayerPrefs.SetInt(KEY_USER_SEQ, User_Info.user_SEQ);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Loads the muted notices {index_seq, date}. A notice is muted for the day it was muted, so
	/// entries from earlier days are dropped.
	/// </summary>
	public static void getNotice()
	{
		User_Info.dontShow.Clear();
		string saved = PlayerPrefs.GetString(KEY_NOTICE, string.Empty);
		if (saved == string.Empty) {
			return;
		}
		string today = DateTime.Today.ToString();
		string[] rows = saved.Split('\n');
		for (int i = 0; i < rows.Length; i++) {
			string[] row = rows[i].Split('\t');
			if (row.Length == 2 && row[1] == today) {
				User_Info.dontShow.Add(row);
			}
		}
	}

	public static void setNotice()
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < User_Info.dontShow.Count; i++) {
			if (i > 0) {
				sb.Append('\n');
			}
			sb.Append(User_Info.dontShow[i][0]).Append('\t').Append(User_Info.dontShow[i][1]);
		}
		PlayerPrefs.SetString(KEY_NOTICE, sb.ToString());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// AES-256 (CBC, PKCS7) of the UTF-8 text, as one base64 line.
	/// </summary>
	public static string AESEncrypt256(string text)
	{
		byte[] plain = Encoding.UTF8.GetBytes(text);
		return Convert.ToBase64String(AES(plain, true));
	}

	public static string AESDecrypt256(string text)
	{
		return Encoding.UTF8.GetString(AES(Convert.FromBase64String(text), false));
	}

	private static byte[] AES(byte[] data, bool encrypt)
	{
		using (Aes aes = Aes.Create()) {
			aes.Key = aes_key;
			aes.IV = aes_iv;
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			using (ICryptoTransform t = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor()) {
				return t.TransformFinalBlock(data, 0, data.Length);
			}
		}
	}

	/// <summary>
	/// Binds the game's Java plugin (back key, toasts, TV buttons).
	/// </summary>
	public static void android_Initiate()
	{
		AndroidPlugin = new AndroidJavaObject("kr.co.example.pororo.puzzle.AndroidPlugin");
	}

	public static void facebook_Login()
	{
		consolbase.CallFBLogin();
	}
}
