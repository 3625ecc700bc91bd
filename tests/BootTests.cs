using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Xunit;

// Issue 2: the logo, the title, the loading screen, offline lives and the frame counters.
public class BootTests
{
	static readonly string Assets = Path.Combine(AppContext.BaseDirectory, "assets");

	// "Now" as DB.cs and DBControl.cs count it.
	static double Now => new TimeSpan(DateTime.Now.Ticks).TotalSeconds;

	static string NewDir() => Directory.CreateTempSubdirectory("match3-boot").FullName;

	// Runs SQL on the data folder's copy of a shipped DB file (copied first, as DB.OpenDB does).
	static void Sql(string dir, string file, string sql, params object[] args)
	{
		string path = Path.Combine(dir, file);
		if (!File.Exists(path)) File.Copy(Path.Combine(Assets, file), path);
		using var con = new SqliteConnection("Data Source=" + path + ";Pooling=False");
		con.Open();
		using var cmd = con.CreateCommand();
		cmd.CommandText = sql;
		for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@" + i, args[i]);
		cmd.ExecuteNonQuery();
	}

	static void Lives(string dir, int life, double time, double start) =>
		Sql(dir, "pororo_addTime_db.db", "UPDATE add_time SET life=@0, time=@1, Add_time_start=@2", life.ToString(), time.ToString(), start.ToString());

	static string LivesInDb(string dir)
	{
		using var con = new SqliteConnection("Data Source=" + Path.Combine(dir, "pororo_addTime_db.db") + ";Pooling=False");
		con.Open();
		using var cmd = con.CreateCommand();
		cmd.CommandText = "SELECT life FROM add_time";
		return (string)cmd.ExecuteScalar();
	}

	static dynamic Find(GameRun game, string name) =>
		game.Load("UnityEngine").GetType("UnityEngine.Host").GetMethod("FindActive").Invoke(null, new object[] { name });

	// Menu -> first map -> stage 1 -> its start button, into the game.
	static void ToStage1(GameRun game)
	{
		game.Do("tap 0");
		game.Do("wait 2");
		game.Do("tap stage000");
		game.Do("wait 2");
		game.Do("tap bt_start");
	}

