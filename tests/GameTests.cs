using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Xunit;

// Playing a stage (issue 3, jobs 1-5 and slip 7): entering, swapping, clearing and scoring, the special blocks, goals and the mode endings.
public class GameTests
{
	// Boots offline, opens stage (1-based) on its map, seeds the engine's Random and starts it; past the intro and the tutorial.
	static GameRun Stage(int stage, int seed = 1, System.Action<GameRun> atMenu = null)
	{
		var game = new GameRun().ToMenu(g => g.Set("User_Info", "lastStage", stage));
		game.Get<bool[]>("User_Info", "map_open_ani")[(stage - 1) / 20] = true;
		atMenu?.Invoke(game);
		game.EnterStage(stage, seed);
		for (int i = 0; i < 5 && game.Var.Game_State == 12; i++) game.Do("tap bg_pattern");
		if (game.Popup == "itemopen") game.Do("tap itemopen/close");
		game.Do("wait 1");
		return game;
	}

	static dynamic Cell(GameRun game, int x, int y) => game.Var.Block_Data[x, y];

	// Gives plain cells the colour c, then drags from onto to: from and the cells make a group of c around to.
	static void Match(GameRun game, int c, string from, string to, params (int x, int y)[] cells)
	{
		foreach (var (x, y) in cells.Append(Xy(from))) {
			Cell(game, x, y).Block_object.tag = c.ToString();
			if (Cell(game, x, y).Block_type < 100) Cell(game, x, y).Block_type = c;
		}
		Assert.Equal("ok", game.Do($"drag {from} {to}"));
	}

	static (int, int) Xy(string name) => (name[0] - '0', name[2] - '0');

	static string[,] Tags(GameRun game)
	{
		var tags = new string[7, 8];
		for (int x = 0; x < 7; x++) for (int y = 0; y < 8; y++) tags[x, y] = Cell(game, x, y).Block_object.tag;
		return tags;
	}

	static int Type(GameRun game, int x, int y) => Cell(game, x, y).Block_type;

	internal static int Count(GameRun game, System.Func<int, bool> type)
	{
		int n = 0;
		for (int x = 0; x < 7; x++) for (int y = 0; y < 8; y++) if (type(Type(game, x, y))) n++;
		return n;
	}

