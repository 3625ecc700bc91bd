using System.Collections.Generic;
using System.Linq;
using Server;
using Xunit;

// The menu scene from the player: labels, maps, the stage popup, shops, settings, logins, mail,
// fortune cookie, ads, the login popup queue and the back key.
// One collection with OnlineTests, which sets the Facebook settings of the process for a login.
[Collection("Facebook settings")]
public class MenuTests
{
	// Boots offline and goes through the title (where atTitle may stand for earlier play) to the menu.
	static GameRun Menu(string dataDir = null, System.Action<GameRun> atTitle = null) => new GameRun(null, dataDir).ToMenu(atTitle);

	// Boots against the server and goes through the title to the menu, the login popups still queued.
	static GameRun Online(GameServer server, string dataDir = null) => new GameRun(server.Url, dataDir).ToMenu();

	// Closes the login popups with the back key.
	static void CloseQueue(GameRun game)
	{
		for (int i = 0; i < 10 && game.Popup != ""; i++) game.Do("back");
		Assert.Equal("", game.Popup);
	}

	static User Player(GameServer server) => server.State.Users.Values.Single();

	// The picture on the stage map's avatar.
	static object Photo(GameRun game)
	{
		dynamic go = ((dynamic)game.Get("Main_Menu", "Instance")).user_i;
		dynamic photo = go.transform.GetChild(0).gameObject.GetComponent(game.Load("UnityEngine").GetType("UITexture", true));
		return photo.material.mainTexture;
	}

	[Fact]
	public void Labels_life_timer_and_offline_buttons()
	{
		using (var game = Menu()) {
			string screen = game.Screen;
			Assert.Contains("life [5]", screen);
			Assert.Contains("dia [0]", screen);
			Assert.Contains("Ver_num [Ver_1.0.0]", screen);
			foreach (string hidden in new[] { "bt_event", "bt_mail", "bt_friend", "bt_challenge", "top_fortune", "tv_pororo", "tv_tayo" }) {
				Assert.DoesNotContain(hidden, screen);
			}
			Assert.DoesNotContain("buy", GameRun.Part(screen, "top_lightning"));

			// Two lives short, 2.5 s to the next one: the timer counts down, then a life comes and the wait restarts.
			game.Set("User_Info", "life", 3);
			game.Set("User_Info", "life_add_Time", 2.5f);
			game.Do("wait 1");
			Assert.Contains("life_time [+1   0:01]", game.Screen);
			game.Do("wait 2");
			Assert.Equal(4, game.Get<int>("User_Info", "life"));
			Assert.Contains("life [4]", game.Screen);
			game.Do("wait 1");
			Assert.Contains("life_time [+1   9:58]", game.Screen);
			Assert.Empty(game.Errors);
		}
	}

