// The menu: top bar, page maps and stage maps (Main_Menu, S_Control) and the popups (P_Control).
using System.Collections.Generic;
using UnityEngine;
using UI = Build;

/// <summary>
/// Builds the menu scene's objects in code. Buttons reach their handlers by function name through
/// UIButtonMessage, or by method through NGUI click delegates, so the names given here must match
/// the handlers on Main_Menu, S_Control and P_Control.
/// </summary>
public static class MenuScene
{
	/// <summary>
	/// The number of stage buttons per sub_map and of nodes per walk path; max_stage is divided by
	/// it to count the maps.
	/// </summary>
	const int StagesPerMap = 20;
	/// <summary>
	/// The number of map buttons per page, and the count of map_open_ani assets and of walk paths.
	/// </summary>
	const int MapsPerPage = 5;
	/// <summary>
	/// Language codes in the order their flag sprites and choose_language buttons are built; each
	/// code is also that child's name.
	/// </summary>
	static readonly string[] Languages = { "kor", "usa", "chn", "jpn", "deu", "rus", "fra", "esp" };

	public static void Build()
	{
		GameObject root = new GameObject("Main_Menu");
		Main_Menu menu = root.AddComponent<Main_Menu>();
		menu.map_sound = UI.Clip("map_sound");
		// user_picture carries a photo child with a UITexture and its material.
		menu.user_picture = Host.Asset("user_picture", go => UI.Texture(go, "photo"));
		menu.present_map_ani = Host.Asset("present_map_ani", go => UI.Sprite(go, "present", "present_ani"));
		menu.map_open_ani = new GameObject[MapsPerPage];
		for (int i = 0; i < MapsPerPage; i++) {
			// The builder uses no loop variable, so the five assets differ only in name.
			menu.map_open_ani[i] = Host.Asset("map_open_ani" + i, go => UI.Sprite(go, "open", "map_open"));
		}

		// S_Control and P_Control must exist before TopBar, Maps and Popups run, since the buttons
		// built there keep these objects as targets.
		GameObject stageControl = UI.Child(root, "S_Control");
		// sub_Map starts as an empty array; the sub_map objects that Maps builds are not put in
		// it.
		stageControl.AddComponent<S_Control>().sub_Map = new GameObject[0];
		GameObject popupControl = UI.Child(root, "P_Control");
		P_Control popups = popupControl.AddComponent<P_Control>();

		TopBar(root, menu, popupControl);
		Maps(root, menu, stageControl);
		Popups(popupControl, popups, menu, root);
	}

	static void TopBar(GameObject root, Main_Menu menu, GameObject popupControl)
	{
		GameObject top = UI.Child(root, "main_menu");
		menu.main_menu = top;

		// life and life_time are labels under the lightning sprite, and dia is under the diamond
		// sprite; their buy buttons target P_Control.
		GameObject lightning = UI.Sprite(top, "top_lightning", "top_lightning").gameObject;
		menu.life = UI.Label(lightning, "life");
		menu.life_time = UI.Label(lightning, "life_time");
		UI.Button(lightning, "buy", popupControl, "Life_Buy");
		GameObject diamond = UI.Sprite(top, "top_dia", "top_dia").gameObject;
		menu.dia = UI.Label(diamond, "dia");
		UI.Button(diamond, "buy_dia", popupControl, "Dia_Buy");
		menu.Ver_num = UI.Label(top, "Ver_num");

		menu.event_mail = new GameObject[] {
			Badge(top, "bt_event", popupControl, "Event_Button"),
			Badge(top, "bt_mail", popupControl, "Mail_Button")
		};
		// Each row pairs a button name with the P_Control method its click sends, so adding a row
		// adds a top button.
		string[,] popupButtons = {
			{ "bt_friend", "Friend_Button" }, { "bt_invite", "invite_Button" }, { "bt_challenge", "Achievement_Button" },
			{ "bt_setting", "Setting_Button" }, { "bt_coupon", "coupon" }, { "top_fortune", "fortuencookie_start" }
		};
		for (int i = 0; i < popupButtons.GetLength(0); i++) {
			UI.Button(top, popupButtons[i, 0], popupControl, popupButtons[i, 1]);
		}
		menu.vungle_bt = UI.Button(top, "bt_vungle", popupControl, "vungle_mine");
		// The TV, page and zoom buttons target Main_Menu on root, not P_Control. The page pair and
		// the zoom pair each share one handler, which gets the pressed button as its argument.
		menu.TV = new GameObject[] {
			UI.Button(top, "tv_pororo", root, "pororo_tv_click"),
			UI.Button(top, "tv_tayo", root, "tayo_ty_click")
		};
		menu.page_move = new GameObject[] {
			UI.Button(top, "page_prev", root, "main_map_change_click", false),
			UI.Button(top, "page_next", root, "main_map_change_click", false)
		};
		UI.Button(top, "bt_zoomin", root, "map_zoom_inout_click");
		UI.Button(top, "bt_zoomout", root, "map_zoom_inout_click");
	}

