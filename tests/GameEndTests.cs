using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// The end of a stage and what surrounds play (issue 3, jobs 6-11 and slip 3): the result popups, items,
// the bonus phase, the tutorial and the pause popup, played offline from the player.
public class GameEndTests
{
	// Boots offline with the stage unlocked (atTitle may set more), opens it from the first map, seeds the
	// engine's Random and starts it; past the intro, not past a tutorial.
	static GameRun Stage(int stage, Action<GameRun> atTitle = null)
	{
		var game = new GameRun().ToMenu(g => {
			g.Set("User_Info", "lastStage", stage);
			atTitle?.Invoke(g);
		});
		game.EnterStage(stage, 7);
		return game;
	}

	// Until the board has settled and takes a move again (state 5).
	static void Settle(GameRun game)
	{
		for (int i = 0; i < 40 && game.Var.Game_State != 5; i++) game.Do("wait 0.5");
		Assert.Equal(5, (int)game.Var.Game_State);
	}

	static string Board(GameRun game)
	{
		dynamic v = game.Var;
		var s = new System.Text.StringBuilder();
		for (int y = 0; y < 8; y++) for (int x = 0; x < 7; x++) s.Append(v.Block_Data[x, y].Block_type + " ");
		return s.ToString();
	}

	[Fact]
	public void Stage_clear_shows_score_and_stars_keeps_a_new_record_queues_it_and_offers_retry_and_next()
	{
		using var game = Stage(1);
		// The last move (3_6 onto 3_7 clears row 7) ends the goals, with 5000 points already made.
		game.Stage1(0, 1);
		game.Var.Stage_Info.score = 5000;
		game.Do("drag 3_6 3_7");
		game.Do("wait 4");
		Assert.Equal("stage_clear", game.Popup);
		int score = game.Var.Stage_Info.score;
		string popup = game.Part("stage_clear");
		Assert.Contains($"jumsu_text [{score}]", popup);
		Assert.Contains("stage_text [1]", popup);
		Assert.Contains("newrecord [sprite:newrecord]", popup);
		// Two stars (Star_2 5000) lit, the third not.
		Assert.Contains("staron_2 [sprite:staron]", popup);
		Assert.Contains("staron_3\n", popup);
		Assert.Contains("  bt_back\n", popup);
		Assert.Contains("  next\n", popup);
		var ranking = game.Get<int[,]>("User_Info", "Clear_stage_Ranking");
		Assert.Equal((score, 2), (ranking[0, 0], ranking[0, 1]));
		// Offline the result waits in the stage DB for the next sync (new = 1); the life comes back.
		Assert.Equal(new long[] { 0, score, 2, 1 }, game.Query("Game_Data.db", "SELECT * FROM stage_info"));
		Assert.Equal(5, game.Get<int>("User_Info", "life"));

		// Retry: the stage again for a life; a lower score is no record and leaves the kept one.
		game.Set("UnityEngine.Random", "seed", 7);
		game.Do("tap bt_back");
		Assert.True(game.WaitFor("GameScene"));
		game.Do("wait 4");
		Assert.Equal(4, game.Get<int>("User_Info", "life"));
		game.Stage1(0, 1);
		game.Do("drag 3_6 3_7");
		game.Do("wait 4");
		popup = game.Part("stage_clear");
		Assert.Contains($"jumsu_text [{game.Var.Stage_Info.score}]", popup);
		Assert.DoesNotContain("newrecord", popup);
		Assert.Equal(score, ranking[0, 0]);
		Assert.Equal(new long[] { 0, score, 2, 1 }, game.Query("Game_Data.db", "SELECT * FROM stage_info"));

		// Next: stage 2 is the newest, so the map opens on it.
		game.Do("tap next");
		Assert.True(game.WaitFor("MenuScene"));
		Assert.Equal(2, game.Get<int>("User_Info", "select_stage"));
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void Out_of_moves_and_out_of_time_popups_show_what_continue_and_retry_charge()
	{
		int[] price;
		using (var game = Stage(1)) {
			price = game.Get<int[]>("User_Info", "result_re_val");
			game.Stage1(8, 1);
			game.Do("drag 3_6 3_7");
			game.Do("wait 3");
			Assert.Equal("fail", (string)game.Var.Stage_Info.result);
			Assert.Equal("noMoves", game.Popup);
			// Slip 3: diamonds for 5 more moves (bt_moremoves charges [1]), lives for a retry (bt_moveretry [0]).
			string popup = game.Part("noMoves");
			Assert.Contains($"dia_text [{price[1]}]", popup);
			Assert.Contains($"life_text [{price[0]}]", popup);

			// Retry for a life: the stage starts over.
			game.Do("tap bt_moveretry");
			Assert.True(game.WaitFor("GameScene"));
			game.Do("wait 4");
			Assert.Equal(3, game.Get<int>("User_Info", "life"));
			Assert.Contains("Now_Max [20]", game.Screen);

			// Continue without the diamonds opens the diamond shop; closing it leaves for the map.
			game.Stage1(8, 1);
			game.Do("drag 3_6 3_7");
			game.Do("wait 3");
			game.Do("tap bt_moremoves");
			Assert.Equal("dia", game.Popup);
			game.Do("tap Buy_Dia/close");
			Assert.True(game.WaitFor("MenuScene"));
			Assert.Empty(game.Errors);
		}
		// Stage 4 is against the clock: the clock item adds 60 s, saved offline; its last second runs out below the score goal.
		using (var game = Stage(4, g => {
			g.Set("User_Info", "item", new[] { 0, 0, 0, 0, 0, 1 });
			g.Get<bool[]>("User_Info", "item_open_pop")[5] = true;	// unlocked earlier
		})) {
			Assert.DoesNotContain("lock", game.Part("item6"));
			int time = game.Var.Stage_Info.move_or_time_max;
			game.Do("tap item6");
			game.Do("wait 0.5");
			Assert.Equal(time + 60, (int)game.Var.Stage_Info.move_or_time_max);
			Assert.Equal(new long[] { 0, 0, 0, 0, 0, 0 }, game.Query("USER_Item.db", "SELECT * FROM user_item"));
			Assert.Equal(new long[] { 5 }, game.Query("Item_Use.db", "SELECT itemindex FROM item_use"));
			game.Var.Stage_Info.move_or_time_max = 1;
			game.Do("wait 4");
			Assert.Equal("noTimes", game.Popup);
			string popup = game.Part("noTimes");
			Assert.Contains($"dia_text [{price[3]}]", popup);
			Assert.Contains($"life_text [{price[2]}]", popup);
			game.Do("tap noTimes/close");
			Assert.True(game.WaitFor("MenuScene"));
			Assert.Empty(game.Errors);
		}
	}

	[Fact]
	public void Items_act_on_the_board_or_the_moves_are_saved_offline_and_an_empty_one_opens_the_shop()
	{
		using var game = Stage(2, g => g.Set("User_Info", "item", new[] { 1, 1, 1, 1, 1, 0 }));
		int[,] target = game.Var.Stage_Info.Target;
		target[0, 1] = target[1, 1] = 999;
		// Hammer, shuffle, bomb and rainbow change the board (the targeted ones on a chosen tile); +5 moves.
		foreach (var (item, cell) in new[] { ("item1", "3_4"), ("item2", null), ("item3", "2_2"), ("item4", "5_5") }) {
			string board = Board(game);
			game.Do("tap " + item);
			if (cell != null) {
				Assert.Equal(8, (int)game.Var.Game_State);
				game.Do("tap block_main/" + cell);
			} else {
				// The shuffle puts the same blocks in new places.
				game.Do("wait 1");
				Assert.NotEqual(board, Board(game));
				Assert.Equal(board.Split(' ').Order(), Board(game).Split(' ').Order());
			}
			game.Do("wait 3");
			Settle(game);
			Assert.NotEqual(board, Board(game));
		}
		game.Do("tap item5");
		game.Do("wait 1");
		Assert.Equal(34, (int)game.Var.Stage_Info.move_or_time_max);
		Assert.Contains("Now_Max [34]", game.Screen);
		Assert.DoesNotContain("count [1]", game.Part("items"));
		// Offline: the stock in the item DB, each use queued in the item-use DB.
		Assert.Equal(new long[] { 0, 0, 0, 0, 0, 0 }, game.Query("USER_Item.db", "SELECT * FROM user_item"));
		Assert.Equal(new long[] { 0, 1, 2, 3, 4 }, game.Query("Item_Use.db", "SELECT itemindex FROM item_use"));

		// None left: the in-game item shop opens with its price.
		game.Do("tap item1");
		Assert.Equal("item_shop", game.Popup);
		Assert.Contains("price [5]", game.Part("item_shop"));
		Assert.Empty(game.Errors);
	}

	[Theory]
	[InlineData(2)]
	[InlineData(4)]	// a time stage, its clock running
	public void Bonus_phase_with_all_nine_slots_drops_a_special_every_3_seconds(int stage)
	{
		using var game = Stage(stage);
		bool[] slots = game.Var.bonustime;
		for (int i = 0; i < 9; i++) slots[i] = true;
		// The phase begins when the board settles after a move.
		game.Do("drag 0_0 1_0");
		for (int i = 0; i < 20 && !game.Get<bool>("User_Info", "choco_time"); i++) game.Do("wait 0.25");
		Assert.True(game.Get<bool>("User_Info", "choco_time"));
		int Specials() => GameTests.Count(game, t => t / 100 == 7);
		// The first 3 s tick is skipped; then each tick turns one block into a bomb.
		game.Do("wait 3.5");
		Assert.Equal(0, Specials());
		for (int n = 1; n <= 3; n++) {
			game.Do("wait 3");
			Assert.Equal(n, Specials());
		}
		// After the ninth the phase ends.
		game.Do("wait 20");
		Assert.False(game.Get<bool>("User_Info", "choco_time"));
		Assert.Equal(9, Specials());
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void Tutorial_steps_by_its_button_and_play_starts_after_the_last_step()
	{
		using var game = Stage(1);
		Assert.Contains("stage1_1 [Tutorial 1-1]", game.Part("tutorial"));
		// No move while it shows.
		game.Do("drag 3_6 3_7");
		Assert.Equal(20, (int)game.Var.Stage_Info.move_or_time_max);
		game.Do("tap bg_pattern");
		string tutorial = game.Part("tutorial");
		Assert.Contains("stage1_2 [Tutorial 1-2]", tutorial);
		Assert.DoesNotContain("stage1_1", tutorial);
		game.Do("tap bg_pattern");
		Assert.Contains("stage1_3 [Tutorial 1-3]", game.Part("tutorial"));
		game.Do("tap bg_pattern");
		Assert.Equal("tutorial\n", game.Part("tutorial").TrimStart());
		Settle(game);
		game.Do("drag 3_6 3_7");
		Assert.Equal(19, (int)game.Var.Stage_Info.move_or_time_max);
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void Pause_by_the_back_key_saves_its_toggles_and_resumes_shows_help_restarts_and_leaves()
	{
		using var game = Stage(2);
		game.Do("back");
		Assert.Equal("pause", game.Popup);
		Assert.Contains("music_on", game.Part("pause"));
		foreach (string setting in new[] { "music", "sound", "vibration" }) game.Do($"tap {setting}_on");
		string pause = game.Part("pause");
		Assert.Contains("music_off", pause);
		Assert.Contains("sound_off", pause);
		Assert.Contains("vibration_off", pause);
		bool[] settings = game.Get<bool[]>("User_Info", "Setting");
		Assert.Equal(new[] { false, false, false }, settings);
		// What was saved is what the game reads back.
		settings[0] = settings[1] = settings[2] = true;
		game.Load("Assembly-CSharp").GetType("Util").GetMethod("GetSetting").Invoke(null, null);
		Assert.Equal(new[] { false, false, false }, settings);

		game.Do("tap resume");
		Assert.Equal("", game.Popup);
		game.Do("back");
		game.Do("tap help");
		Assert.Equal("help", game.Popup);
		game.Do("back");
		Assert.Equal("", game.Popup);

		// Restart spends a life on the same stage; map leaves for the menu.
		game.Do("back");
		game.Do("tap restart");
		Assert.True(game.WaitFor("GameScene"));
		game.Do("wait 4");
		Assert.Equal(3, game.Get<int>("User_Info", "life"));
		game.Do("back");
		game.Do("tap map");
		Assert.True(game.WaitFor("MenuScene"));
		Assert.Empty(game.Errors);
	}
}
