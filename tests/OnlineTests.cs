/*
 * Integration tests that run the game client (GameRun) against an in-process GameServer, then
 * check both the server's User records and the client's User_Info fields after scripted taps and
 * waits. Each test creates its server account with Account before Menu taps start, so the login
 * finds an existing user keyed by the client's user_ID. Passing a run's DataDir to a later Title
 * carries its saved data, such as queued item uses and offline stage clears, into the next run.
 * The server's log counts the requests sent per endpoint. Facebook data goes in through
 * process-wide environment variables, which tests sharing the "Facebook settings" collection never
 * see in parallel, because xUnit runs a collection's tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Server;
using Xunit;

// Online play: the player against the stand-in game server (issue 5).
[Collection("Facebook settings")]
public class OnlineTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new class instance for each fact, so every test gets its own server and empty
	/// log, and Dispose stops that server.
	/// </summary>
	readonly GameServer server = GameServer.Start(0);
	/// <summary>
	/// Collects one line per answered request, such as "game/game200.nzin {...}". Sent counts the
	/// lines that start with an endpoint name, and two tests search it for exact request bodies.
	/// </summary>
	readonly StringWriter log = new StringWriter();

	/// <summary>
	/// Set in the constructor, before any game connects, so every request of the test is counted.
	/// </summary>
	public OnlineTests() => server.Log = log;

	public void Dispose() => server.Stop();

	// How many requests of that endpoint ("post/post300") the server answered.
	int Sent(string endpoint) => log.ToString().Split('\n').Count(l => l.StartsWith(endpoint + ".nzin "));

	// Starts the game (online unless no server is given) and waits at the title.
	static GameRun Title(GameServer server, string dataDir = null)
	{
		// A null server gives a null Url, which is how the offline run in
		// The_title_uploads_what_was_played_offline_then_logs_in starts.
		var game = new GameRun(server?.Url, dataDir);
		Assert.True(game.WaitFor("TitleScene"));
		game.Do("wait 2");
		return game;
	}

	// Taps start, waits for the menu and closes the login popups one by one.
	static void Menu(GameRun game)
	{
		game.Do("tap start");
		Assert.True(game.WaitFor("MenuScene"));
		game.Do("wait 1");
		// Bounded at 10 tries, so a popup that never closes fails the Assert.Empty below instead
		// of looping forever. When the "close" tap doesn't return "ok", it taps bt_close instead.
		for (int i = 0; i < 10 && Popups(game).Count > 0; i++) {
			if (game.Do("tap pop_up/close") != "ok") game.Do("tap pop_up/bt_close");
			game.Do("wait 0.5");
		}
		Assert.Empty(Popups(game));
	}

	static List<string> Popups(GameRun game) => game.Get<List<string>>("User_Info", "Login_POP_LIST");

	// The account the game logs in with, made on the server before the login.
	User Account(GameRun game) => server.State.AddUser(game.Get<string>("User_Info", "user_ID"));

	// Taps facebook at the title as a player who set FB_USER_ID, FB_FRIENDS and FB_INVITABLE_FRIENDS.
	static void Facebook(GameRun game, string id, string friends, string invitable = null)
	{
		// Set only around the tap and then cleared, so later taps and later tests see no Facebook
		// settings.
		Environment.SetEnvironmentVariable("FB_USER_ID", id);
		Environment.SetEnvironmentVariable("FB_FRIENDS", friends);
		Environment.SetEnvironmentVariable("FB_INVITABLE_FRIENDS", invitable);
		game.Do("tap facebook");
		foreach (string s in new[] { "FB_USER_ID", "FB_FRIENDS", "FB_INVITABLE_FRIENDS" }) Environment.SetEnvironmentVariable(s, null);
		game.Do("wait 1");
	}

	// A fresh account made by the client: a guest start, then a start that links it to Facebook
	// (the mail names a friend only for ids of six or more characters, as Facebook ids are).
	GameRun Player(string id, string friends, string invitable = null)
	{
		string dir;
		// The guest run is disposed before the second run opens the same data directory, so the
		// Facebook start links that saved guest account.
		using (var guest = Title(server)) {
			Menu(guest);
			dir = guest.DataDir;
		}
		var game = Title(server, dir);
		Facebook(game, id, friends, invitable);
		Menu(game);
		return game;
	}

	static string Server(GameRun game) => game.Get<string>("User_Info", "connect_server");

	[Fact]
	public void Login_fills_the_client_and_a_facebook_login_links_the_account()
	{
		string dir;
		User me;
		using (var first = Title(server)) {
			me = Account(first);
			Menu(first);
			dir = first.DataDir;
		}
		// These server-side changes are made between the two runs, so the second login must bring
		// all of them to the client.
		me.diamond = 42;
		me.life = 3;
		me.life_time = DateTime.Now;
		me.items[2] = 4;
		me.LastStage = 7;
		me.stages[2] = new StageResult { score = 900, star = 2 };
		server.State.AddUser("f1").LastStage = 12;
		server.State.Notices.Add(new Notice { title = "Sale", description = "Half price", index_seq = "2" });
		server.State.Events.Add("Double time");

		using var game = Title(server, dir);
		Facebook(game, "fb_user", "f1");
		// The Facebook tap links the guest account by setting its upgrade_id to the Facebook id.
		Assert.Equal("fb_user", me.upgrade_id);
		// With offline mode off, the connection drops for a moment; the start's request finds it back.
		game.Set("User_Info", "no_Network_Mode", false);
		// Marks the client disconnected, so the start below must reconnect before its login
		// request goes through.
		game.Set("User_Info", "Connect_Network", false);
		game.Do("wait 0.1");

		game.Do("tap start");
		Assert.True(game.WaitFor("MenuScene"));
		Assert.Equal(3, game.Get<int>("User_Info", "life"));
		Assert.Equal(42, game.Get<int>("User_Info", "diamond"));
		Assert.Equal(4, game.Get<int[]>("User_Info", "item")[2]);
		// Row index is stage minus one and column 1 holds the stars: stages[2] with 2 stars shows
		// up at [1, 1].
		Assert.Equal(2, game.Get<int[,]>("User_Info", "Clear_stage_Ranking")[1, 1]);
		// The client's lastStage is one past the server's LastStage: 7 becomes 8.
		Assert.Equal(8, game.Get<int>("User_Info", "lastStage"));
		// Each friend is a pair of their id and their LastStage as text: f1 with 12.
		Assert.Equal(new[] { "f1", "12" }, game.Get<List<string[]>>("User_Info", "Friends_Map").Single());
		// The first run's notice was closed with "don't show today" (on by default).
		Assert.Equal("Sale", game.Get<List<string[]>>("User_Info", "Notice_list").Single()[0]);
		Assert.Equal(new[] { "notice", "fortunecookie", "timebonus", "timebonus_close" }, Popups(game));
		Assert.Contains("life [3]", game.Screen);
		Assert.Contains("dia [42]", game.Screen);
		// The notice's picture comes from the server.
		dynamic picture = ((dynamic)game.Get("P_Control", "Instance")).pop_up.transform.FindChild("notice").FindChild("notice_img");
		// The texture name is the server Url plus "notice/", then the notice's index_seq ("2"),
		// then ".png".
		Assert.Equal(server.Url + "notice/2.png", picture.gameObject.GetComponent(game.Load("UnityEngine").GetType("UITexture")).material.mainTexture.name);
		game.Do("tap pop_up/close");
		game.Do("wait 0.5");
		game.Do("tap pop_up/bt_close");
		game.Do("wait 0.5");
		// After the notice and the fortune cookie popups are closed, the time bonus popup is what
		// remains.
		Assert.Contains("timebonus", game.Part("pop_up"));
	}

	[Fact]
	public void A_stage_won_online_is_kept_by_the_server_and_comes_back_at_the_next_login_and_in_the_ranking()
	{
		string dir;
		User me;
		using (var first = Title(server)) {
			me = Account(first);
			Menu(first);
			dir = first.DataDir;
			first.EnterStage(1, seed: 7);
			// Past stage 1's tutorial, the last move (3_6 onto 3_7 clears row 7) ends the goals with 5000 points made.
			first.Stage1(0, 1);
			// Set just before the final move, so the clear reports this score to the server.
			first.Var.Stage_Info.score = 5000;
			first.Do("drag 3_6 3_7");
			// Waits up to 20 half-seconds for the clear popup, because the cascade and the clear
			// take time.
			for (int i = 0; i < 20 && first.Popup != "stage_clear"; i++) first.Do("wait 0.5");
			Assert.Equal("stage_clear", first.Popup);
			Assert.Equal(1, Sent("game/game200"));
			Assert.Equal(first.Var.Stage_Info.score, me.stages[1].score);
			Assert.Equal(2, me.stages[1].star);
			Assert.Equal(1, me.LastStage);
		}

		using var game = Title(server, dir);
		game.Do("tap facebook");
		game.Do("wait 1");
		Menu(game);
		// Stage 1 with 2 stars lands at row 0, column 1, and lastStage moves one past the server's
		// LastStage of 1.
		Assert.Equal(2, game.Get<int[,]>("User_Info", "Clear_stage_Ranking")[0, 1]);
		Assert.Equal(2, game.Get<int>("User_Info", "lastStage"));
		game.OpenStage(1);
		// The stage_start ranking (game000) shows the kept score.
		Assert.Contains($"user_score_text [{me.stages[1].score}]", game.Part("ranking"));
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void Mail_lists_accepts_one_and_accepts_all_and_the_next_start_uploads_the_item_uses_it_queued()
	{
		string dir;
		User me;
		using (var game = Title(server)) {
			me = Account(game);
			server.State.DayBonus = "dia2";
			// 16777217 is 2^24 + 1, the first integer a float can't hold, so the seq must travel
			// as an integer to match.
			server.State.next_post_seq = 16777217;	// a float would send 16777216
			server.State.AddPost(me, null, "COUPON", "item1");
			server.State.AddPost(me, null, "COUPON", "item3");
			Menu(game);

			game.Do("tap bt_mail");
			Assert.Equal("Y", Server(game));
			// The day bonus plus the two coupon posts.
			Assert.Equal(3, me.posts.Count);
			Assert.Contains("text_item [HAMMER  +1]", game.Part("row1"));
			game.Do("tap messages/1");
			// Accepting row 1 takes item1 (the hammer), which leaves the diamond bonus and item3
			// (the bomb).
			Assert.Equal(new[] { "diamond", "Game_ITEM_BOMB" }, me.posts.Select(p => p.item_id).OrderBy(i => i));
			game.Do("tap acceptall");
			game.Do("wait 0.5");
			Assert.Empty(me.posts);
			Assert.Equal(1, me.items[0]);
			// A new account starts with 30 diamonds, and the dia2 bonus adds 2.
			Assert.Equal(32, me.diamond);
			Assert.Equal(32, game.Get<int>("User_Info", "diamond"));
			Assert.Equal(0, game.Get<int>("User_Info", "mail_count"));
			// Each gift taken queued a use of its item (Net_Control.cs:741, :775): the hammer, then the bomb.
			Assert.Equal(new long[] { 0, 2 }, game.Query("Item_Use.db", "SELECT itemindex FROM item_use"));
			dir = game.DataDir;
		}

		using var again = Title(server, dir);
		again.Do("tap start");
		Assert.True(again.WaitFor("MenuScene"));
		// At the next start the queued uses are uploaded, which empties the queue and takes the
		// hammer back off the server's count, from 1 to 0.
		Assert.Empty(again.Query("Item_Use.db", "SELECT itemindex FROM item_use"));
		Assert.Equal(0, me.items[0]);
	}

	[Fact]
	public void Facebook_friends_see_each_other_send_a_life_and_invite()
	{
		using var ann = Player("ann_fb", "bob_fb", "i1,i2");
		using var bob = Player("bob_fb", "ann_fb");
		User a = server.State.Find("ann_fb"), b = server.State.Find("bob_fb");
		// Bob's map holds ann with her LastStage as text, "1".
		Assert.Equal(new[] { "ann_fb", "1" }, bob.Get<List<string[]>>("User_Info", "Friends_Map").Single());

		ann.Do("tap bt_friend");
		Assert.Equal(1, Sent("friend/friend300"));
		// friends/1 sends a life to bob, which the server counts for ann.
		Assert.Equal("ok", ann.Do("tap friends/1"));
		Assert.Equal(1, a.life_send_accrue_count);
		ann.Do("tap friends/close");
		bob.Do("tap bt_mail");
		Assert.Contains("text_item [(ann_fb님 선물) life  +1]", bob.Screen);
		// Accepting bob's second mail row takes the life, which removes the life_SEND post and
		// raises his lives by one to 6.
		bob.Do("tap messages/2");
		Assert.DoesNotContain(b.posts, p => p.post_type == "life_SEND");
		Assert.Equal(6, b.life);

		ann.Do("tap bt_invite");
		Assert.Contains("row2", ann.Screen);
		ann.Do("tap invite/all");
		// The "all" invite sends every id from FB_INVITABLE_FRIENDS.
		Assert.Equal(new[] { "i1", "i2" }, a.invited.Keys.OrderBy(k => k));

		// Bob's result is set on the server just before ann opens stage 1, so her ranking request
		// must fetch it.
		b.stages[1] = new StageResult { score = 900, star = 2 };
		ann.Do("tap invite/close");
		ann.OpenStage(1);
		Assert.Contains("user_id_text [bob_fb]", ann.Part("ranking"));
		Assert.Empty(ann.Errors);
		Assert.Empty(bob.Errors);
	}

	[Fact]
	public void Ad_reward_and_coupons_put_prizes_in_the_mailbox()
	{
		server.State.Coupons["GIFT"] = "dia5";
		using var game = Title(server);
		User me = Account(game);
		Menu(game);
		int mail = me.posts.Count;

		game.Do("tap bt_vungle");
		game.Do("tap vungle_mine/ok");
		game.Do("wait 1.5");
		Assert.Equal(1, me.vungle_count);
		Assert.Equal(1, game.Get<int>("User_Info", "vung_count"));
		Assert.Contains("vungle_reward", game.Screen);
		game.Do("tap vungle_reward/close");

		// The first "gift" works even though the code is stored as "GIFT". Using it a second time
		// shows text_7010, and an unknown code shows text_7000.
		foreach (var (code, text) in new[] { ("gift", "text_0000"), ("gift", "text_7010"), ("nope", "text_7000") }) {
			game.Do("tap bt_coupon");
			Assert.Equal("ok", game.Do("type coupon/input " + code));
			game.Do("tap coupon/ok");
			Assert.Contains(text, game.Screen);
			game.Do("tap coupon_success/close");
		}
		// One post from the ad reward and one from the single accepted coupon.
		Assert.Equal(mail + 2, me.posts.Count);
		Assert.Equal(mail + 2, game.Get<int>("User_Info", "mail_count"));

		// A reward request that fails (the server answers 500 with no body) shows the error text.
		server.State.AdReward = "none";
		game.Do("tap bt_vungle");
		game.Do("tap vungle_mine/ok");
		game.Do("wait 1.5");
		Assert.Contains("Cannot access the server now.", game.Part("vungle_reward"));
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void The_free_fortune_cookie_draws_a_prize()
	{
		server.State.Rng = new Random(3);
		// A Random with the same seed gives the same first Next, so this predicts the server's
		// draw.
		int prize = new Random(3).Next(GameServer.FortunePrizes.Length);
		using var game = Title(server);
		User me = Account(game);
		game.Do("tap start");
		Assert.True(game.WaitFor("MenuScene"));
		game.Do("wait 1");
		while (Popups(game)[0] != "fortunecookie") game.Do("tap pop_up/close");

		game.Do("tap free");
		game.Do("wait 1.5");
		game.Do("tap cookie0");
		game.Do("wait 2");
		Assert.Equal(1, me.gacha_day_count);
		Assert.Contains("get_item" + prize, game.Screen);
		// The client's diamonds must match the server's after the draw.
		Assert.Equal(me.diamond, game.Get<int>("User_Info", "diamond"));
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void A_life_the_timer_gives_is_reported()
	{
		using var game = Title(server);
		User me = Account(game);
		me.life = 4;
		// Lives sit one below 5, and the timer started long enough ago that the next life comes
		// due during the 4-second wait below.
		me.life_time = DateTime.Now.AddSeconds(-597);
		Menu(game);
		game.Do("wait 4");
		Assert.Equal(1, Sent("user/user120"));
		Assert.Equal(5, me.life);
		Assert.Equal(5, game.Get<int>("User_Info", "life"));
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void A_life_the_timer_gives_after_a_mail_life_filled_the_lives_is_no_error()
	{
		using var game = Title(server);
		User me = Account(game);
		me.life = 4;
		me.life_time = DateTime.Now.AddSeconds(-590);
		// Accepting this mail fills the lives before the timer gives its life during the 12-second
		// wait. The report must still be sent once and answered "Y".
		server.State.AddPost(me, null, "COUPON", "bolt1");
		Menu(game);
		game.Do("tap bt_mail");
		game.Do("tap acceptall");
		game.Do("wait 12");
		Assert.Equal(1, Sent("user/user120"));
		Assert.Equal("Y", Server(game));
		Assert.DoesNotContain("serverERROR", game.Screen);
	}

	[Fact]
	public void A_pause_is_reported()
	{
		using var game = Title(server);
		Account(game);
		Menu(game);
		var net = game.Load("Assembly-CSharp").GetType("Net_Control");
		// Called through reflection on the running Net_Control instance, because no tap is used to
		// trigger a pause here.
		net.GetMethod("PostPause").Invoke(game.Get("Net_Control", "Instance"), null);
		game.Do("wait 0.5");
		Assert.Contains("game/game200.nzin {\"user_seq\":1,\"clear_yn\":\"\"", log.ToString());
		Assert.Equal("Y", Server(game));
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void The_load_screen_reports_a_game_start_and_a_forced_return()
	{
		using var game = Title(server);
		User me = Account(game);
		me.LastStage = 1;
		Menu(game);
		// Entering a stage sends one game100, and the server takes a life: 5 becomes 4.
		game.EnterStage(2, wait: 3);
		Assert.Equal(1, Sent("game/game100"));
		Assert.Equal(4, me.life);

		game.Do("tap bt_pause");
		game.Do("tap pause/map");
		Assert.True(game.WaitFor("MenuScene"));
		// Going back to the map counts as an unfinished stage: clear_yn "N", score 0, stage 2. The
		// life already spent is not returned.
		Assert.Contains("game/game200.nzin {\"user_seq\":1,\"clear_yn\":\"N\",\"score\":0,\"stage_num\":2", log.ToString());
		Assert.Equal(4, me.life);
		Assert.Equal(4, game.Get<int>("User_Info", "life"));
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void Diamonds_buy_more_time_when_it_runs_out()
	{
		using var game = Title(server);
		User me = Account(game);
		me.LastStage = 3;
		Menu(game);
		game.EnterStage(4, wait: 3);
		// Lets the stage's time run out so the noTimes panel appears.
		game.Do("wait 62");
		Assert.Contains("noTimes", game.Screen);
		game.Do("tap bt_moremin");
		// Buying more time costs 9 of the 30 starting diamonds.
		Assert.Equal(30 - 9, me.diamond);
		Assert.Equal(21, game.Get<int>("User_Info", "diamond"));
		Assert.DoesNotContain("noTimes", game.Screen);
		Assert.Contains("Now_Max [60]", game.Screen);
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void The_title_uploads_what_was_played_offline_then_logs_in()
	{
		string dir;
		User me;
		using (var online = Title(server)) {
			me = Account(online);
			Menu(online);
			online.Do("tap page0/0");
			online.Do("wait 2");
			online.Do("tap stage000");
			online.Do("tap start_item2");
			online.Do("tap bt_buy_item");
			Assert.Equal(1, me.items[1]);
			dir = online.DataDir;
		}
		// Stage 1 cleared offline, queued for the upload (new = 1).
		GameRun.Query(dir, "Game_Data.db", "INSERT INTO stage_info VALUES (0, 4321, 2, 1)");

		using (var offline = Title(null, dir)) {
			offline.Do("tap ok");
			Menu(offline);
			offline.EnterStage(2, wait: 3);
			// Using the item offline only queues the use locally, so the server's count stays 1.
			offline.Do("tap item2");
			Assert.Equal(0, offline.Get<int[]>("User_Info", "item")[1]);
		}
		Assert.Single(GameRun.Query(dir, "Item_Use.db", "SELECT itemindex FROM item_use"));
		Assert.Equal(1, me.items[1]);

		using var game = Title(server, dir);
		game.Do("tap start");
		Assert.True(game.WaitFor("MenuScene"));
		// The start uploads the queued use and the stage clear, then sets the row's new flag to
		// -1.
		Assert.Equal(0, me.items[1]);
		Assert.Equal(4321, me.stages[1].score);
		Assert.Equal(2, me.stages[1].star);
		Assert.Empty(game.Query("Item_Use.db", "SELECT itemindex FROM item_use"));
		Assert.Equal(new long[] { 0, 4321, 2, -1 }, game.Query("Game_Data.db", "SELECT * FROM stage_info"));
		// The first run's login, the title's and the one after the upload.
		Assert.Equal(3, Sent("user/user000"));
		Assert.Equal(2, game.Get<int>("User_Info", "lastStage"));
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void Items_are_bought_in_the_menu_and_used_in_a_stage()
	{
		using var game = Title(server);
		User me = Account(game);
		me.LastStage = 4;	// stage 4 is a time stage: no shuffle cascade ends it early
		Menu(game);
		game.Do("tap page0/0");
		game.Do("wait 2");
		game.Do("tap stage003");
		game.Do("tap start_item2");
		game.Do("tap bt_buy_item");
		Assert.Equal(1, me.items[1]);
		// The item costs 5 of the 30 starting diamonds.
		Assert.Equal(25, me.diamond);
		Assert.Equal(1, game.Get<int[]>("User_Info", "item")[1]);
		game.Do("tap item_shop/close");

		// Fixes the board's randomness so the stage plays out the same way on every run.
		game.Set("UnityEngine.Random", "seed", 1);
		game.Do("tap bt_start");
		Assert.True(game.WaitFor("GameScene"));
		game.Do("wait 3");
		game.Do("tap item2");
		game.Do("wait 1");
		Assert.Equal(0, me.items[1]);
		Assert.Equal("Y", Server(game));
		Assert.Equal(0, game.Get<int[]>("User_Info", "item")[1]);
		Assert.Equal(25, game.Get<int>("User_Info", "diamond"));
		// None left: the stage's item shop sells one, its price taken once.
		game.Do("wait 5");
		game.Do("tap item2");
		game.Do("tap bt_buy_item");
		// The in-stage purchase charges 5 once: 25 becomes 20.
		Assert.Equal(20, me.diamond);
		Assert.Equal(20, game.Get<int>("User_Info", "diamond"));
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void Error_answers_show_the_server_error_panel()
	{
		using var game = Title(server);
		User me = Account(game);
		me.LastStage = 1;
		Menu(game);
		game.Do("tap bt_mail");
		// The post is removed on the server while the client still lists it, so accepting it gets
		// an error answer and the "N" status.
		me.posts.Clear();	// taken on another device
		game.Do("tap messages/1");
		game.Do("wait 0.2");
		Assert.Equal("N", Server(game));
		Assert.Contains("serverERROR", game.Screen);

		me.life = 0;		// spent on another device
		me.life_time = DateTime.Now;
		game.Do("tap pop_up/close");
		game.Do("tap page0/0");
		game.Do("wait 2");
		game.Do("tap stage001");
		game.Do("tap bt_start");
		game.Do("wait 3");
		// With no lives on the server, the start is refused and the client stays in LoadScene
		// showing the error panel.
		Assert.Equal("LoadScene", game.Scene);
		Assert.Contains("serverERROR", game.Screen);
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void A_server_gone_down_before_the_login_leaves_the_game_playing_offline()
	{
		using var game = Title(server);
		// Stopped after the title but before start, so the login request finds no server.
		server.Stop();
		game.Do("tap start");
		Assert.True(game.WaitFor("MenuScene"));
		Assert.False(game.Get<bool>("User_Info", "Connect_Network"));
		Assert.DoesNotContain("serverERROR", game.Screen);
		Assert.Empty(game.Errors);
	}
}