	// A top button with a count badge (Main_Menu.Set_Post_Event_Text).
	static GameObject Badge(GameObject parent, string name, GameObject target, string functionName)
	{
		GameObject button = UI.Button(parent, name, target, functionName);
		// The badge sprite and its count label start hidden.
		UI.Sprite(button, "text_bg", "badge", false);
		UI.Label(button, "text", "", false);
		return button;
	}

	static void Maps(GameObject root, Main_Menu menu, GameObject stageControl)
	{
		// Integer division drops a partial map. With max_stage 130, maps = 6 and pages = (6 + 4) /
		// 5 = 2; below 20 stages there are no maps and no pages.
		int stages = User_Info.max_stage;
		int maps = stages / StagesPerMap;
		int pages = (maps + MapsPerPage - 1) / MapsPerPage;

		GameObject mapRoot = UI.Child(root, "map");
		menu.Map = mapRoot;

		// Page maps: one button per map, named by its global index.
		menu.map = new GameObject[pages];
		// Every page gets five map buttons even past the last map, so with 6 maps page1 holds
		// buttons 5 to 9, though only map 5 has a sub_map.
		for (int p = 0; p < pages; p++) {
			GameObject page = UI.Child(mapRoot, "page" + p, false);
			menu.map[p] = page;
			for (int k = 0; k < MapsPerPage; k++) {
				// Page 1, slot 2 gives the button name 7. The slots sit at x = -400, -200, 0, 200
				// and 400.
				GameObject step = UI.Button(page, (p * MapsPerPage + k).ToString(), root, "map_click");
				step.transform.localPosition = new Vector3(200 * k - 400, 0, 0);
				UI.Child(step, "bt");
				UI.Sprite(step, "cloud", "cloud");
				GameObject mainStar = UI.Child(step, "main_star", false);
				// A hidden main_star group whose star child carries a UISlider.
				UI.Child(mainStar, "star").AddComponent<UISlider>();
			}
		}

		// Stage maps: 20 stage buttons each, named by the global 0-based stage index; hidden until the map has opened.
		for (int m = 0; m < maps; m++) {
			// D3 pads the index, so map 7 is named sub_map007.
			GameObject sub = UI.Child(mapRoot, string.Format("sub_map{0:D3}", m), false);
			for (int n = 0; n < StagesPerMap; n++) {
				// The index is global and 0-based: map 2, slot 5 gives s = 45, a button named
				// stage045 and labelled 46.
				int s = m * StagesPerMap + n;
				GameObject stage = UI.Button(sub, string.Format("stage{0:D3}", s), stageControl, "Click_Sub_Map", false);
				stage.transform.localPosition = StagePosition(n);
				UI.Label(stage, "stage_num", (s + 1).ToString());
				// The star group and its three staron sprites start hidden, as does stage_on
				// below.
				GameObject star = UI.Child(stage, "star", false);
				for (int k = 1; k <= 3; k++) {
					UI.Sprite(star, "staron_" + k, "staron", false);
				}
				UI.Sprite(stage, "stage_on", "stage_on", false);
			}
		}

		// The avatar's walk from stage to stage: path move0N for map slot N, node n at stage n.
		GameObject paths = UI.Child(root, "paths");
		for (int k = 0; k < MapsPerPage; k++) {
			// All five paths are components on the one paths object and get the same twenty nodes,
			// so only their names differ.
			iTweenPath path = paths.AddComponent<iTweenPath>();
			path.pathName = "move0" + k;
			path.nodes = new List<Vector3>();
			for (int n = 0; n < StagesPerMap; n++) {
				path.nodes.Add(StagePosition(n));
			}
		}
	}

