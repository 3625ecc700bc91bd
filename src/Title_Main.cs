/*
 * Runs the title screen. Start sets up the plugins and Google sign-in, loads achievement
 * definitions and their encrypted saved progress, and in offline mode loads the local databases in
 * a fixed order. Update gates everything on connectivity and server status and regenerates lives
 * offline. Once the player starts the game, it loads MenuScene in the background, then either
 * uploads pending offline data or activates the scene. Update and start_UPLOAD share the flags
 * upload_start, upload_ing and network_ing, which keep the upload and the scene switch from
 * running twice.
 */
using UnityEngine;
using System.Collections;
using GooglePlayGames;
using System.IO;
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using GoogleMobileAds.Api;


public class Title_Main : MonoBehaviour 
{
    public UILabel[] progress;
	public bool login =false;
    /// <summary>
    /// Handle of the MenuScene load, set when MenuLoad starts and read every frame after that for
    /// progress.
    /// </summary>
    AsyncOperation async;
    int pRounded = 0;
    bool Loadscene = false;

    public UILabel Guest_labe;
    public GameObject[] Click_Button;
    bool imagedown = false;

    /// <summary>
    /// network_ing is set while the connection is down, upload_ing once an upload or scene switch
    /// has begun, and upload_start when a sync was requested at start-up.
    /// </summary>
    bool network_ing = false;
    int load_depth = 0;
    bool upload_start = false;

    public AudioClip title_sound;

    public GameObject confirm;

