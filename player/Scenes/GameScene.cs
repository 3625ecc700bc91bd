// The stage: the board and its panels (G_Main, G_Controler, I_Control, I_Main) and the game popups (P_Control).
using System.Collections.Generic;
using UnityEngine;
using UI = Build;

public static class GameScene
{
	const int Goals = 4;
	const int Items = 6;
	const int BonusSlots = 9;

	// Where cell X_Y lies on the board, as SetBlock places its tile.
	public static Vector3 CellPosition(int x, int y, float z) { return new Vector3(96 * x - 288, 336 - 96 * y, z); }

	public static void Build()
	{
		GameObject root = new GameObject("G_Main");
		G_Main main = root.AddComponent<G_Main>();
		UI.ServerError(root);

		// Unity serializes the public list as an empty one; G_Main.Check_Block reads its Count before anything fills it.
		UI.Child(root, "G_Controler").AddComponent<G_Controler>().special_change_check = new List<string>();
		UI.Child(root, "I_Control").AddComponent<I_Control>();
		GameObject popupControl = new GameObject("P_Control");
		P_Control popups = popupControl.AddComponent<P_Control>();

		TopBar(root, main);
		Board(root, main);
		Panels(root, main);
		GamePrefabs.Fill(main);
		Popups(root, popupControl, popups);
	}

	// Lives and diamonds, stage, score, moves or time, the star gauge, pause and items.
	static void TopBar(GameObject root, G_Main main)
	{
		GameObject top = UI.Child(root, "top");
		main.pop_top_label = new UILabel[] { UI.Label(top, "top_life"), UI.Label(top, "top_dia") };
		main.Now_Stage = UI.Label(top, "Now_Stage", "0");
		main.Now_Score = UI.Label(top, "Now_Score", "0");
		main.Now_Max = UI.Label(top, "Now_Max", "0");
		main.Move_or_Time = new UISprite[] { UI.Sprite(top, "move_icon", "move"), UI.Sprite(top, "time_icon", "time") };

		// Level_Obj[0..2]: the star markers along the gauge (their x span is the score scale); [3] the gauge.
		GameObject gauge = UI.Child(top, "gauge");
		main.Level_Obj = new GameObject[4];
		main.Level_sprite = new UISprite[3];
		for (int i = 0; i < 3; i++) {
			main.Level_Obj[i] = UI.Sprite(gauge, "star_mark" + (i + 1), "star_mark").gameObject;
			main.Level_Obj[i].transform.localPosition = new Vector3(150 * i - 150, 0, 1);
			main.Level_sprite[i] = UI.Sprite(main.Level_Obj[i], "star_on" + (i + 1), "star_on");
			main.Level_sprite[i].enabled = false;
		}
		main.Level_Obj[3] = UI.Child(gauge, "gauge_bar");
		main.Level_Obj[3].AddComponent<UISlider>();

		UI.Button(top, "bt_pause", root, "pause");

		// Item buttons: tag = 1-based item number (I_Control.item_select); [4]/[5] the moves/time item.
		GameObject items = UI.Child(root, "items");
		main.Item_Move_Time = new GameObject[Items];
		main.item_text = new UILabel[Items];
		for (int i = 0; i < Items; i++) {
			GameObject item = UI.ItemButton(items, "item" + (i + 1), i + 1);
			item.transform.localPosition = new Vector3(100 * i - 250, -480, 0);
			main.item_text[i] = UI.Label(item, "count", "0");
			UI.Sprite(item, "lock", "lock");
			main.Item_Move_Time[i] = item;
		}
	}