	// Stages wind up the map in rows of five.
	static Vector3 StagePosition(int n)
	{
		int row = n / 5;
		// Rows alternate direction: even rows run left to right and odd rows right to left. n = 7
		// gives row 1, column 4 - 2 = 2, position (0, -80, 0); n = 19 gives row 3, column 0,
		// position (-240, 240, 0).
		int column = row % 2 == 0 ? n % 5 : 4 - n % 5;
		return new Vector3(120 * column - 240, 160 * row - 240, 0);
	}

	static void Popups(GameObject popupControl, P_Control p, Main_Menu menu, GameObject root)
	{
		// popup_list starts as an empty string, and pop_up starts hidden along with everything
		// under it.
		p.popup_list = string.Empty;
		GameObject popUp = UI.Child(popupControl, "pop_up", false);
		p.pop_up = popUp;
		// Here the backdrop gets no click handler.
		UI.Sprite(popUp, "back", "back", false);

		StageStart(popUp, popupControl, p, menu);
		// Its close button sends Item_shop to P_Control instead of back_Button.
		UI.ItemShop(UI.Popup(popUp, "item_shop", popupControl, "Item_shop"), popupControl, p);
		Lists(popUp, popupControl, menu);
		Settings(popUp, popupControl, p);
		Fortune(popUp, popupControl);

		GameObject coupon = Popup(popUp, "coupon", popupControl);
		// The input box carries both a UIInput and a click that sends getCoupon_str; ok sends
		// coupon_ok.
		p.inputBox = UI.Child(coupon, "input");
		p.inputBox.AddComponent<UIInput>();
		UI.Wire(p.inputBox, popupControl, "getCoupon_str");
		UI.Button(coupon, "ok", popupControl, "coupon_ok");

		UI.ItemOpen(Popup(popUp, "itemopen", popupControl));
		UI.Help(Popup(popUp, "help", popupControl), popupControl);
		UI.EnergyShop(Popup(popUp, "shop_energy", popupControl), popupControl);
		UI.DiaShop(Popup(popUp, "Buy_Dia", popupControl), popupControl);

		GameObject timebonus = Popup(popUp, "timebonus", popupControl);
		UI.Button(timebonus, "ok", popupControl, "timebonus_yes_no");
		UI.Button(timebonus, "no", popupControl, "timebonus_yes_no");

		// Achievements need Play Games: the pressed button hides itself (P_Control.Google_Login).
		GameObject challenges = Popup(popUp, "challenges", popupControl);
		UI.Label(challenges, "noData", "No data", false);
		UI.Button(challenges, "Google", popupControl, "Google_Login");
		GameObject notice = Popup(popUp, "notice", popupControl);
		UI.Texture(notice, "notice_img");
		UI.Button(notice, "web", popupControl, "login_pop_notice_web");
		UI.Button(notice, "dontshow", popupControl, "dontshow_toggle");

		GameObject vungle = Popup(popUp, "vungle_mine", popupControl);
		UI.Button(vungle, "ok", popupControl, "vungle_mine_ok");
		// ads targets Main_Menu on root, while ok goes to P_Control; vungle_reward holds only its
		// text.
		UI.Button(vungle, "ads", root, "vungle_ad");
		UI.Label(Popup(popUp, "vungle_reward", popupControl), "text", "Reward received.");

		GameObject couponSuccess = Popup(popUp, "coupon_success", popupControl);
		// One hidden label per code, named text_ followed by the code.
		foreach (string code in new[] { "7000", "7010", "0000" }) {
			UI.Label(couponSuccess, "text_" + code, "Coupon " + code, false);
		}

		// Popups with only a text and the close button.
		foreach (string name in new[] { "dailyreward", "download", "timebonus_close", "Stage_Lock", "signup" }) {
			// Each of these popups shows its own name as its text.
			UI.Label(Popup(popUp, name, popupControl), "text", name);
		}

		// The server error label sits under P_Control, hidden.
		UI.ServerError(popupControl);
	}

	// A hidden popup under pop_up whose close button calls P_Control.back_Button (it closes the open one).
	static GameObject Popup(GameObject popUp, string name, GameObject popupControl)
	{
		return UI.Popup(popUp, name, popupControl, "back_Button");
	}