    public GameObject synch_ing;
    public bool upload_ing;
    void Awake()
    {
        Util.android_Initiate();
        User_Info.Synchronize_ing = false;
        IgaworksUnityAOS.IgaworksUnityPluginAOS.InitPlugin();
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startApplication();
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();
        GoogleLogin();
    }


    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Debug.Log("go to Background");
            IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();
        }

        else
        {
            Debug.Log("go to Foreground");
            IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();
            IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.resume();
        }
    }
    
    void Start () 
	{
        User_Info.Main_Obj = this.gameObject;

        Vungle.init("YOUR_VUNGLE_APP_ID","test");

        Util.Debug_PJO("Title_Main");
        
        // Connection state captured at start; the sync decision and the confirm dialog use this
        // snapshot.
        User_Info.Start_Network = User_Info.Connect_Network;

        Util.Debug_PJO("User_Info.Start_Network" + User_Info.Start_Network);

        Click_Button[1].SetActive(!User_Info.FACEBOOK_LOGIN);
        // Definitions load once per process, under keys built from "Type_" and a 1-based index up
        // to the node count. Each entry is a comma-separated string: field 1 is the completion
        // threshold and field 2 the Google achievement ID.
        if (User_Info.achieve_Data == null)
        {
            User_Info.achieve_Data = new List<string[]>();


            JSONNode itemData = JSON.Parse(JSON_Parsing.Instance.readFile_str("Achievement.json"));
            int count = itemData.Count;
            string jkj;
            for (int asds = 0; asds < count; asds++)
            {
                jkj = string.Empty;
                
                for (int a = 0; a < itemData[Util.string_converting("Type_", (asds + 1), string.Empty)].Count; a++)
                {
                    jkj = (string)itemData[Util.string_converting("Type_", (asds + 1), string.Empty)][a];
                    User_Info.achieve_Data.Add(Util.String_Split(jkj, ','));
                }
            }

            Util.Debug_PJO(" User_Info.achieve_Data.Count.   " + User_Info.achieve_Data.Count);

            User_Info.achieve_val = new int[User_Info.achieve_Data.Count];
        }

        // The progress file holds one AES-encrypted integer per achievement, in achieve_Data
        // order; a new file is filled with zeros.
        string filePath = Application.persistentDataPath + "/" + "Achieve_txt.txt";
        bool gt = false;
        if (!File.Exists(filePath))
        {
            StreamWriter sw = File.CreateText(filePath);
            for (int a = 0; a < User_Info.achieve_val.Length; a++)
            {
                User_Info.achieve_val[a] = 0;
                sw.WriteLine(Util.AESEncrypt256(User_Info.achieve_val[a].ToString()));
            }

            sw.Close();
        }
        else
        {

            // An achievement added after the file was written has no line yet and starts at 0.
            using (StreamReader sr = new StreamReader(filePath))
            for (int a = 0; a < User_Info.achieve_val.Length; a++)
            {
                string line = sr.ReadLine();
                User_Info.achieve_val[a] = line == null ? 0 : int.Parse(Util.AESDecrypt256(line));
                // While signed in to Google, a reached threshold is reported at 100 and stored as
                // -1, so it is not reported again and combo tracking skips it.
                if (User_Info.GOOGLE_LOGIN && User_Info.achieve_val[a] != -1 && User_Info.achieve_val[a] >=int.Parse(User_Info.achieve_Data[a][1]))
                {
                    GoogleGameService.Instance.ReportAchievementProgress(User_Info.achieve_Data[a][2], 100);
                    User_Info.achieve_val[a] = -1;
                    gt = true;
                }
            }
        }

        if (gt)
        {
            User_Info.make_achieve();
        }

        Util.PlayMusic(title_sound);
        // Offline mode only. Each load starts when return_load() equals the current depth, so
        // addTime, stage info, user items and item use load strictly in that order. The loop spins
        // inside Start until depth 5 breaks out.
        while (User_Info.no_Network_Mode)
        {
            network_ing = false;
            Util.Debug_PJO("  load_depth =   " + load_depth);

            if (load_depth == 0 && DBControl.Instance.return_load() == 0)
            {
                DBControl.Instance.select_addTime("pororo_addTime_db.db");
                load_depth = 1;
            }
            else if (load_depth == 1 && DBControl.Instance.return_load() == 1)
            {
                DBControl.Instance.load_stage_info("Game_Data.db");
                load_depth = 2;
            }
            else if (load_depth == 2 && DBControl.Instance.return_load() == 2)
            {
                DBControl.Instance.load_user_item("USER_Item.db");
                load_depth = 3;
            }
            else if (load_depth == 3 && DBControl.Instance.return_load() == 3)
            {
                DBControl.Instance.load_item_use("Item_Use.db");
                load_depth = 4;
            }
            else if (load_depth == 4 && DBControl.Instance.return_load() == 4)
            {

                // Twenty stages per map: map a is open when (lastStage - 1) / 20 >= a. With
                // lastStage 41 the quotient is 2, opening maps 0 to 2; with 40 it is 1.
                for (int a = 0; a < User_Info.map_open_ani.Length; a++)
                {
                    if ((User_Info.lastStage - 1) / 20 >= a)
                    {
                        User_Info.map_open_ani[a] = true;
                    }
                    else
                    {
                        User_Info.map_open_ani[a] = false;
                    }
                }
                load_depth = 5;
            }
            else if (load_depth == 5)
            {

                // A sync is scheduled only if one was pending and the network was up at start;
                // otherwise the pending flag is dropped.
                if (User_Info.Synchronize_ing && User_Info.Start_Network)
                {
                    upload_start = true;
                }
                else
                {
                    User_Info.Synchronize_ing = false;
                    upload_start = false;
                }

                break;
            }
        }

        if (!User_Info.Start_Network)
        {
            confirm.SetActive(true);
        }
    }

    void Update()
    {
        // While there is no connection and offline mode is off, stop here and mark the network as
        // busy so neither the upload nor the scene switch can fire, until the connection returns.
        if (!User_Info.Connect_Network && !User_Info.no_Network_Mode)
        {
            network_ing = true;
            return;
        }
        network_ing = false;

        
        // In offline mode with no connection the server counts as reachable, so loading can go on.
        if (!User_Info.Connect_Network && User_Info.no_Network_Mode)
        {
            User_Info.connect_server = "Y";
        }

        if (User_Info.connect_server == "N")
        {
            Util.OBJ_FindChild(this.gameObject, "serverERROR").gameObject.SetActive(true);
            return;
        }


        // Offline life regeneration: the timer counts down while lives are under 5. At zero a life
        // is added and the charge is posted; the timer restarts at 600 seconds only if lives are
        // still below 5, and the time is saved.
        if (User_Info.life < 5 && User_Info.life_add_Time > 0 && User_Info.no_Network_Mode)
        {
            User_Info.life_add_Time -= Time.deltaTime;
            if (User_Info.life_add_Time <= 0)
            {
                Util.Debug_PJO("  title_main ");

                Net_Control.Instance.Postlife_charge();

                User_Info.life++;
                if (User_Info.life < 5)
                {
                    User_Info.life_add_Time = 600;
                }
                DBControl.Instance.insert_addTime("pororo_addTime_db.db");
            }
        }

        if (User_Info.FACEBOOK_LOGIN || login)
            {
                Click_Button[1].SetActive(false);
            }
            else
            {
                Click_Button[1].SetActive(true);
            }

            // The Facebook picture is requested at most once, guarded by imagedown.
            if (User_Info.FACEBOOK_LOGIN && User_Info.facebook_pic == null && !imagedown)
            {
                Util.Debug_PJO(" title   User_Info.user_FACEBOOK      " + User_Info.user_FACEBOOK);
                Net_Control.Instance.PostID_combine(User_Info.user_FACEBOOK);
                imagedown = true;
                Net_Connect.Instance.start_Pic_coroutine();
            }
            else if (User_Info.connect_server == "Y" && login)
            {
                if (!Loadscene)
                {

                    progress[0].gameObject.SetActive(true);
                    progress[1].gameObject.SetActive(true);
                    progress[0].text = "Loading...     %";
                    progress[1].text = "0";
                    Loadscene = true;
                    // StartCoroutine runs MenuLoad up to its first yield at once, so async is
                    // already set when its progress is read below.
                    StartCoroutine("MenuLoad");

                }
                pRounded = Mathf.RoundToInt(async.progress * 100);
                progress[1].text = pRounded.ToString();
                // With allowSceneActivation false, Unity holds the load at 0.9 progress, so 90
                // means the load is ready to activate. Then either the upload starts or, if none
                // is pending, the scene is activated, and upload_ing stops either one repeating.
                // start_UPLOAD clears upload_start and upload_ing when it ends, so the next frame
                // activates the scene.
                if (pRounded >= 90)
                {
                    Util.Debug_PJO("  upload_start =   " + upload_start);
                    Util.Debug_PJO("  network_ing =   " + network_ing);
                    Util.Debug_PJO("  upload_ing =   " + upload_ing);

                    if (!network_ing && upload_start && !upload_ing)
                    {
                        upload_ing = true;
                        StartCoroutine("start_UPLOAD");
                    }
                    else if (!network_ing && !upload_ing && !upload_start)
                    {
                        upload_ing = true;
                        async.allowSceneActivation = true;
                    }
                }
            }

            else if (!login && !User_Info.FaceBook_login_ing)
            {

                progress[0].gameObject.SetActive(false);
                progress[0].text = string.Empty;
            }
       

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The life timer is saved before the back key is handed to the Android plugin.
            DBControl.Instance.insert_addTime("pororo_addTime_db.db");
            Util.AndroidPlugin.Call("Back_KEY");
        }
	}
	
    public void GoogleLogin()
    {
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        GooglePlayGames.PlayGamesPlatform.Activate();
        GoogleGameService.Instance.Initialize();
    }
    
    public void faceBookLogin()
    {
        // Presses are ignored while a Facebook login is already in progress.
        if (User_Info.FaceBook_login_ing)
        {
            return;
        }
        
        User_Info.FaceBook_login_ing = true;
        Util.facebook_Login();
        Util.PlaySound(User_Info.Sound.sound[20]);
        progress[0].gameObject.SetActive(true);
        progress[0].text = "Connecting..";
    }

    public void gameStart()
    {
        // Setting login lets Update start loading the menu once the server is reachable.
        login = true;
        Util.PlaySound(User_Info.Sound.sound[20]);
        Net_Control.Instance.PostLogin();

        Click_Button[2].SetActive(false);
    }
    public void guestLogin()
    {
    }

    public void guestLogin_OK()
    {
        confirm.SetActive(false);
    }
    public void guestLogin_NO()
    {
    }

    IEnumerator MenuLoad()
    {
        async = Application.LoadLevelAsync("MenuScene");
        async.allowSceneActivation = false;

        while (!async.isDone)
        {
            yield return true;
        }
    }

    /// <summary>
    /// Uploads run only when item uses or stage results are pending and the network is up. Item
    /// uses go first, because results are posted only once item_use is empty, and each step waits
    /// for its Net_Control coroutine. When both lists are empty and success is false, the loop ends
    /// with PostLogin and the flags are reset for Update.
    /// </summary>
    IEnumerator start_UPLOAD()
    {
        Util.Debug_PJO("item_use: " + User_Info.item_use.Count);
        Util.Debug_PJO("stage_new: " + User_Info.stage_new.Count);
        bool _while = false;

        if (User_Info.item_use.Count > 0 || User_Info.stage_new.Count > 0)
        {
            if (User_Info.Connect_Network) 
            {
                _while = true;
            }
        }

        while(_while)
        {
            Util.Debug_PJO("_while ");
            if (User_Info.item_use.Count > 0 && !Net_Control.Instance.success)
            {
                yield return Net_Control.Instance.StartCoroutine("PostITEM_USERequest", Net_Control.Instance.Item_USE_synch());
            }
            else if (User_Info.stage_new.Count > 0 && !Net_Control.Instance.success && User_Info.item_use.Count == 0)
            {
                yield return Net_Control.Instance.StartCoroutine("PostGameResultRequest", Net_Control.Instance.GameResult_synch());
            }
            else if (User_Info.stage_new.Count == 0 && !Net_Control.Instance.success && User_Info.item_use.Count == 0)
            {
                _while = false;
            }

            if (!_while)
            {
                
                Net_Control.Instance.PostLogin();
                
            }
        }
        Util.Debug_PJO("_while END");
        upload_start = false;
        network_ing = false;
        upload_ing = false;
        User_Info.Synchronize_ing = false;
    }
}
