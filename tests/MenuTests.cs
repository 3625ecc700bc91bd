using System.Collections.Generic;
using System.IO;
using System.Linq;
using Server;
using Xunit;

// The menu scene from the player: labels, maps, the stage popup, shops, settings, logins, mail,
// fortune cookie, ads, the login popup queue and the back key.
public class MenuTests
{
	// Boots offline (or against the server) and goes through the title to the menu.
	static GameRun Menu(string server = null, string dataDir = null)
	{
		var game = new GameRun(server, dataDir);
		Assert.True(game.WaitFor("TitleScene"));
		game.Do("wait 2");
		game.Do("tap ok");
		game.Do("tap start");
		Assert.True(game.WaitFor("MenuScene"));
		game.Do("wait 1");
		return game;
	}

	// Boots against the server and goes through the title to the menu, the login popups still queued.
	static GameRun Online(GameServer server, string dataDir = null)
	{
		var game = new GameRun(server.Url, dataDir);
		Assert.True(game.WaitFor("TitleScene"));
		game.Do("wait 2");
		game.Do("tap start");
		Assert.True(game.WaitFor("MenuScene"));
		game.Do("wait 1");
		return game;
	}

	// The name of the open popup ("" for none).
	static string PopupList(GameRun game)
	{
		object popups = game.Get("P_Control", "Instance");
		return (string)popups.GetType().GetField("popup_list").GetValue(popups);
	}

	// Closes the login popups with the back key.
	static void CloseQueue(GameRun game)
	{
		for (int i = 0; i < 10 && PopupList(game) != ""; i++) game.Do("back");
		Assert.Equal("", PopupList(game));
	}

	static User Player(GameServer server) => server.State.Users.Values.Single();

	// The lines of the screen from the first object named name (or starting with "name [") through its subtree.
	static string Part(string screen, string name)
	{
		string[] lines = screen.Split('\n');
		for (int i = 0; i < lines.Length; i++) {
			string t = lines[i].TrimStart();
			if (t != name && !t.StartsWith(name + " [")) continue;
			int indent = lines[i].Length - t.Length;
			int j = i + 1;
			while (j < lines.Length && lines[j].Length - lines[j].TrimStart().Length > indent) j++;
			return string.Join("\n", lines, i, j - i) + "\n";
		}
		return string.Empty;
	}

	// The picture on the avatar (Main_Menu's user_i, or the page map's Main_map_user_i).
	static object Photo(GameRun game, string avatar = "user_i")
	{
		object menu = game.Get("Main_Menu", "Instance");
		dynamic go = menu.GetType().GetField(avatar, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(menu);
		dynamic photo = go.transform.GetChild(0).gameObject.GetComponent(game.Load("UnityEngine").GetType("UITexture", true));
		return photo.mainTexture;
	}

	static void NoErrors(GameRun game)
	{
		Assert.Empty(game.Get<List<string>>("UnityEngine.Host", "Errors"));
	}

	[Fact]
	public void Labels_life_timer_and_offline_buttons()
	{
		string dir;
		using (var game = Menu()) {
			dir = game.DataDir;
			string screen = game.Screen;
			Assert.Contains("life [5]", screen);
			Assert.Contains("dia [0]", screen);
			Assert.Contains("Ver_num [Ver_1.0.0]", screen);
			foreach (string hidden in new[] { "bt_event", "bt_mail", "bt_friend", "bt_challenge", "top_fortune", "tv_pororo", "tv_tayo" }) {
				Assert.DoesNotContain(hidden, screen);
			}
			Assert.DoesNotContain(" buy\n", screen);

			// Two lives short, 2.5 s to the next one: the timer counts down, then a life comes and the wait restarts.
			game.Set("User_Info", "life", 3);
			game.Set("User_Info", "life_add_Time", 2.5f);
			game.Do("wait 1");
			Assert.Contains("life_time [+1   0:01]", game.Screen);
			Assert.Contains("buy", game.Screen);
			game.Do("wait 2");
			Assert.Equal(4, game.Get<int>("User_Info", "life"));
			game.Do("wait 1");
			Assert.Contains("life_time [+1   9:58]", game.Screen);
			NoErrors(game);
		}
		// The next start restores the lives and the running wait from the time file.
		using (var game = Menu(null, dir)) {
			Assert.Equal(4, game.Get<int>("User_Info", "life"));
			Assert.InRange(game.Get<float>("User_Info", "life_add_Time"), 590f, 600f);
			Assert.Contains("life [4]", game.Screen);
		}
	}