	// The cell backgrounds, the board parent, the bonus slots and the effect layers.
	static void Board(GameObject root, G_Main main)
	{
		main.Center_Back = UI.Sprite(root, "Center_Back", "center_back").gameObject;
		// The tiles ("x_y", built by SetBlock); the cell backgrounds share their names, so tap a tile as block_main/x_y.
		main.block_main = UI.Child(root, "block_main");

		// One background per cell, named like its tile; back_1/back_2 alternate, back_3 lights an item target,
		// choco_back1/2 the bonus phase.
		GameObject backs = UI.Child(root, "board_back");
		main.back_OBJECT = new List<GameObject>();
		for (int x = 0; x < 7; x++) {
			for (int y = 0; y < 8; y++) {
				GameObject cell = UI.Child(backs, x + "_" + y);
				cell.transform.localPosition = CellPosition(x, y, 0);
				bool even = (x + y) % 2 == 0;
				UI.Sprite(cell, "back_1", "back_1", even);
				UI.Sprite(cell, "back_2", "back_2", !even);
				UI.Sprite(cell, "back_3", "back_3", false);
				UI.Sprite(cell, "choco_back1", "choco_back1", false);
				UI.Sprite(cell, "choco_back2", "choco_back2", false);
				main.back_OBJECT.Add(cell);
			}
		}

		main.play_trans = UI.Child(root, "play_trans").transform;

		// Bonus slots tagged "1".."9" and the bonus icons with the same tags, lit when a slot fills.
		GameObject bonusArea = UI.Child(root, "bonus_area");
		bonusArea.transform.localPosition = new Vector3(0, -400, 0);
		main.bonus_area = bonusArea.transform;
		GameObject bonusTrans = UI.Child(bonusArea, "bonus_trans");
		main.BonusItem = new UISprite[BonusSlots];
		for (int i = 0; i < BonusSlots; i++) {
			string tag = (i + 1).ToString();
			Vector3 position = new Vector3(64 * i - 256, 0, 0);
			UI.Child(bonusTrans, "slot" + tag, true, tag).transform.localPosition = position;
			main.BonusItem[i] = UI.Sprite(bonusArea, "bonus" + tag, "bonus" + tag, true, tag);
			main.BonusItem[i].transform.localPosition = position;
			main.BonusItem[i].enabled = false;
		}
	}

	// Goals, the intro banner, the combo counter and the tutorial.
	static void Panels(GameObject root, G_Main main)
	{
		// Goal icons [0..3] and the layer the flying icons and result bombs ("star_2") use [4].
		GameObject targetTrans = UI.Child(root, "target_trans");
		targetTrans.transform.localPosition = new Vector3(0, 470, 0);
		main.target_trans = new GameObject[Goals + 1];
		for (int i = 0; i < Goals; i++) {
			main.target_trans[i] = UI.Child(targetTrans, "goal" + (i + 1));
			main.target_trans[i].transform.localPosition = new Vector3(90 * i - 135, 0, 0);
		}
		main.target_trans[Goals] = UI.Child(targetTrans, "fly");

		// Target[0]: goal counts (moves mode), Target[1]: the score goal (time mode).
		GameObject target = UI.Child(root, "target");
		main.Target = UI.Goals(target, true);

		main.mission = UI.Child(root, "mission", false);
		UI.Goals(main.mission, true);

		main.Combo_obj = UI.Child(root, "combo", false);
		for (int i = 2; i <= 11; i++) {
			UI.Sprite(main.Combo_obj, i.ToString(), "combo" + i, false);
		}
		UI.Label(main.Combo_obj, "Label");

		// stage<N> with its steps stage<N>_1.. for every stage that has a tutorial; tapping bg_pattern goes on.
		main.tutorial_obj = UI.Child(root, "tutorial");
		UI.Button(main.tutorial_obj, "bg_pattern", root, "Click_tutorial", false);
		int[,] tutorial = Variable.Instance.tutorial_max;
		for (int i = 0; i < tutorial.Length / 2; i++) {
			string stage = "stage" + tutorial[i, 0];
			GameObject steps = UI.Child(main.tutorial_obj, stage, false);
			for (int k = 1; k <= tutorial[i, 1]; k++) {
				UI.Label(steps, stage + "_" + k, "Tutorial " + tutorial[i, 0] + "-" + k, false);
			}
		}
	}

