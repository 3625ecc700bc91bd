/*
 * Sends the game's HTTP requests to the game server and copies each reply into the static
 * User_Info state and into the menu and popup controllers. Each public Post method first checks
 * the network flags in User_Info. It then builds a JSON object and posts it as the form field
 * packet_data to User_Info.Server_url plus an endpoint path, and a paired coroutine waits for the
 * reply, parses it with SimpleJSON and applies it. User_Info.connect_server carries the request
 * state between them: cleared to empty before the checks, "C" while a request is in flight, then
 * "Y" or "N" as set by most coroutines, and Update shows a loading overlay while it reads "C". The
 * two _synch methods instead build and return a started request for their caller, and the public
 * success flag is raised on the result and sync paths and lowered by their successful replies.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Lives as one scene object found or created through Instance. Every request coroutine runs on
/// this component, so the replies are only applied while this object stays alive and active.
/// </summary>
public class Net_Control : MonoBehaviour
{

    /// <summary>
    /// Singleton reference cached by the Instance getter; null until the first access or until a
    /// scene search finds an existing component.
    /// </summary>
    private static Net_Control _instance;
    /// <summary>
    /// Loading overlay built in Awake and shown or hidden by Update from connect_server. It stays
    /// null when Start_Network was off at Awake, and then no overlay is ever shown.
    /// </summary>
    private GameObject Load_obj;
    private int msg_code;

    /// <summary>
    /// Set true by PostGameResult, GameResult_synch and Item_USE_synch before their requests. It is
    /// set false only by a successful sync reply in PostGameResultRequest or a successful reply in
    /// PostITEM_USERequest, so a failed reply leaves it true.
    /// </summary>
    public bool success = false;
    private JSONNode json = (string.Empty);
    private string msg;

    public bool day_bonus;
    /// <summary>
    /// Scratch endpoint string shared by all requests: each call reassigns it from Server_url
    /// before appending its path, so suffixes never accumulate, and after a call it holds the last
    /// endpoint built.
    /// </summary>
    private string url;

    /// <summary>
    /// Returns the cached component, or the one found in the scene, or a new GameObject carrying
    /// one. Every get, cached or not, also calls Net_Connect.Instance.Net_Connect_Check() before
    /// returning, so reading Instance always has that side effect.
    /// </summary>
    public static Net_Control Instance
    {
        get
        {
    
            if (_instance == null)
            {
                //"Net_Control" 서버와 통신을 진행
                _instance = FindObjectOfType(typeof(Net_Control)) as Net_Control;
                // A new object is built only when the scene has no Net_Control. AddComponent runs
                // Awake at once on an active object, so the overlay exists before the reference is
                // stored.
                if (_instance == null)
                {
                     Util.Debug_PJO("  ===============  Net_Control =============");
                    _instance = new GameObject("Net_Control").AddComponent<Net_Control>() as Net_Control;
                }
            }

            // Runs on every access, not only when the instance is first created.
            Net_Connect.Instance.Net_Connect_Check();
            return _instance;
		}
	}

    /// <summary>
    /// Builds the overlay once per component and only when Start_Network is already true.
    /// User_Info.Main_Obj must exist at that moment because the overlay is parented under it.
    /// </summary>
    void Awake()
    {
        Util.Debug_PJO("============  Net_Control Awake  ===========");
        if (Load_obj == null && User_Info.Start_Network)
        {
            Load_obj = Instantiate(Resources.Load("Loading_Root") as GameObject, Vector3.zero, Quaternion.identity) as GameObject;
            // Parenting first and then setting local scale and position puts the overlay at the
            // parent's origin with unit scale, whatever transform the prefab was saved with.
            Load_obj.transform.parent = User_Info.Main_Obj.transform;
            Load_obj.transform.localScale = new Vector3(1f, 1f, 1f);
            Load_obj.transform.localPosition = new Vector3(0, 0, 0);
        }    
    }

    void Start()
    {
        Util.Debug_PJO("============  Net_Control Start  ===========");
    }

    /// <summary>
    /// Shows the overlay while connect_server is "C" and hides it once the value reads "Y", "N" or
    /// empty. Any other value leaves the overlay as it is, and nothing happens while Load_obj is
    /// null.
    /// </summary>
    void Update()
    {
        
        if (Load_obj != null && !Load_obj.activeSelf && User_Info.connect_server == "C")
        {
            Load_obj.SetActive(true);
        }
        else if (Load_obj != null && Load_obj.activeSelf)
        {
            // Empty counts as finished because each Post method clears the state before its
            // checks, and a check that returns early leaves it empty.
            if (User_Info.connect_server == "Y" || User_Info.connect_server == "N" || User_Info.connect_server == string.Empty)
            {
                Load_obj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sends user_seq and the given upgrade_id to user/user200.nzin. The checks pass when
    /// Start_Network is on and either Connect_Network or no_Network_Mode is on. Otherwise the
    /// method returns with connect_server empty and sends nothing.
    /// </summary>
    public void PostID_combine(string id)
    {
       // Cleared before the checks so an early return cannot leave an earlier "C" showing the
       // overlay.
       User_Info.connect_server = string.Empty;
       if (!User_Info.Connect_Network && !User_Info.no_Network_Mode) { return; }
        if (!User_Info.Start_Network) { return; }
        // Set only after both checks pass, so "C" always means a request is actually in flight.
        User_Info.connect_server = "C";

        url = User_Info.Server_url;
        url += "user/user200.nzin";

        JSONObject data = new JSONObject();
        data.AddField("user_seq", User_Info.user_SEQ);
        data.AddField("upgrade_id", id);

        Util.Debug_PJO("!: " + data.ToString());

        WWWForm form = new WWWForm();
        form.AddField("packet_data", data.ToString());

        // Constructing a WWW with a form starts the POST at once; the coroutine only waits for it
        // and reads the result.
        WWW www = new WWW(url, form);
        StartCoroutine(PostID_combineRequest(www));
    }
    /// <summary>
    /// Any reply without a transport error counts as success here. The body is parsed but not read,
    /// settings are saved through Util.SetSetting, and the state becomes "Y"; a transport error
    /// sets "N".
    /// </summary>
    IEnumerator PostID_combineRequest(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            Util.Debug_PJO("ID_combine Ok!: " + www.text);
            JSONNode json = JSON.Parse(www.text);
            www.Dispose();

            Util.SetSetting();
            User_Info.connect_server = "Y";

        }
        else
        {
            Util.Debug_PJO("charge Error: " + www.error);
            User_Info.connect_server = "N";
        }
    }

    /// <summary>
    /// Logs in with user_ID, the device token in regist_ID, a fixed login type and package string,
    /// and the friend ids, posting to user/user000.nzin. Each friend id is the first element of a
    /// Friends_list entry.
    /// </summary>
    public void PostLogin()
    {
        
        User_Info.connect_server = string.Empty;
        if (!User_Info.Connect_Network && !User_Info.no_Network_Mode)  { return; }
        if (!User_Info.Start_Network) { return; }
        User_Info.connect_server = "C";
        
        JSONObject data = new JSONObject();
        data.AddField("user_id", User_Info.user_ID);
        data.AddField("device_token", User_Info.regist_ID);
        data.AddField("login_type", "A");
        data.AddField("pakage", "kr.co.example.pororo.puzzle");
        // friend_list holds one object with a single user_id per Friends_list entry, in list
        // order.
        JSONObject data_1 = new JSONObject();
        for (int i = 0; i < User_Info.Friends_list.Count; i++)
        {
            JSONObject data_2 = new JSONObject();
            data_2.AddField("user_id", User_Info.Friends_list[i][0]);
            data_1.Add(data_2);
        }
        data.AddField("friend_list", data_1);

        url = User_Info.Server_url;
        url += "user/user000.nzin";

        Util.Debug_PJO("!: " + data.ToString());

        WWWForm form = new WWWForm();
        form.AddField("packet_data", data.ToString());

        WWW www = new WWW(url, form);
        StartCoroutine(PostLoginRequest(www));
    }

    /// <summary>
    /// Applies the login reply in a fixed order: inventory, achievements, cleared stages, life
    /// timer and account fields, next stage, friend map, map and item unlock flags, saved settings,
    /// and last the popup queue in User_Info.Login_POP_LIST. A reply with success false only sets
    /// "N". A field that fails to parse throws inside the coroutine, which stops it with
    /// connect_server still at "C".
    /// </summary>
    IEnumerator PostLoginRequest(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
           Util.Debug_PJO("WWW Ok!: " + www.text);
            JSONNode json = JSON.Parse(www.text);
            www.Dispose();

            // bool.Parse accepts only true or false text, in any case; any other success value
            // throws.
            if (bool.Parse(json["success"]))
            {

                User_Info.mail_count = int.Parse(json["mail_info"]);

                JSONNode _str6 = json["event_info"];

                
                int _index = 0;
                Util.Debug_PJO("1");
                // Each inventory entry's item_id picks a slot in User_Info.item: hammer 0, shuffle
                // 1, bomb 2, rainbow 3, footprint 4, clock 5. That slot is overwritten with
                // item_count, and slots the reply does not list keep their previous counts. The
                // same mapping is used by the ranking, purchase and item-use replies.
                for (int i = 0; i < json["my_inventory"].Count; i++)
                {
                    switch (json["my_inventory"][i]["item_id"])
                    {
                        case "Game_ITEM_HAMMER":
                            _index = 0;
                            break;
                        case "Game_ITEM_SHUFFLE":
                            _index = 1;
                            break;
                        case "Game_ITEM_BOMB":
                            _index = 2;
                            break;
                        case "Game_ITEM_RAINBOW":
                            _index = 3;
                            break;
                        case "Game_ITEM_FOOTPRINT":
                            _index = 4;
                            break;
                        case "Game_ITEM_CLOCK":
                            _index = 5;
                            break;
                    }
                    User_Info.item[_index] = int.Parse(json["my_inventory"][i]["item_count"]);
                }
               Util.Debug_PJO("2     :" + User_Info.achieve_val.Length  );


               // Achievement slots 24 to 26 take friend_accrue_count and slots 27 to 29 take
               // life_send_accrue_count. A slot at -1 or below is left alone. Example: slots 24 to
               // 26 holding 3, -1 and 7, with friend_accrue_count 9, become 9, -1 and 9.
               if (User_Info.achieve_val[24] > -1)
               {
                   User_Info.achieve_val[24] = int.Parse(json["user"]["friend_accrue_count"]); 
               }
               if (User_Info.achieve_val[25] > -1)
               {
                   User_Info.achieve_val[25] = int.Parse(json["user"]["friend_accrue_count"]);   
               }
               if (User_Info.achieve_val[26] > -1)
               {
                   User_Info.achieve_val[26] = int.Parse(json["user"]["friend_accrue_count"]);  
               }

               if (User_Info.achieve_val[27] > -1)
               {
                   User_Info.achieve_val[27] = int.Parse(json["user"]["life_send_accrue_count"]); 
               }
               if (User_Info.achieve_val[28] > -1)
               {
                   User_Info.achieve_val[28] = int.Parse(json["user"]["life_send_accrue_count"]); 
               }
               if (User_Info.achieve_val[29] > -1)
               {
                   User_Info.achieve_val[29] = int.Parse(json["user"]["life_send_accrue_count"]); 
               }

                Util.Debug_PJO("3");
               // Runs after all six slots are updated, so it works from the new counts.
               User_Info.Achievement();


                string  _str0 = (string)json["msg_code"];

                // Each world_stage entry's stage_num counts from 1 and becomes a row of
                // Clear_stage_Ranking counting from 0, so stage 1 fills row 0. Length / 2 is the
                // row count because the array has two columns: 100 rows give a Length of 200.
                // Stages beyond the last row are skipped.
                int stage_ranking = json["world_stage"].Count;
                if (stage_ranking > 0)
                {
                    int[] imsi = new int[2];
                    for (int i = 0; i < stage_ranking; i++)
                    {
                        int stage_num = int.Parse(json["world_stage"][i]["stage_num"]) - 1;

                        if (stage_num < User_Info.Clear_stage_Ranking.Length / 2)
                        {
                            // Column 0 of every stage in the reply is set to 1111, and column 1
                            // takes that stage's star count.
                            imsi[0] = 1111;
                            imsi[1] = int.Parse(json["world_stage"][i]["stage_star"]);
                            // Star values above 3 are folded back into 1 to 3: 4 gives 4 % 3 + 1 =
                            // 2, 5 gives 3, and 6 gives 1.
                            if (imsi[1] > 3)
                            {
                                imsi[1] = imsi[1] % 3 + 1;
                            }
                            User_Info.Clear_stage_Ranking[stage_num, 0] = imsi[0];
                            User_Info.Clear_stage_Ranking[stage_num, 1] = imsi[1];
                        }
                    }
                }
                Util.Debug_PJO("4");
                // The timer is parsed as a long first, so a value with a fraction throws before
                // anything is assigned. Below float.MaxValue it is parsed again and stored as a
                // float.
                long _imsi_long = long.Parse(json["user"]["life_add_time"]);
                if (_imsi_long < float.MaxValue)
                { User_Info.life_add_Time = float.Parse(json["user"]["life_add_time"]); }
                User_Info.user_SEQ = int.Parse(json["user"]["user_seq"]);
                User_Info.user_ID = json["user"]["user_id"];
                Util.Debug_PJO("5");
                User_Info.vung_count = int.Parse(json["vungle_count"]);

                Util.Debug_PJO("WWW Ok!:" + User_Info.vung_count);


                // Life and diamond are copied before the menu labels are refreshed, so the labels
                // show the server's values.
                User_Info.life = int.Parse(json["user"]["life"]);
                User_Info.diamond = int.Parse(json["user"]["diamond"]);
                // The diamond and life labels exist only in the menu scene, so they are refreshed
                // only there.
                if (Application.loadedLevelName == "MenuScene")
                {
                    Main_Menu.Instance.Set_dia_life_Text();
                }
                
                Util.Debug_PJO("6");
                // The next playable stage is the server's LastStage plus one, capped at max_stage.
                // LastStage 19 gives 20, and with max_stage 60 a LastStage of 60 gives 61, which
                // is clamped to 60.
                User_Info.lastStage = int.Parse(json["user"]["LastStage"]) + 1;
                if (User_Info.lastStage > User_Info.max_stage) { User_Info.lastStage = User_Info.max_stage; }
                Util.Debug_PJO("User_Info.lastStage   " + User_Info.lastStage.ToString());



                // Outside Test_MODE, Friends_Map is rebuilt from scratch as [user_id, LastStage]
                // string pairs. A LastStage of "0" is stored as "1", so every friend sits on stage
                // 1 or later. Test_MODE keeps the existing map.
                if (!User_Info.Test_MODE)
                {
                    User_Info.Friends_Map.RemoveRange(0, User_Info.Friends_Map.Count);
                    for (int i = 0; i < json["my_friend_map"].Count; i++)
                    {
                        string[] _str = new string[2];
                        _str[0] = json["my_friend_map"][i]["user_id"];
                        _str[1] = json["my_friend_map"][i]["LastStage"];
                        if (_str[1] == "0") {  _str[1] = "1";  }
                        User_Info.Friends_Map.Add(_str);
                        Util.Debug_PJO("User_Info.Friends_Map Ok!:" + User_Info.Friends_Map[i][0]);
                    }
                }
                Util.Debug_PJO("7");
                // A map block of 20 stages is flagged open once lastStage reaches it. lastStage 45
                // gives (45 - 1) / 20 = 2, so indices 0, 1 and 2 become true and the rest false.
                // This runs before the Test_MODE override below, so it uses the server's stage.
                for (int i = 0; i < User_Info.map_open_ani.Length; i++)
                {
                    if ((User_Info.lastStage - 1) / 20 >= i){   User_Info.map_open_ani[i] = true;    }
                    else{                 User_Info.map_open_ani[i] = false; }
                }
                // Test_MODE marks every row among the first 20 whose column 0 is below 1 with 1 in
                // column 0 and 0 stars, then forces lastStage to 20. The i < rows check keeps a
                // table with fewer than 20 rows in range.
                if (User_Info.Test_MODE)
                {
                    for (int i = 0; i < 20; i++)
                    {
                        if (i < User_Info.Clear_stage_Ranking.Length / 2)
                        {                            
                            if (User_Info.Clear_stage_Ranking[i, 0] < 1)
                            { 
                                User_Info.Clear_stage_Ranking[i, 0] = 1;
                                User_Info.Clear_stage_Ranking[i, 1] = 0;
                            }
                        }
                    }
                    User_Info.lastStage = 20;
                }
                Util.Debug_PJO("8");
                // Runs after the Test_MODE override, so in that mode stage 20 decides. An item's
                // popup flag is set only when lastStage is strictly greater than its opening
                // stage: opening stage 12 needs lastStage 13 or more.
                for (int i = 0; i < User_Info.item_open_stage.Length; i++)
                {
                    if (User_Info.lastStage > User_Info.item_open_stage[i]) { User_Info.item_open_pop[i] = true; }
                    else { User_Info.item_open_pop[i] = false; }
                }
                Util.Debug_PJO("9");
                // Saved once the stage and unlock state above are final.
                Util.SetSetting();

                // day_bonus is judged by the length of its serialized JSON text: fewer than 10
                // characters counts as no bonus.
                if (json["day_bonus"].ToString().Length < 10) { User_Info.Day_Bonus = false;    }
                else                                 {   User_Info.Day_Bonus = true;      }
   
                // Each notice becomes six strings: title, image_url, description, link_url,
                // index_seq and coercion_type. A notice whose index_seq equals the first element
                // of any User_Info.dontShow entry is dropped. Each kept notice adds one "notice"
                // entry to the popup queue, so three kept notices queue three popups.
                if (json["notice_list"].Count > 0)
                {
                    for (int i = 0; i < json["notice_list"].Count; i++)
                    {
                        string[] _str = new string[6];
                        _str[0] = json["notice_list"][i]["title"];
                        _str[1] = json["notice_list"][i]["image_url"];
                        _str[2] = json["notice_list"][i]["description"];
                        _str[3] = json["notice_list"][i]["link_url"];
                        _str[4] = json["notice_list"][i]["index_seq"];
                        _str[5] = json["notice_list"][i]["coercion_type"];
                      
                        bool check_notice = false;
                        for (int j = 0; j < User_Info.dontShow.Count; j++)
                        {
                            if (User_Info.dontShow[j][0] == _str[4])
                            {
                                check_notice = true;
                                break;
                            }
                           
                        }

                        if (!check_notice)
                        {
                            User_Info.Notice_list.Add(_str);
                            User_Info.Login_POP_LIST.Add("notice");
                        }
                    }

                }

                
           
                // After the notices the popup queue grows in this order: "signup" when action_type
                // is "J", "day" for a day bonus, "fortunecookie" when day_ck is nonzero, then the
                // "timebonus" and "timebonus_close" pair when event_info has any entries.
                string tmp_str2 = json["user"]["action_type"];
                if (tmp_str2.Equals("J")) {  User_Info.Login_POP_LIST.Add("signup");  }

                if (User_Info.Day_Bonus)
                { 
                    User_Info.Login_POP_LIST.Add("day");
                }
                if (int.Parse(json["user"]["day_ck"]) != 0)
                {
                    User_Info.Login_POP_LIST.Add("fortunecookie");
                }
                if (json["event_info"].Count > 0)
                {
                    User_Info.Login_POP_LIST.Add("timebonus");
                    User_Info.Login_POP_LIST.Add("timebonus_close");

                }


                tmp_str2 = json["friend_invite"];
				if( tmp_str2.Equals("Y") && User_Info.FACEBOOK_LOGIN ) {}
                 // gacha_day_count is read last among the user fields, after the popup queue is
                 // complete.
                 User_Info.Fortune_count = int.Parse(json["user"]["gacha_day_count"]);
                Util.Debug_PJO(" Login_POP_LIST   " + User_Info.Login_POP_LIST.Count);
                User_Info.connect_server = "Y";
                Util.Debug_PJO("data_ Loading... success ");

            }
            else
            {

               Util.Debug_PJO("data_ Loading... Falid  :" + json["msg"]);
                User_Info.connect_server = "N";
            }

        }
        else
        {
            User_Info.connect_server = "N";
            Util.Debug_PJO("WWW Error: " + www.error);
            Util.Debug_PJO("data_ Loading... Falid ");
        }
    }

   /// <summary>
   /// Posts user_seq to user/user120.nzin. Unlike login, this check needs Connect_Network itself;
   /// no_Network_Mode alone returns early.
   /// </summary>
   public void Postlife_charge()
    {
        User_Info.connect_server = string.Empty;
        if (!User_Info.Connect_Network) { return; }
        if (!User_Info.Start_Network) { return; }
        User_Info.connect_server = "C";

        JSONObject data = new JSONObject();
        data.AddField("user_seq", User_Info.user_SEQ);
        url = User_Info.Server_url;
        url += "user/user120.nzin";

        Util.Debug_PJO("!: " + data.ToString());

        WWWForm form = new WWWForm();
        form.AddField("packet_data", data.ToString());

        WWW www = new WWW(url, form);
        StartCoroutine(Postlife_chargeRequest(www));
    }
    /// <summary>
    /// On success copies user_seq, user_id and diamond from the reply and refreshes the menu
    /// labels; no life value is read from this reply.
    /// </summary>
    IEnumerator Postlife_chargeRequest(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            Util.Debug_PJO("charge Ok!: " + www.text);
            JSONNode json = JSON.Parse(www.text);
            www.Dispose();

            if (bool.Parse(json["success"]))
            {

                User_Info.user_SEQ = int.Parse(json["user"]["user_seq"]);
                User_Info.user_ID = json["user"]["user_id"];
                User_Info.diamond = int.Parse(json["user"]["diamond"]);
                if (Application.loadedLevelName == "MenuScene")
                    Main_Menu.Instance.Set_dia_life_Text();
                User_Info.connect_server = "Y";
            }
            else
            {
                User_Info.connect_server = "N";
            }


           
            
        }
        else
        {
            Util.Debug_PJO("charge Error: " + www.error);
            User_Info.connect_server = "N";
        }
    }
  /// <summary>
  /// Posts user_seq to game/game300.nzin and passes _type on to the coroutine, which uses it only
  /// for a successful reply outside the menu scene.
  /// </summary>
  public void  PostDid_attach(string _type)
    {
 
        User_Info.connect_server = string.Empty;
        if (!User_Info.Connect_Network) {return;}
        if (!User_Info.Start_Network) { return; }
        User_Info.connect_server = "C";
        JSONObject data = new JSONObject();
        data.AddField("user_seq", User_Info.user_SEQ);
        url = User_Info.Server_url;
        url += "game/game300.nzin";

        Util.Debug_PJO("!: " +data.ToString());

        WWWForm form = new WWWForm();
        form.AddField("packet_data", data.ToString());

        WWW www = new WWW(url, form);
        StartCoroutine(PostDid_attachRequest(www, _type));
    }
    IEnumerator PostDid_attachRequest(WWW www, string _type)
    {
        yield return www;
        // Cleared as soon as the reply arrives and before any outcome check, so transport errors
        // and failed replies clear it too.
        P_Control.Instance.Did_attach = false;
        if (www.error == null)
        {
            Util.Debug_PJO("PostDid_attach Ok!: " + www.text);
            JSONNode json = JSON.Parse(www.text);
            www.Dispose();

            if (bool.Parse(json["success"]))
            {
          
                User_Info.user_SEQ = int.Parse(json["user"]["user_seq"]);
                User_Info.user_ID = json["user"]["user_id"];
                User_Info.diamond = int.Parse(json["user"]["diamond"]);
                // In the menu scene only the labels change; in any other scene the stage limit is
                // raised and play resumes.
                if (Application.loadedLevelName == "MenuScene")
                    Main_Menu.Instance.Set_dia_life_Text();
                else
                {
                    // _type "move" adds 5 to move_or_time_max and any other value adds 60; a limit
                    // of 20 moves becomes 25, a limit of 90 becomes 150.
                    if (_type == "move") { Variable.Instance.Stage_Info.move_or_time_max += 5; }
                    else { Variable.Instance.Stage_Info.move_or_time_max += 60;	}
                    // The new limit is placed in Util.inttostring[0] before Util.string_connect(1)
                    // supplies the label text.
                    Util.inttostring[0] = Variable.Instance.Stage_Info.move_or_time_max;
                    G_Main.Instance.Now_Max.text = Util.string_connect(1);
                    G_Main.Instance.game_time = 0;
                    G_Main.Instance.game_next_time = 1;
                    G_Main.Instance.User_Move = true;
                    // The stage fields are updated before Game_State changes to 5 and before
                    // G_Main.Exit and chocoTime_Check are called.
                    Variable.Instance.Game_State = 5;
                    G_Main.Instance.Exit();
                    G_Main.Instance.chocoTime_Check();
                }
                
                User_Info.connect_server = "Y";

            }
            else
            {
                User_Info.connect_server = "N";
            }         
        }
        else
        {
            Util.Debug_PJO("charge Error: " + www.error);
           User_Info.connect_server = "N";
        }
    }
    /// <summary>
    /// Replaces Main_Menu's post list with the reply's post_list, then sets mail_count and
    /// refreshes the post label and P_Control's mail view. Both the gift list reply and the gift
    /// accept reply are applied through it, so after either one the list matches the server's
    /// answer.
    /// </summary>
    public void newPost_Set(JSONNode json)
    {
        Main_Menu.Instance.post.RemoveRange(0, Main_Menu.Instance.post.Count);
        Main_Menu.POST post;
        post = new Main_Menu.POST();
        for (int i = 0; i < json["post_list"].Count; i++)
        {
            // from_user_seq and item_count are parsed as int and post_seq as long. A missing or
            // non-numeric field throws, leaving the list filled only up to that entry because it
            // was cleared first.
            post.SetPost(json["post_list"][i]["from_user_id"], int.Parse(json["post_list"][i]["from_user_seq"]), json["post_list"][i]["status"], long.Parse(json["post_list"][i]["post_seq"])
                , json["post_list"][i]["item_id"], json["post_list"][i]["post_type"], int.Parse(json["post_list"][i]["item_count"]), json["post_list"][i]["item_type"], json["post_list"][i]["reg_date"]);
            Main_Menu.Instance.post.Add(post);
        }
        User_Info.mail_count = int.Parse(json["mail_info"]);
        Main_Menu.Instance.Set_Post_Event_Text();
                     P_Control.Instance.Mail_data_Setting();
    }
    /// <summary>
    /// Fetches the gift list from post/post000.nzin. A successful reply is handed to newPost_Set.
    /// </summary>
    public  void Postpost()
	{
		User_Info.connect_server = string.Empty;
        if (!User_Info.Connect_Network) { return; }
        if (!User_Info.Start_Network) { return; }
	
		User_Info.connect_server = "C";
        JSONObject data = new JSONObject();
        data.AddField("user_seq", User_Info.user_SEQ);
        url = User_Info.Server_url;
        url += "post/post000.nzin";

        Util.Debug_PJO("!: " + data.ToString());

        WWWForm form = new WWWForm();
        form.AddField("packet_data", data.ToString());

        WWW www = new WWW(url, form);
        StartCoroutine(PostpostRequest(www));  
	}

    IEnumerator PostpostRequest(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            Util.Debug_PJO("post Ok!: " + www.text);
            JSONNode json = JSON.Parse(www.text);
            www.Dispose();

			if( bool.Parse(json["success"]))
            {
                Util.Debug_PJO("post : ");
                newPost_Set(json);
                User_Info.connect_server = "Y";
			}
			else
			{
				User_Info.connect_server = "N";
			}
		}
		else
		{
			Util.Debug_PJO("post Error: " + www.error);
            User_Info.connect_server = "N";
			Util.Debug_PJO("post_ Loading... Falid ");
		}
	}

/// <summary>
/// _all is -1 to accept every gift through post/post400.nzin, or a position in Main_Menu's post
/// list counting from 1 to accept one gift through post/post300.nzin. With _all 3 the post_seq of
/// post[2] is sent.
/// </summary>
public  void Postpost_GET(int _all)
	{
		User_Info.connect_server = string.Empty;
        if (!User_Info.Connect_Network) { return; }
        if (!User_Info.Start_Network) { return; }
		User_Info.connect_server = "C";
        url = User_Info.Server_url;

       if (_all == -1) { url += "post/post400.nzin"; }
       else            {    url += "post/post300.nzin"; }

		
        JSONObject data = new JSONObject();
        WWWForm form = new WWWForm();
        if (_all != -1)
        {
            // The post sequence is sent as text, since a float would round sequences above 2^24.
            data.AddField("post_seq", Main_Menu.Instance.post[_all - 1].post_seq.ToString());
        }
        data.AddField("user_seq", User_Info.user_SEQ);
            form.AddField("packet_data", data.ToString());

        Util.Debug_PJO("!: " + data.ToString());

        WWW www = new WWW(url, form);
        StartCoroutine(Postpost_GETRequest(www, _all));  
	}

    /// <summary>
    /// On success updates diamond and mail_count. In the menu scene it saves the item table and
    /// writes one Item_Use record for each accepted gift whose item_id is one of the six game
    /// items. Then it shows a toast, rebuilds the post list from the same reply and sets "Y".
    /// </summary>
    IEnumerator Postpost_GETRequest(WWW www, int _all)
    {
        yield return www;

        if (www.error == null)
        {
           
            Util.Debug_PJO("post Ok!: " + www.text);
            JSONNode json = JSON.Parse(www.text);
            www.Dispose();

			
            if ( bool.Parse(json["success"]))
            {
                User_Info.diamond = int.Parse(json["user"]["diamond"]);
                User_Info.mail_count = int.Parse(json["mail_info"]);
                if (Application.loadedLevelName == "MenuScene")
                {
                    Main_Menu.Instance.Set_dia_life_Text();
                    int _index = -1;
                    // The item table is saved before any use record is written.
                    DBControl.Instance.insert_user_item("USER_Item.db");
                    // For a single gift, the loop looks only at the accepted post, and one use
                    // record is written for its item.
                    if (_all != -1)
                    {
                        // _all is 1-based, so this loop runs once, for post[_all - 1]; a gift with
                        // another item_id leaves _index at -1 and writes nothing.
                        for (int i = _all - 1; i < _all; i++)
                        {
                            switch (Main_Menu.Instance.post[i].item_id)
                            {
                                case "Game_ITEM_HAMMER":
                                    _index = 0;
                                    break;
                                case "Game_ITEM_SHUFFLE":
                                    _index = 1;
                                    break;
                                case "Game_ITEM_BOMB":
                                    _index = 2;
                                    break;
                                 
                                case "Game_ITEM_RAINBOW":
                                    _index = 3;
                                    break;
                                case "Game_ITEM_FOOTPRINT":
                                    _index = 4;
                                    break;
                                case "Game_ITEM_CLOCK":
                                    _index = 5;
                                    break;
                            }
                        }

                        if (_index != -1)
                        {
                            DBControl.Instance.insert_item_use("Item_Use.db", _index);
                        }
                    }
                    else
                    {
                        // Accepting all walks the whole current list, and _index is reset to -1
                        // for each gift, so a gift whose item_id is none of the six writes no
                        // record.
                        for (int i = 0; i < Main_Menu.Instance.post.Count; i++)
                        {
                            _index = -1;
                            switch (Main_Menu.Instance.post[i].item_id)
                            {
                                case "Game_ITEM_HAMMER":
                                    _index = 0;
                                    break;
                                case "Game_ITEM_SHUFFLE":
                                    _index = 1;
                                    break;
                                case "Game_ITEM_BOMB":
                                    _index = 2;
                                    break;

                                case "Game_ITEM_RAINBOW":
                                    _index = 3;
                                    break;
                                case "Game_ITEM_FOOTPRINT":
                                    _index = 4;
                                    break;
                                case "Game_ITEM_CLOCK":
                                    _index = 5;
                                    break;
                            }
                            if (_index != -1)
                            {
                                DBControl.Instance.insert_item_use("Item_Use.db", _index);
                            }
                        }
                    }
                }

                // For a single gift the toast text is built from the first reward_list entry's
                // count and id: "diamond", "life", or any other id shown as an item. Accepting all
                // gives a fixed text. An empty reward_list leaves the text empty, and the toast is
                // still called with it.
                string tmp_str = string.Empty;
                if (json["reward_list"].Count > 0)
                {
                    if (_all != -1)
                    {
                        if ((string)json["reward_list"][0]["item_id"] == "diamond") { tmp_str = Util.string_converting("Got", int.Parse(json["reward_list"][0]["item_count"]), " Diamond!"); }
                        else if ((string)json["reward_list"][0]["item_id"] == "life") { tmp_str = Util.string_converting("Got", int.Parse(json["reward_list"][0]["item_count"]), " Life!"); }
                        else { tmp_str = Util.string_converting("Got", int.Parse(json["reward_list"][0]["item_count"]), " Item!"); }
                        
                    }
                    else
                    {
                        tmp_str = "Got all gifts!";
                    }
                }
                else
                {
                    Util.Debug_PJO("reward_list    =  0");
                }
                Main_Menu.Instance.Set_Post_Event_Text();
                Util.AndroidPlugin.Call("Toast_String", new object[] { tmp_str });
                // The post list is rebuilt only after the item records above, which read the old
                // list by position.
                newPost_Set(json);
                User_Info.connect_server = "Y";
		}
		else
		{
				User_Info.connect_server = "N";
			}
		}
		else
		{
			Util.Debug_PJO("post Error: " + www.error);
            User_Info.connect_server = "N";
			Util.Debug_PJO("post_ Loading... Falid ");
		}
	}

   

    /// <summary>
    /// Requests the ranking of User_Info.select_stage from game/game000.nzin, sending the friend
    /// ids. Main_Menu's ranking list is emptied before sending, so it stays empty when the reply
    /// fails or FACEBOOK_LOGIN is off.
    /// </summary>
    public void PostRanking()
    {
        User_Info.connect_server = string.Empty;
        if (!User_Info.Connect_Network && !User_Info.no_Network_Mode) { return; }
        if (!User_Info.Start_Network) { return; }
        User_Info.connect_server = "C";
        JSONObject data = new JSONObject();
        data.AddField("user_seq", User_Info.user_SEQ);
        JSONObject data_ = new JSONObject();
        for (int i = 0; i < User_Info.Friends_list.Count; i++)
        {
            JSONObject data_2 = new JSONObject();
            data_2.AddField("user_id", User_Info.Friends_list[i][0]);
            data_.Add(data_2);
        }
        data.AddField("friend_list", data_);

        Main_Menu.Instance.ranking.RemoveRange(0, Main_Menu.Instance.ranking.Count);
        data.AddField("stage_num", User_Info.select_stage);

        url = User_Info.Server_url;
        url += "game/game000.nzin";

        Util.Debug_PJO("!: " + data.ToString());

        WWWForm form = new WWWForm();
        form.AddField("packet_data", data.ToString());

        WWW www = new WWW(url, form);
        StartCoroutine(PostRankingRequest(www));
    }
    /// <summary>
    /// A successful reply first refreshes item counts and the item shop. The ranking list is filled
    /// only when FACEBOOK_LOGIN is set.
    /// </summary>
    IEnumerator PostRankingRequest(WWW www)
    {
        yield return www;
        Main_Menu.RANKING ranking;
        ranking = new Main_Menu.RANKING();
        int MyLanking = 0;
        if (User_Info.lastStage > User_Info.select_stage) { MyLanking = 999; }
       
        
        Util.Debug_PJO("Ranking Ok!: " + www.text);
        if (www.error == null)
        {
            
            JSONNode json = JSON.Parse(www.text);
            www.Dispose();

            if (bool.Parse(json["success"]))
            {

                // Same item_id to slot mapping as the login reply; omitted slots keep their
                // counts.
                int _index = 0;
                for (int i = 0; i < json["my_inventory"].Count; i++)
                {
                    switch (json["my_inventory"][i]["item_id"])
                    {
                        case "Game_ITEM_HAMMER":
                            _index = 0;
                            break;
                        case "Game_ITEM_SHUFFLE":
                            _index = 1;
                            break;
                        case "Game_ITEM_BOMB":
                            _index = 2;
                            break;
                        case "Game_ITEM_RAINBOW":
                            _index = 3;
                            break;
                        case "Game_ITEM_FOOTPRINT":
                            _index = 4;
                            break;
                        case "Game_ITEM_CLOCK":
                            _index = 5;
                            break;
                    }
                    User_Info.item[_index] = int.Parse(json["my_inventory"][i]["item_count"]);
                }

                P_Control.Instance.item_buy_setting();
                P_Control.Instance.Item_shop();



                // The reply's last Stage_Ranking entry goes to index 0 and the others follow in
                // reply order. Entries A, B, C and D give a list of D, A, B, C.
                if (User_Info.FACEBOOK_LOGIN)
                {
                    ranking.SetRanking(int.Parse(json["Stage_Ranking"][json["Stage_Ranking"].Count - 1]["user_seq"]), int.Parse(json["Stage_Ranking"][json["Stage_Ranking"].Count - 1]["max_score"]),
                    json["Stage_Ranking"][json["Stage_Ranking"].Count - 1]["user_id"], int.Parse(json["Stage_Ranking"][json["Stage_Ranking"].Count - 1]["ranking"]));
                    Main_Menu.Instance.ranking.Insert(0, ranking);
                    for (int i = 0; i < json["Stage_Ranking"].Count - 1; i++)
                    {
                        ranking.SetRanking(int.Parse(json["Stage_Ranking"][i]["user_seq"]), int.Parse(json["Stage_Ranking"][i]["max_score"]), json["Stage_Ranking"][i]["user_id"], int.Parse(json["Stage_Ranking"][i]["ranking"]));
                        Main_Menu.Instance.ranking.Insert(i + 1, ranking);
                        Util.Debug_PJO("Ranking Add : " + i);
                    }
                    P_Control.Instance.setting_ranking();
                }
                User_Info.connect_server = "Y";

            }
            else
            {
                User_Info.connect_server = "N";
            }
        }
        else
        {
            Util.Debug_PJO("Ranking Error: " + www.error);
            User_Info.connect_server = "N";

        }
    }



    /// <summary>
    /// Posts user_seq and the friend ids to game/game100.nzin. The reply refreshes the account
    /// fields, the mail count in the menu scene, and the friend map.
    /// </summary>
    public void PostGameStart()
    {
        User_Info.connect_server = string.Empty;
        if (!User_Info.Connect_Network && !User_Info.no_Network_Mode) { return; }
        if (!User_Info.Start_Network) { return; }
        User_Info.connect_server = "C";
        JSONObject data = new JSONObject();
        data.AddField("user_seq", User_Info.user_SEQ);
        url = User_Info.Server_url;
        url += "game/game100.nzin";
        
        JSONObject data_ = new JSONObject();
        for (int i = 0; i < User_Info.Friends_list.Count; i++)
        {
            JSONObject data_2 = new JSONObject();
            data_2.AddField("user_id", User_Info.Friends_list[i][0]);
            data_.Add(data_2);
        }

        data.AddField("friend_list", data_);
            

        Util.Debug_PJO("!: " + data.ToString());
        Util.Debug_PJO("send    !: " + System.DateTime.Now.ToString());
        WWWForm form = new WWWForm();
        form.AddField("packet_data", data.ToString());
        
        WWW www = new WWW(url, form);
        StartCoroutine(PostGameStartRequest(www));
    }
    IEnumerator PostGameStartRequest(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            Util.Debug_PJO("!error    !: " + System.DateTime.Now.ToString());
            Util.Debug_PJO("GameStart Ok!: " + www.text);
            JSONNode json = JSON.Parse(www.text);
            www.Dispose();
            Util.Debug_PJO("www.Dispose    !: " + System.DateTime.Now.ToString());
            if(bool.Parse(json["success"]))
            {
                User_Info.user_SEQ = int.Parse(json["user"]["user_seq"]);
                User_Info.diamond = int.Parse(json["user"]["diamond"]);
                User_Info.user_ID = json["user"]["user_id"];
                if (Application.loadedLevelName == "MenuScene")
                {
                    Main_Menu.Instance.Set_dia_life_Text();
                   
                    User_Info.mail_count = int.Parse(json["mail_info"]);
                    Main_Menu.Instance.Set_Post_Event_Text();
                        
                  
                }

                // Same Friends_Map rebuild as at login: [user_id, LastStage] pairs with "0" stored
                // as "1", skipped in Test_MODE.
                if (!User_Info.Test_MODE)
                {
                    User_Info.Friends_Map.RemoveRange(0, User_Info.Friends_Map.Count);
                    for (int i = 0; i < json["my_friend_map"].Count; i++)
                    {
                        string[] _str = new string[2];
                        _str[0] = json["my_friend_map"][i]["user_id"];
                        _str[1] = json["my_friend_map"][i]["LastStage"];
                        if (_str[1] == "0") { _str[1] = "1"; }
                        User_Info.Friends_Map.Add(_str);
                    }
                }
                User_Info.connect_server = "Y";
            }
            else
            {
                User_Info.connect_server = "N";
            }
               Util.Debug_PJO("json  ok    !: " + System.DateTime.Now.ToString());
        }
        else
        {
            Util.Debug_PJO("GameStart Error: " + www.error);
            User_Info.connect_server = "N";
        
        }
    }

    /// <summary>
    /// Reads the score from column 0 and the stars from column 1 of the selected stage's
    /// Clear_stage_Ranking row. select_stage counts from 1, so stage 5 reads row 4. The local
    /// bookkeeping below runs before any network check, so it still happens when the request is
    /// never sent.
    /// </summary>
    public void PostGameResult()
    {
        Util.Debug_PJO("!User_Info.Synchronize_ing    !: " + User_Info.Synchronize_ing);

        int _Score = User_Info.Clear_stage_Ranking[User_Info.select_stage - 1, 0];
        int _Stage = User_Info.select_stage;
        int _Star = User_Info.Clear_stage_Ranking[User_Info.select_stage - 1, 1];
        success = true;
        if (!User_Info.Synchronize_ing)
        {
            // Outside a sync pass, a set now_life adds one life, saves the refill timer and stores
            // the stage row locally.
            if (User_Info.now_life)
            {
                User_Info.life += 1;
                // Reaching 5 lives resets the refill timer to 0 before it is saved: 4 lives plus
                // one gives 5 and a zero timer.
                if (User_Info.life == 5) { User_Info.life_add_Time = 0; }
                DBControl.Instance.insert_addTime("pororo_addTime_db.db");
                // The stage row is stored with sync 1 when Connect_Network is off and -1 when it
                // is on.
                int _sync = -1;
                if (!User_Info.Connect_Network) { _sync = 1; }
                DBControl.Instance.insert_stage_info("Game_Data.db", User_Info.select_stage - 1, User_Info.Clear_stage_Ranking[User_Info.select_stage - 1, 0], User_Info.Clear_stage_Ranking[User_Info.select_stage - 1, 1], _sync);


            }
        }
        // From here the usual checks apply: Start_Network plus either Connect_Network or
        // no_Network_Mode.
        User_Info.connect_server = string.Empty;
        if (!User_Info.Connect_Network && !User_Info.no_Network_Mode) { return; }
        if (!User_Info.Start_Network) { return; }
        User_Info.connect_server = "C";
        JSONObject data = new JSONObject();
        data.AddField("user_seq", User_Info.user_SEQ);
        url = User_Info.Server_url;
        url += "game/game200.nzin";
        // clear_yn is "Y" for a now_life result or during a sync pass, and "N" otherwise.
        if (User_Info.now_life || User_Info.Synchronize_ing) { data.AddField("clear_yn", "Y"); }
        else { data.AddField("clear_yn", "N"); }
        data.AddField("score", _Score);
        data.AddField("stage_num", _Stage);
        data.AddField("star", _Star);
        JSONObject data_ = new JSONObject();
        for (int i = 0; i < User_Info.Friends_list.Count; i++)
        {
            JSONObject data_2 = new JSONObject();
            data_2.AddField("user_id", User_Info.Friends_list[i][0]);
            data_.Add(data_2);
        }

            data.AddField("friend_list", data_);
            
        Util.Debug_PJO("!: " + data.ToString());
        Util.Debug_PJO("send    !: " + System.DateTime.Now.ToString());
        WWWForm form = new WWWForm();
        form.AddField("packet_data", data.ToString());

        WWW www = new WWW(url, form);
        StartCoroutine(PostGameResultRequest(www));
    }
    /// <summary>
    /// Builds a clear report with no network checks for the last entry of User_Info.stage_new,
    /// whose elements are stage counting from 0, score and star. It sets connect_server to "C" and
    /// success to true, and returns the started request for the caller to wait on and read.
    /// </summary>
    public WWW GameResult_synch()
    {
        
        success = true;
        int _Score = User_Info.stage_new[User_Info.stage_new.Count-1][1];
        int _Stage = User_Info.stage_new[User_Info.stage_new.Count - 1][0];
        int _Star = User_Info.stage_new[User_Info.stage_new.Count - 1][2];

        User_Info.connect_server = "C";
        JSONObject data = new JSONObject();
        data.AddField("user_seq", User_Info.user_SEQ);
        url = User_Info.Server_url;
        url += "game/game200.nzin";
        data.AddField("clear_yn", "Y"); 
        data.AddField("score", _Score);
        // Stored stages count from 0, so 1 is added: stored stage 4 is sent as stage 5.
        data.AddField("stage_num", _Stage + 1);
        data.AddField("star", _Star);
        JSONObject data_ = new JSONObject();
        for (int i = 0; i < User_Info.Friends_list.Count; i++)
        {
            JSONObject data_2 = new JSONObject();
            data_2.AddField("user_id", User_Info.Friends_list[i][0]);
            data_.Add(data_2);
        }
     
            data.AddField("friend_list", data_);
        
        
        Util.Debug_PJO("!: " + data.ToString());

        WWWForm form = new WWWForm();
        form.AddField("packet_data", data.ToString());

        WWW www = new WWW(url, form);

        return www;
    }

    /// <summary>
    /// Has three outcomes. A successful normal reply with a user object refreshes life, timer,
    /// account fields and friend map and sets "Y". A successful reply during a sync pass stores the
    /// last stage_new entry and sets success false, leaving connect_server as it was. Anything else
    /// sets "N".
    /// </summary>
    IEnumerator PostGameResultRequest(WWW www)
    {
        Util.Debug_PJO("PostGameResultRequest   !: ");
        yield return www;

        if (www.error == null)
        {
            Util.Debug_PJO("GameResult Ok!: " + www.text);
            JSONNode json = JSON.Parse(www.text);
            www.Dispose();
            Util.Debug_PJO("www.Dispose    !: " + System.DateTime.Now.ToString());
            // The user object is checked only in this branch, so a successful reply without one
            // sets "N" outside a sync pass.
            if (bool.Parse(json["success"]) && !User_Info.Synchronize_ing &&json["user"] != null)
            {
 
                    // Same timer handling as at login: parsed as a long first, then stored as a
                    // float below float.MaxValue.
                    long _imsi_long = long.Parse(json["user"]["life_add_time"]);
                    if (_imsi_long < float.MaxValue)
                    { User_Info.life_add_Time = float.Parse(json["user"]["life_add_time"]); }
                    User_Info.life = int.Parse(json["user"]["life"]);
                    User_Info.user_SEQ = int.Parse(json["user"]["user_seq"]);
                    User_Info.diamond = int.Parse(json["user"]["diamond"]);
                    User_Info.user_ID = json["user"]["user_id"];
                    if (Application.loadedLevelName == "MenuScene")
                    {
                        Main_Menu.Instance.Set_dia_life_Text();
                       

                        User_Info.mail_count = int.Parse(json["mail_info"]);
                        Main_Menu.Instance.Set_Post_Event_Text();
                       
                    }

                    if (!User_Info.Test_MODE)
                    {
                        User_Info.Friends_Map.RemoveRange(0, User_Info.Friends_Map.Count);
                        for (int i = 0; i < json["my_friend_map"].Count; i++)
                        {
                            string[] _str = new string[2];
                            _str[0] = json["my_friend_map"][i]["user_id"];
                            _str[1] = json["my_friend_map"][i]["LastStage"];
                            if (_str[1] == "0") { _str[1] = "1"; }
                            User_Info.Friends_Map.Add(_str);

                        }
                    }
                    User_Info.connect_server = "Y";
            }
            else if (bool.Parse(json["success"]) && User_Info.Synchronize_ing)
            {
                // Stores stage, score and star from the last stage_new entry with sync -1, the
                // value PostGameResult uses when Connect_Network is on.
                DBControl.Instance.insert_stage_info("Game_Data.db", User_Info.stage_new[User_Info.stage_new.Count - 1][0], User_Info.stage_new[User_Info.stage_new.Count - 1][1], User_Info.stage_new[User_Info.stage_new.Count - 1][2], -1);
                success = false;
            }
            else
            {
                  User_Info.connect_server = "N";
            }
           
                Util.Debug_PJO("json  ok    !: " + System.DateTime.Now.ToString());
        }
        else
        {
            Util.Debug_PJO("GameResult Error: " + www.error);
            User_Info.connect_server = "N";
         
        }
    }
       
    /// <summary>
    /// Posts to the same game/game200.nzin endpoint as a game result, but with an empty clear_yn
    /// and no score, stage or star. Only Connect_Network passes the check here, not
    /// no_Network_Mode.
    /// </summary>
    public void PostPause()
    {
        User_Info.connect_server = string.Empty;
        if (!User_Info.Connect_Network) { return; }
        if (!User_Info.Start_Network) { return; }

        User_Info.connect_server = "C";
        JSONObject data = new JSONObject();
        data.AddField("user_seq", User_Info.user_SEQ);
        url = User_Info.Server_url;
        url += "game/game200.nzin";
     
            data.AddField("clear_yn", string.Empty);
      
        
        JSONObject data_ = new JSONObject();
        for (int i = 0; i < User_Info.Friends_list.Count; i++)
        {
            JSONObject data_2 = new JSONObject();
            data_2.AddField("user_id", User_Info.Friends_list[i][0]);
            data_.Add(data_2);
        }
       
            data.AddField("friend_list", data_);
            
        Util.Debug_PJO("!: " + data.ToString());
        Util.Debug_PJO("send    !: " + System.DateTime.Now.ToString());
        WWWForm form = new WWWForm();
        form.AddField("packet_data", data.ToString());



        WWW www = new WWW(url, form);
        StartCoroutine(PostPauseResult(www));
    }
    /// <summary>
    /// The reply is applied the same way as a game start: account fields, mail count in the menu
    /// scene, and the friend map.
    /// </summary>
    IEnumerator PostPauseResult(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
   Util.Debug_PJO("!error    !: " +System.DateTime.Now.ToString());
            Util.Debug_PJO("PostPause Ok!: " + www.text);
            JSONNode json = JSON.Parse(www.text);
            www.Dispose();
            Util.Debug_PJO("www.Dispose    !: " + System.DateTime.Now.ToString());
            if ( bool.Parse(json["success"]))
            {
            


                User_Info.user_SEQ = int.Parse(json["user"]["user_seq"]);
                User_Info.diamond = int.Parse(json["user"]["diamond"]);
                User_Info.user_ID = json["user"]["user_id"];
                if (Application.loadedLevelName == "MenuScene")
                {
                    Main_Menu.Instance.Set_dia_life_Text();
                  
                    User_Info.mail_count = int.Parse(json["mail_info"]);
                    Main_Menu.Instance.Set_Post_Event_Text();
                }

                if (!User_Info.Test_MODE)
                {
                    User_Info.Friends_Map.RemoveRange(0, User_Info.Friends_Map.Count);
                    for (int i = 0; i < json["my_friend_map"].Count; i++)
                    {
                        string[] _str = new string[2];
                        _str[0] = json["my_friend_map"][i]["user_id"];
                        _str[1] = json["my_friend_map"][i]["LastStage"];
                        if (_str[1] == "0") { _str[1] = "1"; }
                        User_Info.Friends_Map.Add(_str);
                    }
                }
                User_Info.connect_server = "Y";
            }
            else
            {
                User_Info.connect_server = "N";
            }
            Util.Debug_PJO("json  ok    !: " + System.DateTime.Now.ToString());
        }
        else
        {
            Util.Debug_PJO("PostPause Error: " + www.error);
            User_Info.connect_server = "N";
            
        }
    } 

    /// <summary>
    /// Sends one life to Main_Menu.friend[_all], counting from 0, through friend/friend400.nzin,
    /// with the full friend list alongside. The check needs FACEBOOK_LOGIN and Start_Network but
    /// not Connect_Network.
    /// </summary>
    public void PostLife_SEND(int _all)
    {
        User_Info.connect_server = string.Empty;
        if (!User_Info.FACEBOOK_LOGIN) { return; }
        if (!User_Info.Start_Network) { return; }
        User_Info.connect_server = "C";


        JSONObject data = new JSONObject();
        data.AddField("user_seq", User_Info.user_SEQ);
        
        JSONObject data_ = new JSONObject();
        JSONObject data_2 = new JSONObject();
        data_2.AddField("user_id", Main_Menu.Instance.friend[_all][0]);
        data_.Add(data_2);

        data.AddField("send_list", data_);

        JSONObject data_3 = new JSONObject();
        for (int i = 0; i < User_Info.Friends_list.Count; i++)
        {
            JSONObject data_4 = new JSONObject();
            data_4.AddField("user_id", User_Info.Friends_list[i][0]);
            data_3.Add(data_4);
        }

        data.AddField("friend_list", data_3);

        url = User_Info.Server_url;
        url += "friend/friend400.nzin";

        Util.Debug_PJO("!: " + data.ToString());

        WWWForm form = new WWWForm();
        form.AddField("packet_data", data.ToString());

        WWW www = new WWW(url, form);
        StartCoroutine(PostLife_SENDRequest(www, _all));
    }

     /// <summary>
     /// On success the friend at the same index is removed, so that index must still point at the
     /// same friend when the reply arrives. Then achievement slots 27 to 29 are updated as at
     /// login, Achievement runs, and the friend view is refreshed.
     /// </summary>
     IEnumerator PostLife_SENDRequest(WWW www, int _all)
    {
        yield return www;

        if (www.error == null)
        {
            Util.Debug_PJO("Life_SEND Ok!: " + www.text);
            JSONNode json = JSON.Parse(www.text);
            www.Dispose();
            if (bool.Parse(json["success"]))
            {
                Main_Menu.Instance.friend.RemoveRange(_all, 1);

                Util.AndroidPlugin.Call("Toast_String", new object[] { "Sent a Energy!" });


                if (User_Info.achieve_val[27] > -1)
                {
                    User_Info.achieve_val[27] = int.Parse(json["user"]["life_send_accrue_count"]);
                }
                if (User_Info.achieve_val[28] > -1)
                {
                    User_Info.achieve_val[28] = int.Parse(json["user"]["life_send_accrue_count"]);
                }
                if (User_Info.achieve_val[29] > -1)
                {
                    User_Info.achieve_val[29] = int.Parse(json["user"]["life_send_accrue_count"]);
                }
                User_Info.Achievement();
                P_Control.Instance.fried_data_Setting();
                User_Info.connect_server = "Y";
            }
            else
            {
                User_Info.connect_server = "N";
            }
        }
        else
        {
            Util.Debug_PJO("Life_SEND Error: " + www.error);
            User_Info.connect_server = "N";

        }
    }
   
    /// <summary>
    /// _list true asks friend/friend300.nzin about the ids in Friends_list; false asks
    /// friend/friend000.nzin about the ids in Invite_list. Both are sent under the friend_list key.
    /// </summary>
    public void PostFriend(bool _list)
    {
        User_Info.connect_server = string.Empty;
        if (!User_Info.FACEBOOK_LOGIN) { return; }
        if (!User_Info.Connect_Network) { return; }
        if (!User_Info.Start_Network) { return; }
        User_Info.connect_server = "C";

        JSONObject data = new JSONObject();
        data.AddField("user_seq", User_Info.user_SEQ);

        JSONObject data_ = new JSONObject();

        if (_list)
        {
            for (int i = 0; i < User_Info.Friends_list.Count; i++)
            {
                JSONObject data_2 = new JSONObject();
                data_2.AddField("user_id", User_Info.Friends_list[i][0]);
                data_.Add(data_2);
            }
        }
        else
        {
            for (int i = 0; i < User_Info.Invite_list.Count; i++)
            {
                JSONObject data_2 = new JSONObject();
                data_2.AddField("user_id", User_Info.Invite_list[i][0]);
                data_.Add(data_2);
            }
        }
        
    
        data.AddField("friend_list", data_);

        string _str = data.ToString();
        url = User_Info.Server_url;

            if (_list) { url += "friend/friend300.nzin"; }
            else      {url += "friend/friend000.nzin"; }

       
        Util.Debug_PJO("!: " + _str);

        WWWForm form = new WWWForm();
        form.AddField("packet_data",_str);

        WWW www = new WWW(url, form);
        StartCoroutine(PostFriendRequest(www, _list));
    }

    /// <summary>
    /// The coroutine gets the same _list, so it knows which menu list and which view to update.
    /// </summary>
    IEnumerator PostFriendRequest(WWW www, bool _list)
    {
        yield return www;

        if (www.error == null)
        {
            Util.Debug_PJO("Friends Ok!: " + www.text);
            JSONNode json = JSON.Parse(www.text);
            www.Dispose();
            if (bool.Parse(json["success"]))
            {
                int return_list = json["friend_list"].Count;
                // An empty friend_list reply leaves the current friend or invite list untouched,
                // but the matching view is still refreshed.
                if (return_list > 0)
                {
                    if (_list)
                    {
                        Main_Menu.Instance.friend.RemoveRange(0, Main_Menu.Instance.friend.Count);
                        for (int i = 0; i < return_list; i++)
                        {
                            Util.Debug_PJO("Friends : " + json["friend_list"][i]["send_yn"]);
                            string[] _str = new string[3];
                            _str[0] = json["friend_list"][i]["user_id"];
                            _str[1] = json["friend_list"][i]["send_yn"];
                            _str[2] = json["friend_list"][i]["send_time"];
                            // Only friends whose send_yn is "Y" are kept, stored as [user_id,
                            // send_yn, send_time].
                            if (_str[1].Equals("Y"))
                            {
                                Main_Menu.Instance.friend.Add(_str);
                            }
                        }
                    }
                    else
                    {
                        Main_Menu.Instance.invite.RemoveRange(0, Main_Menu.Instance.invite.Count);
                        for (int i = 0; i < return_list; i++)
                        {
                            string[] _str = new string[4];
                            _str[0] = json["friend_list"][i]["user_id"];
                            _str[1] = json["friend_list"][i]["invite_yn"];
                            _str[2] = json["friend_list"][i]["invite_time"];
                            
                            // Each invite entry gets a fourth element starting at "N"; only
                            // invite_yn "Y" entries are kept.
                            _str[3] = "N";
                            if (_str[1].Equals("Y"))
                            {
                                Main_Menu.Instance.invite.Add(_str);
                            }
                        }
                    }
                }
                if (_list) { P_Control.Instance.fried_data_Setting();   }
                else{ P_Control.Instance.invite_data_Setting(); }
                User_Info.connect_server = "Y";
            }
            else
            {
                User_Info.connect_server = "N";
            }
        }
        else
        {
            Util.Debug_PJO("Friends Error: " + www.error);
            User_Info.connect_server = "N";

        }
    }

   
    /// <summary>
    /// _all -1 invites at most the first six entries of Main_Menu.invite; otherwise only
    /// invite[_all], counting from 0. With ten invites, -1 sends entries 0 to 5, and with four it
    /// sends all four.
    /// </summary>
    public void PostINVITE_SEND(int _all)
    {
        User_Info.connect_server = string.Empty;
        if (!User_Info.FACEBOOK_LOGIN) { return; }
        if (!User_Info.Connect_Network) { return; }
        if (!User_Info.Start_Network) { return; }
       
        User_Info.connect_server = "C";
        JSONObject data = new JSONObject();
        data.AddField("user_seq", User_Info.user_SEQ);

        JSONObject data_ = new JSONObject();
        if (_all == -1)
        {
            int     i_cnt = 0;
            for (int i = 0; i < Main_Menu.Instance.invite.Count; i++)
            {
                JSONObject data_2 = new JSONObject();
                data_2.AddField("user_id", Main_Menu.Instance.invite[i][0]);
                data_.Add(data_2);
                i_cnt++;
                if (i_cnt == 6) { break; }
            }
        }
        else
        {
            JSONObject data_2 = new JSONObject();
            data_2.AddField("user_id", Main_Menu.Instance.invite[_all][0]);
            data_.Add(data_2);
        }
        data.AddField("send_list", data_);

        JSONObject data_3 = new JSONObject();
        for (int i = 0; i < User_Info.Invite_list.Count; i++)
        {
            JSONObject data_4 = new JSONObject();
            data_4.AddField("user_id", User_Info.Invite_list[i][0]);
            data_3.Add(data_4);
        }

        data.AddField("friend_list", data_3);

        url = User_Info.Server_url;
        url += "friend/friend100.nzin";

        Util.Debug_PJO("!: " + data.ToString());

        WWWForm form = new WWWForm();
        form.AddField("packet_data", data.ToString());

        WWW www = new WWW(url, form);
        StartCoroutine(PostINVITE_SENDRequest(www, _all));
    }

    /// <summary>
    /// On success the invite list is cleared and rebuilt from the reply, even when the reply lists
    /// nobody, keeping invite_yn "Y" entries. mail_count and the post label are updated too.
    /// </summary>
    IEnumerator PostINVITE_SENDRequest(WWW www, int _all)
    {
        yield return www;

        if (www.error == null)
        {
            Util.Debug_PJO("PostINVITE_SEND OK: " + www.text);
            JSONNode json = JSON.Parse(www.text);
            www.Dispose();
            if (bool.Parse(json["success"]))
            {
                Main_Menu.Instance.invite.RemoveRange(0, Main_Menu.Instance.invite.Count);
                User_Info.mail_count =int.Parse(json["mail_info"]);
                for (int i = 0; i < json["friend_list"].Count; i++)
                {
                    string[] _str = new string[4];
                    _str[0] = json["friend_list"][i]["user_id"];
                    _str[1] = json["friend_list"][i]["invite_yn"];
                    _str[2] = json["friend_list"][i]["invite_time"];
                    _str[3] = "N";
                    if (_str[1].Equals("Y"))
                    {
                        Main_Menu.Instance.invite.Add(_str);
                    }
                }
                Main_Menu.Instance.Set_Post_Event_Text();
                P_Control.Instance.invite_data_Setting();
                User_Info.connect_server = "Y";
            }
            else
            {
                User_Info.connect_server = "N";
            }
        }
        else
        {
            Util.Debug_PJO("PostINVITE_SEND Error: " + www.error);
            User_Info.connect_server = "N";
        }
    }




    /// <summary>
    /// _val "ITEM" buys the item at I_Control.item_index through goods/goods100.nzin, "LIFE" buys
    /// lives through goods/goods200.nzin, and "DIA" reports a diamond purchase with its store
    /// receipt through goods/goods300.nzin. Any other _val posts an empty item_id to Server_url
    /// itself. In the game scene G_Main.Exit is called before the request is built.
    /// </summary>
    public void PostITEM_LIFE_DIA(string _val)
    {
        User_Info.connect_server = string.Empty;
        if (!User_Info.Connect_Network && !User_Info.no_Network_Mode) { return; }
        if (!User_Info.Start_Network) { return; }
        User_Info.connect_server = "C";
        if (Application.loadedLevelName == "GameScene") { G_Main.Instance.Exit(); }
        url = User_Info.Server_url;
		
        JSONObject data = new JSONObject();
        data.AddField("user_seq", User_Info.user_SEQ);
        int _diamond = 0;
        string _item_id = string.Empty;
        if (_val == "ITEM")
        {
            // item_index 0 to 5 uses the same slot order as the inventory mapping; any other index
            // leaves item_id empty.
            switch (I_Control.Instance.item_index)
            {
                case 0:
                    _item_id = "Game_ITEM_HAMMER";
                    _diamond = 5;
                    break;
                case 1:
                    _item_id = "Game_ITEM_SHUFFLE";
                    _diamond = 5;
                    break;
                case 2:
                    _item_id = "Game_ITEM_BOMB";
                    _diamond = 10;
                    break;
                case 3:
                    _item_id = "Game_ITEM_RAINBOW";
                    _diamond = 10;
                    break;
                case 4:
                    _item_id = "Game_ITEM_FOOTPRINT";
                    _diamond = 10;
                    break;
                case 5:
                    _item_id = "Game_ITEM_CLOCK";
                    _diamond = 10;
                    break;
            }
            url += "goods/goods100.nzin";
          
            

        }
        else if (_val == "LIFE")
        {
            _diamond = (5 - User_Info.life) * User_Info.life_buy_val;
            _item_id = "Basic_ITEM_LIFE";
            url += "goods/goods200.nzin";
        }
        else if (_val == "DIA")
        {
            // User_Info.Item_Index picks one of six diamond package ids; outside 0 to 5 item_id
            // stays empty.
            switch (User_Info.Item_Index)
            {
                case 0:
                    _item_id = "Basic_ITEM_DIAMOND_10";
                    break;
                case 1:
                    _item_id = "Basic_ITEM_DIAMOND_32";
                    break;
                case 2:
                    _item_id = "Basic_ITEM_DIAMOND_55";
                    break;
                case 3:
                    _item_id = "Basic_ITEM_DIAMOND_115";
                    break;
                case 4:
                    _item_id = "Basic_ITEM_DIAMOND_360";
                    break;
                case 5:
                    _item_id = "Basic_ITEM_DIAMOND_495";
                    break;
            }
            url += "goods/goods300.nzin";
        }
        string _receipt = string.Empty;
       
        data.AddField("item_id", _item_id);
        // The receipt is added as a string, so the serialized text puts quotes around it. The two
        // Replace calls remove the quote before its opening brace and the quote after its closing
        // "}]}}", so the receipt goes out as a nested JSON object: "receipt":"{"x":[{}]}}" becomes
        // "receipt":{"x":[{}]}}. Store_T sends os_type "T", otherwise "A".
        if (_val == "DIA")
        {

            if (User_Info.Store_T)
            {
                    data.AddField("receipt", User_Info.receipt);
                data.AddField("os_type", "T");
                string _str = data.ToString().Replace("receipt\":\"{\"", "receipt\":{\"");
                _receipt = _str.Replace("}]}}\"", "}]}}");
                
            }
            else
            {
               
                data.AddField("receipt", User_Info.receipt);
                data.AddField("os_type", "A");
                string _str = data.ToString().Replace("receipt\":\"{\"", "receipt\":{\"");
                _receipt = _str.Replace("}]}}\"", "}]}}");
               
            }
        }
        
        WWWForm form = new WWWForm();
        // DIA sends the rewritten text; the other purchases send the plain serialization.
        if (_val == "DIA")
        {
            Util.Debug_PJO("!   : " + _receipt);
            form.AddField("packet_data", _receipt);
        }
        else
        {
            Util.Debug_PJO("!   : " + data.ToString());
            form.AddField("packet_data", data.ToString());        
        }

        
        WWW www = new WWW(url, form);
        StartCoroutine(PostITEM_LIFE_DIARequest(www, _val));
    }



     /// <summary>
     /// Every successful purchase copies the timer, life, account fields and diamond first. Then
     /// DIA reports the in-app result, LIFE resets the timer at 5 lives and saves it, and ITEM
     /// refreshes inventory, saves the item table and refreshes the shop.
     /// </summary>
     IEnumerator PostITEM_LIFE_DIARequest(WWW www, string _val)
    {
        yield return www;

        if (www.error == null)
        {
            Util.Debug_PJO("ITEM_LIFE_DIA OK: " + www.text);
            JSONNode json = JSON.Parse(www.text);
            www.Dispose();
            if (bool.Parse(json["success"]))
            {
                long _imsi_long = long.Parse(json["user"]["life_add_time"]);
                if (_imsi_long < float.MaxValue)
                { User_Info.life_add_Time = float.Parse(json["user"]["life_add_time"]); }
                User_Info.life = int.Parse(json["user"]["life"]);
                User_Info.user_SEQ = int.Parse(json["user"]["user_seq"]);
                User_Info.diamond = int.Parse(json["user"]["diamond"]);
                User_Info.user_ID = json["user"]["user_id"];
                if (Application.loadedLevelName == "MenuScene")
                    Main_Menu.Instance.Set_dia_life_Text();
              
                if (_val == "DIA")
                {
                    P_Control.Instance.Inapp_result(true);
                   
                }
                else if (_val == "LIFE")
                {
                    // Reaching 5 lives resets the refill timer to 0 before it is saved, as in
                    // PostGameResult.
                    if (User_Info.life == 5) { User_Info.life_add_Time = 0; }
                    DBControl.Instance.insert_addTime("pororo_addTime_db.db");
                    P_Control.Instance.Life_Setting();
                }
                else
                {
                  
                    int _index = 0;
                    for (int i = 0; i < json["my_inventory"].Count; i++)
                    {
                        switch (json["my_inventory"][i]["item_id"])
                        {
                            case "Game_ITEM_HAMMER":
                                _index = 0;
                                break;
                            case "Game_ITEM_SHUFFLE":
                                _index = 1;
                                break;
                            case "Game_ITEM_BOMB":
                                _index = 2;
                                break;
                            case "Game_ITEM_RAINBOW":
                                _index = 3;
                                break;
                            case "Game_ITEM_FOOTPRINT":
                                _index = 4;
                                break;
                            case "Game_ITEM_CLOCK":
                                _index = 5;
                                break;
                        }
                        User_Info.item[_index] = int.Parse(json["my_inventory"][i]["item_count"]);
                    }
                    // Applied after the inventory loop, so the bought slot ends up with buy_item's
                    // count even if my_inventory also listed it.
                    User_Info.item[I_Control.Instance.item_index] = int.Parse(json["buy_item"]["item_count"]);
                  DBControl.Instance.insert_user_item("USER_Item.db");
                    P_Control.Instance.item_buy_setting();
                }
                User_Info.connect_server = "Y";
            }
            else
            {
                User_Info.connect_server = "N";
            }
        }
        else
        {
            Util.Debug_PJO("ITEM_LIFE_DIA Error: " + www.error);
            User_Info.connect_server = "N";
        }
    }


    /// <summary>
    /// Reports one use of the item at I_Control.item_index to inventory/inventory000.nzin. When
    /// no_Network_Mode is on and Start_Network is off, the use goes to the local item and use
    /// tables instead, and connect_server stays empty.
    /// </summary>
    public void PostITEM_USE()
    {
        int _item_nun = I_Control.Instance.item_index;
        User_Info.connect_server = string.Empty;
        if (!User_Info.Connect_Network && !User_Info.no_Network_Mode)  {  return; }
        // Reached only when Connect_Network or no_Network_Mode is on. The local write covers the
        // case where play is offline and network start is off.
        if(User_Info.no_Network_Mode && !User_Info.Start_Network)
        {
            DBControl.Instance.insert_user_item("USER_Item.db");
            DBControl.Instance.insert_item_use("Item_Use.db", I_Control.Instance.item_index );
            return;
        }
        User_Info.connect_server = "C";

        url = User_Info.Server_url;
        JSONObject data = new JSONObject();
    
        data.AddField("user_seq", User_Info.user_SEQ);
     
        string _item_id = string.Empty;

       switch (_item_nun)
       {
           case 0:
               _item_id = "Game_ITEM_HAMMER";
               break;
           case 1:
               _item_id = "Game_ITEM_SHUFFLE";
               break;
           case 2:
               _item_id = "Game_ITEM_BOMB";
               break;

           case 3:
               _item_id = "Game_ITEM_RAINBOW";
               break;
           case 4:
               _item_id = "Game_ITEM_FOOTPRINT";
               break;
           case 5:
               _item_id = "Game_ITEM_CLOCK";
               break;
       }
     
            url += "inventory/inventory000.nzin";
        

        data.AddField("item_id", _item_id);

        Util.Debug_PJO("!: " + data.ToString());

        WWWForm form = new WWWForm();
        form.AddField("packet_data", data.ToString());
        
        
        WWW www = new WWW(url, form);
        StartCoroutine(PostITEM_USERequest(www));
    }
   /// <summary>
   /// Builds a use report with no network checks for the last entry of User_Info.item_use, whose
   /// element 0 is the item slot. It sets connect_server to "C" and success to true, and returns
   /// the started request.
   /// </summary>
   public WWW Item_USE_synch()
    {
        User_Info.connect_server = "C";
        success = true;
        url = User_Info.Server_url;
        JSONObject data = new JSONObject();

        data.AddField("user_seq", User_Info.user_SEQ);

        string _item_id = string.Empty;

        switch (User_Info.item_use[User_Info.item_use.Count-1][0])
        {
            case 0:
                _item_id = "Game_ITEM_HAMMER";
                break;
            case 1:
                _item_id = "Game_ITEM_SHUFFLE";
                break;
            case 2:
                _item_id = "Game_ITEM_BOMB";
                break;

            case 3:
                _item_id = "Game_ITEM_RAINBOW";
                break;
            case 4:
                _item_id = "Game_ITEM_FOOTPRINT";
                break;
            case 5:
                _item_id = "Game_ITEM_CLOCK";
                break;
        }

        url += "inventory/inventory000.nzin";


        data.AddField("item_id", _item_id);

        Util.Debug_PJO("!: " + data.ToString());

        WWWForm form = new WWWForm();
        form.AddField("packet_data", data.ToString());


         WWW www = new WWW(url, form);
         return www;
    }
    /// <summary>
    /// On success copies account fields and every listed inventory count, sets "Y" and sets success
    /// false; a failure leaves success as it was.
    /// </summary>
    IEnumerator PostITEM_USERequest(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            Util.Debug_PJO("PostITEM_USE OK: " + www.text);
            JSONNode json = JSON.Parse(www.text);
            www.Dispose();
            if(bool.Parse(json["success"]))
            {
                User_Info.user_SEQ = int.Parse(json["user"]["user_seq"]);
                User_Info.diamond = int.Parse(json["user"]["diamond"]);
                User_Info.user_ID = json["user"]["user_id"];
                if (Application.loadedLevelName == "MenuScene")
                {
                    Main_Menu.Instance.Set_dia_life_Text();
                 }
                    int _index = 0;
                    for (int i = 0; i < json["my_inventory"].Count; i++)
                    {
                        switch (json["my_inventory"][i]["item_id"])
                        {
                            case "Game_ITEM_HAMMER":
                                _index = 0;
                                break;
                            case "Game_ITEM_SHUFFLE":
                                _index = 1;
                                break;
                            case "Game_ITEM_BOMB":
                                _index = 2;
                                break;

                            case "Game_ITEM_RAINBOW":
                                _index = 3;
                                break;
                            case "Game_ITEM_FOOTPRINT":
                                _index = 4;
                                break;
                            case "Game_ITEM_CLOCK":
                                _index = 5;
                                break;
                        }
                        User_Info.item[_index] = int.Parse(json["my_inventory"][i]["item_count"]);
                        Util.Debug_PJO("PostITEM_USE OK: " + User_Info.item[_index]);
                }
               // The item shop view is not refreshed during a sync pass. Only a sync pass sends a
               // queued use row, identified by item_use[last][1], and deletes it on success.
               if(!User_Info.Synchronize_ing) P_Control.Instance.item_buy_setting();
					User_Info.connect_server = "Y";
                    success = false;
                    if(User_Info.Synchronize_ing) DBControl.Instance.del_item_use("Item_Use.db", User_Info.item_use[User_Info.item_use.Count - 1][1]);
            }
            else
            {
                User_Info.connect_server = "N";
            }
        }
        else
        {
            Util.Debug_PJO("PostITEM_USE Error: " + www.error);
            User_Info.connect_server = "N";
        }
    }

    /// <summary>
    /// Claims an ad reward from reward/reward200.nzin. The reply is judged without checking for a
    /// transport error.
    /// </summary>
    public void  PostVungle_reward()
    {
        User_Info.connect_server = string.Empty;
        if (!User_Info.Connect_Network) {  return; }
        if (!User_Info.Start_Network) { return; }
        User_Info.connect_server = "C";
        url = User_Info.Server_url;
        url += "reward/reward200.nzin";
        JSONObject data = new JSONObject();
     
        data.AddField("user_seq", User_Info.user_SEQ);

        Util.Debug_PJO("!: " + data.ToString());

        WWWForm form = new WWWForm();
        form.AddField("packet_data", data.ToString());

        WWW www = new WWW(url, form);
        StartCoroutine(PostVungle_rewardRequest(www));
    }
    IEnumerator PostVungle_rewardRequest(WWW www)
    {
        yield return www;
     
        
            Util.Debug_PJO("reward Ok!: " + www.text);
            JSONNode json = JSON.Parse(www.text);
            www.Dispose();
            string _str = json != null ? (string)json["msg_code"] : string.Empty;
    
            // Ad rewards are judged by msg_code "000" rather than by the success field; a failed
            // request (no body) counts as an error. In both cases the popup is closed and the
            // result is passed to vungle_reward.
            if (_str.Equals("000"))
            {
                // mail_count and vung_count come from this reply before the popup exits and the
                // result is reported as "true".
                User_Info.mail_count = int.Parse(json["mail_info"]);
                 User_Info.vung_count = int.Parse(json["vungle_count"]);
                 P_Control.Instance.Exit();
                            P_Control.Instance.vungle_reward("true");
                            Main_Menu.Instance.Set_Post_Event_Text();
                User_Info.connect_server = "Y";
            }
            else
            {
                P_Control.Instance.Exit();
                P_Control.Instance.vungle_reward("false");
                Util.Debug_PJO("charge Error: " + www.error);
                User_Info.connect_server = "N";
            }
        
    }

    /// <summary>
    /// Sends the coupon text in upper case to reward/reward300.nzin: "ab12" is sent as "AB12".
    /// </summary>
    public void Postcoupon_reward()
    {
        User_Info.connect_server = string.Empty;
        if (!User_Info.Connect_Network) { return; }
        if (!User_Info.Start_Network) { return; }
        User_Info.connect_server = "C";
        url = User_Info.Server_url;
        url += "reward/reward300.nzin";
        Util.Debug_PJO("User_Info.coupon_str  " + User_Info.coupon_str);

        JSONObject data = new JSONObject();

        data.AddField("user_seq", User_Info.user_SEQ);
        data.AddField("coupon_number", User_Info.coupon_str.ToUpper());
        Util.Debug_PJO("!: " + data.ToString());
        WWWForm form = new WWWForm();
        form.AddField("packet_data", data.ToString());

        WWW www = new WWW(url, form);
        StartCoroutine(Postcoupon_rewardRequest(www));
    }
    /// <summary>
    /// Any reply without a transport error sets "Y", whatever msg_code says; the coupon outcome
    /// goes to P_Control.coupon_success, which receives msg_code. mail_count is updated first in
    /// every such reply.
    /// </summary>
    IEnumerator Postcoupon_rewardRequest(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            Util.Debug_PJO("reward Ok!: " + www.text);
            JSONNode json = JSON.Parse(www.text);
            www.Dispose();
            Util.Debug_PJO("reward : " + json["msg_code"]);

			string _str = json["msg_code"];

            User_Info.mail_count = int.Parse(json["mail_info"]);  
            Main_Menu.Instance.Set_Post_Event_Text();
            P_Control.Instance.coupon_success(_str);
            
			User_Info.connect_server = "Y";
        }
        else
        {
            Util.Debug_PJO("charge Error: " + www.error);
            User_Info.connect_server = "N";
        }
      	// Cleared after both outcomes, so the next coupon starts from an empty string.
      	User_Info.coupon_str = string.Empty;
    }
    /// <summary>
    /// Draws a fortune reward from goods/goods500.nzin; only user_seq is sent.
    /// </summary>
    public void Postfortune()
    {
        User_Info.connect_server = string.Empty;
        if (!User_Info.Connect_Network) { return; }
        if (!User_Info.Start_Network) { return; }
        User_Info.connect_server = "C";
        url = User_Info.Server_url;
        url += "goods/goods500.nzin";
        JSONObject data = new JSONObject();

        data.AddField("user_seq", User_Info.user_SEQ);
    

        Util.Debug_PJO("!: " + data.ToString());

        WWWForm form = new WWWForm();
        form.AddField("packet_data", data.ToString());

        WWW www = new WWW(url, form);
        StartCoroutine(PostfortuneRequest(www));  
    }

    /// <summary>
    /// Without a transport error, connect_server becomes "Y" even when success is false. On
    /// success, gacha_id selects P_Control.fortune_reward. An id missing from the list leaves
    /// fortune_reward unchanged.
    /// </summary>
    IEnumerator PostfortuneRequest(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            Util.Debug_PJO("fortune Ok!: " + www.text);
            JSONNode json = JSON.Parse(www.text);
            www.Dispose();

            if (bool.Parse(json["success"]))
            {
                Util.Debug_PJO(" json " + json["gacha_info"]["gacha_id"]);
              
                // The six item ids map to 0 to 5, the bolt ids to 6 to 9 and the dia ids to 10 to
                // 13. A lower-case or upper-case first letter maps to the same value.
                switch (json["gacha_info"]["gacha_id"])
                {
                    case "p_item1":
                    case "P_item1":
                        P_Control.Instance.fortune_reward = 0;
                        break;
                    case "p_item2":
                    case "P_item2":
                        P_Control.Instance.fortune_reward = 1;  
                        break;
                    case "p_item3":
                    case "P_item3":
                        P_Control.Instance.fortune_reward = 2;   
                        break;
                    case "p_item4":
                    case "P_item4":
                        P_Control.Instance.fortune_reward = 3; 
                        break;
                    case "p_item5":
                    case "P_item5":
                        P_Control.Instance.fortune_reward = 4; 
                        break;
                    case "p_item6":
                    case "P_item6":
                        P_Control.Instance.fortune_reward = 5; 
                        break;
                    case "p_bolt1":
                    case "P_bolt1":
                        P_Control.Instance.fortune_reward = 6; 
                        break;
                    case "p_bolt3":
                    case "P_bolt3":
                        P_Control.Instance.fortune_reward =7; 
                        break;
                    case "p_bolt5":
                    case "P_bolt5":
                        P_Control.Instance.fortune_reward = 8; 
                        break;
                    case "p_bolt10":
                    case "P_bolt10":
                        P_Control.Instance.fortune_reward = 9;
                        break;
                    case "p_dia10":
                    case "P_dia10":
                        P_Control.Instance.fortune_reward = 10; 
                        break;  
                    case "p_dia20":
                    case "P_dia20":
                        P_Control.Instance.fortune_reward = 11; 
                        break; 
                    case "p_dia50":
                    case "P_dia50":
                        P_Control.Instance.fortune_reward = 12; 
                        break;
                    case "p_dia100":
                    case  "P_dia100":
                        P_Control.Instance.fortune_reward = 13; 
                        break;
                }

                // The popup is updated with the chosen reward before mail_count and diamond are
                // copied and the menu labels refreshed.
                P_Control.Instance.fortunecookie(false);
                User_Info.mail_count = int.Parse(json["mail_info"]);
                User_Info.diamond = int.Parse(json["user"]["diamond"]);
               	Main_Menu.Instance.Set_dia_life_Text();
                Main_Menu.Instance.Set_Post_Event_Text();
            }
            User_Info.connect_server = "Y";
        }
        else
        {
            Util.Debug_PJO("charge Error: " + www.error);
            User_Info.connect_server = "N";
        }
    }
}