	[Fact]
	public void Page_maps_stage_map_and_locked_map()
	{
		using var game = new GameRun();
		Assert.True(game.WaitFor("TitleScene"));
		game.Set("User_Info", "max_stage", 200);
		game.Do("wait 2");
		game.Do("tap ok");
		game.Do("tap start");
		Assert.True(game.WaitFor("MenuScene"));
		game.Set("User_Info", "lastStage", 6);
		var ranking = game.Get<int[,]>("User_Info", "Clear_stage_Ranking");
		ranking[0, 1] = 3;
		ranking[1, 1] = 2;
		game.Get<List<string[]>>("User_Info", "Friends_list").Add(new[] { "f1", "Ann", "" });
		game.Get<List<string[]>>("User_Info", "Friends_Map").Add(new[] { "f1", "3" });

		// Two pages of maps: the arrows walk between them.
		string screen = game.Screen;
		Assert.Contains("page_next", screen);
		Assert.DoesNotContain("page_prev", screen);
		Assert.Contains("user_picture(Clone)", Part(screen, "0"));
		Assert.Contains("cloud", Part(screen, "1"));
		game.Do("tap page_next");
		screen = game.Screen;
		Assert.Contains("page1", screen);
		Assert.DoesNotContain("page0", screen);
		Assert.Contains("page_prev", screen);
		Assert.DoesNotContain("page_next", screen);
		Assert.Contains("cloud", Part(screen, "7"));
		game.Do("tap page_prev");
		Assert.Contains("page0", game.Screen);

		// A map not reached yet only tells so.
		game.Do("tap 1");
		Assert.Contains("Stage_Lock", game.Screen);
		game.Do("tap Stage_Lock/close");
		Assert.DoesNotContain("Stage_Lock", game.Screen);

		// The stage map: numbers, stars, the current stage, the friend on stage 3.
		game.Do("tap 0");
		screen = game.Screen;
		Assert.DoesNotContain("page0", screen);
		Assert.DoesNotContain("page_next", screen);
		string first = Part(screen, "stage000");
		Assert.Contains("stage_num [1]", first);
		Assert.Contains("staron_3 [sprite:staron]", first);
		Assert.Contains("staron_2 [sprite:staron]", Part(screen, "stage001"));
		Assert.DoesNotContain("staron_3", Part(screen, "stage001"));
		Assert.Contains("friend_1", Part(screen, "stage002"));
		Assert.Contains("present_map_ani(Clone)", Part(screen, "stage005"));
		Assert.Contains("stage_on", Part(screen, "stage005"));
		Assert.DoesNotContain("stage_on", Part(screen, "stage006"));

		// Back to the page map: the first map's bar holds its 5 of 60 stars.
		game.Do("tap bt_zoomout");
		screen = game.Screen;
		Assert.Contains("page0", screen);
		Assert.DoesNotContain("sub_map000", screen);
		Assert.Contains("friend_1", Part(screen, "0"));
		NoErrors(game);
	}

	[Fact]
	public void Clearing_a_maps_last_stage_opens_the_next_map_and_the_avatar_walks()
	{
		// Back from clearing stage 20: the second map opens with its effect, then shows its stages.
		using (var game = new GameRun()) {
			Assert.True(game.WaitFor("TitleScene"));
			game.Do("wait 2");
			game.Set("User_Info", "lastStage", 21);
			game.Set("User_Info", "Gaming_map_open", true);
			game.Do("tap ok");
			game.Do("tap start");
			Assert.True(game.WaitFor("MenuScene"));
			string screen = game.Screen;
			Assert.Contains("map_open_ani1(Clone)", screen);
			Assert.DoesNotContain("stage020", screen);
			game.Do("wait 3");
			screen = game.Screen;
			Assert.DoesNotContain("map_open_ani1(Clone)", screen);
			Assert.Contains("present_map_ani(Clone)", Part(screen, "stage020"));
			Assert.True(game.Get<bool[]>("User_Info", "map_open_ani")[1]);
			NoErrors(game);
		}
		// Back from clearing stage 21: the avatar walks to stage 22, whose popup then opens.
		using (var game = new GameRun()) {
			Assert.True(game.WaitFor("TitleScene"));
			game.Do("wait 2");
			game.Set("User_Info", "lastStage", 22);
			game.Get<bool[]>("User_Info", "map_open_ani")[1] = true;
			game.Set("User_Info", "Gaming_map_open", true);
			game.Do("tap ok");
			game.Do("tap start");
			Assert.True(game.WaitFor("MenuScene"));
			Assert.Contains("user_picture(Clone)", Part(game.Screen, "stage020"));
			game.Do("wait 1.5");
			Assert.Contains("stage_label [22]", game.Screen);
			Assert.False(game.Get<bool>("User_Info", "Gaming_map_open"));
			NoErrors(game);
		}
	}

