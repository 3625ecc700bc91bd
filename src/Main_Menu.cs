/*
 * Drives the main menu's two-level map. Type 1 shows one page of five areas, and type 2 shows one
 * area's twenty stages. A stage number s belongs to area (s-1)/20, and that area belongs to page
 * area/5. change_map hides the previous view and shows the new one, then calls map_sub_object to
 * rebuild friend icons, locked clouds, star progress and the player marker. Update gates on the
 * network, handles the Android back key and runs the offline life timer. Most state lives in
 * static User_Info, which other scenes also read and write.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;

public class Main_Menu : MonoBehaviour
{
	private static Main_Menu _instance;
	public static Main_Menu Instance
	{
		get
		{
			if(_instance ==null)
			{
				// The first access finds a Main_Menu already in the scene; if there is none, it
				// creates a new GameObject carrying one.
				_instance = (Main_Menu)FindObjectOfType(typeof(Main_Menu));
				if(_instance == null)
				{
					_instance = new GameObject("Main_Menu").AddComponent<Main_Menu>();
				}
			}
			return _instance;
		}
	}
	public virtual void OnApplicationQuit()
	{
		// Drops the cached reference when the application quits.
		_instance = null;
	}
	/// <summary>
	/// Makes sure the Facebook picture download is started only once per instance.
	/// </summary>
	bool imagedown = false;
	public GameObject main_menu;


	public UILabel	life;
	public UILabel	dia;
	public UILabel	life_time;
	
	public GameObject[] page_move;
	public GameObject Map;
	public GameObject[] event_mail;

	/// <summary>
	/// The currently shown page and sub-map; they are passed to change_map so it can hide them.
	/// </summary>
	GameObject	Now_map;
	GameObject	Now_subMap;

	/// <summary>
	/// map_Max is the last page index, map_page the current page, map_select the current area, and
	/// map_last the area of the last reached stage; areas above map_last stay locked.
	/// </summary>
	int map_Max = 0;
	int map_page = 0;
	int map_select = 0;
	int map_last = 0;

	public GameObject present_map_ani;
	public GameObject user_picture;
	public GameObject[] map_open_ani;
	Vector3[] move_Vector;
	public GameObject user_i;
	GameObject Main_map_user_i;
	string timeStr;

	void Awake()
	{
		Variable.All_State = 2;
		User_Info.select_stage = User_Info.lastStage;
		// Example: lastStage 45 gives area 44/20 = 2 on page 0, and lastStage 101 gives area 5 on
		// page 1.
		map_select = (User_Info.select_stage - 1) / 20;
		map_last = (User_Info.select_stage - 1) / 20;
		map_page = map_select / 5;
	
		move_Vector = new Vector3[2];

		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
		// vungle_ad shows ads with these options, so results reach OnAdsShwResultCallback.
		showopt.resultCallback = OnAdsShwResultCallback;
	}

	public GameObject[] map;

	public AudioClip map_sound;

	public GameObject[] post_obj;
	public GameObject[] ranking_obj;
	public GameObject[] friend_obj;
	public GameObject[] invite_obj;

	public List<string[]> friend = new List<string[]> ();
	public List<string[]> invite = new List<string[]> ();
	List<GameObject> Friends_map = new List<GameObject>();

	public struct POST
	{
		//403,2559,Y,99999,item0001,life_SEND,1,life,2014-10-23 17:52:10
		public string from_id;
		public int from_seq;
		public string status;
		public long post_seq;
		public string item_id;
		public string post_type;
		public int item_count;
		public string item_type;
		public string date;
		
		public void SetPost(string _id, int _seq, string _status, long _post_seq, string _item_id, string _post_type, int _item_count, string _type, string _date)
		{
			from_id = _id;
			from_seq = _seq;
			status = _status;
			post_seq = _post_seq;
			item_id = _item_id;
			post_type = _post_type;
			item_count = _item_count;
			item_type = _type;
			date = _date;
		}
	}

	public struct RANKING
	{
		public int 		user_seq;
		public int	max_score;
		public string 	user_id;
		public int		ranking_seq;
		
		public void SetRanking(int _user_seq, int _max_score, string _user_id, int _ranking_seq) {
			user_seq = _user_seq;
			max_score = _max_score;
			user_id = _user_id;
			ranking_seq = _ranking_seq;
		}
	}

	public List<POST> post = new List<POST>();
	public List<RANKING> ranking = new List<RANKING>();

	private bool Main_Map = false;
	public GameObject vungle_bt;
	private GameObject map_any = null;

	private ShowOptions showopt = new ShowOptions();

	public UILabel Ver_num;
	public GameObject[] TV;

	void Start ()
	{
		User_Info.Main_Obj = gameObject;

		Util.Debug_SELMEDEX ("  User_Info.user_SEQ     " + User_Info.user_SEQ);
		IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.setUserId(User_Info.user_SEQ.ToString());

		IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.initialize();
		IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.requestPopupResource();
		IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.showPopUp("main");
		// The TV button for language 0 differs from the one used for every other language.
		Instance.event_mail [0].SetActive (true);

		if (User_Info.user_LANGUAGE == 0) {
			Instance.TV [0].SetActive (true);
			Instance.TV [1].SetActive (false);
		} else if (User_Info.user_LANGUAGE != 0) {
			Instance.TV [0].SetActive (false);
			Instance.TV [1].SetActive (true);
		}
		
		// Without a network at startup, the buttons that need the server and both TV buttons are
		// hidden.
		if(!User_Info.Start_Network) {
			Util.OBJ_FindChild (this.gameObject, "bt_event").gameObject.SetActive (false);
			// 네트워크 에러시 이벤트 버튼 삭제
			Util.OBJ_FindChild (this.gameObject, "bt_mail").gameObject.SetActive (false);
			// 네트워크 에러시 메일 버튼 삭제
			Util.OBJ_FindChild (this.gameObject, "bt_friend").gameObject.SetActive (false);
			// 네트워크 에러시 친구 버튼 삭제
			Util.OBJ_FindChild (this.gameObject, "bt_challenge").gameObject.SetActive (false);
			// 네트워크 에러시 챌린지 버튼 삭제
			Util.OBJ_FindChild (this.gameObject, "top_fortune").gameObject.SetActive (false);
			// 네트워크 에러시 행운의 캡슐 삭제

			Instance.TV[0].SetActive(false);
			Instance.TV[1].SetActive(false);

		}
		
		// Load_Main reads compulsion when it next loads MenuScene to decide whether to post a
		// result and redirect, so reaching the menu clears it.
		User_Info.compulsion = false;
		

		Set_dia_life_Text();
		Set_Post_Event_Text();
		if (User_Info.Test_MODE) {
			Ver_num.text =  "Test_Ver_" + User_Info.version;				
				} else {
			Ver_num.text = "Ver_" + User_Info.version;					
				}
		
		// Each page covers 5 areas of 20 stages, which is 100 stages; for example, max_stage 300
		// gives pages 0 to 2.
		map_Max = User_Info.max_stage / 100 - 1;

		// Returning from a game with Gaming_map_open set goes straight into the current area's
		// sub-map instead of the page view.
		if (!User_Info.Gaming_map_open) {
			change_map (map [map_page].name, 1, null);
		} else {
			
			page_move[0].SetActive(false);
			page_move[1].SetActive(false);
				
			change_map (string.Format ("sub_map{0:D3}", map_select), 2, Now_map);
			// lastStage % 20 == 1 marks the first stage of an area. For example, 41 gives 41/20 =
			// 2, the same area as map_select, so the area-opening animation plays once; otherwise
			// the player walks to the stage.
			if ((User_Info.lastStage % 20) == 1 && !User_Info.map_open_ani[User_Info.lastStage / 20]) {
					Map_Open_ani ();
					// 맵 여는 연출
				}else if(User_Info.lastStage == User_Info.select_stage) {
					Stage_Move_ani ();
					// 스테이지 이동 연출
				} 
		}

		Util.PlayMusic(map_sound);

		Util.Debug_SELMEDEX("  Vungle.isAdvertAvailable ()    " + Vungle.isAdvertAvailable ().ToString());
	}

	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			Debug.Log ("2222  go to Background");
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();
		} else {
			Debug.Log ("111  go to Foreground");
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();
			IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.resume();
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// The same network gate as on the loading screen: do nothing until connected, or fake a
		// server "Y" in offline mode.
		if(!User_Info.Connect_Network && !User_Info.no_Network_Mode) {
			return;
		}
		
		if(!User_Info.Connect_Network && User_Info.no_Network_Mode) {
			User_Info.connect_server = "Y";
		}
		
		// The ad button disappears after three ad views.
		if (User_Info.vung_count >= 3 && vungle_bt.activeSelf) {
			vungle_bt.SetActive(false);
		}
		
		if (User_Info.connect_server == "N") {
			Util.OBJ_FindChild(gameObject, "serverERROR").gameObject.SetActive(true);
			// With the server unreachable, the error object is shown and input and timers are
			// skipped.
			return;
		}

		// Back key priority: close any popup, then the fortune-cookie popup, then leave a sub-map
		// for its page, and finally, on the page map, save the life timer and hand back to
		// Android.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (P_Control.Instance.popup_list != "fortunecookie" && P_Control.Instance.popup_list != string.Empty) {
				P_Control.Instance.Exit ();
				// 팝업창 닫기
			} else if (P_Control.Instance.popup_list == "fortunecookie") {
				P_Control.Instance.fortune_exit();
			}else if (P_Control.Instance.popup_list == string.Empty && !Main_Map && map_any == null) {
				StopAllCoroutines ();
				map_select = (User_Info.select_stage - 1) / 20;
				change_map (map [map_page].name, 1, Now_subMap);
				// 안드로이드 백버튼 클릭 (스테이지맵이고 개방시간이 아닐경우)
			}else if (P_Control.Instance.popup_list == string.Empty && Main_Map) {
				DBControl.Instance.insert_addTime("pororo_addTime_db.db");
				Util.AndroidPlugin.Call("Back_KEY");
				// 안드로이드 백버튼 클릭 (메인맵 화면 일경우)
			}
		}
		
		if(User_Info.FACEBOOK_LOGIN && User_Info.facebook_pic == null && !imagedown ) {
			imagedown = true;
			Net_Connect.Instance.start_Pic_coroutine();
		}

		// Offline life regeneration: the timer counts down only below five lives. On expiry it
		// adds a life, restarts at 600 s while still below five, and stores the time in the
		// database.
		if (User_Info.life < 5 && User_Info.life_add_Time > 0 && User_Info.no_Network_Mode) 
		{
			User_Info.life_add_Time -= Time.deltaTime;
			if (User_Info.life_add_Time <= 0) 
			{
				Util.Debug_SELMEDEX("   main    ");
				Net_Control.Instance.Postlife_charge();
				User_Info.life++; 
				Set_dia_life_Text();
				if(User_Info.life < 5) {
					User_Info.life_add_Time = 600; 
				}
				
				
				DBControl.Instance.insert_addTime("pororo_addTime_db.db");
			}
			else 
			{
				// Example: 125.4 s gives 125.4/60 = 2 and 125.4 % 60 = 5.4, truncated to 5, and
				// 5*100*0.01 = 5, formatted "00", so the label reads "+1   2:05".
				timeStr = "+1   " + (int)(User_Info.life_add_Time/60) + ":" + ((int)(User_Info.life_add_Time % 60) * 100 * 0.01).ToString("00");
				life_time.text = timeStr;
			}
		  }
		else if (User_Info.life == 5) {
			life_time.text = string.Empty;		
		}
	}

	public void Set_dia_life_Text() {
		life.text = User_Info.life.ToString();
		dia.text = User_Info.diamond.ToString();

		// The buy button beside the lives shows only while lives are below five.
		if (User_Info.life >= 5) {
			Util.OBJ_FindChild(Util.FindChild("main_menu", "top_lightning"), "buy").SetActive(false);
		} else {
			Util.OBJ_FindChild(Util.FindChild("main_menu", "top_lightning"), "buy").SetActive(true);
		}

	}

	public void Set_Post_Event_Text() {


		// Badge counts appear only when nonzero; at zero, both the number and its background are
		// hidden.
		if(User_Info.event_info.Count > 0) {
			event_mail[0].transform.FindChild("text").gameObject.SetActive(true);
			event_mail[0].transform.FindChild("text_bg").gameObject.SetActive(true);
			event_mail[0].transform.FindChild("text").GetComponent<UILabel>().text = User_Info.event_info.Count.ToString();
			// top 이벤트쪽 수치
		} else {
			event_mail[0].transform.FindChild("text").gameObject.SetActive(false);
			event_mail[0].transform.FindChild("text_bg").gameObject.SetActive(false);
		}

		if(User_Info.mail_count > 0) {
			event_mail[1].transform.FindChild("text").gameObject.SetActive(true);
			event_mail[1].transform.FindChild("text_bg").gameObject.SetActive(true);
			event_mail[1].transform.FindChild("text").GetComponent<UILabel>().text = User_Info.mail_count.ToString();
			// top 메일 수치
		} else {
			event_mail[1].transform.FindChild("text").gameObject.SetActive(false);
			event_mail[1].transform.FindChild("text_bg").gameObject.SetActive(false);
		}

		// Mail data is refreshed each time the badges are redrawn.
		P_Control.Instance.Mail_data_Setting();



	}
	void OnAdsShwResultCallback (ShowResult result){
		// A reward is posted only for a finished ad; skipped or failed views give nothing.
		if (result == ShowResult.Finished){
			Net_Control.Instance.PostVungle_reward ();
		}
	}
	public void vungle_ad() {
		Advertisement.Show("pororopuzzleMain", showopt);

	}
	void Map_Open_ani() {

		Util.PlaySound (User_Info.Sound.sound [18]);

		// The animation prefab is picked by the area's position within its page, 0 to 4.
		int map_number = map_select % 5;

		map_any = Instantiate (map_open_ani [map_number], Vector3.zero, Quaternion.identity) as GameObject;
		map_any.transform.parent = main_menu.transform;
		map_any.transform.localScale = new Vector3 (1, 1, 1);
		map_any.transform.localPosition = Vector3.zero;
		// ani_destroy removes the animation after 2.8 s and then redraws the sub-map with its
		// stages.
		StartCoroutine ("ani_destroy", map_any);

	}
	void Stage_Move_ani() {
		Vector3[] before_add_time = new Vector3[20];

		// The path is chosen by the area's position within its page. For example, select_stage 45
		// uses (44/20)%5 = 2 and walks from point 43%20 = 3 to point 44%20 = 4.
		before_add_time = iTweenPath.GetPath (Util.string_converting("move0", ((User_Info.select_stage-1) / 20) % 5, string.Empty));
		move_Vector [0] = before_add_time [(User_Info.select_stage-2) % 20];
		move_Vector [1] = before_add_time [(User_Info.select_stage-1) % 20];

		// 플레이어 시작지점 선정

		iTween.MoveTo(user_i, iTween.Hash("path", move_Vector, "time", 1, "oncomplete", "user_END_move", "oncompletetarget", gameObject, "easeType", iTween.EaseType.linear));

		// 캐릭터이벤트 이동
	}
	IEnumerator ani_destroy(GameObject obj) {
		yield return new WaitForSeconds (2.8f);
		User_Info.Gaming_map_open = false;
		// Marking the area as animated is what lets map_sub_object draw its stages.
		User_Info.map_open_ani[map_select] = true;
		Destroy (obj);
		obj = null;
		change_map (string.Format ("sub_map{0:D3}", map_select), 2, Now_map);
	}

	/// <summary>
	/// Called by iTween when the walk finishes; it clears the return flag and starts the selected
	/// stage.
	/// </summary>
	void user_END_move() {
		User_Info.Gaming_map_open = false;
		P_Control.Instance.stage_start();
	}

	// 맵 이동

	public void change_map (string name, int type, GameObject now_obj)
	{

		// The previous view is hidden first, so only one map is ever shown.
		if (now_obj != null) {
			now_obj.SetActive (false);
		}

		// Type 1 takes the page from map_page and sets the arrows: only next on page 0, only
		// previous on the last page, both in between.
		if (type == 1) {

			Main_Map = true;
			Now_map = map [map_page];
			Now_map.SetActive (true);
			
			map_sub_object (type, map [map_page]);

			if (map_page == 0) {
				page_move [0].SetActive (false);
				page_move [1].SetActive (true);
			} else if (map_page == map_Max) {
				page_move [1].SetActive (false);
				page_move [0].SetActive (true);
			} else {
				page_move [1].SetActive (true);
				page_move [0].SetActive (true);
			}
			
		} else if (type == 2) {
			Main_Map = false;
			// Type 2 looks up the sub-map by name under the "map" object.
			Now_subMap = Util.FindChild ("map", name);
			Now_subMap.SetActive (true);

			map_sub_object (type, Now_subMap);
		}

		// 메인맵 갱신
	}

	public void map_sub_object(int type, GameObject obj) {
				// 친구들 아이콘		

		if (Friends_map.Count > 0) {
			// The friend icons from earlier calls are destroyed before the list is emptied.
			foreach (GameObject icon in Friends_map) DestroyObject(icon);
			Friends_map.RemoveRange (0, Friends_map.Count);
		}

		int friend_map_name = 0;
		int count = 0;

		// 각오브젝트 레이블 입력
		// 블록오브젝트 입력
		if (type == 1) {

			// For type 1, i runs over the five area indices of the current page; for example, page
			// 1 covers areas 5 to 9.
			int map_num = map_page * 5;

			for(int i = map_num; i < map_num + 5; i ++) {
				GameObject	map_st_friend = Instantiate (Resources.Load ("friend_map",typeof (GameObject)) , new Vector3 (0,0,0), Quaternion.identity) as GameObject;
				map_st_friend.SetActive(false);
				count = 0;

				// Util.string_connect builds the area child's name from the index placed in
				// Util.inttostring[0].
				Util.inttostring[0] = i;
					GameObject	Step_obj = Util.OBJ_FindChild(obj, Util.string_connect (1));

				for(int j = 0 ; j < User_Info.Friends_Map.Count ; j++) {

					// The friend's stage, taken from column 1, converts to an area; for example,
					// stage 45 is area 2.
					friend_map_name = (int.Parse(User_Info.Friends_Map[j][1]) -1) / 20;
					// Outside Test_MODE, the scan stops at the first friend beyond this page, so
					// entries after it in the list are not checked.
					if (friend_map_name >= map_num + 5 && !User_Info.Test_MODE) {
						break;
					}

					if(friend_map_name == i) {

						map_st_friend.transform.parent = Step_obj.transform.FindChild("bt").gameObject.transform;
						map_st_friend.transform.localScale = new Vector3(1, 1, 1);
						map_st_friend.transform.localPosition = new Vector3(-60, 96, 0);
						
						string friend_name = string.Empty;
						count ++;
						for(int k = 0 ; k < User_Info.Friends_list.Count ; k++) {

							// Up to five friend pictures are drawn; the sixth match shows "more"
							// instead.
							if (count > 5) {
								Util.OBJ_FindChild(map_st_friend, "more").SetActive(true);
								break;
							}

							// A picture index k is found by matching the friend id in
							// Friends_list, and k also indexes Friends_Map_pic.
							if(User_Info.Friends_Map[j][0] == User_Info.Friends_list[k][0]) {
								GameObject	friend_image = Util.OBJ_FindChild(map_st_friend, ("friend_" + count.ToString()));
								friend_image.SetActive(true);
								if (User_Info.Friends_Map_pic != null) {
									Util.OBJ_FindChild(friend_image, "img").GetComponent<UITexture>().material = User_Info.Friends_Map_pic[k];
								}
								break;
							}

						}
						map_st_friend.SetActive(true);
					}
				}

				// Only holders that received a friend are kept; empty ones are destroyed.
				if (map_st_friend.activeSelf) {
					Friends_map.Add(map_st_friend);
				} else {
					DestroyObject(map_st_friend);
				}


				// 묶여있는맵
			
				if(Step_obj.transform.FindChild("cloud").gameObject.activeSelf && i <= map_last) {
					Step_obj.transform.FindChild("cloud").gameObject.SetActive(false);
					Step_obj.transform.FindChild("main_star").gameObject.SetActive(true);
					int score_int = 0;
					for (int star_count = ( i * 20); star_count < (i * 20) + 20; star_count ++) {
						if(User_Info.Clear_stage_Ranking.Length / 2 > star_count) {
							score_int += User_Info.Clear_stage_Ranking[star_count, 1];
						}
					}
					
					// For example, 30 stars over the area gives 30/60 = 0.5.
					Step_obj.transform.FindChild("main_star").gameObject.transform.FindChild("star").GetComponent<UISlider>().value = score_int / 60f;
					
					string tri;
					
					tri = Util.string_connect (1);				
					
					// The player's picture is added once, on the last reached area, using the
					// Facebook picture or a default.
					if (i == map_last && Main_map_user_i == null){ 
						Main_map_user_i = Instantiate (user_picture, new Vector3 (0,0,0), Quaternion.identity) as GameObject;
						Main_map_user_i.transform.parent = Step_obj.transform.FindChild("bt").gameObject.transform;
						Main_map_user_i.transform.localScale = new Vector3(1, 1, 1);
						
						Main_map_user_i.transform.localPosition = new Vector3(0, 120, 0);
						
						GameObject photo = Util.OBJ_FindChild(Main_map_user_i, "photo");
						UITexture photo_image = photo.GetComponent<UITexture>();
						
						if (User_Info.facebook_pic != null) {
							photo_image.material.mainTexture = User_Info.facebook_pic;
						} else {
							photo_image.material.mainTexture = Resources.Load ("ranking_photo0", typeof(Texture)) as Texture;
						}
					}
				}
					else if (i > map_last) {
						
						Util.inttostring[0] = i;
						GameObject  select_step = Util.OBJ_FindChild(obj, Util.string_connect (1));
						select_step.transform.FindChild("cloud").gameObject.SetActive(true);
						select_step.transform.FindChild("main_star").gameObject.SetActive(false);
				}
			}
			
			
		} else {

			if (Friends_map.Count > 0) {
				Friends_map.RemoveRange (0, Friends_map.Count);
			}

			int friends_num = map_select * 20;

			
			// 맵 안에 스테이지 오브젝트 입력

			if(User_Info.map_open_ani[map_select]) {
				for(int i = friends_num ; i < friends_num + 20 ; i ++) {
					
					GameObject  select_step = Util.FindChild (obj.name, string.Format ("stage{0:D3}", i));
					// i is zero-based, so the label shows i + 1; the object named stage044 is
					// labelled 45.
					Util.OBJ_FindChild (select_step, "stage_num").GetComponent<UILabel>().text = (i + 1).ToString();
					select_step.SetActive(true);
		
					GameObject	map_st_friend = Instantiate (Resources.Load ("friend_map",typeof (GameObject)) , new Vector3 (0,0,0), Quaternion.identity) as GameObject;
					map_st_friend.SetActive(false);

					count = 0;
					for(int j = 0 ; j < User_Info.Friends_Map.Count ; j++) {

						friend_map_name = (int.Parse(User_Info.Friends_Map[j][1]) -1);
						// As on the page view, the scan stops at the first friend past this area
						// unless Test_MODE is on.
						if (friend_map_name >= friends_num + 20 && !User_Info.Test_MODE) {
							break;
						}
						
						if(friend_map_name == i) {
							map_st_friend.transform.parent = select_step.transform;
							map_st_friend.transform.localScale = new Vector3(1, 1, 1);
							map_st_friend.transform.localPosition = new Vector3(-60, 50, 0);
							
							count ++;
							for(int k = 0 ; k < User_Info.Friends_list.Count ; k++) {
								
								// Here the fifth match already shows "more", so at most four
								// pictures appear per stage.
								if (count >= 5) {
									Util.OBJ_FindChild(map_st_friend, "more").SetActive(true);
									Util.OBJ_FindChild(map_st_friend, "more").transform.localPosition = new Vector3(120, 0, 0);
									break;
								}
								
								if(User_Info.Friends_Map[j][0] == User_Info.Friends_list[k][0]) {
									GameObject	friend_image = Util.OBJ_FindChild(map_st_friend, ("friend_" + count.ToString()));
									friend_image.SetActive(true);
									
									if (User_Info.Friends_Map_pic != null) {
										Util.OBJ_FindChild(friend_image, "img").GetComponent<UITexture>().material = User_Info.Friends_Map_pic[k];
									}
									break;
								}
								
							}
							map_st_friend.SetActive(true);
						
						}
					}
					
					if (map_st_friend.activeSelf) {
						Friends_map.Add(map_st_friend);
					} else {
						DestroyObject(map_st_friend);
					}
					
					// Reached stages, up to lastStage, show their star frame, with staron_1 to
					// staron_n lit for n stars.
					if(i <= User_Info.lastStage - 1) {
						select_step.transform.FindChild("star").gameObject.SetActive(true);

						if(User_Info.Clear_stage_Ranking.Length / 2 > i) {
							for(int n = 0 ; n < User_Info.Clear_stage_Ranking[i, 1] ; n++) {
								select_step.transform.FindChild("star").gameObject.transform.FindChild(Util.string_converting
									("staron_", n + 1, string.Empty)).gameObject.SetActive(true);
							}
						}

						select_step.transform.FindChild("stage_on").gameObject.SetActive(true);
					}
					
					else {
						select_step.transform.FindChild("star").gameObject.SetActive(false);
						select_step.transform.FindChild("stage_on").gameObject.SetActive(false);
					}

					// A redraw finds the effect already there and adds no second one.
					if(i == User_Info.lastStage - 1 && select_step.transform.FindChild(present_map_ani.name + "(Clone)") == null) {
						GameObject star_ani = Instantiate(present_map_ani, Vector3.zero, Quaternion.identity) as GameObject;
						star_ani.transform.parent = select_step.transform;
						star_ani.transform.localScale = new Vector3(1, 1, 1);
						star_ani.transform.localPosition = Vector3.zero;
					}
					
					// The marker sits on the last reached stage, or one earlier while
					// Gaming_map_open is set so the walk animation has a start point; it is
					// created only while user_i is null.
					if( (!User_Info.Gaming_map_open && i == User_Info.lastStage - 1 ) || (User_Info.Gaming_map_open && i == User_Info.lastStage - 2 )) {
						if(user_i == null) {
						user_i = Instantiate (user_picture, new Vector3 (0, 50, 0) , Quaternion.identity) as GameObject;
						user_i.transform.parent = select_step.transform;
						user_i.transform.localScale = new Vector3(1, 1, 1);
						user_i.transform.localPosition = new Vector3(0, 50, 0);
						GameObject photo = Util.FindChild(user_i.name, "photo");
						UITexture photo_image = photo.GetComponent<UITexture>();
						
						if (User_Info.facebook_pic != null) {
							photo_image.material.mainTexture = User_Info.facebook_pic;
						} else {
							photo_image.material.mainTexture = Resources.Load ("ranking_photo0", typeof(Texture)) as Texture;
						}
					}
					}


				}
			}
		}
	}

	/// <summary>
	/// Puts the default photo back on both player markers, wherever they exist.
	/// </summary>
	public void facebook_LogOUT() {
		GameObject photo;
		UITexture photo_image;

		// MainMap 
		if (Main_map_user_i != null) {
			photo = Util.FindChild(Main_map_user_i.name, "photo");
			photo_image = photo.GetComponent<UITexture>();
			photo_image.material.mainTexture = Resources.Load ("ranking_photo0", typeof(Texture)) as Texture;
		}

		// 플레이 스테이지 유저 이동
		if (user_i != null) {
			photo = Util.FindChild(user_i.name, "photo");
			photo_image = photo.GetComponent<UITexture>();
			photo_image.material.mainTexture = Resources.Load ("ranking_photo0", typeof(Texture)) as Texture;

		}


	}
	// 메인맵 클릭
	public void main_map_change_click(GameObject obj) {

		// Moving past the last page with next wraps back to page 0.
		int temp = 0;
		if(obj.name == "page_next") {
			
			map_page ++;
			if (map_Max < map_page) {
				map_page = 0;
			}
			
		} else {
			
			map_page --;
			if (0 > map_page) {
				map_page = 1;
			}
			
		}
		
		change_map (map[map_page].name, 1, Now_map);
		
	}


	// zoom클릭
	public void map_zoom_inout_click(GameObject obj) {

		// Zooming in opens the selected area's sub-map and plays its opening animation the first
		// time. Zooming out is ignored until that animation has marked the area, and then
		// map_select resets to the current stage's area.
		if (obj.name == "bt_zoomin") {
			page_move[0].SetActive(false);
			page_move[1].SetActive(false);

			change_map (string.Format ("sub_map{0:D3}", map_select), 2, Now_map);
			if (!User_Info.map_open_ani [map_select]) {
				Map_Open_ani ();
			}
			
		} else {
			
			if(User_Info.map_open_ani[map_select]) {
				map_select = (User_Info.select_stage - 1) / 20;
				change_map (map[map_page].name, 1, Now_subMap);	
			}
			
		}
	}
	public void map_click (GameObject obj)
	{
		
		// The button name is the area index; areas past map_last show the lock popup instead.
		if (int.Parse (obj.name) <= map_last) 
		 {
				page_move[0].SetActive(false);
				page_move[1].SetActive(false);

				map_select = int.Parse (obj.name);

				change_map (string.Format ("sub_map{0:D3}", map_select), 2, Now_map);
				if (!User_Info.map_open_ani [map_select]) {
					Map_Open_ani ();
				}
			// 맵 클릭
			} 
			else {
				P_Control.Instance.Stage_Lock ();
				
			}
	}

	// 스테이지 맵 클릭
	public void sub_map_click(GameObject obj) {

		// Names look like "stage044", so Substring(5, 3) gives the zero-based index 44. The stage
		// starts only if 45 is at most lastStage, no return animation is running and the area has
		// been opened.
		int stage_num = int.Parse(obj.name.Substring(5, 3));

		if(stage_num + 1 <= User_Info.lastStage && !User_Info.Gaming_map_open && User_Info.map_open_ani[map_select]) {
			User_Info.select_stage = stage_num + 1;

			P_Control.Instance.stage_start();
		}

	}

	public void pororo_tv_click() {
		// Both TV buttons pass their click to the Android plugin by method name.
		Util.AndroidPlugin.Call ("click_pororotv");
	}

	public void tayo_ty_click() {
		Util.AndroidPlugin.Call ("click_tayotv");
	}

	
	
	
}