	static void StageStart(GameObject popUp, GameObject popupControl, P_Control p, Main_Menu menu)
	{
		GameObject start = Popup(popUp, "stage_start", popupControl);
		p.stage_label = UI.Label(start, "stage_label");
		p.clear_stage = UI.Label(start, "clear_stage");

		// Both goal groups are built inactive, and the move and time labels and the facebook
		// button start hidden.
		UI.Goals(start, false);
		UI.Label(start, "move_text", "Moves", false);
		UI.Label(start, "time_text", "Time", false);
		UI.Button(start, "facebook", popupControl, "facebook_Login", false);
		UI.Button(start, "bt_start", popupControl, "Game_Start");

		p.Start_item = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			// Items are tagged 1 to 4 and carry I_Main. The item and its bt_buy child both send
			// Item_Select to the item, each passing itself as the button.
			GameObject item = UI.ItemButton(start, "start_item" + (i + 1), i + 1);
			UI.Button(item, "bt_buy", item, "Item_Select");
			UI.Label(item, "text", "", false);
			UI.Sprite(item, "text_bg", "text_bg", false);
			UI.Sprite(item, "lock", "lock");
			p.Start_item[i] = item;
		}

		// Star_obj[2] holds only the three star sprites; [0] and [1] are the effects the game scene spawns.
		GameObject stars = UI.Child(start, "stars");
		p.Star_Trans_arr = new Transform[3];
		for (int k = 1; k <= 3; k++) {
			UI.Sprite(stars, "staron_" + k, "staron");
			p.Star_Trans_arr[k - 1] = UI.Child(start, "star_trans" + k).transform;
		}
		p.Star_obj = new GameObject[] {
			Host.Asset("star_on_effect", go => UI.Sprite(go, "effect", "star_on")),
			Host.Asset("star_effect", go => UI.Sprite(go, "effect", "star")),
			stars
		};
		p.Start_lightning = Host.Asset("Start_lightning", go => UI.Sprite(go, "lightning", "lightning"));