	[Fact]
	public void Stage_popup_shows_the_stage_and_starts_it_or_sells_lives()
	{
		using var game = Menu();
		game.Set("User_Info", "lastStage", 6);
		game.Get<int[,]>("User_Info", "Clear_stage_Ranking")[5, 1] = 2;
		game.Get<int[]>("User_Info", "item")[0] = 3;
		game.Get<bool[]>("User_Info", "item_open_pop")[0] = true;
		game.Do("tap 0");
		game.Do("tap stage005");
		// Stage 6: 7 of goal 101 (the "2sb_0" block) and 16 of colour 2 within 27 moves, two stars won.
		string popup = Part(game.Screen, "stage_start");
		Assert.Contains("stage_label [6]", popup);
		Assert.Contains("clear_stage [27]", popup);
		Assert.Contains("block1 [sprite:2sb_0]", popup);
		Assert.Contains("block1_text [7]", popup);
		Assert.Contains("block2 [sprite:1b06_0]", popup);
		Assert.Contains("block2_text [16]", popup);
		Assert.Contains("move_text", popup);
		Assert.Contains("staron_2 [sprite:staron]", popup);
		Assert.DoesNotContain("staron_3 [sprite:staron]", popup);
		Assert.Contains("text [3]", Part(popup, "start_item1"));
		Assert.DoesNotContain("lock", Part(popup, "start_item1"));
		Assert.Contains("lock", Part(popup, "start_item2"));
		game.Do("tap stage_start/close");
		Assert.DoesNotContain("stage_start", game.Screen);

		// No life left: Start opens the life shop instead, priced for five lives.
		game.Set("User_Info", "life", 0);
		game.Do("tap stage005");
		game.Do("tap bt_start");
		string screen = game.Screen;
		Assert.DoesNotContain("stage_start", screen);
		Assert.Contains("text_ui [10]", Part(screen, "shop_energy"));
		game.Do("tap shop_energy/close");

		game.Set("User_Info", "life", 5);
		game.Do("tap stage005");
		game.Do("tap bt_start");
		Assert.True(game.WaitFor("GameScene"));
		Assert.Equal(6, game.Get<int>("User_Info", "select_stage"));
		NoErrors(game);
	}

	[Fact]
	public void Shops_sell_items_and_lives_for_diamonds_and_diamonds_only_when_paid()
	{
		var server = GameServer.Start(0);
		try {
			using var game = Online(server);
			CloseQueue(game);
			Assert.Contains("dia [30]", game.Screen);
			User user = Player(server);
			user.life = 2;
			user.life_time = server.State.Now;

			// The item shop from the stage popup: a hammer for 5 diamonds.
			game.Get<bool[]>("User_Info", "item_open_pop")[0] = true;
			game.Do("tap 0");
			game.Do("tap stage000");
			game.Do("tap start_item1/bt_buy");
			Assert.Contains("price [5]", Part(game.Screen, "item_shop"));
			game.Do("tap bt_buy_item");
			string screen = game.Screen;
			Assert.Contains("dia [25]", screen);
			Assert.Contains("life [2]", screen);
			Assert.Contains("text [1]", Part(screen, "start_item1"));
			Assert.DoesNotContain("item_shop", screen);
			Assert.Equal(1, user.items[0]);
			game.Do("tap stage_start/close");

			// The life shop refills to five for 3 x 2 diamonds.
			game.Do("tap top_lightning/buy");
			Assert.Contains("text_ui [6]", Part(game.Screen, "shop_energy"));
			game.Do("tap bt_life_buy");
			screen = game.Screen;
			Assert.Contains("life [5]", screen);
			Assert.Contains("dia [19]", screen);
			Assert.DoesNotContain("shop_energy", screen);
			Assert.Equal(5, user.life);

			// The store answers unpaid: no diamonds, the shop stays open.
			game.Do("tap top_dia/buy_dia");
			Assert.Contains("1_dia_text [10]", game.Screen);
			Assert.Contains("1_text [0,99]", game.Screen);
			game.Do("tap Buy_Dia/2");
			Assert.Contains("Buy_Dia", game.Screen);
			Assert.Equal(19, user.diamond);
			Assert.True(game.Get<bool>("User_Info", "inapp_check"));

			// Paid: the receipt reaches the server, which adds the 32 diamonds, and the shop closes.
			game.Set("Billing", "Paid", true);
			game.Do("tap Buy_Dia/2");
			screen = game.Screen;
			Assert.Contains("dia [51]", screen);
			Assert.DoesNotContain("Buy_Dia", screen);
			Assert.False(game.Get<bool>("User_Info", "inapp_check"));
			Assert.Equal(51, user.diamond);
			NoErrors(game);
		} finally {
			server.Stop();
		}
	}