	static string Line(GameRun game, string name) => game.Screen.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l == name || l.StartsWith(name + " ["));

	// Lets the move resolve up to its first clear; the number of blocks it cleared.
	static int Cleared(GameRun game)
	{
		dynamic main = game.Get("G_Main", "Instance");
		for (int i = 0; i < 60 && main.Block_Destroy_count == 0; i++) game.Do("wait 0.03");
		return main.Block_Destroy_count;
	}

	static int Score(GameRun game) => game.Var.Stage_Info.score;

	static int Moves(GameRun game) => game.Var.Stage_Info.move_or_time_max;

	[Fact]
	public void Entering_a_stage_spends_a_life_and_shows_its_goals_and_limits()
	{
		using var game = Stage(1, 1, g => g.Set("User_Info", "item", new[] { 1, 2, 3, 4, 5, 6 }));
		Assert.Equal(4, game.Get<int>("User_Info", "life"));
		// The 600 s regen timer started from full at entry (the db keeps it) and runs since.
		Assert.InRange(game.Get<float>("User_Info", "life_add_Time"), 590f, 600f);
		using (var db = new SqliteConnection("Data Source=" + Path.Combine(game.DataDir, "pororo_addTime_db.db") + ";Pooling=False")) {
			db.Open();
			using var cmd = db.CreateCommand();
			cmd.CommandText = "SELECT life, time FROM add_time";
			using var reader = cmd.ExecuteReader();
			Assert.True(reader.Read());
			Assert.Equal("4 600", reader.GetValue(0) + " " + reader.GetValue(1));
		}
		Assert.Equal("Now_Stage [1]", Line(game, "Now_Stage"));
		Assert.Equal("Now_Max [20]", Line(game, "Now_Max"));
		Assert.Equal("Now_Score [0]", Line(game, "Now_Score"));
		Assert.Equal("move_icon [sprite:move]", Line(game, "move_icon"));
		// mission.json: Stage_1 Target "1,8,2,8".
		Assert.Equal("block1 [sprite:0b06_0]", Line(game, "block1"));
		Assert.Equal("block1_text [8]", Line(game, "block1_text"));
		Assert.Equal("block2_text [8]", Line(game, "block2_text"));
		// The items row: the moves item (5) shows in move mode, the time item (6) is hidden.
		Assert.Contains("item1\n      count [1]", game.Screen);
		Assert.Contains("item5\n      count [5]", game.Screen);
		Assert.Null(Line(game, "item6"));
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void A_drag_swaps_two_tiles_and_spends_a_move_unless_it_snaps_back()
	{
		using (var game = Stage(1)) {
			// Stage 1's fixed board: 2_0 is colour 4, 3_0 colour 2, and swapping them makes no group.
			dynamic tile = Cell(game, 2, 0).Block_object;
			game.Do("drag 2_0 3_0");
			game.Do("wait 1");
			Assert.Equal("2 4", Cell(game, 2, 0).Block_object.tag + " " + Cell(game, 3, 0).Block_object.tag);
			Assert.Same(tile, Cell(game, 3, 0).Block_object);
			Assert.Equal("3_0", (string)tile.name);
			Assert.Equal(-288f + 96 * 3, (float)tile.transform.localPosition.x);
			Assert.Equal("Now_Max [19]", Line(game, "Now_Max"));
			Assert.Equal(5, game.Var.Game_State);

			// The same colour: back to its cell, no move spent.
			tile = Cell(game, 0, 0).Block_object;
			game.Do("drag 0_0 1_0");
			game.Do("wait 1");
			Assert.Same(tile, Cell(game, 0, 0).Block_object);
			Assert.Equal(-288f, (float)tile.transform.localPosition.x);
			Assert.Equal(19, Moves(game));
			Assert.Empty(game.Errors);
		}
		using (var game = Stage(6)) {
			// Row 4 of stage 6 is chocolate covers, which cannot move.
			dynamic tile = Cell(game, 0, 3).Block_object;
			game.Do("drag 0_3 0_4");
			game.Do("wait 1");
			Assert.Same(tile, Cell(game, 0, 3).Block_object);
			Assert.Equal(336f - 96 * 3, (float)tile.transform.localPosition.y);
			Assert.Equal(101, Type(game, 0, 4));
			Assert.Equal(27, Moves(game));
			Assert.Empty(game.Errors);
		}
	}

	[Fact]
	public void Groups_of_four_clear_drop_refill_and_cascade_scored_by_the_formula()
	{
		// Seed 12 gives stage 1 a cascade of six clears after the tutorial's move.
		using var game = Stage(1, 12);
		dynamic main = game.Get("G_Main", "Instance");
		dynamic controler = game.Get("G_Controler", "Instance");
		string[,] before = Tags(game);
		game.Do("drag 3_6 3_7");
		(before[3, 6], before[3, 7]) = (before[3, 7], before[3, 6]);
		var pending = new List<string>();
		int score = 0, clears = 0;
		for (int i = 0; i < 150 && !(clears > 0 && game.Var.Game_State == 5); i++) {
			game.Do("wait 0.03");
			var queued = new List<string>();
			foreach (dynamic b in controler.RemoveBlock) queued.Add(b.Block_object.tag);
			if (queued.Count > 0) pending = queued;
			if (Score(game) == score) continue;
			// G_Controler.formula: 20 a block, 10 for a goal's colour (1 and 2), 100 x combo from the second clear on.
			int n = main.Block_Destroy_count, goal = pending.Count(t => t == "1" || t == "2"), combo = game.Var.Stage_Info.combo;
			Assert.Equal(pending.Count, n);
			Assert.Equal(10 * goal + 20 * (n - goal) + (combo > 1 ? 100 * combo : 0), Score(game) - score);
			Assert.Equal(++clears, combo);
			if (clears == 1) {
				// Row 7's five 1s went: columns 0-4 dropped by one and refilled from regen.json (colours 1-4) at the top.
				for (int x = 0; x < 7; x++) {
					for (int y = 1; y < 8; y++) Assert.Equal(before[x, x < 5 ? y - 1 : y], Cell(game, x, y).Block_object.tag);
					Assert.Contains((string)Cell(game, x, 0).Block_object.tag, new[] { "1", "2", "3", "4" });
				}
				Assert.Equal("block1_text [3]", Line(game, "block1_text"));
			}
			score = Score(game);
		}
		Assert.Equal(6, clears);
		// Star 1 at mission.json's 2000; the gauge is the score over Star_3 (9100).
		Assert.Equal(2410, score);
		Assert.Equal(1, (int)main.getStar);
		Assert.Equal("star_on1 [sprite:star_on]", Line(game, "star_on1"));
		Assert.Equal("star_on2", Line(game, "star_on2"));
		Assert.Equal($"gauge_bar [slider:{2410f / 9100f}]", Line(game, "gauge_bar"));
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void Goals_count_down_and_the_clock_ends_a_time_stage()
	{
		using (var game = Stage(4)) {
			// Stage 4 is time mode: 60 s and the score goal 3200.
			Assert.Equal("time_icon [sprite:time]", Line(game, "time_icon"));
			Assert.Equal("jumsu_text [3200]", Line(game, "jumsu_text"));
			Assert.NotNull(Line(game, "item6"));
			int time = Moves(game);
			game.Do("wait 3");
			Assert.Equal(time - 3, Moves(game));
			Assert.Equal($"Now_Max [{time - 3}]", Line(game, "Now_Max"));
			// At 0 s the score goal decides: a pass with a clear.
			game.Var.Stage_Info.score = 3200;
			game.Var.Stage_Info.move_or_time_max = 1;
			game.Do("wait 4");
			Assert.Equal("jumsu", (string)game.Var.Stage_Info.result);
			Assert.Equal("stage_clear", game.Popup);
			Assert.Empty(game.Errors);
		}
	}

	[Fact]
	public void Leftover_moves_turn_into_bombs_and_the_stage_clear_opens()
	{
		using var game = Stage(1);
		// The first move's clear finishes both goals; as many moves are left as plain blocks (slip 7).
		game.Var.Stage_Info.Target[0, 1] = 5;
		game.Var.Stage_Info.Target[1, 1] = 0;
		game.Var.Stage_Info.move_or_time_max = 57;
		game.Do("drag 3_6 3_7");
		for (int i = 0; i < 100 && game.Var.Game_State != 10; i++) game.Do("wait 0.05");
		Assert.Equal("move", (string)game.Var.Stage_Info.result);
		int atGoals = Score(game);
		Assert.Equal(56, Moves(game));
		for (int i = 0; i < 400 && Moves(game) > 0; i++) game.Do("wait 0.05");
		// Each move bombs one of the 56 blocks: none is left over for the 20 points a move.
		Assert.Equal(atGoals, Score(game));
		int goal = 0;
		foreach (var t in Tags(game)) if (t == "1" || t == "2") goal++;
		game.Do("wait 0.5");
		// All 56 blocks go in one clear at the end bonus's 200 (100 for a goal's colour).
		Assert.True(Score(game) >= atGoals + 100 * goal + 200 * (56 - goal));
		game.Do("wait 10");
		Assert.Equal("stage_clear", game.Popup);
		Assert.Equal(0, Moves(game));
		Assert.Equal($"jumsu_text [{Score(game)}]", game.Screen.Split('\n').Select(l => l.Trim()).Last(l => l.StartsWith("jumsu_text")));
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void Special_blocks_act_on_the_clears_next_to_them()
	{
		// Each move below paints three cells and the dragged tile colour 6 (no stage here regenerates it) for a group of 4.
		using (var game = Stage(6)) {
			// Chocolate covers (101) under the group lose their one hit and count for the 101 goal (7).
			Match(game, 6, "3_2", "3_3", (0, 3), (1, 3), (2, 3));
			game.Do("wait 3");
			Assert.Equal(3, (int)game.Var.Stage_Info.Target[0, 1]);
			Assert.Equal("0 0 0 0 101 101 101", string.Join(" ", Enumerable.Range(0, 7).Select(x => Type(game, x, 4) < 100 ? 0 : Type(game, x, 4))));
			Assert.Empty(game.Errors);
		}
		using (var game = Stage(16)) {
			// The column bomb 702 at 3_2 in the group blows column 3, whose cross bomb 703 at 3_5 blows row 5 too:
			// 4 + 8 + 7 - 2 blocks. For 17 or more the move's cell gets a cross bomb.
			Match(game, 6, "6_1", "6_2", (3, 2), (4, 2), (5, 2));
			Assert.Equal(17, Cleared(game));
			game.Do("wait 0.5");
			Assert.Equal(703, Type(game, 6, 2));
			Assert.Empty(game.Errors);
		}
		using (var game = Stage(16)) {
			// The row bomb 701 at 1_3 blows row 3 (the other 701 at 5_3 with it): 4 + 7 - 1 blocks; 10 to 13 give a 3x3 bomb.
			Match(game, 6, "2_6", "1_6", (1, 3), (1, 4), (1, 5));
			Assert.Equal(10, Cleared(game));
			game.Do("wait 0.5");
			Assert.Equal(704, Type(game, 1, 6));
			// The 3x3 bomb 704 at 6_6 blows 5_5..6_7 (off the board skipped): 4 + 6 - 3 blocks.
			game.Do("wait 3");
			Match(game, 6, "5_7", "6_7", (6, 4), (6, 5), (6, 6));
			Assert.Equal(7, Cleared(game));
			Assert.Empty(game.Errors);
		}
		using (var game = Stage(11)) {
			// The mole 301 at 1_2 takes a hit of its two, drops into the cleared cell and then swaps with a tile of its colour.
			Match(game, 6, "3_4", "3_3", (0, 3), (1, 3), (2, 3));
			Cleared(game);
			Assert.Equal(301, Type(game, 1, 3));
			Assert.Equal(1, (int)Cell(game, 1, 3).Block_Destroy_turn);
			Assert.Equal(2, (int)Cell(game, 5, 2).Block_Destroy_turn);
			game.Do("wait 3");
			Assert.NotEqual(301, Type(game, 1, 3));
			Assert.Empty(game.Errors);
		}
		using (var game = Stage(14)) {
			// Each chocolate monster (500) moves to a neighbour and leaves a chocolate cover behind.
			Match(game, 6, "3_1", "3_0", (0, 0), (1, 0), (2, 0));
			game.Do("wait 3");
			Assert.Equal("101 101", Type(game, 1, 5) + " " + Type(game, 5, 5));
			Assert.Equal(2, Count(game, t => t == 500));
			Assert.Empty(game.Errors);
		}
		using (var game = Stage(9)) {
			// Walls (601) stay put and tiles fall past them: the 4 swapped down to 3_5 also clears with 3_6, 2_6 and 3_7,
			// so the tile above the wall at 2_3 falls past the walls at 2_3 and 2_5 into 2_6.
			dynamic above = Cell(game, 2, 2).Block_object;
			Match(game, 6, "3_5", "3_4", (0, 4), (1, 4), (2, 4));
			Assert.Equal(8, Cleared(game));
			Assert.Same(above, Cell(game, 2, 6).Block_object);
			Assert.Equal("601 601", Type(game, 2, 3) + " " + Type(game, 2, 5));
			Assert.Empty(game.Errors);
		}
		using (var game = Stage(12)) {
			// Cream (900) at 3_3 takes the colour of the group next to it.
			Match(game, 6, "3_1", "3_2", (0, 2), (1, 2), (2, 2));
			Cleared(game);
			Assert.Equal("6 6", Type(game, 3, 3) + " " + Cell(game, 3, 3).Block_object.tag);
			Assert.Empty(game.Errors);
		}
		using (var game = Stage(13)) {
			Assert.NotNull(Line(game, "item6"));	// the clock unlocks here, in a time stage
			// The random block (1000) at 1_1 turns into a bomb, a layer or a cover and drops into the cleared 1_2.
			Match(game, 6, "3_3", "3_2", (0, 2), (1, 2), (2, 2));
			Cleared(game);
			Assert.Contains(Type(game, 1, 2), new[] { 701, 702, 703, 704, 201, 103 });
			Assert.Empty(game.Errors);
		}
		using (var game = Stage(21)) {
			// The chameleon cover 801 at 0_6 next to the group opens to its colour 1; the cover 803 is made anew each turn.
			// The board starts without a group, also none bridged by a chameleon (seed 1 had one at 3_3).
			Assert.Equal(0, Score(game));
			dynamic chameleon = Cell(game, 6, 6).Block_object;
			Match(game, 6, "2_7", "1_7", (1, 4), (1, 5), (1, 6));
			game.Do("wait 3");
			Assert.Equal(1, Type(game, 0, 6));
			Assert.InRange(Type(game, 6, 6), 801, 806);
			Assert.NotSame(chameleon, Cell(game, 6, 6).Block_object);
			Assert.Empty(game.Errors);
		}
		using (var game = Stage(22)) {
			// The bonus block 401 cleared flies to bonus slot 1 and lights it.
			Match(game, 6, "1_5", "0_5", (0, 2), (0, 3), (0, 4));
			game.Do("wait 3");
			Assert.Equal(new[] { true, false, false }, ((bool[])game.Var.bonustime).Take(3));
			Assert.Equal("bonus1 [sprite:bonus1]", Line(game, "bonus1"));
			Assert.Empty(game.Errors);
		}
	}
}
