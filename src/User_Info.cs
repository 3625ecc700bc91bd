using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The player's state shared by every scene: server and login flags, lives, items, prices, stage
/// progress, friends and achievement counters.
/// </summary>
public static class User_Info {

	// Server
	public static string Server_url = Make_Server_url();
	public static string connect_server = string.Empty;	// "C" request in flight, "Y" ok, "N" failed, "" skipped
	public static bool Connect_Network = false;			// server reachable now (Net_Connect)
	public static bool no_Network_Mode = true;			// the local databases and life timer; the title syncs them when online
	public static bool Start_Network = false;			// Connect_Network when the title scene started

	// Scenes
	public static GameObject Main_Obj = null;
	public static string next_scene = string.Empty;
	public static bool compulsion = false;

	// Account
	public static int user_SEQ = 0;
	public static string user_ID = string.Empty;		// restored (or made once) by Util.GetSetting
	public static string regist_ID = string.Empty;
	public static string user_name = "Guest";
	public static string version = "1.0.0";
	public static bool Test_MODE = false;

	// Lives and diamonds
	public static int life = 5;
	public static int start_life = 1;
	public static float life_add_Time = 0;
	public static bool now_life = false;
	public static int diamond = 0;

	// Prices
	public static int life_buy_val = 2;
	public static int[] item_buy_val = {5, 5, 10, 10, 10, 10};
	// {diamonds, price} per pack, in Net_Control's Basic_ITEM_DIAMOND_* order.
	public static float[,] dia_buy_val = {{10, 0.99f}, {32, 2.99f}, {55, 4.99f}, {115, 9.99f}, {360, 29.99f}, {495, 39.99f}};
	// [0] lives to retry (moves), [1] diamonds for +moves, [2] lives to retry (time), [3] diamonds for +time
	public static int[] result_re_val = {1, 9, 1, 9};

	// Items: 0 hammer, 1 shuffle, 2 bomb, 3 rainbow, 4 footprint, 5 clock
	public static int[] item = new int[6];
	public static int[] item_open_stage = {3, 5, 7, 9, 11, 13};
	public static bool[] item_open_pop = new bool[6];

	// Store
	public static int Item_Index = 0;
	public static bool Store_T = false;
	public static bool inapp_check = false;
	public static string receipt = string.Empty;

	// Stages
	public static int select_stage = 1;
	public static int lastStage = 1;
	public static int max_stage = 200;
	public static int[,] Clear_stage_Ranking = new int[max_stage, 2];	// {best score, stars}, row = stage-1
	public static bool[] map_open_ani = new bool[max_stage / 20];
	public static bool Gaming_map_open = false;
	public static bool choco_time = false;

	// Offline queues
	public static List<int[]> stage_new = new List<int[]>();
	public static List<int[]> item_use = new List<int[]>();
	public static bool Synchronize_ing = false;

	// Menu badges and popups
	public static int mail_count = 0;
	public static int vung_count = 0;
	public static int Fortune_count = 0;
	public static List<string[]> event_info = new List<string[]>();
	public static bool Day_Bonus = false;
	public static List<string> Login_POP_LIST = new List<string>();
	public static List<string[]> Notice_list = new List<string[]>();
	public static List<string[]> dontShow = new List<string[]>();
	public static string coupon_str = string.Empty;

	// Facebook and Google
	public static bool FACEBOOK_LOGIN = false;
	public static bool FaceBook_login_ing = false;
	public static string user_FACEBOOK = string.Empty;
	public static bool GOOGLE_LOGIN = false;
	public static string user_GOOGLE = string.Empty;
	public static List<string[]> Friends_list = new List<string[]>();	// {id, name, picture url}
	public static List<string[]> Invite_list = new List<string[]>();	// {id, name, picture url}
	public static List<string[]> Friends_Map = new List<string[]>();	// {user_id, LastStage}
	public static Material[] Friends_Map_pic = null;					// parallel to Friends_list
	public static Texture facebook_pic = null;

	// Options
	public static int user_LANGUAGE = 0;
	public static bool[] Setting = {true, true, true};	// sound, music, vibration
	public static Sound_Var Sound = null;

	// Achievements
	public static List<string[]> achieve_Data = null;	// rows of Achievement.json {name, target, id}
	public static int[] achieve_val = null;			// counters, -1 = reported

	private static string Make_Server_url()
	{
		string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		if (string.IsNullOrEmpty(url)) {
			url = "http://localhost:8080/";
		}
		if (!url.EndsWith("/")) {
			url += "/";
		}
		return url;
	}

	/// <summary>
	/// Reports every counter that reached its target (signed in to Google only) and keeps it at -1,
	/// then saves the counters.
	/// </summary>
	public static void Achievement()
	{
		for (int a = 0; a < achieve_val.Length; a++) {
			if (GOOGLE_LOGIN && achieve_val[a] != -1 && achieve_val[a] >= int.Parse(achieve_Data[a][1])) {
				GoogleGameService.Instance.ReportAchievementProgress(achieve_Data[a][2], 100);
				achieve_val[a] = -1;
			}
		}
		make_achieve();
	}

	/// <summary>
	/// Rewrites Achieve_txt.txt: one encrypted line per counter, in achieve_Data order.
	/// </summary>
	public static void make_achieve()
	{
		string filePath = Application.persistentDataPath + "/" + "Achieve_txt.txt";
		StreamWriter sw = File.CreateText(filePath);
		for (int a = 0; a < achieve_val.Length; a++) {
			sw.WriteLine(Util.AESEncrypt256(achieve_val[a].ToString()));
		}
		sw.Close();
	}
}