		GameObject ranking = UI.Child(start, "ranking");
		// Five hidden ranking rows, row1 to row5, each with id, rank and score labels and a photo
		// texture; ranking_obj keeps them in order.
		menu.ranking_obj = Rows(ranking, 5, (row, n) => {
			UI.Label(row, "user_id_text");
			UI.Label(row, "rank_text");
			UI.Label(row, "user_score_text");
			UI.Texture(row, "photo_none");
		});
	}

	// Mail, friends and invite lists.
	static void Lists(GameObject popUp, GameObject popupControl, Main_Menu menu)
	{
		GameObject messages = Popup(popUp, "messages", popupControl);
		UI.Label(messages, "noData", "No mail", false);
		// acceptall starts hidden and shares messages_button with each row's button, which is
		// named by its 1-based row number.
		UI.Button(messages, "acceptall", popupControl, "messages_button", false);
		menu.post_obj = Rows(messages, 5, (row, n) => {
			UI.Texture(row, "user_photo");
			UI.Label(row, "text_item");
			UI.Label(row, "text_date");
			UI.Button(row, n.ToString(), popupControl, "messages_button");
		});

		GameObject friends = Popup(popUp, "friends", popupControl);
		UI.Label(friends, "noData", "No friends", false);
		UI.Label(friends, "Fri_noData", "No friends playing", false);
		UI.Button(friends, "facebook", popupControl, "facebook_Login", false);
		UI.Button(friends, "invite", popupControl, "life_send", false);
		// Each row hides its send button, named by row number, inside a hidden bt_on group next to
		// a hidden bt_off sprite; the invite button sends life_send too.
		menu.friend_obj = Rows(friends, 6, (row, n) => {
			UI.Button(UI.Child(row, "bt_on", false), n.ToString(), popupControl, "life_send");
			UI.Sprite(row, "bt_off", "sent", false);
			UI.Texture(row, "user_photo");
		});

		GameObject invite = Popup(popUp, "invite", popupControl);
		UI.Label(invite, "noData", "No one to invite", false);
		UI.Button(invite, "facebook", popupControl, "facebook_Login", false);
		UI.Button(invite, "all", popupControl, "invite_send");
		// The row buttons sit in a hidden bt group and, like all, send invite_send.
		menu.invite_obj = Rows(invite, 6, (row, n) => {
			UI.Button(UI.Child(row, "bt", false), n.ToString(), popupControl, "invite_send");
			UI.Texture(row, "user_photo");
		});
	}

	// Hidden list rows row1..rowN; fill gets each row and its 1-based number.
	static GameObject[] Rows(GameObject parent, int count, System.Action<GameObject, int> fill)
	{
		// Rows are built in order and filled at once, so fill gets row i + 1 already parented and
		// hidden.
		GameObject[] rows = new GameObject[count];
		for (int i = 0; i < count; i++) {
			rows[i] = UI.Child(parent, "row" + (i + 1), false);
			fill(rows[i], i + 1);
		}
		return rows;
	}

	static void Settings(GameObject popUp, GameObject popupControl, P_Control p)
	{
		GameObject setting = Popup(popUp, "setting", popupControl);
		foreach (string name in new[] { "help", "faceicon" }) {
			UI.Button(setting, name, popupControl, "Setting");
		}
		GameObject google = UI.Child(setting, "sns_google");
		UI.Button(google, "google_login", popupControl, "Setting");
		UI.Button(google, "google_logout", popupControl, "Setting", false);
		GameObject facebook = UI.Child(setting, "sns_facebook");
		UI.Button(facebook, "facebook_login", popupControl, "Setting");
		UI.Button(facebook, "facebook_logout", popupControl, "Setting", false);
		// setting_obj holds [0] the popup, [1] the Google group and [2] the Facebook group. In
		// each group login starts shown and logout hidden, and every settings button sends
		// Setting.
		p.setting_obj = new GameObject[] { setting, google, facebook };

		// The language button shows the flag of the current language (Setting_Button).
		GameObject language = UI.Button(setting, "language", popupControl, "Setting");
		// One hidden flag sprite per language, named by its code.
		foreach (string lan in Languages) {
			UI.Sprite(language, lan, "flag_" + lan, false);
		}
		// Each pair is [0] on, shown, and [1] off, hidden, and both send Setting.
		p.music = UI.Toggle(setting, "music", popupControl, "Setting");
		p.sound = UI.Toggle(setting, "sound", popupControl, "Setting");
		p.vibration = UI.Toggle(setting, "vibration", popupControl, "Setting");

		GameObject choose = Popup(popUp, "choose_language", popupControl);
		// The check group holds one hidden check per language, and each bt_ button sends
		// choose_lan.
		GameObject check = UI.Child(choose, "check");
		foreach (string lan in Languages) {
			UI.Sprite(check, lan, "check", false);
			UI.Button(choose, "bt_" + lan, popupControl, "choose_lan");
		}
	}

	// The fortune cookie steps (P_Control.fortunecookie): intro free/paid, choice, cookie animation, reward.
	static void Fortune(GameObject popUp, GameObject popupControl)
	{
		// Built with Child rather than Popup, so it has no back_Button close; its own bt_close
		// sends fortune_exit and starts hidden.
		GameObject fortune = UI.Child(popUp, "fortunecookie", false);
		UI.Button(fortune, "bt_close", popupControl, "fortune_exit", false);
		// Its method takes an optional bool, so NGUI calls it through the button's click delegate (as "again" below).
		UI.Notify(UI.Child(fortune, "fortune_scene_1", false), "free", popupControl.GetComponent<P_Control>(), "fortunecookie");
		// The buy button of the fourth step sends fortune_notFree.
		UI.Button(UI.Child(fortune, "fortune_scene_4", false), "buy", popupControl, "fortune_notFree");
		UI.Sprite(fortune, "cookie_choice", "cookie_choice", false);
		GameObject choose = UI.Child(fortune, "fortune_scene_2", false);
		GameObject animation = UI.Child(fortune, "choose_cookie_ani", false);
		// The cookies are tagged 0 to 2 and share fortune_click; their opening sprites start
		// hidden.
		for (int i = 0; i < 3; i++) {
			UI.Button(choose, "cookie" + i, popupControl, "fortune_click", true, i.ToString());
			UI.Sprite(animation, "choose_cookie0" + i, "cookie_open", false);
		}
		UI.Notify(UI.Child(fortune, "fortune_scene_3", false), "again", popupControl.GetComponent<P_Control>(), "fortunecookie");
		// Fourteen hidden reward groups, get_item0 to get_item13, each with two hidden sprites of
		// the same picture.
		for (int i = 0; i < 14; i++) {
			GameObject item = UI.Child(fortune, "get_item" + i, false);
			UI.Sprite(item, "first", "get_item" + i, false);
			UI.Sprite(item, "second", "get_item" + i, false);
		}
	}
}
