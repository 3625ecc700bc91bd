/*
 * Drives every popup window and most button handlers of the menu and game screens through one
 * shared pop_up root. Each popup method toggles its own child of pop_up: a shown child is hidden
 * and popup_list is cleared, a hidden child is shown and popup_list is set to its key. Then the
 * root's visibility is matched to whether popup_list is empty. Exit reads popup_list to close
 * whichever popup is open, then moves on through the login popup queue in User_Info. Purchases,
 * friend lists, rankings and rewards go out through Net_Control, whose results come back into the
 * setting and result methods here.
 */
using SimpleJSON;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keys used in popup_list: stage_start, item_shop, life, dia, event, mail, friends, invite,
/// achievement, setting, help, Stage_Lock, challenges, choose_language, itemopen, dailyreward,
/// coupon, notice, vungle_mine, vungle_reward, coupon_success, timebonus, timebonus_close,
/// fortunecookie and signup. Exit switches on these same strings, so a new popup needs a matching
/// case there.
/// </summary>
public class P_Control : MonoBehaviour
{
	
	static P_Control _instance;
	
	/// <summary>
	/// Lazy singleton. It returns the cached instance, else the first P_Control found in the scene,
	/// else one on a new empty GameObject. A created one has no inspector references, so pop_up and
	/// the button arrays stay null on it.
	/// </summary>
	public static P_Control Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(P_Control)) as P_Control;
				if(_instance == null)
				{
					_instance = new GameObject("P_Control").AddComponent<P_Control>();
				}
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Clearing the cache on quit stops Instance from handing back a destroyed component.
	/// </summary>
	public virtual void OnApplicationQuit()
	{
		_instance = null;
	}
	/// <summary>
	/// Language code picked in Setting_Button from User_Info.user_LANGUAGE. choose_language uses it
	/// to tick the current choice, so it only holds a value once the settings popup has been
	/// opened.
	/// </summary>
	private string languages=string.Empty;
	/// <summary>
	/// Parsed mission table. Start sets it and stage_start reads it by "Mission" → "Stage_N" →
	/// Type/Max/Target.
	/// </summary>
	private JSONNode jsLoad_data = null;
	
	/// <summary>
	/// Each of these toggle arrays holds two buttons. Index 0 is shown while the matching
	/// User_Info.Setting flag is true, and index 1 while it is false.
	/// </summary>
	public UIButton[] music;
	public UIButton[] sound;
	public UIButton[] vibration;
	public UILabel price;
	public GameObject[] item;
	public GameObject[] Start_item;
	public UILabel title;
	public UILabel explain;
	public UILabel stage_label;
	public UILabel clear_stage;
	public GameObject[] friend;

	

	
	/// <summary>
	/// Key of the popup now on screen, or empty when none is. Exit, Update and DownFriendPic branch
	/// on it, so each popup method must set or clear it in step with its own child.
	/// </summary>
	public string popup_list ;
	public bool subPOP = false;
	public GameObject pop_up;
	
	public GameObject Start_lightning;
	public Transform[] Star_Trans_arr;
	public GameObject[] Star_obj;
	/// <summary>
	/// Blocks a second Game_Start while the start effect is running. stage_start resets it each
	/// time it opens.
	/// </summary>
	private bool start_check = false;
	
	
	/// <summary>
	/// Last login state applied to the settings buttons: [0] for Google and [1] for Facebook.
	/// Update compares it with User_Info and refreshes the login/logout buttons only on a change.
	/// </summary>
	private bool[] sns_login = new bool[2];
	/// <summary>
	/// When true, closing the notice records it in User_Info.dontShow. dontshow_toggle flips it.
	/// </summary>
	private bool dontshow = true;

	/// <summary>
	/// Sets the global state to 2, loads the mission data, opens the first queued login popup and
	/// caches the coupon input field.
	/// </summary>
	void Start ()
	{

		Variable.All_State = 2;
		
		// Both flags start as the negation of the live login state, so the first Update in
		// MenuScene sees a difference and sets the login/logout buttons.
		sns_login[0] = !User_Info.GOOGLE_LOGIN;
		sns_login[1] = !User_Info.FACEBOOK_LOGIN;	

		// readFile is called before jsRoot is read, so jsLoad_data holds the mission file's tree.
		JSON_Parsing.Instance.readFile("mission.json");
		jsLoad_data = Variable.Instance.jsRoot;
		

		// Only the head of the login queue is shown here. Exit removes entries and shows the next
		// one.
		if(User_Info.Login_POP_LIST.Count>0){
			login_popup();
		}
		

		if(inputBox != null){
			uiinput = inputBox.GetComponent<UIInput>();
		}


	}
	
	/// <summary>
	/// Row chosen in invite_send: -1 for "all", or the 0-based row of a single invite.
	/// </summary>
	public int invite_index = 0;
	public GameObject[] setting_obj;
	public int item_open_index= 0;
	
	private int help_view = 0;
	public GameObject inputBox = null;
	public bool Did_attach = false;

	public bool timebonus_ing = false;
	public int fortune_depth = 0;
	/// <summary>
	/// Slot won in the fortune game, used as the N in "get_itemN". -1 means no result yet.
	/// </summary>
	public int fortune_reward = -1;
	private bool fortune_ing = false;
	/// <summary>
	/// Cookie chosen by the player, parsed from the clicked object's tag in fortune_click. It
	/// selects the "choose_cookie0N" child.
	/// </summary>
	private int fortune_index = 0;
	private bool fortune_free = false;

	private UIInput uiinput =null;
	/// <summary>
	/// Runs every frame. It copies the coupon text, shows the server error panel while
	/// connect_server is "N", keeps the settings login buttons in line with the login state in
	/// MenuScene, and resumes the fortune popup once nothing else is open.
	/// </summary>
	void Update ()
	{
		// Only non-empty input is copied, so clearing the field keeps the last typed coupon in
		// User_Info.coupon_str.
		if(uiinput != null && uiinput.value != string.Empty){
			Util.Debug_PJO("   uiinput   Update " + uiinput.value);
			User_Info.coupon_str= uiinput.value;
		}

		// With no network and no-network mode on, the state is forced to "Y", so the error panel
		// below never shows in that mode.
		if(!User_Info.Connect_Network && User_Info.no_Network_Mode){
			User_Info.connect_server = "Y";	
		}
		if(User_Info.connect_server == "N")
		{
			Util.OBJ_FindChild(gameObject, "serverERROR").gameObject.SetActive (true);
		}
		else 
		{
			// Each pair of branches runs only when the flag has changed since the last applied
			// value and the scene is MenuScene. setting_obj[2] holds the Facebook buttons and
			// setting_obj[1] the Google ones.
			if(sns_login[1] != User_Info.FACEBOOK_LOGIN && User_Info.FACEBOOK_LOGIN && Application.loadedLevelName == "MenuScene" )
			{
				setting_obj[2].transform.FindChild("facebook_logout").gameObject.SetActive(true);
				setting_obj[2].transform.FindChild("facebook_login").gameObject.SetActive(false);
				sns_login[1] =User_Info.FACEBOOK_LOGIN;
			}
			else if(sns_login[1] != User_Info.FACEBOOK_LOGIN && !User_Info.FACEBOOK_LOGIN && Application.loadedLevelName == "MenuScene" )
			{
				setting_obj[2].transform.FindChild("facebook_logout").gameObject.SetActive(false);
				setting_obj[2].transform.FindChild("facebook_login").gameObject.SetActive(true);
				sns_login[1] =User_Info.FACEBOOK_LOGIN;
			}
			if(sns_login[0] != User_Info.GOOGLE_LOGIN && User_Info.GOOGLE_LOGIN && Application.loadedLevelName == "MenuScene" )
			{
				setting_obj[1].transform.FindChild("google_logout").gameObject.SetActive(true);
				setting_obj[1].transform.FindChild("google_login").gameObject.SetActive(false);
				sns_login[0] =User_Info.GOOGLE_LOGIN;
			}
			else if(sns_login[0] != User_Info.GOOGLE_LOGIN && !User_Info.GOOGLE_LOGIN && Application.loadedLevelName == "MenuScene" )
			{
				setting_obj[1].transform.FindChild("google_logout").gameObject.SetActive(false);
				setting_obj[1].transform.FindChild("google_login").gameObject.SetActive(true);
				sns_login[0] =User_Info.GOOGLE_LOGIN;
			}
			
			
			
			
			// Resumes the fortune popup after another popup (for example the diamond shop) closed
			// over it. It waits while connect_server is "C".
			if(fortune_ing && popup_list == string.Empty && User_Info.connect_server != "C")
			{
				// If no reward came back while the first screen was open, depth drops to 0 so
				// fortunecookie redraws the start screen instead of moving to the cookie choice.
				if(fortune_reward == -1 && fortune_depth ==1)
				{
					fortune_depth = 0;
				}
				fortunecookie();
			}
		}
	}
	
	
	


	////////////////////////////////////// Button Fnction
	
	public void Game_Start()
	{
		// First branch: enough lives and none taken for this play yet, so now_life is marked and
		// the game starts. Second branch: a life is already taken, so the game starts without
		// checking the count. Third branch: too few lives, so the start popup is closed and the
		// life shop opened. The two starting branches differ only in setting now_life.
		if(User_Info.life >= User_Info.start_life && !User_Info.now_life && !start_check){
			Util.PlaySound(User_Info.Sound.sound[20]);
			start_check = true;
			User_Info.now_life = true;
			GameObject obj = Instantiate(Start_lightning,Vector3.zero,Quaternion.identity) as GameObject;
			obj.transform.parent = pop_up.transform.FindChild("stage_start").transform;
			obj.transform.localScale = new Vector3(1f,1f,1f);
			obj.transform.localPosition = new Vector3(1f,1f,1f);
			StartCoroutine("LoadGameScene",obj);
		}
		else if(User_Info.now_life && !start_check){
			Util.PlaySound(User_Info.Sound.sound[20]);
			start_check = true;
			GameObject obj = Instantiate(Start_lightning,Vector3.zero,Quaternion.identity) as GameObject;
			obj.transform.parent = pop_up.transform.FindChild("stage_start").transform;
			obj.transform.localScale = new Vector3(1f,1f,1f);
			obj.transform.localPosition = new Vector3(1f,1f,1f);
			StartCoroutine("LoadGameScene",obj);
		}
		else if(User_Info.life < User_Info.start_life && !User_Info.now_life){
			stage_start();
			Life_Buy();
		}
	}	
	
	
	
	
	/// <summary>
	/// Keeps the start effect on screen for half a second before it is destroyed and LoadScene is
	/// loaded with GameScene queued as the next scene.
	/// </summary>
	private IEnumerator LoadGameScene(GameObject obj){
		yield return new WaitForSeconds(0.5f);
		Destroy(obj);
		User_Info.next_scene = "GameScene";
		Application.LoadLevel("LoadScene");
	}
	
	public void back_Button(){
		Variable.All_State = 2;
		Exit();
	}
	
	/// <summary>
	/// In-game pause menu. Setting indices are [0] sound, [1] music and [2] vibration. A button
	/// named "..._on" is the one shown while the option is on, so pressing it turns the option off.
	/// </summary>
	public void pause_Button(GameObject _obj){
		switch(_obj.name){
			case "music_on":
				music[0].gameObject.SetActive(false);
				music[1].gameObject.SetActive(true);
				User_Info.Setting[1] = false;
				Util.StopMusic(User_Info.Setting[1]);
				break;
			case "music_off":
				music[0].gameObject.SetActive(true);
				music[1].gameObject.SetActive(false);
				User_Info.Setting[1] = true;
				Util.StopMusic(User_Info.Setting[1]);
				break;
			
			case "sound_on":
				sound[0].gameObject.SetActive(false);
				sound[1].gameObject.SetActive(true);
				User_Info.Setting[0] = false;
				
				
				break;
			case "sound_off":
				sound[0].gameObject.SetActive(true);
				sound[1].gameObject.SetActive(false);
				User_Info.Setting[0] = true;
				break;
				
			// Restart clears now_life, so a life is taken again on the next start. With no lives
			// left it goes back to the menu instead of the game.
			case "restart":
				User_Info.compulsion = true;
				User_Info.now_life = false;
				if(User_Info.life==0){
					User_Info.next_scene = "MenuScene";
				}
				else if(User_Info.life>0){
					User_Info.next_scene = "GameScene";
				}
				Application.LoadLevel("LoadScene");
				break;
			
			case "vibration_on":
				vibration[0].gameObject.SetActive(false);
				vibration[1].gameObject.SetActive(true);
				User_Info.Setting[2] = false;
				break;
			case "vibration_off":
				vibration[0].gameObject.SetActive(true);
				vibration[1].gameObject.SetActive(false);
				User_Info.Setting[2] = true;
				break;
			
			case "map":
				User_Info.now_life = false;
				User_Info.compulsion = true;
				User_Info.next_scene = "MenuScene";
				Application.LoadLevel("LoadScene");
				break;
				
			
			// Closes the game's own popup before opening help in this object's pop_up.
			case "help":
				G_Main.Instance.Exit();
				Help_popup();
				break;
			case "resume":
				G_Main.Instance.pause();
				break;
		}
		
		
		// Settings are saved only for the six toggle buttons, not for navigation buttons.
		if(_obj.name == "music_on" || _obj.name == "music_off"  ||
			_obj.name == "sound_off" || _obj.name == "sound_on"  ||
			_obj.name == "vibration_on" || _obj.name == "vibration_off" ){
			Util.SetSetting();
		}
		Util.PlaySound(User_Info.Sound.sound[20]);
	}
	
	/// <summary>
	/// Buttons on the out-of-moves / out-of-time screen. result_re_val holds the costs: [1]
	/// diamonds for more moves, [3] diamonds for more time, [0] and [2] lives needed to retry a
	/// moves or timed stage.
	/// </summary>
	public void noTimeMove_Button(GameObject _obj){
		G_Main.Instance.button_Exit = false;
		switch(_obj.name){
			case "bt_moremin":
				// Did_attach stops a second purchase while connect_server is "C". With any other
				// state the request is sent again.
				if(User_Info.diamond >= User_Info.result_re_val[3] && (User_Info.connect_server != "C" || !Did_attach)){
					Did_attach = true;
					Util.PlaySound(User_Info.Sound.sound[20]);
					Net_Control.Instance.PostDid_attach("time");
				}
				else if(User_Info.diamond < User_Info.result_re_val[3]){
					G_Main.Instance.Exit();
					Dia_Buy();
				}
				break;
			
			case "bt_moremoves":
				if(User_Info.diamond >= User_Info.result_re_val[1] && (User_Info.connect_server != "C" || !Did_attach)){
					Did_attach = true;
					Net_Control.Instance.PostDid_attach("move");
					Util.PlaySound(User_Info.Sound.sound[20]);
				}
				else if(User_Info.diamond < User_Info.result_re_val[1]){
					G_Main.Instance.Exit();
					Dia_Buy();
				}
				break;
			
			case "bt_moveretry":
				// A retry with a life already taken reloads at once. Otherwise it needs at least
				// result_re_val[0] lives and marks now_life, and with fewer lives it opens the
				// life shop.
				if(User_Info.now_life){
					Util.PlaySound(User_Info.Sound.sound[20]);
					G_Main.Instance.Exit();
					User_Info.next_scene = "GameScene";
					Application.LoadLevel("LoadScene");
				}
				 
				else if(User_Info.life >= User_Info.result_re_val[0] && !User_Info.now_life){
					Util.PlaySound(User_Info.Sound.sound[20]);
					User_Info.now_life = true;
					G_Main.Instance.Exit();
					User_Info.next_scene = "GameScene";
					Application.LoadLevel("LoadScene");
				}
				else{
					G_Main.Instance.Exit();
					Life_Buy();
				}
				break;
			case "bt_timeretry":
				if(User_Info.now_life){
					Util.PlaySound(User_Info.Sound.sound[20]);
					G_Main.Instance.Exit();
					User_Info.next_scene = "GameScene";
					Application.LoadLevel("LoadScene");
				}
				else if(User_Info.life >= User_Info.result_re_val[2] && !User_Info.now_life){
					Util.PlaySound(User_Info.Sound.sound[20]);
					User_Info.now_life = true;
					G_Main.Instance.Exit();
					User_Info.next_scene = "GameScene";
					Application.LoadLevel("LoadScene");
				}
				else{
					G_Main.Instance.Exit();
					Life_Buy();
				}
				break;
			
		}
		
	}
	
	/// <summary>
	/// Buttons on the stage-clear screen. "bt_back" replays the same stage.
	/// </summary>
	public void StageClear_Button(GameObject _obj){
		G_Main.Instance.button_Exit = false;
		switch(_obj.name){
			case "bt_back":
				User_Info.next_scene= "GameScene";
				Application.LoadLevel("LoadScene");
				break;
			
			case "next":
				
				
				// Clearing the stage just before lastStage returns to the map with Gaming_map_open
				// set, rather than loading the next stage. Example: lastStage 10, select_stage 9 →
				// select_stage becomes 10 and MenuScene loads. With select_stage 5 it becomes 6
				// and GameScene loads.
				if(User_Info.select_stage == User_Info.lastStage - 1){
					User_Info.select_stage = User_Info.lastStage;
					User_Info.Gaming_map_open = true;
					User_Info.next_scene = "MenuScene";
					Application.LoadLevel("LoadScene");
				}else{
					User_Info.Gaming_map_open = false;
					User_Info.select_stage++;
					User_Info.next_scene= "GameScene";
					Application.LoadLevel("LoadScene");
				}
				break;
			
		}
		Util.PlaySound(User_Info.Sound.sound[20]);
	}
	
	
	
	
	
	/// <summary>
	/// Shows only the item panel at I_Control's item_index and, while pop_up is visible, writes
	/// that item's diamond price into the shop label.
	/// </summary>
	public void Item_popup_Setting(){
		
	
		for(int i = 0 ; i < item.Length ;i++){
			item[i].SetActive(false);
		}
		
		item[I_Control.Instance.item_index].SetActive(true);
		
		if(pop_up.activeSelf){
			GameObject obj = Util.FindChild("item_shop","price",true);
			Util.Draw_UILabel_Text(obj,2,User_Info.item_buy_val[I_Control.Instance.item_index]);
		}
	}
	
	/// <summary>
	/// Buys the selected item if the diamonds cover its price. Otherwise it swaps to the diamond
	/// shop. Both paths do nothing while connect_server is "C".
	/// </summary>
	public void Click_Buy(GameObject obj){
		Util.Select_FindChild_List(obj,true);

		Util.Debug_PJO(",,,,,,,,,,,,,,,,,, obj... " +  I_Control.Instance.item_index);
		
		if(Application.loadedLevelName == "MenuScene"){
			if(User_Info.item_buy_val[I_Control.Instance.item_index] <= User_Info.diamond && User_Info.connect_server != "C"){
				Util.PlaySound(User_Info.Sound.sound[20]);
				Net_Control.Instance.PostITEM_LIFE_DIA("ITEM");
			}
			else if(User_Info.connect_server != "C")	{
				Item_shop();
				stage_start();
				Dia_Buy();
			}
		}
		else{
			if(User_Info.item_buy_val[I_Control.Instance.item_index] <= User_Info.diamond && User_Info.connect_server != "C"){
				Util.PlaySound(User_Info.Sound.sound[3]);
				Net_Control.Instance.PostITEM_LIFE_DIA("ITEM");
			}
			else if(User_Info.connect_server != "C"){
				G_Main.Instance.Item_shop();
				Dia_Buy();
			}
		}		
	}
	
	/// <summary>
	/// Called after an item purchase. In the menu it shows owned counts on the start screen's four
	/// item slots and closes the item shop. In game it updates the bought item's counter and closes
	/// the game popup.
	/// </summary>
	public void item_buy_setting(){
		if(Application.loadedLevelName == "MenuScene"){
			for(int i = 0 ; i < 4 ;i ++){
				if(User_Info.item[i] !=0){
					Start_item[i].transform.FindChild("bt_buy").gameObject.SetActive(false);
					Start_item[i].transform.FindChild("text").gameObject.SetActive(true);
					Start_item[i].transform.FindChild("text_bg").gameObject.SetActive(true);
					Start_item[i].transform.FindChild("text").GetComponent<UILabel>().text = User_Info.item[i].ToString();
				}
			}
			Item_shop();
		}
		else{
			// Util.string_connect(1) formats the value placed in Util.inttostring[0]. The same
			// pair is used for every numeric label below.
			Util.inttostring[0] = User_Info.item[I_Control.Instance.item_index];
			
			G_Main.Instance.item_text[I_Control.Instance.item_index].text = Util.string_connect(1);
			G_Main.Instance.Exit();
		}
	}
	
	/// <summary>
	/// Settings popup buttons. The sound, music and vibration cases repeat pause_Button's logic for
	/// the menu's settings popup.
	/// </summary>
	public void Setting(GameObject obj){
		switch(obj.name){
		
			case "help":
				Exit();
				Help_popup();
				break;
			
			case "faceicon":
				Application.OpenURL("https://www.facebook.com/examplegamepage");
				break;
		
			
			case "facebook_logout":
				Util.consolbase.CallFBLogout();
				Main_Menu.Instance.facebook_LogOUT();
				break;	
			
			case "facebook_login":
				Util.facebook_Login();
				break;	
		
			
			case "google_logout":
				User_Info.GOOGLE_LOGIN = false;	
				User_Info.user_GOOGLE = string.Empty;
				Util.SetSetting();
				Util.Debug_PJO("P_Control User_Info.GOOGLE_LOGIN  : "+ User_Info.GOOGLE_LOGIN); 
				((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
				break;	
			
			case "google_login":
				GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
				GooglePlayGames.PlayGamesPlatform.Activate();
				GoogleGameService.Instance.Initialize();
				
				break;
			
			
			case "language":
				Exit();
				choose_language();
				break;
		
			
			case "music_on":
				music[0].gameObject.SetActive(false);
				music[1].gameObject.SetActive(true);
				User_Info.Setting[1] = false;
				Util.StopMusic(User_Info.Setting[1]);
				break;
			case "music_off":
				music[0].gameObject.SetActive(true);
				music[1].gameObject.SetActive(false);
				User_Info.Setting[1] = true;
				Util.StopMusic(User_Info.Setting[1]);
				break;
			
			case "sound_on":
				sound[0].gameObject.SetActive(false);
				sound[1].gameObject.SetActive(true);
				User_Info.Setting[0] = false;
				break;
			case "sound_off":
				sound[0].gameObject.SetActive(true);
				sound[1].gameObject.SetActive(false);
				User_Info.Setting[0] = true;
				break;
		
			
			case "vibration_on":
				vibration[0].gameObject.SetActive(false);
				vibration[1].gameObject.SetActive(true);
				User_Info.Setting[2] = false;
				break;
			case "vibration_off":
				vibration[0].gameObject.SetActive(true);
				vibration[1].gameObject.SetActive(false);
				User_Info.Setting[2] = true;
				break;

		}
		
		if(obj.name == "music_on" || obj.name == "music_off" ||
			obj.name == "sound_off" || obj.name == "sound_on"  ||
			obj.name == "vibration_on" || obj.name == "vibration_off" ){
			Util.SetSetting();
		}
		Util.PlaySound(User_Info.Sound.sound[20]);
	}
	
	/// <summary>
	/// Maps language buttons to User_Info.user_LANGUAGE codes. The numbers are not in button order:
	/// deu is 4, rus 5, fra 6 and esp 7. The switch in Setting_Button must keep the same pairs.
	/// </summary>
	public void choose_lan(GameObject obj){
		switch(obj.name){
			case "bt_kor":
				User_Info.user_LANGUAGE = 0;
				break;
			case "bt_usa":
				User_Info.user_LANGUAGE = 1;
				break;
			case "bt_chn":
				User_Info.user_LANGUAGE = 2;
				break;
			case "bt_jpn":
				User_Info.user_LANGUAGE = 3;
				break;
			case "bt_rus":
				User_Info.user_LANGUAGE = 5;
				break;
			case "bt_deu":
				User_Info.user_LANGUAGE = 4;
				break;
			case "bt_esp":
				User_Info.user_LANGUAGE = 7;
				break;
			case "bt_fra":
				User_Info.user_LANGUAGE = 6;
				break;
		}
		Util.SetSetting();
		Exit();
		
	}
	/// <summary>
	/// A life refill costs (5 - life) × life_buy_val diamonds. Example: 2 lives and a value of 3 →
	/// 9 diamonds. Life_Buy shows the same figure.
	/// </summary>
	public void Life_Buy_click(){
		
		
		int diamond = (5- User_Info.life) * User_Info.life_buy_val;
		Util.PlaySound(User_Info.Sound.sound[20]);
		if(User_Info.diamond >= diamond){
			Net_Control.Instance.PostITEM_LIFE_DIA("LIFE");
			
			Exit();
		}
		else{
			Exit();
			Dia_Buy();
		}
		
	}
	
	/// <summary>
	/// Refreshes after a life purchase. In the menu it updates the life and diamond labels and
	/// reopens the stage start popup if the state is 3. In game it clears now_life and reloads
	/// GameScene.
	/// </summary>
	public void Life_Setting(){
		
		if(Application.loadedLevelName == "MenuScene"){
			
			Util.inttostring[0] = User_Info.life;
			Main_Menu.Instance.life.text =Util.string_connect(1);
			Util.inttostring[0] = User_Info.diamond;	
			Main_Menu.Instance.dia.text = Util.string_connect(1);
			
			// State 3 is set when stage_start opens. Here stage_start is called to toggle that
			// popup.
			if(Variable.All_State == 3){
				stage_start();
			}
		}
		else{
			User_Info.now_life = false;
			User_Info.next_scene = "GameScene";
			Application.LoadLevel("LoadScene");
		}
	}
	
	/// <summary>
	/// The button name is a 1-based pack number, stored 0-based in User_Info.Item_Index. A name
	/// that is not a number makes int.Parse throw.
	/// </summary>
	public void Dia_Buy_click(GameObject obj){
		int _index = int.Parse( obj.name )-1;
		Util.PlaySound(User_Info.Sound.sound[20]);
		
		User_Info.Item_Index = _index;
		
			AndroidBridge ab = new AndroidBridge();
			int aa = 0;
			User_Info.inapp_check = true;
			// Store_T picks which Android payment path is called. inapp_check is set first and
			// cleared in Inapp_result on success.
			if (User_Info.Store_T == true) {
				aa = ab.CallPaymentRequest();
			} else {
				ab.Call_Google_Inapp();
			}
	}

	/// <summary>
	/// The popup is closed first in either case. Only "ok" then opens the time bonus popup.
	/// </summary>
	public void timebonus_yes_no(GameObject obj){
			Exit();
			if(obj.name == "ok"){
				timebonus();
			}
	}
	
	/// <summary>
	/// Runs only on a successful purchase. In the menu it refreshes the diamond label and resumes
	/// an unfinished fortune game. In game, state 11 reopens the out-of-moves or out-of-time screen
	/// by stage type, and state 5 reopens the item shop.
	/// </summary>
	public void Inapp_result(bool result){
		if(result){
			User_Info.inapp_check = false;
			if(Application.loadedLevelName == "MenuScene"){
				Exit();
				Util.inttostring[0] = User_Info.diamond;
				Main_Menu.Instance.dia.text =Util.string_connect(1);
				if(fortune_ing){
					fortunecookie();
				}
			}
			else{
				Exit();
				if(Variable.Instance.Game_State == 11)
				{
					if(Variable.Instance.Stage_Info.game_type == 0)
					{
						G_Main.Instance.noMoves();
					}
					else
					{
						G_Main.Instance.noTimes();
					}
				}
				
				if(Variable.Instance.Game_State == 5)
				{
					G_Main.Instance.Item_shop();
				}
			}
			
		}
	}

	/// <summary>
	/// Claims mail rewards: -1 for "acceptall", or the number in the button's name. Requests are
	/// sent only while connect_server is "Y".
	/// </summary>
	public void messages_button(GameObject obj){
		if(obj.name == "acceptall" &&User_Info.connect_server == "Y"){	
			Net_Control.Instance.Postpost_GET(-1);
		}
		else if(User_Info.connect_server == "Y"){	
			Net_Control.Instance.Postpost_GET(int.Parse(obj.name));
		}
	}
	
	/// <summary>
	/// "invite" closes the current popup and opens the invite list. Other buttons send a life to
	/// the friend at the 0-based row taken from their name.
	/// </summary>
	public void life_send(GameObject obj){
		if(obj.name == "invite" && User_Info.connect_server == "Y"){	
			Exit();
			invite_Button();
		}
		else if(User_Info.connect_server == "Y"){	
			Net_Control.Instance.PostLife_SEND(int.Parse(obj.name)-1);
		}
	}
	
	/// <summary>
	/// "all" takes the ids of up to the first six invite rows into a fixed six-slot array. Any
	/// other button sends just the one row named (1-based) by the button.
	/// </summary>
	public void invite_send(GameObject obj){
		
		string[] _str;
		if(obj.name == "all") {
			invite_index = -1;
			int i = 0;
			_str = new string[6]; 
			for(int k= 0 ; k < Main_Menu.Instance.invite.Count ; k++){
				_str[k] = Main_Menu.Instance.invite[k][0];
				i++;
				if(i == 6){
					break;
				}
			}
			
		} else {
			_str = new string[1];
			invite_index = int.Parse(obj.name)-1;		
			_str[0] =Main_Menu.Instance.invite[invite_index][0];
		}
		
		if(User_Info.connect_server == "Y"){	
			Util.consolbase.CallInvite(_str);
		}
	}
	
	/// <summary>
	/// Hides the start screen's Facebook prompt before logging in.
	/// </summary>
	public void facebook_Login(GameObject obj){
		Exit();
		Util.OBJ_FindChild(obj,"facebook").gameObject.SetActive (false);
		
		Util.facebook_Login();

	}
	public void Google_Login(GameObject obj){
		Util.OBJ_FindChild(obj,"Google").gameObject.SetActive (false);
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		GooglePlayGames.PlayGamesPlatform.Activate();
		GoogleGameService.Instance.Initialize();
	}
	
	/// <summary>
	/// Help has 16 pages, 0 to 15, and paging wraps. Left on page 0 gives 15, right on 15 gives 0.
	/// The label shows the page 1-based, so page 15 reads "16".
	/// </summary>
	public void Help_click_page(GameObject _obj){
		if(_obj.name=="left"){
			help_view -- ;
		}else{
			help_view ++ ;
		}
		 
		if(help_view < 0){
			help_view =  15;
		}
		else if(help_view > 15){
			help_view = 0;
		}
		
		GameObject obj = pop_up.transform.FindChild("help").gameObject;
		for(int i =0 ;i < 16 ;i++ ){
			if(i==help_view){
				Util.OBJ_FindChild(obj,i.ToString()).SetActive(true);
			}
			else{
				Util.OBJ_FindChild(obj,i.ToString()).SetActive(false);
			}
		}
		Util.OBJ_FindChild(obj, "view").gameObject.transform.GetComponent<UILabel>().text = (help_view + 1).ToString();
	}
	
	
	/// <summary>
	/// Plays a video ad only if one is ready. Otherwise the button does nothing.
	/// </summary>
	public void vungle_mine_ok(){
		
		Util.Debug_PJO(" Vungle.isAdvertAvailable()    :" + Vungle.isAdvertAvailable());
		if(Vungle.isAdvertAvailable() == true){
			Vungle.playAd(false,string.Empty);
			StartCoroutine("vungle_play");
		}
	}
	/// <summary>
	/// One second after play starts, the popup is closed and the reward request is sent. This is
	/// timed and does not wait for the ad to finish.
	/// </summary>
	private IEnumerator vungle_play()
	{
		yield return new WaitForSeconds(1.0f);
		
		Exit();
		Net_Control.Instance.PostVungle_reward();
	}
	
	/// <summary>
	/// Sends the coupon text that Update copied into User_Info.coupon_str.
	/// </summary>
	public void coupon_ok(){
		
		Util.Debug_PJO("  User_Info.coupon_str  " + User_Info.coupon_str);
		
		Exit();
		Net_Control.Instance.Postcoupon_reward();
	}
	
	public void getCoupon_str(){
	}
	
	
	/// <summary>
	/// In GameScene it unlocks item buttons already opened and returns the index of an item that
	/// opens at this stage and has not been shown yet. If several match, the last one is returned;
	/// if none match, -1. In MenuScene it only sets lock/buy on the four start slots and always
	/// returns -1.
	/// </summary>
	public int item_oepn_Check(){
		int index = -1;
		for(int i = 0 ; i < User_Info.item_open_pop.Length ; i ++){

			
			if(Application.loadedLevelName == "GameScene"){
				
				if(User_Info.item_open_pop[i] == true){
					Util.OBJ_FindChild(G_Main.Instance.Item_Move_Time[i],"lock").SetActive(false);
				}
				
				if(User_Info.item_open_stage[i] == Variable.Instance.Stage_Info.stage && User_Info.item_open_pop[i] == false){
					index = i;
				}
			}
			else if(Application.loadedLevelName == "MenuScene"){
				if(i<4){	
					if(User_Info.item_open_pop[i] == true){
						Util.OBJ_FindChild(Start_item[i],"lock").gameObject.SetActive(false);
						Util.OBJ_FindChild(Start_item[i],"bt_buy").gameObject.SetActive(true);
					}else if(User_Info.item_open_pop[i] == false){
						Util.OBJ_FindChild(Start_item[i],"lock").gameObject.SetActive(true);
						Util.OBJ_FindChild(Start_item[i],"bt_buy").gameObject.SetActive(false);
					}
				}
			}
		}
		return index;
	}
	
	/// <summary>
	/// If diamond or fortune popups are open, they are closed before the coupon popup is toggled.
	/// Closing fortune with close = true ends the fortune game.
	/// </summary>
	public void coupon(){
		if(popup_list == "dia"){
			Exit(); 
		}
		else if(popup_list =="fortunecookie"){
			fortunecookie(true);
		}
		
		
		// The toggle is decided by the root's visibility, not by the coupon child's.
		if(pop_up.activeSelf){
			pop_up.transform.FindChild("coupon").gameObject.SetActive(false);
			pop_up.SetActive(false);
			popup_list = string.Empty;
		}else{
			pop_up.SetActive(true);
			pop_up.transform.FindChild("back").gameObject.SetActive(true);
			pop_up.transform.FindChild("coupon").gameObject.SetActive(true);
			popup_list = "coupon";
		}
		
	}
	
	
	
	/// <summary>
	/// Closing the daily reward also clears User_Info.Day_Bonus.
	/// </summary>
	public void dailyreward(){
		if(pop_up.transform.FindChild("dailyreward").gameObject.activeSelf){
			pop_up.transform.FindChild("dailyreward").gameObject.SetActive(false);
			popup_list = string.Empty;
			User_Info.Day_Bonus = false;
		}else{
			pop_up.transform.FindChild("back").gameObject.SetActive(true);
			pop_up.transform.FindChild("dailyreward").gameObject.SetActive(true);
			popup_list = "dailyreward";
		}
		
		// Shared ending of the toggle methods: the root is hidden when no popup key is left, and
		// shown together with its "back" child when a key is set and the root is hidden.
		if(popup_list == string.Empty){	
			pop_up.SetActive(false);
		}else if(popup_list != string.Empty && !pop_up.activeSelf){
			pop_up.SetActive(true);
			pop_up.transform.FindChild("back").gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Shows the notice for item number item_open_index + 1. Closing it sets Game_State to 7.
	/// </summary>
	public void Item_Open(){
		
		if(pop_up.activeSelf){
			GameObject obj =Util.FindChild("itemopen", (item_open_index+1).ToString(),false);
			obj.SetActive(false);
			pop_up.transform.FindChild("itemopen").gameObject.SetActive(false);
			pop_up.SetActive(false);
			popup_list = string.Empty;
			Variable.Instance.Game_State = 7;
		}else{
			pop_up.SetActive(true);
			pop_up.transform.FindChild("back").gameObject.SetActive(true);
			pop_up.transform.FindChild("itemopen").gameObject.SetActive(true);
			
		
			GameObject  obj = Util.FindChild("itemopen",(item_open_index+1).ToString(),true);
			obj.SetActive(true);
			popup_list = "itemopen";
		}
		
	}
	
	/// <summary>
	/// help_view is kept between openings, so help reopens on the last page viewed.
	/// </summary>
	public void Help_popup(){
		if(pop_up.transform.FindChild("help").gameObject.activeSelf){
			pop_up.transform.FindChild("help").gameObject.SetActive(false);
			popup_list = string.Empty;
		}else{
			Util.PlaySound(User_Info.Sound.sound[19]);		
			Util.OBJ_FindChild(pop_up.transform.FindChild("help").gameObject, "view").gameObject.transform.GetComponent<UILabel>().text =( help_view +1).ToString();	
			pop_up.transform.FindChild("help").gameObject.SetActive(true);
			popup_list = "help";
		}
		
		
		if(popup_list == string.Empty){	
			pop_up.SetActive(false);
		}else if(popup_list != string.Empty && !pop_up.activeSelf){
			pop_up.SetActive(true);
			pop_up.transform.FindChild("back").gameObject.SetActive(true);
		}
	}
	
	
	/// <summary>
	/// Fills each ranking slot. A ranked user found in Friends_list gets the friend's name, rank,
	/// score and a picture download. The player's own row uses their Facebook picture or a bundled
	/// default. Any other row, and any slot beyond the ranking count, is hidden.
	/// </summary>
	public void setting_ranking(){
		for(int i = 0; i < Main_Menu.Instance.ranking_obj.Length;i++){
			GameObject re_img;
			UILabel user_id_text;
			UILabel rank_text;
			UILabel user_score_text;
			
			bool data = false;
			if(Main_Menu.Instance.ranking.Count > i){
				
				for(int k =0 ;  k < User_Info.Friends_list.Count ; k++){
					data = false;
					if(User_Info.Friends_list[k][0] == Main_Menu.Instance.ranking[i].user_id){
						data = true;
						user_id_text = Util.OBJ_FindChild(Main_Menu.Instance.ranking_obj[i],"user_id_text").GetComponent<UILabel>();
						
						user_id_text.text = User_Info.Friends_list[k][1];
						
						rank_text = Util.OBJ_FindChild(Main_Menu.Instance.ranking_obj[i],"rank_text").GetComponent<UILabel>();
						rank_text.text = Main_Menu.Instance.ranking[i].ranking_seq.ToString();
						user_score_text = Util.OBJ_FindChild(Main_Menu.Instance.ranking_obj[i],"user_score_text").GetComponent<UILabel>();
						user_score_text.text = Main_Menu.Instance.ranking[i].max_score.ToString();
						// Packs "friendIndex.slotIndex" into one string for DownFriendPic, which
						// splits it back. Example: friend 3 in slot 1 → "3.1".
						string aa = k +"."+i;

						StartCoroutine("Down_pic_start",aa);
						break;
					}
					
					
				}
				
				
				// Checked only when no friend matched, so the player's own entry is looked up
				// after friends.
				if(!data ){
					
					if(Main_Menu.Instance.ranking[i].user_id == User_Info.user_ID){
						data = true;
						re_img = Util.OBJ_FindChild(Main_Menu.Instance.ranking_obj[i],"photo_none");	
						
						UITexture new_texture = re_img.GetComponent<UITexture>();
						Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
						new_texture.GetComponent<UITexture>().material = mat;
						
						if(User_Info.facebook_pic != null){
							new_texture.material.mainTexture = User_Info.facebook_pic;
						}else{
							new_texture.material.mainTexture = Resources.Load("ranking_photo0", typeof(Texture)) as Texture;
						}
						user_id_text = Util.OBJ_FindChild(Main_Menu.Instance.ranking_obj[i],"user_id_text").GetComponent<UILabel>();
						user_id_text.text = User_Info.user_name;
						rank_text = Util.OBJ_FindChild(Main_Menu.Instance.ranking_obj[i],"rank_text").GetComponent<UILabel>();
						
						// The player's rank label is hidden when the selected stage is their last
						// stage.
						if(User_Info.lastStage != User_Info.select_stage){
							rank_text.text = Main_Menu.Instance.ranking[i].ranking_seq.ToString();
							rank_text.transform.gameObject.SetActive(true);
						}else{
							rank_text.transform.gameObject.SetActive(false);
						}
						
						
						user_score_text = Util.OBJ_FindChild(Main_Menu.Instance.ranking_obj[i],"user_score_text").GetComponent<UILabel>();
						user_score_text.text = Main_Menu.Instance.ranking[i].max_score.ToString();
					}
					
					
				}
			}
			Main_Menu.Instance.ranking_obj[i].SetActive(data);
			
			
		}
	}
	
	/// <summary>
	/// Toggles the stage start popup. Closing stops every coroutine on this object (pending picture
	/// downloads and fortune timers), hides the item shop and trims the ranking list to its first
	/// entry. Opening requests the ranking, fills in the mission and stars from the data, and sets
	/// the global state to 3.
	/// </summary>
	public void stage_start(){
		GameObject obj =pop_up.transform.FindChild("stage_start").gameObject;
	
		if(obj.activeSelf){
			
			StopAllCoroutines();
			
			if(Main_Menu.Instance.user_i != null){
				Main_Menu.Instance.user_i.SetActive(true);
				
			}
			
			GameObject obj2 = pop_up.transform.FindChild("item_shop").gameObject ;
			obj2.SetActive(false);
			obj2.transform.localPosition = Vector3.zero;
			
			Util.OBJ_FindChild(obj,"block").SetActive(false);
			Util.OBJ_FindChild(obj,"jumsu").SetActive(false);
			
			
			obj.SetActive(false);
			popup_list = string.Empty;

			if(Main_Menu.Instance.ranking.Count >0){
				// RemoveRange(1, Count - 1) keeps element 0. With one entry it removes nothing.
				Main_Menu.Instance.ranking.RemoveRange(1,Main_Menu.Instance.ranking.Count -1);
			}
			
			
			
		}else{
			// The ranking request goes out before the popup is filled. setting_ranking fills the
			// slots once data arrives.
			Net_Control.Instance.PostRanking();
		
			item_oepn_Check();	
			
			Util.PlaySound(User_Info.Sound.sound[19]);
			// Clearing start_check here lets Game_Start run again each time the popup opens.
			start_check = false;
			
			Variable.All_State = 3;
			
			Util.inttostring[0] =  User_Info.select_stage;
			
			stage_label.text =Util.string_connect(1);
			
			obj.SetActive(true);
			
		
			// Builds the key "Stage_N" from the selected stage. A stage missing from the mission
			// data makes the int.Parse calls fail.
			string txt_title =  Util.string_converting("Stage_",User_Info.select_stage,string.Empty);
			int _type = int.Parse(jsLoad_data["Mission"][txt_title]["Type"].Value);
			int _max = int.Parse(jsLoad_data["Mission"][txt_title]["Max"].Value);
			string _tar = jsLoad_data["Mission"][txt_title]["Target"].Value;
			_tar = Util.String_Remove(_tar,"\n");
			
		
			
			// Target is a comma list of id,count pairs, with newlines removed first. Example:
			// "3,20,5,15" → rows (3,20) and (5,15).
			string[] _tar_total = Util.String_Split(_tar,',');
			
			int[,] _tar_val;
			GameObject[] _target;
			// Lists of two or fewer entries get a single row. One entry leaves the loop below with
			// no rows to fill, so row 0 stays 0,0.
			if(_tar_total.Length > 2){
				_tar_val = new int[_tar_total.Length/2,2];
				_target = new GameObject[_tar_total.Length/2];
			}else{
				_tar_val = new int[1,2];
				_target = new GameObject[1];
				
			}
			
			int _k = 0;
			
			// Reads pairs in order; _k runs across the flat list. A trailing odd entry is ignored.
			for(int i = 0 ; i < _tar_total.Length/2 ; i ++){
				for(int j = 0 ; j < 2 ; j ++){
					_tar_val[i,j] = int.Parse(_tar_total[_k]);
					
					_k++;
				}
			}
			
			
			
			List<GameObject> _target_tmp;
			int _num = 0;
			
			
			// Type 0 stages show the "block" target group and type 1 the "jumsu" group. Every
			// child of the group is hidden first, and only the needed ones are shown.
			if(_type == 0){
				Util.OBJ_FindChild(obj,"block").SetActive(true);
				_target_tmp = Util.Select_FindChild_List(Util.OBJ_FindChild(obj,"block"),true);
			}
			else{
				Util.OBJ_FindChild(obj,"jumsu").SetActive(true);
				_target_tmp = Util.Select_FindChild_List(Util.OBJ_FindChild(obj,"jumsu"),true);
			} 
			
			for(int i = 0 ; i < _target_tmp.Count ; i ++){
				_target_tmp[i].SetActive(false);
			}
			
			
			// For row i, the children "block{i+1}" and "block{i+1}_text" get that row's sprite and
			// count. Example: row 0 of (3,20) sets "block1" and writes 20 into "block1_text".
			if(_type == 0){
				for(int i = 0 ; i < _tar_val.Length/2 ; i ++){
					_num++;
					for(int j = 0 ; j < _target_tmp.Count ; j ++){
						
						if(_target_tmp[j].name == Util.string_converting("block",_num,string.Empty)){	
							string sprit_name = string.Empty;
							
							// Id 4 gives "3b06_0". Ids 101..200 fall in the 100 bucket, as in
							// G_Main. Id 500 has its own sprite. Any other id leaves the name empty.
							if(_tar_val[i,0]-1 <100){
								sprit_name = (_tar_val[i,0]-1) + "b06_0";
							}else if((int)((_tar_val[i,0]-1)*0.01)*100 == 100){
								sprit_name = "2sb_0";
							}else if(_tar_val[i,0] == 500){
								sprit_name = "8sb_6";
							}
							
							
							_target_tmp[j].SetActive(true);
							_target_tmp[j].GetComponent<UISprite>().spriteName = sprit_name;
							
							
						}
						
						if(_target_tmp[j].name == "block"+_num +"_text"){
							_target_tmp[j].SetActive(true);

							Util.Draw_UILabel_Text(_target_tmp[j],2,_tar_val[i,1]);
						}
						
					}
					
				}
				
			}else{
				
				// Non-block stages show one number, the count from row 0, in the group's first
				// child.
				Util.Draw_UILabel_Text(_target_tmp[0],8,_tar_val[0,1]);
				_target_tmp[0].SetActive(true);
			}
			
			
		
			// Type 1 shows the time label, and every other type shows the moves label.
			if(_type == 1){
				Util.OBJ_FindChild(obj,"move_text").SetActive(false);
				Util.OBJ_FindChild(obj,"time_text").SetActive(true);
			}else{
				Util.OBJ_FindChild(obj,"move_text").SetActive(true);
				Util.OBJ_FindChild(obj,"time_text").SetActive(false);
			}
			
			
			// The mission's Max value goes into the clear_stage label.
			clear_stage.text = _max +"";
			


			for(int i = 0 ; i < 4 ;i ++){
				if(User_Info.item[i] !=0){
					Start_item[i].transform.FindChild("bt_buy").gameObject.SetActive(false);
					Start_item[i].transform.FindChild("text").gameObject.SetActive(true);
					Start_item[i].transform.FindChild("text_bg").gameObject.SetActive(true);
					
					Start_item[i].transform.FindChild("text").GetComponent<UILabel>().text = User_Info.item[i].ToString();
				}
			}

			// Every star sprite under Star_obj[2] is switched off, then "staron_1" to "staron_k"
			// are switched on. k is the star count in column 1 of Clear_stage_Ranking for this
			// stage.
			List<GameObject> _star_tmp = Util.Select_FindChild_List(Star_obj[2],true);
			for(int i =0; i < _star_tmp.Count ; i ++){
				_star_tmp[i].GetComponent<UISprite>().enabled = false;
			}
			
			// Length/2 is the row count of the two-column array. Stars are shown only for stages
			// that have a row. Example: 12 rows and stage 13 → no stars.
			if(User_Info.Clear_stage_Ranking.Length/2 >= User_Info.select_stage){
				for(int i = 0 ; i  < User_Info.Clear_stage_Ranking[User_Info.select_stage-1,1] ; i ++){
					for(int j= 0 ; j < _star_tmp.Count ; j ++){
						if(_star_tmp[j].name == Util.string_converting("staron_",i+1,string.Empty)){
							_star_tmp[j].GetComponent<UISprite>().enabled = true;
						}
					}
					
				}
				
			}
			
			
			
			_star_tmp.RemoveRange(0,_star_tmp.Count);
			
			
			// The Facebook prompt is shown for players not logged in. Turning it off again is left
			// to facebook_Login.
			if(User_Info.FACEBOOK_LOGIN == false){
				Util.OBJ_FindChild(obj,"facebook").gameObject.SetActive(true);
			}
			
			
			popup_list = "stage_start";
		}

		
		if(popup_list == string.Empty){	
			pop_up.SetActive(false);
		}else if(popup_list != string.Empty && !pop_up.activeSelf){
			pop_up.SetActive(true);
			pop_up.transform.FindChild("back").gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// The item shop is a sub-panel and does not change popup_list. It hides the user info bar
	/// while open and is moved to y = 211 (x from its world position).
	/// </summary>
	public void Item_shop(){
		GameObject obj =pop_up.transform.FindChild("item_shop").gameObject;
		
		if(obj.activeSelf){
			if(Main_Menu.Instance.user_i != null){
				Main_Menu.Instance.user_i.SetActive(true);
			}
			obj.SetActive(false);
			obj.transform.localPosition = Vector3.zero;
		}else{
			if(Main_Menu.Instance.user_i != null){
				Main_Menu.Instance.user_i.SetActive(false);
			}
		
			Util.PlaySound(User_Info.Sound.sound[19]);
			
			obj.SetActive(true);
			
			obj.transform.localPosition = new Vector3(obj.transform.position.x,211f,1f);
			
			
			Item_popup_Setting();
			
		}
		
	}

	
	/// <summary>
	/// Life shop toggle. After the root is synced, the refill price is written into its label
	/// whenever the root is visible.
	/// </summary>
	public void Life_Buy(){
		if(pop_up.transform.FindChild("shop_energy").gameObject.activeSelf){
			pop_up.transform.FindChild("shop_energy").gameObject.SetActive(false);
			popup_list = string.Empty;
		}else{
			pop_up.transform.FindChild("shop_energy").gameObject.SetActive(true);
			popup_list = "life";
		}
		
		if(popup_list == string.Empty){	
			pop_up.SetActive(false);
		}else if(popup_list != string.Empty && !pop_up.activeSelf){
			pop_up.SetActive(true);
			pop_up.transform.FindChild("back").gameObject.SetActive(true);
		}
		
		if(pop_up.activeSelf){
			
			int diamond = (5- User_Info.life) * User_Info.life_buy_val;
			GameObject obj = Util.FindChild("shop_energy","text_ui",true);
			Util.Draw_UILabel_Text(obj,2,diamond);

		}
	}
	
	/// <summary>
	/// Diamond shop toggle. While the root is visible, each pack row N+1 gets its diamond amount
	/// and its price from User_Info.dia_buy_val.
	/// </summary>
	public void Dia_Buy(){
		if(pop_up.transform.FindChild("Buy_Dia").gameObject.activeSelf){
			pop_up.transform.FindChild("Buy_Dia").gameObject.SetActive(false);
			popup_list = string.Empty;
		}else{
			pop_up.transform.FindChild("Buy_Dia").gameObject.SetActive(true);
			popup_list = "dia";
		}
		
		if(popup_list == string.Empty){	
			pop_up.SetActive(false);
			Util.Debug_PJO("popup_list ");
		}else if(popup_list != string.Empty && !pop_up.activeSelf){
			pop_up.SetActive(true);
			pop_up.transform.FindChild("back").gameObject.SetActive(true);
		}

		
		if(pop_up.activeSelf){
			
			// dia_buy_val has two columns, amount and price, so Length/2 is the number of packs.
			for(int i = 0 ; i < User_Info.dia_buy_val.Length/2 ; i ++){
				GameObject obj =Util.FindChild("Buy_Dia",Util.string_converting(string.Empty,i+1,"_dia_text"),true);
					
				obj.GetComponent<UILabel>().text = User_Info.dia_buy_val[i,0].ToString();
					
				
				GameObject obj2 =Util.FindChild("Buy_Dia",Util.string_converting(string.Empty,i+1,"_text"),true);
				// Price is shown with two decimals and the dot replaced by a comma. Example: 1.5 →
				// "1.50" → "1,50".
				string _money = User_Info.dia_buy_val[i,1].ToString("0.00");
				obj2.GetComponent<UILabel>().text  =  _money.Replace(".",",");
				
			} 
		}
		
	}

	public void Event_Button(){
		if(pop_up.transform.FindChild("download").gameObject.activeSelf){
			pop_up.transform.FindChild("download").gameObject.SetActive(false);
			popup_list = string.Empty;
		}else{
			Util.PlaySound(User_Info.Sound.sound[19]);
			
			pop_up.transform.FindChild("download").gameObject.SetActive(true);
			
			popup_list = "event";
		}
		
		if(popup_list == string.Empty){	
			pop_up.SetActive(false);
		}else if(popup_list != string.Empty && !pop_up.activeSelf){
			pop_up.SetActive(true);
			pop_up.transform.FindChild("back").gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Opening requests mail from the server. Mail_data_Setting fills the rows once it arrives.
	/// </summary>
	public void Mail_Button(){
		
		if(pop_up.transform.FindChild("messages").gameObject.activeSelf){
			pop_up.transform.FindChild("messages").gameObject.SetActive(false);
			popup_list = string.Empty;
			// Stopping all coroutines on close also stops any picture downloads still running for
			// the mail rows.
			StopAllCoroutines();
		}else{
			Net_Control.Instance.Postpost();
			Util.PlaySound(User_Info.Sound.sound[19]);
			
			pop_up.transform.FindChild("messages").gameObject.SetActive(true);
			
			
			popup_list = "mail";
		}
		
		if(popup_list == string.Empty){	
			pop_up.SetActive(false);
		}else if(popup_list != string.Empty && !pop_up.activeSelf){
			pop_up.SetActive(true);
			pop_up.transform.FindChild("back").gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Fills the mail rows from Main_Menu.Instance.post. With no mail, only the "noData" label is
	/// shown. Otherwise each row shows the sender, item name, count and date, and unused rows are
	/// hidden.
	/// </summary>
	public void Mail_data_Setting(){
		GameObject obj =pop_up.transform.FindChild("messages").gameObject;
		
		if(Main_Menu.Instance.post == null || Main_Menu.Instance.post.Count == 0)
		{
			Util.OBJ_FindChild(obj,"noData").gameObject.SetActive(true);
			Util.OBJ_FindChild(obj,"acceptall").gameObject.SetActive(false);
			for(int i =0; i  < Main_Menu.Instance.post_obj.Length ; i ++){
				Main_Menu.Instance.post_obj[i].SetActive(false);
			}			
		}
		else
		{
			Util.OBJ_FindChild(obj,"noData").gameObject.SetActive(false);
			Util.OBJ_FindChild(obj,"acceptall").gameObject.SetActive(true);
			for(int i = 0; i < Main_Menu.Instance.post_obj.Length; i++){
				
				GameObject re_img;
				GameObject item_text; 
				GameObject date_text;
				
				bool data = false;
				if(Main_Menu.Instance.post.Count > i){
					data = true;
					re_img = Util.OBJ_FindChild(Main_Menu.Instance.post_obj[i],"user_photo");
					string item_text_setting= string.Empty;
					
					// Sender picture and name are looked up only for a Facebook-logged-in player
					// with a friend list and an id of six or more characters without "guest".
					// Everything else gets the bundled icon.
					if(Main_Menu.Instance.post[i].from_id.Length >= 6 && !Main_Menu.Instance.post[i].from_id.Contains("guest") && User_Info.FACEBOOK_LOGIN  && User_Info.Friends_list.Count != 0)
					{
						
						for(int h = 0; h < User_Info.Friends_list.Count ; h++){
							if(User_Info.Friends_list[h][0] == Main_Menu.Instance.post[i].from_id){

								item_text_setting = "("+User_Info.Friends_list[h][1]+"님 선물) ";
								
								string aa = h +"."+i;							
								StartCoroutine("Down_pic_start",aa);
									
								break;
							}
						}
					}else{
						UITexture new_texture = re_img.GetComponent<UITexture>();
						Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
						mat.mainTexture = Resources.Load("wixoss_icon",typeof(Texture2D))as Texture2D;
						
						new_texture.GetComponent<UITexture>().material =mat;
					} 
					
					Util.Debug_PJO("data _text =" + item_text_setting);
					
					string get_item = string.Empty;
					
					// Maps the server's item id to a display name. An unknown id gives an empty
					// name, so the text shows only "+count".
					switch(Main_Menu.Instance.post[i].item_id){
						case "Game_ITEM_HAMMER":
							get_item = "HAMMER";
							break;
						case "Game_ITEM_SHUFFLE":
							get_item = "SHUFFLE";
							break;
						case "Game_ITEM_BOMB":
							get_item ="BOMB";
							break;
						case "Game_ITEM_RAINBOW":
							get_item ="RAINBOW";
							break;
						case "Game_ITEM_FOOTPRINT":
							get_item ="FOOTPRINT";
							break;
						case "Game_ITEM_CLOCK":
							get_item ="CLOCK";
							break;
							
						case "diamond":
							get_item = "diamond";
							break;
							
						case "life":
							get_item = "life";
							break;
						
						}
						
						
						// Example: a friend prefix, "BOMB" and count 3 give "<prefix>BOMB  +3".
						item_text_setting = item_text_setting + get_item + "  +"+Main_Menu.Instance.post[i].item_count;
						item_text = Util.OBJ_FindChild(Main_Menu.Instance.post_obj[i],"text_item");
						
						item_text.GetComponent<UILabel>().text = item_text_setting;
						
						date_text = Util.OBJ_FindChild(Main_Menu.Instance.post_obj[i],"text_date");
						date_text.GetComponent<UILabel>().text= Main_Menu.Instance.post[i].date;
						
				}
				
				Main_Menu.Instance.post_obj[i].SetActive(data);
				
			}
		}
		
	}
	
	/// <summary>
	/// Opening asks Net_Control for friends. Without a Facebook login the list is filled at once,
	/// so the empty-state prompt shows without waiting.
	/// </summary>
	public void Friend_Button(){
		
		if(pop_up.transform.FindChild("friends").gameObject.activeSelf){
			pop_up.transform.FindChild("friends").gameObject.SetActive(false);
			popup_list = string.Empty;
			StopAllCoroutines();
		}else{
			Net_Control.Instance.PostFriend(true);
			
			if(User_Info.FACEBOOK_LOGIN == false){
				fried_data_Setting();
			}
			Util.PlaySound(User_Info.Sound.sound[19]);
			
			pop_up.transform.FindChild("friends").gameObject.SetActive(true);
			
			
			
			popup_list = "friends";
		}
		
		if(popup_list == string.Empty){	
			pop_up.SetActive(false);
		}else if(popup_list != string.Empty && !pop_up.activeSelf){
			pop_up.SetActive(true);
			pop_up.transform.FindChild("back").gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Fills friend rows. With no friend data, a guest sees a Facebook prompt and a logged-in
	/// player sees the no-friends label and the invite button. Rows show bt_on when the friend
	/// entry's second field is "Y" and bt_off otherwise. Rows with no entry in Friends_list are
	/// hidden.
	/// </summary>
	public void fried_data_Setting(){
		GameObject obj =pop_up.transform.FindChild("friends").gameObject;
		

		if(Main_Menu.Instance.friend == null || Main_Menu.Instance.friend.Count == 0)
		{
			if(User_Info.FACEBOOK_LOGIN == false){
				Util.OBJ_FindChild(obj,"noData").gameObject.SetActive(true);
				Util.OBJ_FindChild(obj,"Fri_noData").gameObject.SetActive(false);
				Util.OBJ_FindChild(obj,"facebook").gameObject.SetActive(true);
				Util.OBJ_FindChild(obj,"invite").gameObject.SetActive(false);
			}else{
				Util.OBJ_FindChild(obj,"noData").gameObject.SetActive(false);
				Util.OBJ_FindChild(obj,"facebook").gameObject.SetActive(false);
				Util.OBJ_FindChild(obj,"Fri_noData").gameObject.SetActive(true);
				Util.OBJ_FindChild(obj,"invite").gameObject.SetActive(true);
			}
			for(int i = 0; i  < Main_Menu.Instance.friend_obj.Length ; i ++){
				Main_Menu.Instance.friend_obj[i].SetActive(false);
			}
			
		}
		else 
		{
			
			Util.OBJ_FindChild(obj,"noData").gameObject.SetActive(false);
			Util.OBJ_FindChild(obj,"facebook").gameObject.SetActive(false);
			Util.OBJ_FindChild(obj,"Fri_noData").gameObject.SetActive(false);
			Util.OBJ_FindChild(obj,"invite").gameObject.SetActive(true);

			for(int i = 0; i < Main_Menu.Instance.friend_obj.Length; i++){
				
				GameObject bt_off;
				GameObject bt_on;
				
				bool data = false;
				if(Main_Menu.Instance.friend.Count > i){
				 	for(int j = 0 ; j < User_Info.Friends_list.Count ; j ++){

						if(User_Info.Friends_list[j][0] == Main_Menu.Instance.friend[i][0]){

							if(Main_Menu.Instance.friend[i][1] == "Y"){
								bt_off = Util.OBJ_FindChild(Main_Menu.Instance.friend_obj[i],"bt_off");
								bt_off.SetActive(false);
									
								bt_on = Util.OBJ_FindChild(Main_Menu.Instance.friend_obj[i],"bt_on");
									
								bt_on.SetActive(true);
							}else{
								bt_off = Util.OBJ_FindChild(Main_Menu.Instance.friend_obj[i],"bt_off");
								bt_off.SetActive(true);
									
								bt_on = Util.OBJ_FindChild(Main_Menu.Instance.friend_obj[i],"bt_on");
								bt_on.SetActive(false);
							}

							
							string aa= j +"."+i;
							
							StartCoroutine("Down_pic_start",aa);
							data = true;
							break;
						}
					}
			
				}
				Main_Menu.Instance.friend_obj[i].SetActive(data);
			}
		}
		
	}
	
	/// <summary>
	/// Invite list toggle. Opening asks Net_Control for the list; closing stops running downloads.
	/// </summary>
	public void invite_Button(){
		
		if(pop_up.transform.FindChild("invite").gameObject.activeSelf){
			pop_up.transform.FindChild("invite").gameObject.SetActive(false);
			popup_list = string.Empty;
			StopAllCoroutines();
		}else{
			Net_Control.Instance.PostFriend(false);
			
			Util.PlaySound(User_Info.Sound.sound[19]);
			
			pop_up.transform.FindChild("invite").gameObject.SetActive(true);
			
			
			
			popup_list = "invite";
		}
		
		if(popup_list == string.Empty){	
			pop_up.SetActive(false);
		}else if(popup_list != string.Empty && !pop_up.activeSelf){
  			pop_up.SetActive(true);
			pop_up.transform.FindChild("back").gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Fills invite rows that match an entry in User_Info.Invite_list. The "bt" button shows only
	/// when the row's second field is "Y", and that case also writes "Y" into the row's fourth
	/// field.
	/// </summary>
	public void invite_data_Setting(){
		GameObject obj =pop_up.transform.FindChild("invite").gameObject;
		
		
		
		if(Main_Menu.Instance.invite == null || Main_Menu.Instance.invite.Count == 0)
		{
			Util.OBJ_FindChild(obj,"noData").gameObject.SetActive(true);
			if(User_Info.FACEBOOK_LOGIN == false){
				Util.OBJ_FindChild(obj,"facebook").gameObject.SetActive(true);
			}
			else{
				Util.OBJ_FindChild(obj,"facebook").gameObject.SetActive(false);
			}
			
			
		}
		else 
		{
			Util.OBJ_FindChild(obj,"noData").gameObject.SetActive(false);
			Util.OBJ_FindChild(obj,"facebook").gameObject.SetActive(false);
			
			// All rows are hidden first, so rows from an earlier, longer list do not stay visible.
			for(int i =0; i  < Main_Menu.Instance.invite_obj.Length ; i ++){
					Main_Menu.Instance.invite_obj[i].SetActive(false);
			}
			
			for(int i = 0; i < Main_Menu.Instance.invite_obj.Length; i++){
				
				GameObject bt;
				
				bool data = false;
				if(Main_Menu.Instance.invite.Count > i){
					for(int j = 0 ; j < User_Info.Invite_list.Count ; j ++){
						if(User_Info.Invite_list[j][0] == Main_Menu.Instance.invite[i][0]){
							bt = Util.OBJ_FindChild(Main_Menu.Instance.invite_obj[i],"bt");
							if(Main_Menu.Instance.invite[i][1] == "Y"){
								Util.Debug_PJO("i   : " +i);
								Main_Menu.Instance.invite[i][3] = "Y";
								bt.SetActive(true);
							}else{
								bt.SetActive(false);
							}
							
							string aa = j +"."+i;
							StartCoroutine("Down_pic_start",aa);
							
							data = true;
							break;	
						}
					}
				} 
				Main_Menu.Instance.invite_obj[i].SetActive(data);
			}
		}
	}
	
	/// <summary>
	/// Closing the time bonus opens timebonus_close straight away, so popup_list ends as
	/// "timebonus_close" and the root stays visible. timebonus_ing marks whether the bonus popup is
	/// showing.
	/// </summary>
	public void timebonus(){
		if(pop_up.transform.FindChild("timebonus").gameObject.activeSelf){
			pop_up.transform.FindChild("timebonus").gameObject.SetActive(false);
			popup_list = string.Empty;
			
			timebonus_close();
			timebonus_ing = false;
			
		}else{
			Util.PlaySound(User_Info.Sound.sound[19]);
			
			pop_up.transform.FindChild("timebonus").gameObject.SetActive(true);
			
			popup_list = "timebonus";
			timebonus_ing = true;
		}
		
		if(popup_list == string.Empty){	
			pop_up.SetActive(false);
		}else if(popup_list != string.Empty && !pop_up.activeSelf){
  			pop_up.SetActive(true);
			pop_up.transform.FindChild("back").gameObject.SetActive(true);
		}
	}
	
	public void timebonus_close(){
		if(pop_up.transform.FindChild("timebonus_close").gameObject.activeSelf){
			pop_up.transform.FindChild("timebonus_close").gameObject.SetActive(false);
			popup_list = string.Empty;
		}else{
			Util.PlaySound(User_Info.Sound.sound[19]);
			
			pop_up.transform.FindChild("timebonus_close").gameObject.SetActive(true);
			
			
			popup_list = "timebonus_close";
		}
		
		if(popup_list == string.Empty){	
			pop_up.SetActive(false);
		}else if(popup_list != string.Empty && !pop_up.activeSelf){
			pop_up.SetActive(true);
			pop_up.transform.FindChild("back").gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// A player not logged in to Google gets the local challenges popup with its no-data label. A
	/// logged-in player gets the platform achievement UI, and any local popup is closed first.
	/// </summary>
	public void Achievement_Button(){
		if(User_Info.GOOGLE_LOGIN == false){
			if(pop_up.transform.FindChild("challenges").gameObject.activeSelf){
				pop_up.transform.FindChild("challenges").gameObject.SetActive(false);
					Util.OBJ_FindChild(pop_up.transform.FindChild("challenges").gameObject,"noData").gameObject.SetActive(false);
				popup_list = string.Empty;
			}else{
				
				pop_up.transform.FindChild("challenges").gameObject.SetActive(true);
				Util.OBJ_FindChild(pop_up.transform.FindChild("challenges").gameObject,"noData").gameObject.SetActive(true);
				
				
				popup_list = "challenges";
			}
			
			if(popup_list == string.Empty){	
				pop_up.SetActive(false);
			}else if(popup_list != string.Empty && !pop_up.activeSelf){
				pop_up.SetActive(true);
				pop_up.transform.FindChild("back").gameObject.SetActive(true);
			}
		} else {
			if(pop_up.transform.FindChild("challenges").gameObject.activeSelf){
				pop_up.transform.FindChild("challenges").gameObject.SetActive(false);
				popup_list = string.Empty;
			}
			
			GoogleGameService.Instance.ShowAchievementUI();
			
		}
	}
	
	/// <summary>
	/// Opening matches the sound, music and vibration toggles to User_Info.Setting and ticks the
	/// current language. This is also where the languages field is set.
	/// </summary>
	public void Setting_Button(){
		GameObject obj =pop_up.transform.FindChild("setting").gameObject;
	
			
		
		if(obj.activeSelf){
			obj.SetActive(false);
			popup_list = string.Empty;
		}else{
			Util.PlaySound(User_Info.Sound.sound[19]);
			
		 	music[0].gameObject.SetActive(User_Info.Setting[1]);
			music[1].gameObject.SetActive(!User_Info.Setting[1]);
									
			sound[0].gameObject.SetActive(User_Info.Setting[0]);
			sound[1].gameObject.SetActive(!User_Info.Setting[0]);
			
			vibration[0].gameObject.SetActive(User_Info.Setting[2]);
			vibration[1].gameObject.SetActive(!User_Info.Setting[2]);
			
			// Inverse of choose_lan's mapping, so the same number-to-code pairs must hold in both.
			switch(User_Info.user_LANGUAGE){
			case 0:
				languages = "kor";
				break;
			case 1:
				languages = "usa";
				break;
			case 2:
				languages = "chn";
				break;
			case 3:
				languages = "jpn";
				break;
			case 4:
				languages = "deu";
				break;
			case 5:
				languages = "rus";
				break;
			case 6:
				languages = "fra";
				break;
			case 7:
				languages = "esp";
				break;
			}
			
			// Only the child of "language" whose name equals the code is active. An unknown code
			// leaves all of them off.
			List<GameObject> _chk_tmp = Util.Select_FindChild_List(Util.OBJ_FindChild(obj,"language"),true);
			
			for(int i=0;i  < _chk_tmp.Count ; i ++){
				if(_chk_tmp[i].name == languages){
					_chk_tmp[i].SetActive(true);
				}else{
					_chk_tmp[i].SetActive(false);
				}
			}
			
			
			_chk_tmp.RemoveRange(0,_chk_tmp.Count);
			obj.SetActive(true);
			
			popup_list = "setting";
		}
		
		if(popup_list == string.Empty){	
			pop_up.SetActive(false);
		}else if(popup_list != string.Empty && !pop_up.activeSelf){
			pop_up.SetActive(true);
			pop_up.transform.FindChild("back").gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Ticks the saved language among the "check" children. It relies on languages having been set
	/// by Setting_Button.
	/// </summary>
	public void choose_language(){
		GameObject obj =pop_up.transform.FindChild("choose_language").gameObject;

		if(obj.activeSelf){
			
			obj.SetActive(false);
			popup_list = string.Empty;
		}else{
			Util.PlaySound(User_Info.Sound.sound[19]);
			obj.gameObject.SetActive(true);
			
			List<GameObject> _chk_tmp = Util.Select_FindChild_List(Util.OBJ_FindChild(obj,"check"),true);
			for(int i=0;i  < _chk_tmp.Count ; i ++){
				if(_chk_tmp[i].name == languages){
					_chk_tmp[i].SetActive(true);
				}else{
					_chk_tmp[i].SetActive(false);
				}
			}
			
			
			_chk_tmp.RemoveRange(0,_chk_tmp.Count);
			
			popup_list = "choose_language";
		}
		
		if(popup_list == string.Empty){	
			pop_up.SetActive(false);
		}else if(popup_list != string.Empty && !pop_up.activeSelf){
			pop_up.SetActive(true);
			pop_up.transform.FindChild("back").gameObject.SetActive(true);
		}
	}
	
	public void Stage_Lock(){
		
		if(pop_up.transform.FindChild("Stage_Lock").gameObject.activeSelf){
			pop_up.transform.FindChild("Stage_Lock").gameObject.SetActive(false);
			popup_list = string.Empty;
		}else{
			Util.PlaySound(User_Info.Sound.sound[19]);
			
			pop_up.transform.FindChild("Stage_Lock").gameObject.SetActive(true);
			
			
			popup_list = "Stage_Lock";
		}
		
		if(popup_list == string.Empty){	
			pop_up.SetActive(false);
		}else if(popup_list != string.Empty && !pop_up.activeSelf){
			pop_up.SetActive(true);
			pop_up.transform.FindChild("back").gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Shows the first queued notice and downloads its image from field 1. On close the download
	/// stops, and if dontshow is set, the notice's field 4 and today's date are added to
	/// User_Info.dontShow and saved.
	/// </summary>
	public void notice(){
		if(pop_up.transform.FindChild("notice").gameObject.activeSelf){
			pop_up.transform.FindChild("notice").gameObject.SetActive(false);
			popup_list = string.Empty;
			StopCoroutine("Down_pic_notice");
			
			if(dontshow)
			{
				string[] _temp = new string[2];
				_temp[0] = User_Info.Notice_list[0][4];
				_temp[1] = System.DateTime.Today.ToString();
				User_Info.dontShow.Add(_temp);
				Util.setNotice();
			}
			
		}else{
			Util.PlaySound(User_Info.Sound.sound[19]);
			
			pop_up.transform.FindChild("notice").gameObject.SetActive(true);
			
			
			popup_list = "notice";
			StartCoroutine("Down_pic_notice",User_Info.Notice_list[0][1]);
		}
		
		if(popup_list == string.Empty){	
			pop_up.SetActive(false);
		}else if(popup_list != string.Empty && !pop_up.activeSelf){
  			pop_up.SetActive(true);
			pop_up.transform.FindChild("back").gameObject.SetActive(true);
		}
	}
	
	public void vungle_mine(){
		if(pop_up.transform.FindChild("vungle_mine").gameObject.activeSelf){
			pop_up.transform.FindChild("vungle_mine").gameObject.SetActive(false);
			popup_list = string.Empty;
		}else{
			Util.PlaySound(User_Info.Sound.sound[19]);
			pop_up.transform.FindChild("vungle_mine").gameObject.SetActive(true);
			popup_list = "vungle_mine";
		}
		
		if(popup_list == string.Empty){	
			pop_up.SetActive(false);
		}else if(popup_list != string.Empty && !pop_up.activeSelf){
  			pop_up.SetActive(true);
			pop_up.transform.FindChild("back").gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// "false" swaps in the server error text. Any other value keeps the label's existing text.
	/// </summary>
	public void vungle_reward(string _str){
		if(pop_up.transform.FindChild("vungle_reward").gameObject.activeSelf){
			pop_up.transform.FindChild("vungle_reward").gameObject.SetActive(false);
			popup_list = string.Empty;
		}else{
			Util.PlaySound(User_Info.Sound.sound[19]);
			pop_up.transform.FindChild("vungle_reward").gameObject.SetActive(true);
			
			GameObject obj = pop_up.transform.FindChild("vungle_reward").gameObject.transform.FindChild("text").gameObject;
			
			if(_str=="false"){
				obj.GetComponent<UILabel>().text = "Cannot access the server now.\nPls try again later.";
			}
			
			popup_list = "vungle_reward";
		}
		
		if(popup_list == string.Empty){	
			pop_up.SetActive(false);
		}else if(popup_list != string.Empty && !pop_up.activeSelf){
  			pop_up.SetActive(true);
			pop_up.transform.FindChild("back").gameObject.SetActive(true);
		}
	}
	
	
	/// <summary>
	/// Shows one of three result labels for a coupon code. "-1" shows the text_0000 label with the
	/// server error message, "07000" and "07010" show their own labels, and any other code shows
	/// text_0000 with its existing text. Closing hides all three.
	/// </summary>
	public void coupon_success(string code){
		
		Util.Debug_PJO("coupon_success " + code );
		
		GameObject obj =pop_up.transform.FindChild("coupon_success").gameObject;

		if(obj.activeSelf){
			obj.SetActive(false);
			Util.OBJ_FindChild(obj,"text_7000").SetActive(false);
			Util.OBJ_FindChild(obj,"text_7010").SetActive(false);
			Util.OBJ_FindChild(obj,"text_0000").SetActive(false);

			popup_list = string.Empty;
		}else{
			Util.PlaySound(User_Info.Sound.sound[19]);
			obj.SetActive(true);

			
		
			popup_list = "coupon_success";
			
			if(code =="-1"){
				Util.OBJ_FindChild(obj,"text_0000").SetActive(true);
				Util.OBJ_FindChild(obj,"text_0000").GetComponent<UILabel>().text = "Cannot access the server now.\nPls try again later.";
				Util.OBJ_FindChild(obj,"text_7010").SetActive(false);
				Util.OBJ_FindChild(obj,"text_7000").SetActive(false);
			}
			else if(code=="07000"){
				Util.OBJ_FindChild(obj,"text_7000").SetActive(true);
				Util.OBJ_FindChild(obj,"text_7010").SetActive(false);
				Util.OBJ_FindChild(obj,"text_0000").SetActive(false);
			}
			else if(code=="07010"){
				Util.OBJ_FindChild(obj,"text_7010").SetActive(true);
				Util.OBJ_FindChild(obj,"text_7000").SetActive(false);
				Util.OBJ_FindChild(obj,"text_0000").SetActive(false);
			}
			else{
				Util.OBJ_FindChild(obj,"text_0000").SetActive(true);
				Util.OBJ_FindChild(obj,"text_7000").SetActive(false);
				Util.OBJ_FindChild(obj,"text_7010").SetActive(false);
			}
		}
		
		if(popup_list == string.Empty){	
			pop_up.SetActive(false);
		}else if(popup_list != string.Empty && !pop_up.activeSelf){
  			pop_up.SetActive(true);
			pop_up.transform.FindChild("back").gameObject.SetActive(true);
		}
		
	}
	
	/// <summary>
	/// Starts a new fortune game from the first screen.
	/// </summary>
	public void fortuencookie_start(){
		fortune_depth = 0;
		fortune_ing = true;
		fortune_reward = -1;
		fortunecookie();
		
	}
	
	
	/// <summary>
	/// Fortune game as a step machine on fortune_depth. Step 0 shows the start screen (free the
	/// first time), step 1 the cookie choice, step 2 the second scene, step 3 the chosen cookie's
	/// animation, and step 4 the reward. Steps 1 and 3 call back after 1.0 s and 1.33 s through
	/// fortune_Coroutine. Step 4 sets depth back to 0. close = true with the popup shown ends the
	/// game.
	/// </summary>
	public void fortunecookie(bool close = false){
		GameObject obj = pop_up.transform.FindChild("fortunecookie").gameObject;
		
		

		
		
		if(obj.activeSelf && close){
			obj.SetActive(false);
			fortune_ing = false;
			popup_list = string.Empty;
			Util.OBJ_FindChild(obj,"fortune_scene_1").SetActive(false);
			Util.OBJ_FindChild(obj,"fortune_scene_2").SetActive(false);
			Util.OBJ_FindChild(obj,"fortune_scene_3").SetActive(false);
			Util.OBJ_FindChild(obj,"fortune_scene_4").SetActive(false);
			Util.OBJ_FindChild(obj,"choose_cookie_ani").SetActive(false);
			Util.OBJ_FindChild(obj,"cookie_choice").SetActive(false);
			
			Util.OBJ_FindChild(obj,"bt_close").SetActive(false);
		}else{
			Util.PlaySound(User_Info.Sound.sound[19]);
			popup_list= "fortunecookie";
			obj.SetActive(true);
			
			GameObject _get_item;
			
			string _str = string.Empty;

			if(fortune_depth == 0){
				
				Util.OBJ_FindChild(obj,"fortune_scene_3").SetActive(false);
				
				
				// After an earlier win, all 14 reward slots and their first/second children are
				// hidden before a new round.
				if(fortune_reward != -1){	
					for(int i = 0 ; i < 14 ; i ++){
						_str = "get_item" + i.ToString();
						
						_get_item = Util.OBJ_FindChild(obj,_str);
						
						_get_item.SetActive(false);
						
						Util.OBJ_FindChild(_get_item,"first").SetActive(false);
						Util.OBJ_FindChild(_get_item,"second").SetActive(false);
					}
				}
				
				// A Fortune_count of 0 means the free round. It is set to 1 here, so the free
				// screen shows only once until the count is reset elsewhere.
				if(User_Info.Fortune_count == 0){
					
					Util.OBJ_FindChild(obj,"fortune_scene_1").SetActive(true);	
					fortune_free = true;
					User_Info.Fortune_count = 1;
				}
				else{
					
					Util.OBJ_FindChild(obj,"fortune_scene_4").SetActive(true);
					fortune_free = false;
				}
				fortune_depth ++;
				
				fortune_reward = -1;
				fortune_ing= true;
			}
			else if(fortune_depth == 1){
				Util.OBJ_FindChild(obj,"fortune_scene_1").SetActive(false);
				Util.OBJ_FindChild(obj,"fortune_scene_4").SetActive(false);
				Util.OBJ_FindChild(obj,"cookie_choice").SetActive(true);
				fortune_depth++;
				
				StartCoroutine("fortune_Coroutine","1.0");
			}
			else if(fortune_depth == 2){
				Util.OBJ_FindChild(obj,"cookie_choice").SetActive(false);
				Util.OBJ_FindChild(obj,"fortune_scene_2").SetActive(true);	
				fortune_depth++;
			}
			else if(fortune_depth == 3){
				Util.OBJ_FindChild(obj,"fortune_scene_2").SetActive(false);
				Util.OBJ_FindChild(obj,"choose_cookie_ani").SetActive(true);
				_str = "choose_cookie0" + fortune_index.ToString();
	
				Util.OBJ_FindChild(obj,_str).SetActive(true);
				
				
				fortune_depth++;	
				StartCoroutine("fortune_Coroutine","1.33");
			}
			else if(fortune_depth == 4){
				_str = "choose_cookie0" + fortune_index.ToString();
				Util.OBJ_FindChild(obj,_str).SetActive(false);
				Util.OBJ_FindChild(obj,"choose_cookie_ani").SetActive(false);
				Util.OBJ_FindChild(obj,"fortune_scene_3").SetActive(true);
				
				_str = "get_item" + fortune_reward.ToString();
				
				Util.Debug_PJO("_choose Ok!: " + _str);
				
				_get_item =Util.OBJ_FindChild(obj,_str);
				
				_get_item.SetActive(true);
				
				Util.OBJ_FindChild(_get_item,"first").SetActive(true);
				
				// Shows the reward's "first" child. fortune_ani swaps it for "second" 0.33 s
				// later, working on the child named like the slot itself.
				StartCoroutine("fortune_ani",Util.OBJ_FindChild(_get_item,_str));
				fortune_depth = 0;
			}

			// Only the start screen (depth 1 after step 0) can be closed. Exit also closes the
			// popup only at this depth.
			if(fortune_depth == 1){
				Util.OBJ_FindChild(obj,"bt_close").SetActive(true);	
			}
			else{
				Util.OBJ_FindChild(obj,"bt_close").SetActive(false);
			}
			
		
		}
		
		if(popup_list == string.Empty){	
			pop_up.SetActive(false);
		}else if(popup_list != string.Empty && !pop_up.activeSelf){
  			pop_up.SetActive(true);
			// Unlike the other popups, the fortune popup hides the "back" child when it brings up
			// the root.
			pop_up.transform.FindChild("back").gameObject.SetActive(false);
		}
		
	}
	
	/// <summary>
	/// The delay comes as a string and is parsed with float.Parse, so it depends on the current
	/// culture's decimal mark.
	/// </summary>
	private IEnumerator fortune_Coroutine(string _str) {

        yield return new WaitForSeconds(float.Parse(_str));
		

		
		fortunecookie();
    }
	
	private IEnumerator fortune_ani(GameObject obj) {
        yield return new WaitForSeconds(0.33f);
		Util.OBJ_FindChild(obj,"first").SetActive(false);
		Util.OBJ_FindChild(obj,"second").SetActive(true);
    }
	
	/// <summary>
	/// While connect_server is "C", clicks return at once. A valid click sets it to "C" before the
	/// request, so repeated taps send only one request.
	/// </summary>
	public void fortune_click(GameObject obj){
		if(User_Info.connect_server == "C"){
			return ;
		}
		else if(User_Info.connect_server != "C" && obj != null)
		{
			User_Info.connect_server = "C";
			fortune_index = int.Parse(obj.tag);
			
			
			Net_Control.Instance.Postfortune();
		}
	}
	/// <summary>
	/// Clearing fortune_ing first stops Update from reopening the game once popup_list is empty.
	/// </summary>
	public void fortune_exit(){
		fortune_ing = false;
		Exit();
	}
	
	/// <summary>
	/// With fewer than 7 diamonds the game is closed and the diamond shop opened. Because
	/// fortune_ing becomes false, Update does not resume it. Otherwise the game moves to its next
	/// step.
	/// </summary>
	public void fortune_notFree(){
		if(User_Info.diamond < 7){
			Instance.fortunecookie(true);
			Instance.Dia_Buy();
		}else{
			fortunecookie();
		}
	}
	
	public void signup(){
		
		if(pop_up.transform.FindChild("signup").gameObject.activeSelf){
			pop_up.transform.FindChild("signup").gameObject.SetActive(false);
			popup_list= string.Empty;
		}else{
			Util.PlaySound(User_Info.Sound.sound[19]);
			pop_up.transform.FindChild("signup").gameObject.SetActive(true);
			popup_list = "signup";
		}
		
		if(popup_list == string.Empty){	
			pop_up.SetActive(false);
		}else if(popup_list != string.Empty && !pop_up.activeSelf){
  			pop_up.SetActive(true);
			pop_up.transform.FindChild("back").gameObject.SetActive(true);
		}
	}
	
	

	/// <summary>
	/// Closes the popup named by popup_list by calling its toggle while it is open. Then it drops
	/// the head notice and moves the login queue on. Each toggle here closes only because its popup
	/// is showing; a wrong popup_list would open one instead.
	/// </summary>
	public void Exit(){
		
		


		switch(popup_list){ 
			case "stage_start":
				stage_start();
				break;
			case "item_shop":
				Item_shop();
				break;
			case "life":
				Life_Buy();
				break;
			case "dia":
				Dia_Buy();
				break;
			case "event":
				Event_Button();
				break;
			case "mail":
				Mail_Button();
				break;
			case "friends":
				Friend_Button();
				break;
			case "invite":
				invite_Button();
				break;
			case "achievement":
				Achievement_Button();
				break;
			case "setting":
				Setting_Button();
				break;
			case "help":
				Help_popup();
				break;
			case "Stage_Lock":
				Stage_Lock();
				break;
			case "challenges":
				Achievement_Button();
				break;
			case "choose_language":
				choose_language();
				break;
			case "itemopen":
				Item_Open();
				break;
			case "dailyreward":
				dailyreward();
				break;
			case "coupon":
				coupon();
				break;
			case "notice":
				notice();
				break;
			case "vungle_mine":
				vungle_mine();
				break;
			case "vungle_reward":
				vungle_reward("false");
				break;
			case "coupon_success":
				coupon_success("-1");
				break;
			case "timebonus":
				timebonus();
				break;
			case "timebonus_close":
				timebonus_close();
				break;
			case "fortunecookie":
			// Past the first screen, Exit returns at once, so the fortune game cannot be closed
			// mid-round and the login queue does not move.
			if(fortune_depth != 1){
				return;
				}
				fortunecookie(true);
				break;
			case "signup":
				signup();
				break;
		}
		

		
		// Removes the first notice on every Exit, whichever popup was closed.
		if(User_Info.Notice_list.Count > 0){
			User_Info.Notice_list.RemoveRange(0,1);
		}
		
			
		// The queue head is removed and the next popup shown, except when the head is
		// "fortunecookie" and its game is still running. Example: queue [notice, mail] → closing
		// the notice removes it and opens mail.
		if(User_Info.Login_POP_LIST.Count >0){
			if((User_Info.Login_POP_LIST[0] == "fortunecookie" && !fortune_ing)
			|| User_Info.Login_POP_LIST[0] != "fortunecookie"){
				User_Info.Login_POP_LIST.RemoveRange(0,1);
				login_popup();
			}
		}
	}
	
	
	/// <summary>
	/// Opens the popup named by the queue head without removing it. Unknown names open nothing, and
	/// Exit will then remove them.
	/// </summary>
	public void login_popup()
	{
		if(User_Info.Login_POP_LIST.Count>0){
			if(User_Info.Login_POP_LIST[0] == "notice"){
				notice();
			}
			else if(User_Info.Login_POP_LIST[0] == "invite"){
				invite_Button();
			}
			else if(User_Info.Login_POP_LIST[0] == "day"){
				dailyreward();
			}
			else if(User_Info.Login_POP_LIST[0] == "mail"){
				Mail_Button();
			}
			else if(User_Info.Login_POP_LIST[0] == "timebonus"){
				timebonus();
			}
			else if(User_Info.Login_POP_LIST[0] == "fortunecookie"){
				
				// Depth is reset so the queued fortune game opens on its start screen.
				fortune_depth = 0;
				fortunecookie();
			}
			else if(User_Info.Login_POP_LIST[0] == "signup"){
				signup();
			}
		}
	}
	
	/// <summary>
	/// Opens the link stored in field 3 of the first notice.
	/// </summary>
	public void login_pop_notice_web(){
		Util.Debug_PJO(User_Info.Notice_list[0][3]);
		
		Application.OpenURL(User_Info.Notice_list[0][3]);
	}
	
	/// <summary>
	/// Builds the material before the download and uses the bundled icon if the request fails.
	/// </summary>
	private IEnumerator Down_pic_notice(string _url){
		
		WWW www = new WWW(_url);
		GameObject user_i_texture = Util.OBJ_FindChild(pop_up.transform.FindChild("notice").gameObject,"notice_img");
		Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
		
		yield return www;
		
		if(www.error != null){
			mat.mainTexture =  Resources.Load("wixoss_icon",typeof(Texture)) as Texture;
		}else {
			
			mat.mainTexture = www.texture;
		}
		
		user_i_texture.GetComponent<UITexture>().material = mat;
	}
	
	/// <summary>
	/// Starts DownFriendPic by name so it can be stopped with the other coroutines when the popup
	/// closes.
	/// </summary>
	private IEnumerator Down_pic_start(string _index){
		yield return StartCoroutine("DownFriendPic",_index);
	}
	
	
	/// <summary>
	/// Sets a row picture from a "source.row" index string. For stage_start, friends and mail, it
	/// waits one frame and then uses the cached material Friends_Map_pic[source]. For invite, it
	/// downloads the URL in Invite_list[source][2] and uses the bundled icon on failure. Any other
	/// popup key does nothing.
	/// </summary>
	private IEnumerator DownFriendPic(string _index){
		
		string[] str = Util.String_Split(_index,'.');
		
		int[] arr_index = new int [2];
		
		arr_index[0] = int.Parse(str[0]);
		arr_index[1] = int.Parse(str[1]);
		
		
	 	// The target row list follows the current popup_list. If it changes before the frame
	 	// passes, the picture goes to that popup's row instead.
	 	if(popup_list == "stage_start" || popup_list == "friends" || popup_list == "mail"){
			yield return null;
		
			GameObject user_i_texture = null;
			if(popup_list == "stage_start"){
				user_i_texture = Util.OBJ_FindChild(Main_Menu.Instance.ranking_obj[arr_index[1]],"photo_none");
			}
			else if(popup_list == "friends"){
				user_i_texture = Util.OBJ_FindChild(Main_Menu.Instance.friend_obj[arr_index[1]],"user_photo");
			}
			else if(popup_list == "mail"){
				user_i_texture = Util.OBJ_FindChild(Main_Menu.Instance.post_obj[arr_index[1]],"user_photo");
			}
			
			if(User_Info.Friends_Map_pic != null ){
				user_i_texture.GetComponent<UITexture>().material = User_Info.Friends_Map_pic[arr_index[0]];
			}
			
		}
		else if(popup_list == "invite"){
		 	WWW www = new WWW(User_Info.Invite_list[arr_index[0]][2]);
			
			yield return www;
			
			Util.Debug_PJO("arr_index  " + arr_index[1]);
			GameObject user_i_texture = Util.OBJ_FindChild(Main_Menu.Instance.invite_obj[arr_index[1]],"user_photo");
			
			Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
			if(www.error != null){
				mat.mainTexture = Resources.Load("wixoss_icon",typeof(Texture2D))as Texture2D;
			}else {
				
				mat.mainTexture = www.texture;
			}
			
			user_i_texture.GetComponent<UITexture>().material = mat;
			
		}
		

	}
	
	/// <summary>
	/// Flipped by the notice's checkbox. It is read when the notice closes.
	/// </summary>
	public void dontshow_toggle()
	{
		dontshow = !dontshow;
	}
	
	
}