	[Fact]
	public void Page_maps_stage_map_and_locked_map()
	{
		using var game = Menu(null, g => {
			g.Set("User_Info", "max_stage", 200);
			g.Set("User_Info", "lastStage", 6);
			var ranking = g.Get<int[,]>("User_Info", "Clear_stage_Ranking");
			ranking[0, 1] = 3;
			ranking[1, 1] = 2;
		});
		game.Get<List<string[]>>("User_Info", "Friends_list").Add(new[] { "f1", "Ann", "" });
		game.Get<List<string[]>>("User_Info", "Friends_Map").Add(new[] { "f1", "3" });

		// Two pages of maps: the arrows walk between them.
		string screen = game.Screen;
		Assert.Contains("page_next", screen);
		Assert.DoesNotContain("page_prev", screen);
		Assert.Contains("user_picture(Clone)", GameRun.Part(screen, "0"));
		Assert.Contains("star [slider:0.083333336]", GameRun.Part(screen, "0"));
		Assert.Contains("cloud", GameRun.Part(screen, "1"));
		game.Do("tap page_next");
		screen = game.Screen;
		Assert.Contains("page1", screen);
		Assert.DoesNotContain("page0", screen);
		Assert.Contains("page_prev", screen);
		Assert.DoesNotContain("page_next", screen);
		Assert.Contains("cloud", GameRun.Part(screen, "7"));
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
		Assert.Contains("staron_3 [sprite:staron]", GameRun.Part(screen, "stage000"));
		Assert.Contains("stage_num [6]", GameRun.Part(screen, "stage005"));
		Assert.Contains("staron_2 [sprite:staron]", GameRun.Part(screen, "stage001"));
		Assert.DoesNotContain("staron_3", GameRun.Part(screen, "stage001"));
		Assert.Contains("friend_1", GameRun.Part(screen, "stage002"));
		Assert.Contains("present_map_ani(Clone)", GameRun.Part(screen, "stage005"));
		Assert.Contains("stage_on", GameRun.Part(screen, "stage005"));
		Assert.DoesNotContain("stage_on", GameRun.Part(screen, "stage006"));

		// Back to the page map, where Ann now shows too.
		game.Do("tap bt_zoomout");
		screen = game.Screen;
		Assert.Contains("page0", screen);
		Assert.DoesNotContain("sub_map000", screen);
		Assert.Contains("friend_1", GameRun.Part(screen, "0"));
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void Clearing_a_maps_last_stage_opens_the_next_map_and_the_avatar_walks()
	{
		// Back from clearing stage 20: the second map opens with its effect, then shows its stages.
		using (var game = Menu(null, g => {
			g.Set("User_Info", "lastStage", 21);
			g.Set("User_Info", "Gaming_map_open", true);
		})) {
			string screen = game.Screen;
			Assert.Contains("map_open_ani1(Clone)", screen);
			Assert.DoesNotContain("stage020", screen);
			game.Do("wait 3");
			screen = game.Screen;
			Assert.Contains("present_map_ani(Clone)", GameRun.Part(screen, "stage020"));
			Assert.True(game.Get<bool[]>("User_Info", "map_open_ani")[1]);
			Assert.Empty(game.Errors);
		}
		// Back from clearing stage 21: the avatar walks to stage 22, whose popup then opens.
		using (var game = Menu(null, g => {
			g.Set("User_Info", "lastStage", 22);
			g.Get<bool[]>("User_Info", "map_open_ani")[1] = true;
			g.Set("User_Info", "Gaming_map_open", true);
		})) {
			Assert.Contains("user_picture(Clone)", game.Part("stage020"));
			game.Do("wait 1.5");
			Assert.Contains("stage_label [22]", game.Screen);
			Assert.False(game.Get<bool>("User_Info", "Gaming_map_open"));
			Assert.Empty(game.Errors);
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
		string popup = game.Part("stage_start");
		Assert.Contains("stage_label [6]", popup);
		Assert.Contains("clear_stage [27]", popup);
		Assert.Contains("block1 [sprite:2sb_0]", popup);
		Assert.Contains("block1_text [7]", popup);
		Assert.Contains("block2 [sprite:1b06_0]", popup);
		Assert.Contains("block2_text [16]", popup);
		Assert.Contains("staron_2 [sprite:staron]", popup);
		Assert.DoesNotContain("staron_3 [sprite:staron]", popup);
		Assert.Contains("text [3]", GameRun.Part(popup, "start_item1"));
		Assert.DoesNotContain("lock", GameRun.Part(popup, "start_item1"));
		Assert.Contains("lock", GameRun.Part(popup, "start_item2"));
		game.Do("tap stage_start/close");
		Assert.DoesNotContain("stage_start", game.Screen);

		// No life left: Start opens the life shop instead, priced for five lives.
		game.Set("User_Info", "life", 0);
		game.Do("tap stage005");
		game.Do("tap bt_start");
		string screen = game.Screen;
		Assert.DoesNotContain("stage_start", screen);
		Assert.Contains("text_ui [10]", GameRun.Part(screen, "shop_energy"));
		game.Do("tap shop_energy/close");

		game.Set("User_Info", "life", 5);
		game.Do("tap stage005");
		game.Do("tap bt_start");
		Assert.True(game.WaitFor("GameScene"));
		Assert.Equal(6, game.Get<int>("User_Info", "select_stage"));
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void Shops_sell_items_and_lives_for_diamonds_and_diamonds_only_when_paid()
	{
		using var server = GameServer.Start(0);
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
		Assert.Contains("price [5]", game.Part("item_shop"));
		game.Do("tap bt_buy_item");
		string screen = game.Screen;
		Assert.Contains("dia [25]", screen);
		Assert.Contains("life [2]", screen);
		Assert.Contains("text [1]", GameRun.Part(screen, "start_item1"));
		Assert.Equal(1, user.items[0]);
		game.Do("tap stage_start/close");

		// The life shop refills to five for 3 x 2 diamonds.
		game.Do("tap top_lightning/buy");
		Assert.Contains("text_ui [6]", game.Part("shop_energy"));
		game.Do("tap bt_life_buy");
		screen = game.Screen;
		Assert.Contains("life [5]", screen);
		Assert.Contains("dia [19]", screen);
		Assert.Equal(5, user.life);

		// The store answers unpaid: no diamonds, the shop stays open.
		game.Do("tap top_dia/buy_dia");
		Assert.Contains("1_dia_text [10]", game.Screen);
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
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void Settings_toggles_and_language_are_kept_and_help_pages_turn()
	{
		string dir;
		using (var game = Menu()) {
			dir = game.DataDir;
			game.Do("tap bt_setting");
			string setting = game.Part("setting");
			Assert.Contains("music_on", setting);
			Assert.Contains("kor [sprite:flag_kor]", setting);
			game.Do("tap music_on");
			game.Do("tap sound_on");
			game.Do("tap vibration_on");
			setting = game.Part("setting");
			Assert.Contains("music_off", setting);
			Assert.DoesNotContain("sound_on", setting);
			Assert.Contains("vibration_off", setting);

			// Help: 16 pages that wrap around.
			game.Do("tap setting/help");
			Assert.Equal("", game.Part("setting"));
			Assert.Contains("view [1]", game.Part("help"));
			game.Do("tap right");
			Assert.Contains("1 [sprite:help1]", game.Part("help"));
			game.Do("tap left");
			game.Do("tap left");
			Assert.Contains("view [16]", game.Part("help"));
			game.Do("tap help/close");

			game.Do("tap bt_setting");
			game.Do("tap language");
			Assert.Contains("kor [sprite:check]", game.Part("choose_language"));
			game.Do("tap bt_usa");
			Assert.Equal("", game.Popup);
			Assert.Equal(1, game.Get<int>("User_Info", "user_LANGUAGE"));
		}
		// The next start restores them.
		using (var game = Menu(dir)) {
			Assert.Equal(new[] { false, false, false }, game.Get<bool[]>("User_Info", "Setting"));
			game.Do("tap bt_setting");
			string setting = game.Part("setting");
			Assert.Contains("music_off", setting);
			Assert.Contains("sound_off", setting);
			Assert.Contains("usa [sprite:flag_usa]", setting);
			Assert.Empty(game.Errors);
		}
	}

	[Fact]
	public void Facebook_and_Google_sign_in_and_out_from_the_settings()
	{
		using var server = GameServer.Start(0);
		using var game = Online(server);
		CloseQueue(game);
		// The logo scene signed in to Google; Facebook waits for its button.
		game.Do("tap bt_setting");
		string setting = game.Part("setting");
		Assert.Contains("facebook_login", setting);
		Assert.Contains("google_logout", setting);
		game.Do("tap google_logout");
		game.Do("wait 0.5");
		Assert.Contains("google_login", game.Part("setting"));

		game.Do("tap facebook_login");
		game.Do("tap google_login");
		game.Do("wait 0.5");
		setting = game.Part("setting");
		Assert.Contains("facebook_logout", setting);
		Assert.Contains("google_logout", setting);
		Assert.DoesNotContain("google_login", setting);
		Assert.Equal("g0000001", game.Get<string>("User_Info", "user_GOOGLE"));
		object picture = game.Get("User_Info", "facebook_pic");
		Assert.NotNull(picture);

		// The avatar wears the Facebook picture; the stage ranking names the player.
		game.Do("tap setting/close");
		game.Do("tap 0");
		Assert.Same(picture, Photo(game));
		game.Do("tap stage000");
		Assert.Contains("user_id_text [fb_user]", game.Part("ranking"));
		game.Do("tap stage_start/close");

		game.Do("tap bt_setting");
		game.Do("tap facebook_logout");
		game.Do("tap google_logout");
		game.Do("wait 0.5");
		setting = game.Part("setting");
		Assert.Contains("facebook_login", setting);
		Assert.Contains("google_login", setting);
		Assert.False(game.Get<bool>("User_Info", "GOOGLE_LOGIN"));
		Assert.Equal("ranking_photo0", ((dynamic)Photo(game)).name);
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void Achievements_show_the_local_panel_or_Google_and_reached_counters_are_reported_and_kept()
	{
		using var server = GameServer.Start(0);
		string dir;
		using (var game = Online(server)) {
			dir = game.DataDir;
			CloseQueue(game);
			dynamic google = game.Get("GooglePlayGames.PlayGamesPlatform", "Instance");
			game.Do("tap bt_challenge");
			Assert.Equal(1, (int)google.AchievementsUIShown);
			Assert.Equal("", game.Part("challenges"));

			// Signed out: the local panel, whose Google button signs in again.
			game.Do("tap bt_setting");
			game.Do("tap google_logout");
			game.Do("tap setting/close");
			game.Do("tap bt_challenge");
			Assert.Contains("noData [No data]", game.Part("challenges"));
			game.Do("tap challenges/Google");
			Assert.DoesNotContain("Google", game.Part("challenges"));
			Assert.True(game.Get<bool>("User_Info", "GOOGLE_LOGIN"));
			// Closing the panel signed in hands over to Google's.
			game.Do("tap challenges/close");
			Assert.Equal("", game.Part("challenges"));
			Assert.Equal(2, (int)google.AchievementsUIShown);

			// A counter that play raised to its target (First Steps: one) is reported once, at the end of a stage.
			int first = game.Get<List<string[]>>("User_Info", "achieve_Data").FindIndex(a => a[0] == "First Steps");
			game.Get<int[]>("User_Info", "achieve_val")[first] = 1;
			game.Load("Assembly-CSharp").GetType("User_Info").GetMethod("Achievement").Invoke(null, null);
			Assert.Contains("achievement_08", ((IEnumerable<KeyValuePair<string, double>>)google.AchievementReports).Select(r => r.Key));
			Assert.Equal(-1, game.Get<int[]>("User_Info", "achieve_val")[first]);
			Assert.Empty(game.Errors);
		}
		using (var game = Online(server, dir)) {
			int first = game.Get<List<string[]>>("User_Info", "achieve_Data").FindIndex(a => a[0] == "First Steps");
			Assert.Equal(-1, game.Get<int[]>("User_Info", "achieve_val")[first]);
		}
	}

	[Fact]
	public void Mail_gifts_friends_lives_and_invites()
	{
		using var server = GameServer.Start(0);
		User ann = server.State.AddUser("ann");
		using var game = Online(server);
		CloseQueue(game);
		User me = server.State.Users.Values.Single(u => u != ann);
		server.State.AddPost(me, ann, "life_SEND", "bolt1");
		server.State.AddPost(me, null, "COUPON", "dia5");

		// Mail: the day's bonus, a life from Ann and 5 diamonds; one accepted, then the rest.
		game.Do("tap bt_mail");
		string mail = game.Part("messages");
		Assert.Contains("text_item [diamond  +1]", GameRun.Part(mail, "row1"));
		Assert.Contains("text_item [life  +1]", GameRun.Part(mail, "row2"));
		Assert.Contains("text_item [diamond  +5]", GameRun.Part(mail, "row3"));
		Assert.Contains("text [3]", game.Part("bt_mail"));
		game.Do("tap row1/1");
		Assert.Contains("dia [31]", game.Screen);
		Assert.Contains("text_item [life  +1]", GameRun.Part(game.Part("messages"), "row1"));
		Assert.Contains("text [2]", game.Part("bt_mail"));
		game.Do("tap acceptall");
		string screen = game.Screen;
		Assert.Contains("dia [36]", screen);
		Assert.Contains("noData", GameRun.Part(screen, "messages"));
		Assert.DoesNotContain("text_bg", GameRun.Part(screen, "bt_mail"));
		Assert.Empty(me.posts);
		game.Do("tap messages/close");

		// Facebook friends: Ann plays (send her a life), Bob can be invited.
		dynamic friends = game.Get("FB", "Friends");
		dynamic invitable = game.Get("FB", "InvitableFriends");
		System.Type friend = game.Load("UnityEngine").GetType("FBFriend", true);
		friends.Add((dynamic)System.Activator.CreateInstance(friend, "ann", "Ann", null));
		invitable.Add((dynamic)System.Activator.CreateInstance(friend, "bob", "Bob", null));
		game.Do("tap bt_setting");
		game.Do("tap facebook_login");
		game.Do("tap setting/close");
		game.Do("wait 0.5");

		game.Do("tap bt_friend");
		Assert.Contains("bt_on", game.Part("row1"));
		game.Do("tap row1/bt_on/1");
		Assert.Equal("", GameRun.Part(game.Part("friends"), "row1"));
		Assert.Single(ann.posts);
		Assert.Equal("life_SEND", ann.posts[0].post_type);
		game.Do("tap friends/close");

		game.Do("tap bt_invite");
		Assert.Contains("bt", GameRun.Part(game.Part("invite"), "row1"));
		game.Do("tap row1/bt/1");
		Assert.Contains("bob", string.Join(";", ((IEnumerable<string[]>)game.Get("FB", "SentRequests")).Select(r => r[2])));
		Assert.True(me.invited.ContainsKey("bob"));
		Assert.Contains("noData", game.Part("invite"));
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void Login_popups_queue_up_and_a_muted_notice_stays_away()
	{
		using var server = GameServer.Start(0);
		string dir;
		using (var game = Online(server)) {
			dir = game.DataDir;
			game.Get<List<string>>("User_Info", "Login_POP_LIST").AddRange(new[] { "mail", "invite", "timebonus" });
			// The notice with its picture; closed with "don't show again" left on.
			Assert.Equal("notice", game.Popup);
			Assert.Contains("notice_img [texture]", game.Screen);
			game.Do("tap notice/close");
			Assert.Equal("signup", game.Popup);
			game.Do("back");
			Assert.Equal("dailyreward", game.Popup);
			game.Do("back");
			Assert.False(game.Get<bool>("User_Info", "Day_Bonus"));
			// Today's free fortune cookie: the back key closes it and the queue goes on.
			Assert.Equal("fortunecookie", game.Popup);
			Assert.Contains("free", game.Part("fortune_scene_1"));
			game.Do("back");
			Assert.Equal("", game.Part("fortunecookie"));
			Assert.Equal("mail", game.Popup);
			Assert.Contains("messages", game.Screen);
			game.Do("back");
			Assert.Equal("invite", game.Popup);
			game.Do("back");
			Assert.Equal("timebonus", game.Popup);
			game.Do("tap timebonus/no");
			Assert.Equal("timebonus_close", game.Popup);
			game.Do("back");
			Assert.Equal("", game.Popup);
			Assert.Empty(game.Errors);
		}
		// The next start (a new day's login would bring the fortune cookie again) skips the muted notice.
		using (var game = Online(server, dir)) {
			Assert.NotEqual("notice", game.Popup);
			Assert.Equal("", game.Part("notice"));
		}
	}

	[Fact]
	public void Fortune_cookie_coupon_and_ad_rewards()
	{
		using var server = GameServer.Start(0);
		server.State.Coupons["HELLO"] = "dia3";
		using var game = Online(server);
		CloseQueue(game);
		User me = Player(server);
		me.gacha_day_count = 0;
		game.Set("User_Info", "Fortune_count", 0);

		// Free today: pick a cookie, it opens and shows the server's prize.
		game.Do("tap top_fortune");
		game.Do("tap fortune_scene_1/free");
		Assert.Contains("cookie_choice", game.Part("fortunecookie"));
		game.Do("wait 1.1");
		game.Do("tap cookie1");
		Assert.Contains("choose_cookie01", game.Part("fortunecookie"));
		game.Do("wait 2");
		int prize = (int)((dynamic)game.Get("P_Control", "Instance")).fortune_reward;
		Assert.InRange(prize, 0, 13);
		string reward = game.Part("get_item" + prize);
		Assert.Contains("second", reward);
		Assert.Equal(1, me.gacha_day_count);
		int Won(int index) => index >= 10 ? new[] { 10, 20, 50, 100 }[index - 10] : 0;
		Assert.Equal(30 + Won(prize), me.diamond);

		// Again: now 7 diamonds.
		int diamonds = me.diamond;
		game.Do("tap again");
		Assert.Equal("", game.Part("get_item" + prize));
		Assert.Contains("buy", game.Part("fortune_scene_4"));
		game.Do("tap fortune_scene_4/buy");
		game.Do("wait 1.1");
		game.Do("tap cookie0");
		game.Do("wait 2");
		Assert.Equal(2, me.gacha_day_count);
		prize = (int)((dynamic)game.Get("P_Control", "Instance")).fortune_reward;
		Assert.Equal(diamonds - 7 + Won(prize), me.diamond);
		Assert.Contains("dia [" + me.diamond + "]", game.Screen);
		game.Do("tap again");
		game.Do("back");
		Assert.Equal("", game.Popup);

		// A coupon: its prize comes by mail; used twice, the second is refused.
		foreach (string answer in new[] { "text_0000", "text_7010" }) {
			game.Do("tap bt_coupon");
			Assert.Equal("ok", game.Do("type coupon/input hello"));
			game.Do("tap coupon/ok");
			Assert.Contains(answer, game.Part("coupon_success"));
			game.Do("back");
		}
		Assert.Single(me.posts, x => x.post_type == "COUPON" && x.item_count == 3);

		// Ads: Vungle's popup plays one and the reward comes by mail; Unity Ads through the ads button.
		int mails = me.posts.Count;
		game.Do("tap bt_vungle");
		game.Do("tap vungle_mine/ok");
		game.Do("wait 1.1");
		Assert.Equal(1, (int)game.Get("Vungle", "PlayCount"));
		Assert.Contains("vungle_reward", game.Screen);
		game.Do("back");
		game.Do("tap bt_vungle");
		game.Do("tap vungle_mine/ads");
		Assert.Equal(mails + 2, me.posts.Count);
		Assert.Equal(2, me.vungle_count);
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void Back_key_closes_the_popup_then_the_stage_map_then_quits()
	{
		using var game = Menu();
		game.Do("tap bt_setting");
		game.Do("back");
		Assert.Equal("", game.Part("setting"));
		game.Do("tap 0");
		Assert.Contains("sub_map000", game.Screen);
		game.Do("back");
		Assert.Contains("page0", game.Screen);
		Assert.DoesNotContain("sub_map000", game.Screen);
		Assert.False(game.Get<bool>("UnityEngine.Host", "QuitRequested"));
		game.Do("back");
		Assert.Contains("Back_KEY()", game.Get<List<string>>("UnityEngine.AndroidJavaObject", "Calls"));
		Assert.True(game.Get<bool>("UnityEngine.Host", "QuitRequested"));
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void TV_buttons_follow_the_language_and_call_Android()
	{
		using var server = GameServer.Start(0);
		string dir;
		using (var game = Online(server)) {
			dir = game.DataDir;
			CloseQueue(game);
			Assert.DoesNotContain("tv_tayo", game.Screen);
			game.Do("tap tv_pororo");
			Assert.Contains("click_pororotv()", game.Get<List<string>>("UnityEngine.AndroidJavaObject", "Calls"));
			game.Do("tap bt_setting");
			game.Do("tap language");
			game.Do("tap bt_usa");
		}
		using (var game = Online(server, dir)) {
			CloseQueue(game);
			Assert.DoesNotContain("tv_pororo", game.Screen);
			game.Do("tap tv_tayo");
			Assert.Contains("click_tayotv()", game.Get<List<string>>("UnityEngine.AndroidJavaObject", "Calls"));
			Assert.Empty(game.Errors);
		}
	}
}