	[Fact]
	public void Logo_starts_the_services_and_opens_the_title_once_loaded_after_0_8_s()
	{
		using var server = Server.GameServer.Start(0);
		string dir = NewDir();
		string today = DateTime.Today.ToString(), yesterday = DateTime.Today.AddDays(-1).ToString();
		File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), JsonSerializer.Serialize(new Dictionary<string, object> {
			["Setting_1"] = 0, ["user_ID"] = "guest42", ["dontShow"] = "3\t" + today + "\n4\t" + yesterday }));
		using var game = new GameRun(server.Url, dir);
		game.Do("wait 0.5");
		Assert.Equal("LogoScene", game.Scene);
		Assert.Equal("PlayGamesPlatform", game.Get("UnityEngine.Social", "Active").GetType().Name);
		Assert.True(game.Get<bool>("User_Info", "GOOGLE_LOGIN"));
		Assert.False(game.Get<bool[]>("User_Info", "Setting")[1]);
		Assert.Equal("guest42", game.Get<string>("User_Info", "user_ID"));
		Assert.Equal("3", Assert.Single(game.Get<List<string[]>>("User_Info", "dontShow"))[0]);
		Assert.Equal("Sound_Var", game.Get("User_Info", "Sound").GetType().Name);
		Assert.True(game.Get<bool>("FB", "IsInitialized"));
		Assert.True(game.Get<bool>("User_Info", "Connect_Network"));
		Assert.Contains("show_banner()", game.Get<List<string>>("UnityEngine.AndroidJavaObject", "Calls"));
		game.Do("wait 0.5");
		Assert.Equal("TitleScene", game.Scene);
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void Offline_title_writes_the_achievement_file_shows_the_notice_and_starts_the_menu()
	{
		using var game = new GameRun();
		Assert.True(game.WaitFor("TitleScene"));
		game.Do("wait 1");
		Assert.False(game.Get<bool>("User_Info", "Start_Network"));
		Assert.Contains("No connection to the server.", game.Screen);
		int rows = game.Get<List<string[]>>("User_Info", "achieve_Data").Count;
		string[] lines = File.ReadAllLines(Path.Combine(game.DataDir, "Achieve_txt.txt"));
		Assert.True(rows >= 38);
		Assert.Equal(rows, lines.Length);
		Assert.All(lines, l => Assert.Equal("0", Util.AESDecrypt256(l)));
		game.Do("tap ok");
		Assert.DoesNotContain("No connection", game.Screen);
		game.Do("tap start");
		Assert.True(game.WaitFor("MenuScene"));
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void Offline_title_reports_reached_achievements_and_loads_the_local_dbs()
	{
		string dir = NewDir();
		using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(Assets, "Achievement.json")))) {
			int rows = doc.RootElement.EnumerateObject().Sum(p => p.Value.GetArrayLength());
			// Row 0 ("...,5,achievement_01") reached, row 1 already reported, the rest at 0 but the last,
			// which has no line yet (an achievement added after the file was written).
			File.WriteAllLines(Path.Combine(dir, "Achieve_txt.txt"), Enumerable.Range(0, rows - 1)
				.Select(i => Util.AESEncrypt256(i == 0 ? "5" : i == 1 ? "-1" : "0")));
		}
		Sql(dir, "Game_Data.db", "INSERT INTO stage_info VALUES (0, 900, 3, -1), (20, 500, 2, 1)");
		Sql(dir, "USER_Item.db", "UPDATE user_item SET hammer=1, shuffle=2, bomb=3, rainbow=4, footprint=5, clock=6");
		Sql(dir, "Item_Use.db", "INSERT INTO item_use (itemindex) VALUES (2)");
		Lives(dir, 3, 500, Now);

		using var game = new GameRun(null, dir);
		Assert.True(game.WaitFor("TitleScene"));
		game.Do("wait 0.5");
		var reports = (IEnumerable)((dynamic)game.Get("GooglePlayGames.PlayGamesPlatform", "Instance")).AchievementReports;
		Assert.Equal("[achievement_01, 100]", Assert.Single(reports.Cast<object>()).ToString());
		string[] lines = File.ReadAllLines(Path.Combine(dir, "Achieve_txt.txt"));
		Assert.Equal(new[] { "-1", "-1", "0" }, lines.Take(3).Select(Util.AESDecrypt256));
		Assert.Equal("0", Util.AESDecrypt256(lines.Last()));

		Assert.Equal(3, game.Get<int>("User_Info", "life"));
		Assert.Equal(22, game.Get<int>("User_Info", "lastStage"));
		Assert.Equal(500, game.Get<int[,]>("User_Info", "Clear_stage_Ranking")[20, 0]);
		Assert.Single(game.Get<List<int[]>>("User_Info", "stage_new"));
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, game.Get<int[]>("User_Info", "item"));
		Assert.Equal(2, Assert.Single(game.Get<List<int[]>>("User_Info", "item_use"))[0]);
		Assert.Equal(new[] { true, true, false }, game.Get<bool[]>("User_Info", "map_open_ani").Take(3));
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void Load_scene_shows_one_picture_goes_on_to_the_game_and_to_the_menu_on_a_forced_return_without_lives()
	{
		string dir = NewDir();
		Lives(dir, 1, 500, Now);
		using var game = new GameRun(null, dir);
		game.ToMenu(titleWait: 1, menuWait: 0);
		ToStage1(game);
		game.Do("wait 0.5");
		Assert.Equal("LoadScene", game.Scene);
		Assert.Single(Regex.Matches(game.Screen, @"^\s*loading0\d ", RegexOptions.Multiline));
		Assert.True(game.WaitFor("GameScene"));
		Assert.Equal(0, game.Get<int>("User_Info", "life"));
		game.Do("wait 3");
		for (int i = 0; i < 3; i++) game.Do("tap bg_pattern");	// the stage 1 tutorial
		game.Do("wait 3");
		game.Do("tap bt_pause");
		Assert.Equal("ok", game.Do("tap restart"));
		Assert.Equal("LoadScene", game.Scene);
		Assert.True(game.WaitFor("MenuScene"));
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void Offline_lives_refill_on_the_title_and_the_menu_and_are_read_back()
	{
		string dir = NewDir();
		Lives(dir, 2, 5, Now);
		using (var game = new GameRun(null, dir)) {
			Assert.True(game.WaitFor("TitleScene"));
			game.Do("wait 5");
			Assert.Equal(3, game.Get<int>("User_Info", "life"));
			Assert.Equal("3", LivesInDb(dir));
			game.Do("tap ok");
			game.Do("tap start");
			Assert.True(game.WaitFor("MenuScene"));
			game.Do("wait 600");
			Assert.Equal(4, game.Get<int>("User_Info", "life"));
			Assert.Equal("4", LivesInDb(dir));
			Assert.Empty(game.Errors);
		}
		using (var again = new GameRun(null, dir)) {
			Assert.True(again.WaitFor("TitleScene"));
			Assert.Equal(4, again.Get<int>("User_Info", "life"));
			Assert.InRange(again.Get<float>("User_Info", "life_add_Time"), 550f, 600f);
		}
	}

	[Fact]
	public void Frame_counters_show_on_the_logo_and_the_render_queue_is_set_once()
	{
		using var game = new GameRun();
		game.Do("wait 0.6");
		string screen = game.Screen;
		Assert.Matches(@"Main Camera \[\d+\.\d ms \(\d+ fps\)\]", screen);
		Assert.Matches(@"fps \[\d+ fps\]", screen);
		Assert.DoesNotContain("skip", screen);
		dynamic background = Find(game, "background");
		Type renderer = game.Load("UnityEngine").GetType("UnityEngine.MeshRenderer");
		Assert.Equal(3100, (int)background.GetComponent(renderer).material.renderQueue);
		Assert.Null(background.GetComponent(game.Load("Assembly-CSharp").GetType("LV0_RQChanger")));
		Assert.Empty(game.Errors);
	}

	// Issue 6, slip 1: G_Main saved the life spent on entering a stage where nothing read it.
	[Fact]
	public void A_life_spent_entering_a_stage_offline_stays_spent_on_the_next_start()
	{
		string dir = NewDir();
		using (var game = new GameRun(null, dir)) {
			game.ToMenu(titleWait: 1, menuWait: 0);
			ToStage1(game);
			Assert.True(game.WaitFor("GameScene"));
		}
		using var again = new GameRun(null, dir);
		Assert.True(again.WaitFor("TitleScene"));
		Assert.Equal(4, again.Get<int>("User_Info", "life"));
	}

	// Issue 6, slip 6: 300 s left and 400 s away is one life and 500 s left (not none and 100 s).
	[Fact]
	public void Lives_are_caught_up_for_the_time_away()
	{
		string dir = NewDir();
		Lives(dir, 2, 300, Now - 400);
		using var game = new GameRun(null, dir);
		Assert.True(game.WaitFor("TitleScene"));
		Assert.Equal(3, game.Get<int>("User_Info", "life"));
		Assert.InRange(game.Get<float>("User_Info", "life_add_Time"), 490f, 500.5f);
	}
}