	[Fact]
	public void Settings_toggles_and_language_are_kept_and_help_pages_turn()
	{
		string dir;
		using (var game = Menu()) {
			dir = game.DataDir;
			game.Do("tap bt_setting");
			string setting = Part(game.Screen, "setting");
			Assert.Contains("music_on", setting);
			Assert.Contains("kor [sprite:flag_kor]", setting);
			game.Do("tap music_on");
			game.Do("tap sound_on");
			game.Do("tap vibration_on");
			setting = Part(game.Screen, "setting");
			Assert.Contains("music_off", setting);
			Assert.DoesNotContain("sound_on", setting);
			Assert.Contains("vibration_off", setting);
			Assert.False(game.Get<bool>("Util", "music_playing"));

			// Help: 16 pages that wrap around.
			game.Do("tap setting/help");
			Assert.Equal("", Part(game.Screen, "setting"));
			Assert.Contains("view [1]", Part(game.Screen, "help"));
			game.Do("tap right");
			Assert.Contains("1 [sprite:help1]", Part(game.Screen, "help"));
			game.Do("tap left");
			game.Do("tap left");
			Assert.Contains("view [16]", Part(game.Screen, "help"));
			game.Do("tap help/close");

			game.Do("tap bt_setting");
			game.Do("tap language");
			Assert.Contains("kor [sprite:check]", Part(game.Screen, "choose_language"));
			game.Do("tap bt_usa");
			Assert.Equal("", PopupList(game));
			Assert.Equal(1, game.Get<int>("User_Info", "user_LANGUAGE"));
		}
		// The next start restores them.
		using (var game = Menu(null, dir)) {
			Assert.Equal(new[] { false, false, false }, game.Get<bool[]>("User_Info", "Setting"));
			Assert.False(game.Get<bool>("Util", "music_playing"));
			game.Do("tap bt_setting");
			string setting = Part(game.Screen, "setting");
			Assert.Contains("music_off", setting);
			Assert.Contains("sound_off", setting);
			Assert.Contains("usa [sprite:flag_usa]", setting);
			NoErrors(game);
		}
	}

	[Fact]
	public void Facebook_and_Google_sign_in_and_out_from_the_settings()
	{
		var server = GameServer.Start(0);
		try {
			using var game = Online(server);
			CloseQueue(game);
			// The logo scene signed in to Google; Facebook waits for its button.
			game.Do("tap bt_setting");
			string setting = Part(game.Screen, "setting");
			Assert.Contains("facebook_login", setting);
			Assert.Contains("google_logout", setting);
			game.Do("tap google_logout");
			game.Do("wait 0.5");
			Assert.Contains("google_login", Part(game.Screen, "setting"));
			Assert.Equal("", game.Get<string>("User_Info", "user_GOOGLE"));

			game.Do("tap facebook_login");
			game.Do("tap google_login");
			game.Do("wait 0.5");
			setting = Part(game.Screen, "setting");
			Assert.Contains("facebook_logout", setting);
			Assert.DoesNotContain("facebook_login", setting);
			Assert.Contains("google_logout", setting);
			Assert.DoesNotContain("google_login", setting);
			Assert.True(game.Get<bool>("User_Info", "FACEBOOK_LOGIN"));
			Assert.Equal("g0000001", game.Get<string>("User_Info", "user_GOOGLE"));
			object picture = game.Get("User_Info", "facebook_pic");
			Assert.NotNull(picture);

			// The avatar wears the Facebook picture; the stage ranking names the player.
			game.Do("tap setting/close");
			game.Do("tap 0");
			Assert.Same(picture, Photo(game));
			game.Do("tap stage000");
			Assert.Contains("user_id_text [fb_user]", Part(game.Screen, "ranking"));
			game.Do("tap stage_start/close");

			game.Do("tap bt_setting");
			game.Do("tap facebook_logout");
			game.Do("tap google_logout");
			game.Do("wait 0.5");
			setting = Part(game.Screen, "setting");
			Assert.Contains("facebook_login", setting);
			Assert.Contains("google_login", setting);
			Assert.False(game.Get<bool>("User_Info", "FACEBOOK_LOGIN"));
			Assert.False(game.Get<bool>("User_Info", "GOOGLE_LOGIN"));
			Assert.Equal("ranking_photo0", ((dynamic)Photo(game)).name);
			NoErrors(game);
		} finally {
			server.Stop();
		}
	}
}