	// The game popups under pop_up; each closes through G_Main (Exit, Item_shop) or P_Control.
	static void Popups(GameObject root, GameObject popupControl, P_Control p)
	{
		p.popup_list = string.Empty;
		GameObject popUp = UI.Child(popupControl, "pop_up", false);
		p.pop_up = popUp;
		// The dimmed backdrop; a tap on it is G_Main's back button (it closes the open popup).
		UI.Wire(UI.Sprite(popUp, "back", "back", false).gameObject, root, "back_button");
		UI.ServerError(popupControl);

		GameObject pause = UI.Popup(popUp, "pause", root, "pause");
		p.music = UI.Toggle(pause, "music", popupControl, "pause_Button");
		p.sound = UI.Toggle(pause, "sound", popupControl, "pause_Button");
		p.vibration = UI.Toggle(pause, "vibration", popupControl, "pause_Button");
		foreach (string name in new[] { "restart", "map", "help", "resume" }) {
			UI.Button(pause, name, popupControl, "pause_Button");
		}

		UI.ItemShop(UI.Popup(popUp, "item_shop", root, "Item_shop"), popupControl, p);

		// Results: the close button leaves for the map (G_Main.back_button with no button, as NGUI's notify sends it).
		GameObject clear = Result(popUp, "stage_clear", root);
		UI.Label(clear, "jumsu_text", "0");
		UI.Label(clear, "stage_text", "0");
		UI.Sprite(clear, "newrecord", "newrecord", false);
		UI.Sprite(clear, "coming", "coming_soon", false);
		UI.Button(clear, "bt_back", popupControl, "StageClear_Button", false);
		UI.Button(clear, "next", popupControl, "StageClear_Button", false);
		GameObject stars = UI.Child(clear, "stars");
		p.Star_Trans_arr = new Transform[3];
		for (int k = 1; k <= 3; k++) {
			// Lit one by one by the star reveal; unlit for a clear without stars.
			UI.Sprite(stars, "staron_" + k, "staron").enabled = false;
			p.Star_Trans_arr[k - 1] = UI.Child(clear, "star_trans" + k).transform;
		}
		p.Star_obj = new GameObject[] { GamePrefabs.Effect("star_on_effect", false), GamePrefabs.Effect("star_effect", false), stars };

		GameObject noMoves = Result(popUp, "noMoves", root);
		UI.Label(noMoves, "dia_text");
		UI.Label(noMoves, "life_text");
		UI.Button(noMoves, "bt_moremoves", popupControl, "noTimeMove_Button");
		UI.Button(noMoves, "bt_moveretry", popupControl, "noTimeMove_Button");

		GameObject noTimes = Result(popUp, "noTimes", root);
		UI.Label(noTimes, "dia_text");
		UI.Label(noTimes, "life_text");
		UI.Button(noTimes, "bt_moremin", popupControl, "noTimeMove_Button");
		UI.Button(noTimes, "bt_timeretry", popupControl, "noTimeMove_Button");

		UI.Help(UI.Popup(popUp, "help", root, "Exit"), popupControl);
		UI.ItemOpen(UI.Popup(popUp, "itemopen", root, "Exit"));

		// Reached from the result popups (and the item shop) when lives or diamonds are short; closing them in
		// the result leaves for the map.
		UI.EnergyShop(Result(popUp, "shop_energy", root), popupControl);
		UI.DiaShop(Result(popUp, "Buy_Dia", root), popupControl);
	}

	static GameObject Result(GameObject popUp, string name, GameObject root)
	{
		GameObject popup = UI.Child(popUp, name, false);
		// Through NGUI's On Click notify: back_button(null) leaves for the map.
		UI.Notify(popup, "close", root.GetComponent<G_Main>(), "back_button");
		return popup;
	}
}
