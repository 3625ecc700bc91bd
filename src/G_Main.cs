/*
 * Runs one puzzle stage on a 7-by-8 board. Awake loads the block, special, mission and regen data,
 * builds the target UI and spawns blocks, and Start_Block then animates them in before handing
 * control to Check_Block. Variable.Instance.Game_State is a shared state number that Update, the
 * swap callbacks and the popups all read and write. Check_Block resolves matches through
 * G_Controler and, once nothing is pending, calls Game_State to choose fail, clear or continue.
 * P_Control.popup_list names the open popup so that Exit can route the back button, and a bonus
 * "choco time" starts once all nine bonus flags are set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class G_Main : MonoBehaviour
{
	/// <summary>
	/// Cached singleton behind Instance, cleared again in OnApplicationQuit.
	/// </summary>
	private static G_Main _instance;
	
	private static Dictionary <string, int> gr;
	//生成block
	public GameObject block_main  =  null;
	
	public Transform bonus_area = null ;
	
	public GameObject delete_particle = null;
	
	//动画层
	public Transform play_trans = null;
	
	/// <summary>
	/// Only element 1 is used here: Clear_bomb parents a copy of it onto every block still queued
	/// in RemoveBlock when the leftover-move countdown ends.
	/// </summary>
	public GameObject[] result_bomb_obj = null;
	//结果动画
	private GameObject result_ani = null;
	//巧克力动画
	public GameObject[] chocoTime_ani = null;
	
	public GameObject Center_Back = null;
	
	/// <summary>
	/// Three slots: 0 and 1 are made from chocoTime_ani when choco time starts, and slot 2 is
	/// recreated on each bonus drop in chocoTime_reset. All three are destroyed and the array is
	/// nulled when choco time ends.
	/// </summary>
	private GameObject[] choco_ani = null;
	
	/// <summary>
	/// Seconds spent in choco time; Update only advances it while no popup is open or the open one
	/// is the item shop.
	/// </summary>
	private float choco_play_time = 0f;
	
	/// <summary>
	/// Next value of choco_play_time at which chocoTime_reset fires; it starts at 3 and grows by 3
	/// after each firing.
	/// </summary>
	private float next_choco = 0f;
	
	/// <summary>
	/// Index into BonusItem and bonustime of the next bonus to spend. The value 9 marks a fresh
	/// choco time, and the first tick only lowers it to 8. Each drop lowers it by one, and the drop
	/// at index 0 ends choco time.
	/// </summary>
	private int choco_play = 0;
	
	
	/// <summary>
	/// One sprite per bonus flag; initGame sets each sprite's enabled state from the nine-entry
	/// Variable.bonustime, indexing it by BonusItem's own length.
	/// </summary>
	public UISprite[] BonusItem;
	//Now_Max上限界面中最大移动高度或时间上限
	public UILabel Now_Max  =  null;
	//上限界面中关卡数
	public UILabel Now_Stage  =  null;
	//上限界面中分数
	public UILabel Now_Score  =  null;
	
	//移动次数或 时间
	public UISprite[] Move_or_Time  =  null;
	
	//时间模式或按顺序消除模式各自的关卡元素
	public GameObject[] Item_Move_Time  =  null;
	
	//时间模式或按顺序消除模式各自的目标元素
	public GameObject[] Target;
	//关卡上限界面
	public GameObject mission  =  null;
	/// <summary>
	/// target2 is the local position Change_Position moves Block_target's object to; New_Bomb_Blcok
	/// sets both targets back to zero after each move.
	/// </summary>
	public Vector3 target1 = Vector3.zero;
	public Vector3 target2 = Vector3.zero;
	
	
		/// <summary>
		/// Time-mode clock in seconds. Update deducts one unit of time each time this passes
		/// game_next_time.
		/// </summary>
		public float game_time= 0f;
		
		
		/// <summary>
		/// Next whole-second threshold for game_time. Zero means the countdown is off: it is set to
		/// 1 after the intro and to 0 when a result is decided.
		/// </summary>
		public float game_next_time= 0f;
		
		
		/// <summary>
		/// When true, Change_Position_END swaps the two dragged cells in the board arrays (if their
		/// tags differ), and with User_Move it also triggers Check_Block.
		/// </summary>
		public bool switching_Targer= false;
		//交换冲突特效
		public GameObject bomb_particle= null;
		
		public GameObject[] new_bombs= null;
		
		public GameObject new_get_Target= null;
		
		
		public GameObject new_bomb= null;
		
		/// <summary>
		/// Latch that lets the time-runs-out branch in Update call Game_State only once; it is set
		/// back to true after each settled check or rejected swap.
		/// </summary>
		public bool time_mode_Check = true;
		
		public GameObject[] chocotime_particle = null;
		//几个星星显示是否成功界面中
		public UISprite[] Level_sprite= null;
		//改变星级位置
		public GameObject[] Level_Obj;
		//道具数量
		public UILabel[] item_text;
		//道具层
		public GameObject item_layer;
		
		public GameObject Combo_obj;
		
		
		
		//教程壳
		public GameObject tutorial_obj;
		
		/// <summary>
		/// Current tutorial page, 1-based, advanced by Click_tutorial.
		/// </summary>
		private int tuto_count;
		
		/// <summary>
		/// Last page number of this stage's tutorial, read from Variable.tutorial_max by
		/// Check_tutorial.
		/// </summary>
		private int tuto_max;
		
		
		
		
		/// <summary>
		/// Number of stars earned. stage_Clear uses it to size the star effect arrays and to record
		/// the ranking, and star_ani stops once it has animated this many.
		/// </summary>
		public int getStar = 0;
		/// <summary>
		/// Short-lived burst effects, one per star; starani_destroy removes each one 0.3 s after it
		/// appears.
		/// </summary>
		private GameObject[] star_on_effect= null;
		/// <summary>
		/// Lasting glow effects, one per star. stage_Clear destroys them and nulls the array when
		/// the clear popup closes, and a null array is what lets the next opening replay the star
		/// animation.
		/// </summary>
		private GameObject[] star_effect = null;
		//动画索引
		private int star_ani_index= 0;
		//最新纪录
		private bool newRecord = false;
		
		/// <summary>
		/// Board cell whose object Change_Position tweens to target2.
		/// </summary>
		public Variable.Block Block_target = null ;

		
		private Vector3 target_Vector = Vector3.zero;
		/// <summary>
		/// True while the player may act. Game_State sets it back to true in normal play and to
		/// false when a result or choco time begins.
		/// </summary>
		public bool User_Move= false;
		
		
		//退出时刻
		public bool button_Exit  =  false;
		//道具效果图
		public GameObject[] item_ani;
		//等级提升特效
		public GameObject level_ani  =  null;
		
		public GameObject Target_succes_ani  =  null;
		
		public List<int[]> rand_box_block= new List<int[]>();
		
		
		
		
		
		
		
		public Transform map_pattern = null;
		
		public List<GameObject> back_OBJECT;
		
		public GameObject back_prefab  =  null;
		
		public AudioClip[] Bgm_sound = null;
		/// <summary>
		/// One-shot flag so that the low-moves or low-time warning sound plays only once per stage.
		/// </summary>
		private bool turn_shortage = false;
		//默认目标
		public GameObject[] target_trans;
		//顶部UI，分别是心和钻石
		public UILabel[] pop_top_label;
		
		
		
		
		
		/// <summary>
		/// Set by choco_new_bomb once the bonus item has landed. Update consumes it on the next
		/// frame and turns the chosen cell into a random special block.
		/// </summary>
		public bool choco_bombs_on = false;
		public GameObject cream_particle = null;
		public GameObject[] bomb_effect;
		
		/// <summary>
		/// Board coordinates of the cell choco_new_bomb chose; Update reads them while
		/// choco_bombs_on is set.
		/// </summary>
		private int chocoBomb_x = 0;
		private int chocoBomb_y = 0;
		/// <summary>
		/// Count of blocks destroyed by the last move. New_Bomb_Blcok reads it to decide on a
		/// reward bomb and then resets it to 0.
		/// </summary>
		public int Block_Destroy_count = 0;
		
		
		
		//方块
		public GameObject chocoBall_monster = null;
		
		public GameObject pig_particle = null;
		//特效
		public GameObject random_particle = null;
		
		/// <summary>
		/// Signature of SetBlock.Block_setting as used by initGame, which treats a true result as
		/// "board built, start the intro".
		/// </summary>
		public delegate bool Set_Block_del(GameObject _obj);
		
		
		/// <summary>
		/// Lazily resolves the single G_Main: it uses the cached reference, then searches the
		/// scene, and as a last resort adds the component to a new GameObject.
		/// </summary>
		public static G_Main Instance
		{
			get
			{
				// A destroyed component also compares equal to null under Unity's == operator, so
				// this lookup runs again after the scene's object is gone.
				if(_instance == null)
				{
					_instance = FindObjectOfType(typeof(G_Main)) as G_Main;
					if(_instance == null)
					{
						_instance = new GameObject("G_Main").AddComponent<G_Main>();
					}
				}
				return _instance;
			}
		}
		
		
		/// <summary>
		/// Building the stage in Awake means the board data and UI exist before any Start method
		/// runs.
		/// </summary>
		private void Awake()
		{
			initGame();
		}
		
		
		/// <summary>
		/// Dropping the static reference keeps Instance from returning this object after the
		/// application quits.
		/// </summary>
		public virtual void OnApplicationQuit ()
		{
			_instance = null;
		}
		
		
		
		/// <summary>
		/// Going to the background ends the plugin session. Coming back starts a new session and
		/// resumes the live-ops module.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus) {
			if (pauseStatus) { 
				UnityEngine.Debug.Log("go to Background");
				IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();
			}
			else {
				UnityEngine.Debug.Log("go to Foreground");
				IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();
				IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.resume();
			}
		}
		
		
		
		/// <summary>
		/// In offline mode, entering a stage costs one life. If the lives were full, the 600-second
		/// refill timer starts before the decrement, so 5 lives become 4 with the timer running.
		/// </summary>
		private void Start()
		{
			
			// The connection check and the life cost only run when offline play is enabled and
			// there is no connection.
			if (!User_Info.Connect_Network && User_Info.no_Network_Mode) {
				if(User_Info.life == 5)
				{
					User_Info.life_add_Time = 600f;
				}
				if(User_Info.life > 0)
				{
					User_Info.life--;
				}
				// The refill timer is saved to the local add-time database, so it can be persisted
				// across sessions.
				DBControl.Instance.insert_addTime("pororo_addTime_db.db");
				// Returns before registering Main_Obj unless Start_Network is set.
				if(!User_Info.Start_Network)
				{
					return;
				}
				
			}
			User_Info.Main_Obj = gameObject;
			User_Info.compulsion = false;
		}
		
		
		/// <summary>
		/// Drives the stage every frame: network guard, pause key, life refill, pending checks,
		/// choco-time ticks, the time-mode countdown, choco bomb conversion and the low-moves
		/// warning, in that order.
		/// </summary>
		private void Update()
		{
			// With no connection and offline play disabled, the stage freezes entirely.
			if(!User_Info.Connect_Network && !User_Info.no_Network_Mode)
			{
				return;
			}
			
			// Offline play forces the server status to "Y", so the server error panel below cannot
			// appear in that mode.
			if(!User_Info.Connect_Network && User_Info.no_Network_Mode)
			{
				User_Info.connect_server = "Y";
			}
			
			
			// A server status of "N" shows the error panel and skips the rest of the frame.
			if(User_Info.connect_server == "N")
			{
				Util.OBJ_FindChild(gameObject, "serverERROR").gameObject.SetActive(true);
				return;
			}
			
			// Escape toggles pause, except in state 11 (a result has been decided); pause itself
			// acts only in state 5.
			if (Input.GetKeyDown(KeyCode.Escape) && Variable.Instance.Game_State != 11)
			{
				pause();
			}
			
			// The top labels refresh whenever popup_list is non-null, and that includes the empty
			// string used for "no popup".
			if(P_Control.Instance.popup_list != null)
			{
				pop_top_label[0].text = User_Info.life.ToString();
				pop_top_label[1].text = User_Info.diamond.ToString();
			}
			
			
			// Offline life refill. When the timer runs out, a charge is posted and one life is
			// added, and the timer restarts at 600 s only if lives are still below 5. For example,
			// 3 lives at zero become 4 lives with a new 600 s timer. At 5 lives the timer is left
			// at zero or below.
			if (User_Info.life < 5 && User_Info.life_add_Time > 0 && User_Info.no_Network_Mode) {
				User_Info.life_add_Time -=  Time.deltaTime;
				if(User_Info.life_add_Time <= 0)
				{
					Util.Debug_SELMEDEX("  G_Main ");
					Net_Control.Instance.Postlife_charge();
					// The life is added locally even though a charge was also posted just before,
					// and the new timer value is then saved to the database.
					User_Info.life ++;
					if(User_Info.life < 5)
					{
						User_Info.life_add_Time = 600f;
					}
					DBControl.Instance.insert_addTime("pororo_addTime_db.db");
					
				}
			}
			
			
			
			// State 7 is a request for a board check. Switching to 4 first keeps it from firing
			// again on the next frame, and Check_Block runs 0.01 s later.
			switch(Variable.Instance.Game_State)
			{ case 7 :
				Variable.Instance.Game_State = 4 ;
				Invoke ("Check_Block", 0.01f);
				break;
			}
			
			
			// During choco time, a bonus is spent every 3 s of unpaused time. The first tick at 3
			// s only moves choco_play from 9 to 8, then indices 8 down to 0 drop at 6, 9, ... 30
			// s.
			if (User_Info.choco_time)
			{
				
				// The timer pauses while any popup other than the item shop is open.
				if(!P_Control.Instance.pop_up.activeSelf || P_Control.Instance.popup_list == "item_shop")
				{
					choco_play_time += Time.deltaTime;
					if(choco_play_time > next_choco)
					{
						next_choco += 3;
						chocoTime_reset();
					}
				}
			}
			
			
			
			
			
			
			// Time-mode countdown. It runs only when targets exist, the clock is armed, time is
			// left, the stage is time mode (game_type 1), there is no tutorial (state 12), and
			// either no popup or the item shop is open.
			if(Variable.Instance.Stage_Info.Target != null && game_next_time > 0 && Variable.Instance.Stage_Info.move_or_time_max >0 && Variable.Instance.Stage_Info.game_type == 1
			   && Variable.Instance.Game_State != 12
			   && (P_Control.Instance.popup_list == string.Empty || P_Control.Instance.popup_list == "item_shop"))
			{
				game_time += Time.deltaTime;
				if(game_time > game_next_time)
				{
					// Thresholds advance by whole seconds: with game_next_time 1, reaching a
					// game_time of 1.02 takes one unit off the time left and moves the threshold
					// to 2.
					game_next_time += 1;
					
					
					Variable.Instance.Stage_Info.move_or_time_max -= 1;
					
					Util.inttostring[0] = Variable.Instance.Stage_Info.move_or_time_max;
					Now_Max.text = Util.string_connect(1);
					
				}
				
			}else if(time_mode_Check && game_next_time > 0 && Variable.Instance.Stage_Info.move_or_time_max == 0 && Variable.Instance.Stage_Info.game_type == 1)
			{

				Util.Debug_SELMEDEX("   game_state   2  ");					
				// Reaching zero time fails the first branch, so this one runs. The latch keeps
				// Game_State from being called again on later frames until time_mode_Check is set
				// back to true.
				time_mode_Check = false;
				Game_State();
				
			}
			// Converts the cell chosen by choco_new_bomb, resetting the same per-cell fields that
			// New_Bomb_Blcok resets before a special is placed.
			if(choco_bombs_on)
			{
				choco_bombs_on = false;
				Variable.Instance.Block_Data[chocoBomb_x, chocoBomb_y].Special_object = null;
				Variable.Instance.Block_Data[chocoBomb_x, chocoBomb_y].Block_Move = true;
				Variable.Instance.Block_Data[chocoBomb_x, chocoBomb_y].Block_Destroy_time = 0f;
				Variable.Instance.Block_Data[chocoBomb_x, chocoBomb_y].Block_Destroy_turn = 0;
				Variable.Instance.Block_Data[chocoBomb_x, chocoBomb_y].Change_block_turn = 3;					
				// Random.Range with ints excludes the upper bound, so the type is 701, 702, 703 or
				// 704.
				int _type = UnityEngine.Random.Range(1, 5)+ 700;
				SetBlock.Instance.Special_Block_setting(_type, ref Variable.Instance.Block_Data[chocoBomb_x, chocoBomb_y]);
			}
			
			// The warning sound plays once in state 5, when time mode reaches exactly 10 or move
			// mode reaches exactly 5.
			if(!turn_shortage)
			{
				if(Variable.Instance.Game_State == 5)
				{
					if((Variable.Instance.Stage_Info.move_or_time_max == 10 && Variable.Instance.Stage_Info.game_type == 1)  || 
					   (Variable.Instance.Stage_Info.move_or_time_max == 5 && Variable.Instance.Stage_Info.game_type == 0))
					{
						turn_shortage= true;
						Util.PlaySound(User_Info.Sound.sound[24]);
					}
				}
			}
		}
		
		
		
		/// <summary>
		/// Waits one run of the object's particle system before removing it.
		/// </summary>
		private IEnumerator get_target_destroy(GameObject obj)
		{
			yield return new WaitForSeconds(obj.particleSystem.duration);
			// Under Unity's == operator this is also false for an object that was destroyed during
			// the wait, for example together with its parent.
			if(obj != null)
			{
				obj.SetActive(false);
				Destroy(obj);
			}
		}
		
		
		
		//Game_state : 1 = 初始化   2= block生成中  4 = CheckBlock

		
		private void initGame()

		{

			//初始化Invoke
			CancelInvoke();
			
			
			// Clearing pending invokes and coroutines first means nothing from a previous run of
			// the stage fires into the new board.
			StopAllCoroutines();
			User_Info.choco_time = false;
			// All nine bonus flags start false, and the BonusItem sprites below are enabled to
			// match them.
			Variable.Instance.bonustime = new bool[9];

			
			
			
			
			//获得从选择界面的当前Stage
			Variable.Instance.Stage_Info.stage = User_Info.select_stage;
			//初始化游戏状态（初始化 状态 = 1）
			Variable.Instance.Game_State = 1;
			
			//通过Default_Block.json放入Variable.Instance.block_type
			JSON_Parsing.Instance.readFile("Default_Block.json");
			// Each data file is loaded with readFile and then read back as text. Newlines are
			// stripped and the text is split on commas into a string array.
			string Default_block = JSON_Parsing.Instance.Map_JSON_parsing();
			Default_block = Util.String_Remove(Default_block, "\n");
			Variable.Instance.block_type= Util.String_Split(Default_block, ',');
			Default_block = null;
			
			//通过Special_Block.json放入Variable.Instance.special_type
			JSON_Parsing.Instance.readFile("Special_Block.json");
			Default_block = JSON_Parsing.Instance.Map_JSON_parsing();
			Default_block = Util.String_Remove(Default_block, "\n");
			Variable.Instance.special_type= Util.String_Split(Default_block, ',');


			//通过mission.json获取当前关卡的类型、目标最大数值和其目标
			JSON_Parsing.Instance.readFile("mission.json");
			// Key of this stage's entry in mission.json and regen.json, built from the selected
			// stage number.
			string Map_level = Util.string_converting("Stage_", Variable.Instance.Stage_Info.stage, "");
			// jsRoot holds whatever readFile loaded last, so each readFile has to come right
			// before the reads that use it.
			SimpleJSON.JSONNode jsParse = Variable.Instance.jsRoot;
			//游戏类型 0 或 1
			Variable.Instance.Stage_Info.game_type = int.Parse(jsParse["Mission"][Map_level]["Type"].Value);

			//移动次数或时间上限
			Variable.Instance.Stage_Info.move_or_time_max = int.Parse(jsParse["Mission"][Map_level]["Max"].Value);
			
			//获得目标，并通过","分割后放到数组中
			string targetList = jsParse["Mission"][Map_level]["Target"].Value;
			targetList = Util.String_Remove(targetList, "\n");
			string[] targetArr = Util.String_Split(targetList, ',');
			
			//将类型为string的目标数组的各元素放入类型为int的目标数组（Variable.Instance.Stage_Info.Target）中
			if(targetArr.Length > 2)
			{
				// Target holds pairs of [target id, remaining count] taken from the flat list. For
				// example, "1,20,3,15" gives two rows, {1,20} and {3,15}.
				Variable.Instance.Stage_Info.Target = new int[targetArr.Length / 2 , 2];
				Variable.Instance.Stage_Info.Target_ani = new GameObject[targetArr.Length / 2];
			}else
			{
				Variable.Instance.Stage_Info.Target = new int[1, 2];
				Variable.Instance.Stage_Info.Target_ani= new GameObject[1];
			}
			int count = 0;
			
			// count walks the flat array two entries per row. An odd trailing entry is ignored
			// because the row count is Length / 2.
			for(int i=0; i< targetArr.Length / 2 ; i++)
			{
				for(int j=0; j<2; j++)
				{
					Variable.Instance.Stage_Info.Target[i, j] = int.Parse(targetArr[count]);
					count ++;
				}
			}
			
			// Score thresholds for one, two and three stars, in that order.
			Variable.Instance.Stage_Info.mission_score = new int[3];
			
			Variable.Instance.Stage_Info.mission_score[0] = int.Parse(jsParse["Mission"][Map_level]["Star_1"].Value);	
			Variable.Instance.Stage_Info.mission_score[1] = int.Parse(jsParse["Mission"][Map_level]["Star_2"].Value);	
			Variable.Instance.Stage_Info.mission_score[2] = int.Parse(jsParse["Mission"][Map_level]["Star_3"].Value);	
			
			float star_scale= 0f;
			int pos_x = (int)Level_Obj[0].transform.localPosition.x;
			int pos_y = (int)Level_Obj[2].transform.localPosition.x - (int)Level_Obj[0].transform.localPosition.x;
			// Each star marker sits at its threshold's fraction of the three-star score. With a
			// bar start of 0, a width of 300, Star_1 = 1000 and Star_3 = 4000, marker 0 goes to x
			// = 75.
			star_scale = (float)Variable.Instance.Stage_Info.mission_score[0]/ (float)Variable.Instance.Stage_Info.mission_score[2];
			Level_Obj[0].transform.localPosition = new Vector3(pos_x + pos_y * star_scale, Level_Obj[0].transform.localPosition.y, 1);
			
			star_scale = (float)Variable.Instance.Stage_Info.mission_score[1]/ (float)Variable.Instance.Stage_Info.mission_score[2];
			Level_Obj[1].transform.localPosition = new Vector3(pos_x + pos_y * star_scale, Level_Obj[1].transform.localPosition.y, 1);
			// The score bar starts empty.
			Level_Obj[3].GetComponent<UISlider>().value= 0f;
			
			
			//通过regen.json获取方块的类型(类型, 几次方块后出现)
			JSON_Parsing.Instance.readFile("regen.json");
			jsParse = Variable.Instance.jsRoot;
			
			// regen_type is kept sorted by its second field, ascending, by inserting each entry
			// before the first entry with a larger count. Equal counts keep file order.
			Variable.Instance.regen_type= new List<int[]>();
			foreach (var type in  System.Enum.GetValues(typeof(Variable.Blocks)) )
			{
				string block_count = string.Empty;
				// An empty value means the stage has no regen entry for that block type, and that
				// type is skipped.
				block_count = jsParse["Regen_Data"][Map_level][Util.string_converting("_", (int) type,"")].Value;
				if(block_count != string.Empty)
				{
					int check = Variable.Instance.regen_type.Count;
					int[] regen_block = new int[2];
					regen_block[0] = (int) type;
					regen_block[1] = int.Parse(block_count);
					for(int i= 0; i < Variable.Instance.regen_type.Count; i++)
					{
						
						if(regen_block[1] < Variable.Instance.regen_type[i][1])
						{
							check = i;
							break;
						}
					}
					// For example, (type 2, count 5) followed by (type 3, count 3) gives [(3,3),
					// (2,5)].
					Variable.Instance.regen_type.Insert(check, regen_block);
				}
			}
			//初始化变数
			Variable.Instance.Stage_Info.combo = 0;
			Variable.Instance.Stage_Info.gauge = 0;
			Variable.Instance.Stage_Info.score = 0; 
			result_ani= null;
			
			//各种信息展示
			Move_or_Time[Variable.Instance.Stage_Info.game_type].enabled = true;
			Move_or_Time[(Variable.Instance.Stage_Info.game_type + 1) %2].enabled = false;
			
			Item_Move_Time[4 + Variable.Instance.Stage_Info.game_type].SetActive(true);
			Item_Move_Time[4 + (Variable.Instance.Stage_Info.game_type + 1) %2].SetActive(false);	
			
			Target[Variable.Instance.Stage_Info.game_type].SetActive(true);
			Target[(Variable.Instance.Stage_Info.game_type + 1) %2].SetActive(false);
			
			Target_Setting(true);
			
			
			
			
			
			
			for(int i=0; i < BonusItem.Length; i ++)
			{
				BonusItem[i].enabled = Variable.Instance.bonustime[i];
				
			}
			
			
			// Util.inttostring[0] is a shared slot that string_connect reads, so each label's
			// value must be written just before its own string_connect call.
			Util.inttostring[0] = Variable.Instance.Stage_Info.score;
			Now_Score.text = Util.string_connect(1);
			Util.inttostring[0] = Variable.Instance.Stage_Info.move_or_time_max;
			Now_Max.text = Util.string_connect(1);
			Util.inttostring[0] = Variable.Instance.Stage_Info.stage;
			Now_Stage.text = Util.string_connect(1);
			
			for(int i=0; i < item_text.Length; i ++)
			{
				Util.inttostring[0] = User_Info.item[i];
				Instance.item_text[i].text = Util.string_connect(1);
			}
			
			
			
			// The delegate just wraps SetBlock.Block_setting; if it returns false, the state stays
			// 1 and no intro starts.
			Set_Block_del scr_del = SetBlock.Instance.Block_setting;
			
			
			//生成随机block
			if(scr_del(block_main))
			{
				// State 2 marks the blocks as being placed while Start_Block runs.
				Variable.Instance.Game_State = 2;
				StartCoroutine("Start_Block");
				scr_del = null;
			}
			
			//结束后，Game_State = 2： block 生成中
			
		}
		
		
		/// <summary>
		/// Refreshes the target panel. Move mode (0) uses "blockN" image and "blockN_text" count
		/// children, and time mode uses a single score label. With _all, every child is hidden
		/// first and the images are reset; without it, only the counts are redrawn.
		/// </summary>
		public void Target_Setting(bool _all)
		{
			int count= 0;
			List<GameObject> findObj;
			if(Variable.Instance.Stage_Info.game_type == 0)
			{
				findObj = Util.Select_FindChild_List(Util.FindChild("target", "block"), true);
			}else
			{
				findObj = Util.Select_FindChild_List(Util.FindChild("target", "jumsu"), true);
			}
			// Hiding everything first leaves only the rows this stage uses visible.
			if(_all)
			{
				for(int i=0; i< findObj.Count; i++)
				{
					findObj[i].SetActive(false);
				}
			}
			
			
			// count is 1-based, so row j of Target maps to the children named with j + 1.
			if(Variable.Instance.Stage_Info.game_type == 0)
			{
				for(int j =0; j < Variable.Instance.Stage_Info.Target.Length / 2; j++)
				{
					count ++;
					
					for (int i=0; i< findObj.Count; i++)
					{
						if(findObj[i].name == Util.string_converting("block", count, "") && _all)
						{
							string sprite_name = string.Empty;
							// Sprite choice by target id t: if t-1 is below 100 the name is
							// "(t-1)b06_0", so t = 3 gives "2b06_0". An id from 101 to 200 gives
							// "2sb_0", and exactly 500 gives "8sb_6". Any other id leaves the name
							// empty.
							if(Variable.Instance.Stage_Info.Target[j,0] - 1 < 100)
							{
								sprite_name = Variable.Instance.Stage_Info.Target[j,0] - 1 +"b06_0";
							}else if((int)((Variable.Instance.Stage_Info.Target[j,0]- 1) * 0.01) * 100 == 100)
							{
								sprite_name = "2sb_0";
							}else if(Variable.Instance.Stage_Info.Target[j,0] == 500)
							{
								sprite_name = "8sb_6";
							}
							findObj[i].SetActive(true);
							findObj[i].GetComponent<UISprite>().spriteName = sprite_name;
						}
						
						if(findObj[i].name == Util.string_converting("block", count, "_text"))
						{
							findObj[i].SetActive(true);
							Util.Draw_UILabel_Text(findObj[i], 2, Variable.Instance.Stage_Info.Target[j,1]);
							// A success animation is attached once, when the row's remaining count
							// reaches 0; the Target_ani slot being set is what stops a second one
							// being made on a later refresh.
							if(Variable.Instance.Stage_Info.Target[j,1] == 0 && Variable.Instance.Stage_Info.Target_ani[j] == null)
							{
								Variable.Instance.Stage_Info.Target_ani[j]  = Instantiate(Target_succes_ani ,Vector3.zero, Quaternion.identity) as GameObject;
								Variable.Instance.Stage_Info.Target_ani[j].transform.parent = findObj[i].transform;
								Variable.Instance.Stage_Info.Target_ani[j].transform.localPosition = new Vector3(5f, 5f, 0f);
								Variable.Instance.Stage_Info.Target_ani[j].transform.localScale= new Vector3(1f, 1f, 1f);
								
							}
							// In partial mode, the search for this row stops after its count
							// label.
							if(!_all)
							{
								break;
							}
						}
					}
				}
			}else
			{
				// Time mode shows only the score target, Target[0,1].
				Util.Draw_UILabel_Text(findObj[0], 8, Variable.Instance.Stage_Info.Target[0,1]);
				findObj[0].SetActive(true);
			}
		}
		
		private IEnumerator Target_ani_END(GameObject obj)
		{
			yield return new WaitForSeconds(0.5f);
			Util.FindChild(obj.name, "light_1").gameObject.SetActive(false);
		}
		
		//检查在7 * 8的状态下，3个以上的block重叠的话
		/* 进行检查
		    把特殊block的位置确定
		    确定可以炸开的Block
		   把删除的Block放入RemoveBlock将引擎增渲染
		    一个一个炸开时（一个block-> 上下左右的block->  小方块炸开的过程）
		*/
		public void Check_Block()
			{
				// Stops the intro coroutine and any queued Check_Block, so a check already in
				// progress is not run a second time.
				StopCoroutine("Start_Block");
				CancelInvoke ();
				// block_setting_count is rebuilt on every check. Game_State reads it to see
				// whether any color still has four or more blocks.
				for (int i = 0; i < Variable.Instance.block_setting_count.Length; i ++)
				{
					Variable.Instance.block_setting_count[i] = 0;
				}
				
				
				// First pass: every cell that passes type check 1 is matched against its
				// neighbours of the same color.
				for (int i = 0; i < 7; i++)
				{
					for (int j = 0; j < 8; j++)
					{
						//获取初始block查找汇总中没有加入的block
						if(G_Controler.Instance.Block_type_check(Variable.Instance.Block_Data[i, j],1))
						{
							//通过同样颜色是否在一起进行检查
							G_Controler.Instance.CheckBlockMatch(i, j);

						}
						
					}
				}
				
				// Second pass: cells of type 900 to 999 are triggered, then each cell passing type
				// check 2 adds to the count for its color tag.
				for (int i = 0; i < 7; i++)
				{
					for (int j = 0; j < 8; j++)
					{

						
						//执行特殊block
						if(Variable.Instance.Block_Data[i, j].Block_type >=900 && Variable.Instance.Block_Data[i, j].Block_type < 1000)
						{
							G_Controler.Instance.CheckBlock_JustONE(i, j, true);
						}

						//计算目标完成时的方块数
						if(G_Controler.Instance.Block_type_check(Variable.Instance.Block_Data[i, j],2))
						{
							// Tags are 1-based color numbers, so a tag of "3" increments index 2.
							Variable.Instance.block_setting_count[int.Parse(Variable.Instance.Block_Data[i, j].Block_object.tag) - 1] ++;
						}
					}
				}
				
			
				
				// Bombs are handled as a queue: the head is exploded, the whole queue is copied
				// for effect checks, the head is dequeued, and any blocks it doomed move into
				// RemoveBlock. The loop runs until BoomBlock is empty, so entries added during it
				// are handled too.
				bool check = G_Controler.Instance.BoomBlock.Count >0? true: false;
				
				
				while(check)
				{
					G_Controler.Instance.boomMatch(G_Controler.Instance.BoomBlock[0].Block_arr_x , G_Controler.Instance.BoomBlock[0].Block_arr_y);

					
					G_Controler.Instance.BoomBlock_effect_check.AddRange(G_Controler.Instance.BoomBlock);
					// The head is removed by looking its cell up through its own coordinates.
					G_Controler.Instance.BoomBlock.Remove(Variable.Instance.Block_Data[G_Controler.Instance.BoomBlock[0].Block_arr_x , G_Controler.Instance.BoomBlock[0].Block_arr_y]);

					
					
					// Boom_Remove_Block is emptied after each bomb, so every bomb's removals are
					// merged into RemoveBlock exactly once.
					if(G_Controler.Instance.Boom_Remove_Block.Count != 0)
					{
						G_Controler.Instance.RemoveBlock.AddRange(G_Controler.Instance.Boom_Remove_Block);
						G_Controler.Instance.Boom_Remove_effect_check.AddRange(G_Controler.Instance.Boom_Remove_Block);
						G_Controler.Instance.Boom_Remove_Block.RemoveRange(0, G_Controler.Instance.Boom_Remove_Block.Count);
					}

					
					check = G_Controler.Instance.BoomBlock.Count >0? true: false;
				}
				


				
				//对于没有破坏性的普通block选择方块
				for (int i = 0; i < 7; i++)
				{
					for (int j = 0; j < 8; j++)
					{
						
						// Third pass: remaining specials above type 100, except 900, 901 and 601,
						// are checked one cell at a time without the first pass's flag.
						if(Variable.Instance.Block_Data[i, j].Block_type >100 && 
						   Variable.Instance.Block_Data[i, j].Block_type != 901 && 
						   Variable.Instance.Block_Data[i, j].Block_type != 900 && 
						   Variable.Instance.Block_Data[i, j].Block_type != 601)
						{
							
							G_Controler.Instance.CheckBlock_JustONE(i, j, false);
							
						}
						
						
					}
				}
				
				// Outside choco time, removed blocks of type 400 to 499 have a copy of their
				// special object spawned in bonus_area at the block's position. The copy goes to
				// the front of Bonustime, and Bonus_trans then runs on that list.
				if(!User_Info.choco_time)
				{
					for(int i=0; i< G_Controler.Instance.RemoveBlock.Count; i++)
					{
						if(!G_Controler.Instance.Bonustime.Contains(G_Controler.Instance.RemoveBlock[i].Special_object))
						{
							// Scaling by 0.01, truncating and multiplying by 100 yields the
							// hundreds band of the type: for example, 437 becomes 400.
							if((int)(G_Controler.Instance.RemoveBlock[i].Block_type* 0.01) * 100 == 400)
							{
								
								
								
								
								
								GameObject obj = (GameObject)Instantiate(G_Controler.Instance.RemoveBlock[i].Special_object, Vector3.zero, Quaternion.identity);
								obj.transform.parent = Instance.bonus_area;
								obj.transform.localScale = new Vector3(1, 1, 1);
								obj.transform.localPosition = G_Controler.Instance.RemoveBlock[i].Block_object.transform.localPosition;
								G_Controler.Instance.Bonustime.Insert(0,obj);
							}
							
						}
					}
					
					if(G_Controler.Instance.Bonustime.Count != 0)
					{
						G_Controler.Instance.Bonus_trans();
					}
				}
				//没有消掉的Block的表明可以下落
				G_Controler.Instance.Block_any_Start();
				
				
				// The effect-check lists are only used within a single check, so they are emptied
				// here.
				G_Controler.Instance.Boom_Remove_effect_check.RemoveRange(0, G_Controler.Instance.Boom_Remove_effect_check.Count);
				G_Controler.Instance.BoomBlock_effect_check.RemoveRange(0, G_Controler.Instance.BoomBlock_effect_check.Count);

				Util.Debug_SELMEDEX("   game_state   3 ");

				// When every queue is empty, the board has settled: the time latch is set again
				// and Game_State decides the outcome.
				if(G_Controler.Instance.RemoveBlock.Count == 0 
				   && G_Controler.Instance.Boom_Remove_Block.Count == 0 
				   && G_Controler.Instance.BoomBlock.Count == 0 
				   && G_Controler.Instance.Bonustime.Count == 0 
				   && G_Controler.Instance.special_change_check.Count == 0  )

					{
						Util.Debug_SELMEDEX("   game_state   Game_State ");	
						time_mode_Check = true;
						Game_State();
					}
				
				
			}

		
		
		
		
		//改变Block（交换）
		//标记发生交换当前Block
		
		
		
		
		public void Change_Position()
		{
			
			// State 6 covers the 0.18 s local tween of the dragged block to target2. iTween calls
			// Change_Position_END on this object when the tween finishes.
			Variable.Instance.Game_State = 6;
			
			iTween.MoveTo(Block_target.Block_object,
			              iTween.Hash("position", target2, "easeType", iTween.EaseType.linear, "time", 0.18f, "islocal", true,
			                          "oncomplete", "Change_Position_END","oncompletetarget", gameObject));
			Util.Debug_SELMEDEX ("     switching_Targe");

			
			
		}
		
		
		/// <summary>
		/// Hides the given object after 0.1 s; used for the puff shown on the dragged block.
		/// </summary>
		private IEnumerator Cloud_ani_END(GameObject obj)
		{
			yield return new WaitForSeconds(0.1f);
			obj.SetActive(false);	
		}
		
		
		//交换位置结束；
		private void Change_Position_END()
			{
				Util.Debug_SELMEDEX ("     Change_Position_END");
				// Finishes a swap. Depths above 20 are lowered by 20 on the start block, its
				// secondOBJ and its special object's children, and depths above 15 are lowered by
				// 15 on the end block. A depth of 25 becomes 5, while 18 is left alone, so no
				// depth drops to zero or below.
				GameObject _gameObj = Variable.Instance.Block_Data[Variable.Instance.drag_start_x, Variable.Instance.drag_start_y].Block_object;
				
				if(_gameObj.transform.GetComponent<UISprite>().depth > 20)
				{
					_gameObj.transform.GetComponent<UISprite>().depth -= 20;
				}
				if(_gameObj.transform.GetComponent<G_Block>().secondOBJ.transform.GetComponent<UISprite>().depth > 20)
				{
					_gameObj.transform.GetComponent<G_Block>().secondOBJ.transform.GetComponent<UISprite>().depth -= 20;
				}
				// secondOBJ_List[5] is shown for 0.1 s through Cloud_ani_END.
				_gameObj.transform.GetComponent<G_Block>().secondOBJ_List[5].SetActive(true);
				StartCoroutine("Cloud_ani_END", _gameObj.transform.GetComponent<G_Block>().secondOBJ_List[5]);
				
				if(Variable.Instance.Block_Data[Variable.Instance.drag_start_x, Variable.Instance.drag_start_y].Special_object != null)
				{
					List<GameObject> _obj = Util.Select_FindChild_List(Variable.Instance.Block_Data[Variable.Instance.drag_start_x, Variable.Instance.drag_start_y].Special_object, true);
					
					
					for(int i= 0; i < _obj.Count; i++)
					{
						if(_obj[i].transform.GetComponent<UISprite>().depth > 20)
						{
							_obj[i].transform.GetComponent<UISprite>().depth -= 20;
						}
						
					}
					_obj.RemoveRange(0, _obj.Count);
				}
				
				
				GameObject _gameObj2 = Variable.Instance.Block_Data[Variable.Instance.drag_end_x, Variable.Instance.drag_end_y].Block_object;
				// The end block is only adjusted when it is a different object with a different
				// tag; same-tag swaps leave its depth unchanged.
				if(_gameObj != _gameObj2 && _gameObj.tag != _gameObj2.tag)
				{

					
					if(_gameObj2.transform.GetComponent<UISprite>().depth > 15)
					{
						_gameObj2.transform.GetComponent<UISprite>().depth -= 15;
					}
					if(_gameObj2.transform.GetComponent<G_Block>().secondOBJ.transform.GetComponent<UISprite>().depth > 15)
					{
						_gameObj2.transform.GetComponent<G_Block>().secondOBJ.transform.GetComponent<UISprite>().depth -= 15;
					}
					
					if(Variable.Instance.Block_Data[Variable.Instance.drag_end_x, Variable.Instance.drag_end_y].Special_object != null)
					{
						List<GameObject> _obj = Util.Select_FindChild_List(Variable.Instance.Block_Data[Variable.Instance.drag_end_x, Variable.Instance.drag_end_y].Special_object, true);

						for(int i= 0; i < _obj.Count; i++)
						{
							if(_obj[i].transform.GetComponent<UISprite>().depth > 15)
							{
								_obj[i].transform.GetComponent<UISprite>().depth -= 15;
							}
							
						}
						_obj.RemoveRange(0, _obj.Count);
					}
				}
				
				// The board arrays change only when the colors differ and the swap was accepted.
				if(_gameObj.transform.tag != _gameObj2.transform.tag && switching_Targer)
				{
					G_Controler.Instance.Change_Block_Arr(Variable.Instance.drag_start_x, Variable.Instance.drag_start_y,
					                                      Variable.Instance.drag_end_x, Variable.Instance.drag_end_y);
				}
				
				
				// An accepted user swap goes to state 4 and checks the board after 0.12 s.
				// Otherwise play returns to state 5 and the player can act again.
				if(Instance.switching_Targer &&
				   Instance.User_Move)
				{
					CancelInvoke ();
					Variable.Instance.Game_State = 4; 
					Invoke("Check_Block", 0.12f);
					
				}else
				{
					time_mode_Check = true; 
					Instance.User_Move = true;
					Variable.Instance.Game_State = 5; 
					System.GC.Collect();
				}



				
			}

		//方块下落
		public void Block_Gravity()
		{
			
			// Tweens, over 0.2 s, every block whose local position differs from its cell's x and
			// y, and clears each cell's change_monster_Block flag.
			CancelInvoke();
			
			for(int i=0; i<7; i++)
			{
				for(int j=0; j<8; j++)
				{
					target_Vector = new Vector3(Variable.Instance.Block_Data[i,j].x, Variable.Instance.Block_Data[i,j].y, 0);
					if(Variable.Instance.Block_Data[i, j].Block_object.transform.localPosition != target_Vector)
					{
						iTween.MoveTo(Variable.Instance.Block_Data[i,j].Block_object,
						              iTween.Hash("position",target_Vector,"easeType",iTween.EaseType.linear,"time",0.2f,"islocal",true
						                          ));
					}
					
					Variable.Instance.Block_Data[i,j].change_monster_Block = false;
				}
			}
			// New_Bomb_Blcok waits 0.2 s, the same length as these tweens.
			StartCoroutine("New_Bomb_Blcok");
		}

		///랜덤생성
		
		private IEnumerator New_Bomb_Blcok()
		{
			yield return new WaitForSeconds(0.2f);
			// A move that destroyed ten or more blocks, and that recorded an end cell (not -1),
			// turns that cell into a reward special.
			if (Block_Destroy_count >= 10 && Variable.Instance.drag_end_x != -1 && Variable.Instance.drag_end_y != -1)
			{
				
				
				
				// The effect object is parented to the block and destroyed after one run of its
				// particles by get_target_destroy.
				GameObject _obj = (GameObject)Instantiate(new_bomb, Vector3.zero, Quaternion.identity);
				_obj.transform.parent = Variable.Instance.Block_Data[Variable.Instance.drag_end_x, Variable.Instance.drag_end_y].Block_object.transform;
				_obj.transform.localScale = new Vector3(1, 1, 1);
				_obj.transform.localPosition = Vector3.zero;
				if(Variable.Instance.Block_Data[Variable.Instance.drag_end_x, Variable.Instance.drag_end_y].Special_object != null)
				{
					Destroy(	Variable.Instance.Block_Data[Variable.Instance.drag_end_x, Variable.Instance.drag_end_y].Special_object);
				}
				Variable.Instance.Block_Data[Variable.Instance.drag_end_x, Variable.Instance.drag_end_y].Block_object.GetComponent<UISprite>().enabled = true;
				Variable.Instance.Block_Data[Variable.Instance.drag_end_x, Variable.Instance.drag_end_y].Special_object = null;
				Variable.Instance.Block_Data[Variable.Instance.drag_end_x, Variable.Instance.drag_end_y].Block_Move = true;
				Variable.Instance.Block_Data[Variable.Instance.drag_end_x, Variable.Instance.drag_end_y].Block_Destroy_time = 0f;
				Variable.Instance.Block_Data[Variable.Instance.drag_end_x, Variable.Instance.drag_end_y].Block_Destroy_turn = 0;
				Variable.Instance.Block_Data[Variable.Instance.drag_end_x, Variable.Instance.drag_end_y].Change_block_turn = 3;					
				
				
				
				// Reward type by destroyed count: 10 to 13 give 704, 14 to 16 give 701 or 702 (the
				// upper bound of Random.Range is excluded), and 17 or more give 703.
				int _type = 0;
				if(Instance.Block_Destroy_count < 14)
				{
					_type = 704;
				}else if(Instance.Block_Destroy_count < 17)
				{
					
					_type = UnityEngine.Random.Range(1, 3)+ 700;
				}else
				{
					_type = 703;
				}
				
				
				// The depth is set before Special_Block_setting is called, so the new special is
				// drawn with the block at depth 5.
				Variable.Instance.Block_Data[Variable.Instance.drag_end_x, Variable.Instance.drag_end_y].Block_object.GetComponent<UISprite>().depth = 5;
				SetBlock.Instance.Special_Block_setting(_type, ref Variable.Instance.Block_Data[Variable.Instance.drag_end_x, Variable.Instance.drag_end_y]);
				
				StartCoroutine("get_target_destroy", _obj);
			}
			
			
			
			// Every move ends here: the count, targets and drag cells are reset to -1, which is
			// why the reward check above tests for -1, and a new board check follows.
			Block_Destroy_count = 0;
			target1 = Vector3.zero;
			target2 = Vector3.zero;
			Variable.Instance.drag_end_x = -1;
			Variable.Instance.drag_end_y = -1;
			Variable.Instance.drag_start_x = -1;
			Variable.Instance.drag_start_y = -1;
			Variable.Instance.Game_State = 4; 
			Invoke("Check_Block", 0.01f);
		}
		
		
		private IEnumerator Start_Block()
		{
			// Both mission panels are hidden first, then only the one for this game type is shown.
			Util.OBJ_FindChild(mission, "block").SetActive(false);
			Util.OBJ_FindChild(mission, "jumsu").SetActive(false);
			
			mission.SetActive(true);
			Util.PlaySound(User_Info.Sound.sound[12]);
			int index= 0;
			List<GameObject> findObj;
			if(Variable.Instance.Stage_Info.game_type == 0)
			{
				Util.OBJ_FindChild(mission, "block").SetActive(true);
				findObj = Util.Select_FindChild_List(Util.OBJ_FindChild(mission, "block"), true);
			}else
			{
				Util.OBJ_FindChild(mission, "jumsu").SetActive(true);
				findObj = Util.Select_FindChild_List(Util.OBJ_FindChild(mission, "jumsu"), true);
			}
			for(int i=0; i< findObj.Count; i++)
			{
				findObj[i].SetActive(false);
			}
			if(Variable.Instance.Stage_Info.game_type == 0)
			{
				// Fills the mission panel from Target with the same sprite rules as Target_Setting
				// with _all set.
				for(int j =0; j < Variable.Instance.Stage_Info.Target.Length / 2; j++)
				{
					index ++;
					
					for (int i=0; i< findObj.Count; i++)
					{
						if(findObj[i].name == Util.string_converting("block", index, ""))
						{
							
							string sprite_name = string.Empty;
							if(Variable.Instance.Stage_Info.Target[j,0] - 1 < 100)
							{
								sprite_name = Variable.Instance.Stage_Info.Target[j,0] - 1 +"b06_0";
							}else if((int)((Variable.Instance.Stage_Info.Target[j,0]- 1) * 0.01) * 100 == 100)
							{
								sprite_name = "2sb_0";
							}else if(Variable.Instance.Stage_Info.Target[j,0] == 500)
							{
								sprite_name = "8sb_6";
							}
							findObj[i].SetActive(true);
							findObj[i].GetComponent<UISprite>().spriteName = sprite_name;
						}
						
						if(findObj[i].name == Util.string_converting("block", index, "_text"))
						{
							findObj[i].SetActive(true);
							Util.Draw_UILabel_Text(findObj[i], 2, Variable.Instance.Stage_Info.Target[j,1]);
							if(Variable.Instance.Stage_Info.Target[j,1] == 0 && Variable.Instance.Stage_Info.Target_ani[j] == null)
							{
								Variable.Instance.Stage_Info.Target_ani[j]  = Instantiate(Target_succes_ani ,Vector3.zero, Quaternion.identity) as GameObject;
								Variable.Instance.Stage_Info.Target_ani[j].transform.parent = findObj[i].transform;
								Variable.Instance.Stage_Info.Target_ani[j].transform.localPosition = new Vector3(5f, 5f, 0f);
								Variable.Instance.Stage_Info.Target_ani[j].transform.localScale= new Vector3(1f, 1f, 1f);
								
							}
						}
					}
				}
			}else
			{
				Util.Draw_UILabel_Text(findObj[0], 8, Variable.Instance.Stage_Info.Target[0,1]);
				findObj[0].SetActive(true);
			}
			
			
			// Blocks drop in row by row from row index 7 down to 0, across the 7 columns. A 0.3 s
			// wait follows each even row, so rows move in pairs: 7 and 6, then 5 and 4, and so on,
			// with four pauses in all.
			float wait_time = 0.3f;
			for(int i= 7; i >= 0  ;i --)
			{
				for(int j= 0; j < 7 ; j ++)
				{
					target_Vector = new Vector3(Variable.Instance.Block_Data[j, i].x, Variable.Instance.Block_Data[j, i].y, 0);
					if(Variable.Instance.Block_Data[j, i].Block_object.transform.localPosition != target_Vector)
					{
						iTween.MoveTo(Variable.Instance.Block_Data[j,i].Block_object,
						              iTween.Hash("position",target_Vector,"easeType",iTween.EaseType.linear,"time",wait_time,"islocal",true
						                          ));
					}

				}
				// Each pause equals the tween time, so a pair lands before the next pair starts.
				if(i%2 == 0)
				{
					yield return new WaitForSeconds(wait_time);
				}
			}
			
			// After the drop, the panel stays up for 2 s before play music starts.
			Util.PlaySound(User_Info.Sound.sound[14]);
			yield return new WaitForSeconds(2f);
			mission.SetActive(false);
			Util.PlayMusic(Bgm_sound[0]);
			P_Control.Instance.item_oepn_Check();
			CancelInvoke ();
			// Setting game_next_time to 1 arms the time-mode countdown in Update.
			game_time = 0f;
			game_next_time = 1f;
			// A stage with a tutorial enters state 12, which pauses the countdown, and shows page
			// 1. Otherwise the item unlock popup shows if one is due, or else the first board
			// check runs.
			if(Check_tutorial())
			{
				tuto_count = 1;
				Variable.Instance.Game_State = 12;
				
				Invoke("Show_tutorial", 0.1f);
			}else{
				// item_oepn_Check returns -1 when no item unlock is due.
				P_Control.Instance.item_open_index = P_Control.Instance.item_oepn_Check();
				if(P_Control.Instance.item_open_index != -1)
				{

					
					User_Info.item_open_pop[P_Control.Instance.item_open_index] = true;
					Util.OBJ_FindChild(Item_Move_Time[P_Control.Instance.item_open_index],"lock").SetActive(false);
					Util.SetSetting();
					P_Control.Instance.Item_Open();
				}else{
					Variable.Instance.Game_State = 4;
					Invoke("Check_Block", 0.1f);
				}
			}
		}
		
		
		
		private bool Check_tutorial()
		{
			bool check = false;
			// tutorial_max holds rows of [stage, page count], and Length / 2 is the number of
			// rows. The first row for this stage wins.
			for(int i=0; i<Variable.Instance.tutorial_max.Length / 2; i ++)
			{
				if(Variable.Instance.tutorial_max[i,0] == Variable.Instance.Stage_Info.stage)
				{
					check = true;
					tuto_max = Variable.Instance.tutorial_max[i, 1];
					break;
				}
			}
			return check;
		}
		
		
		
		
		private void Show_tutorial()
		{
			GameObject parent = null;
			string parent_name = string.Empty;
			// Tutorial objects are named "stage{n}" for the parent and "stage{n}_{page}" for each
			// page. For stage 3, page 2, "stage3_2" is shown and "stage3_1" is hidden.
			parent_name = "stage" + Variable.Instance.Stage_Info.stage.ToString();
			parent = Util.FindChild(tutorial_obj.name, parent_name);
			parent.SetActive(true);
			Util.OBJ_FindChild(tutorial_obj, "bg_pattern").gameObject.SetActive(true);
			
			// Page 1 has no previous page to hide.
			if(tuto_count > 1)
			{
				string pre_on = parent_name + "_"+ (tuto_count - 1).ToString();
				GameObject pre_object = Util.FindChild(parent.name, pre_on);
				pre_object.SetActive(false);
			}
			
			
			string on = parent_name + "_"+ tuto_count.ToString();
			GameObject _object = Util.FindChild(parent.name, on);
			_object.SetActive(true);
			
		}
		
		
		public void Click_tutorial()
		{
			// Clicks only count while the tutorial holds state 12.
			if(Variable.Instance.Game_State != 12)
			{
				return;
			}
			
			tuto_count ++;
			// Past the last page, the page just shown (tuto_count - 1) and the panels are hidden,
			// and play continues the same way Start_Block does without a tutorial.
			if(tuto_count > tuto_max)
			{
				string parent_name = "stage" + Variable.Instance.Stage_Info.stage.ToString();
				GameObject parent = Util.FindChild(tutorial_obj.name, parent_name);
				string on = parent_name + "_"+ (tuto_count - 1).ToString();
				GameObject _object = Util.FindChild(parent.name, on);
				_object.SetActive(false);
				
				parent.SetActive(false);
				
				Util.OBJ_FindChild(tutorial_obj, "bg_pattern").gameObject.SetActive(false);
				
				
				P_Control.Instance.item_open_index = P_Control.Instance.item_oepn_Check();
				if(P_Control.Instance.item_open_index != -1)
				{

					
					User_Info.item_open_pop[P_Control.Instance.item_open_index] = true;
					Util.OBJ_FindChild(Item_Move_Time[P_Control.Instance.item_open_index],"lock").SetActive(false);
					Util.SetSetting();
					P_Control.Instance.Item_Open();
				}else{
					Variable.Instance.Game_State = 4;
					Invoke("Check_Block", 0.1f);
				}
			}else{
				Show_tutorial();
			}
		}
		
		
		//生成新block
		public void Change_Block_size()
		{
			// Called once per turn: every cell's Change_block_turn goes down by one. Cells that
			// hit exactly 0 and are in the 400 or 700 bands revert to plain blocks. A freshly set
			// value of 3 therefore reverts on the third call.
			for(int i= 0; i<7; i++)
			{
				for(int j= 0; j<8 ; j++)
				{
					Variable.Instance.Block_Data[i, j].Change_block_turn--;
					// Other cells keep counting below zero, so the equality check only fires once
					// per reset to 3.
					if(Variable.Instance.Block_Data[i, j].Change_block_turn == 0)
					{
						// Hundreds band of the type, as elsewhere: 704 gives 700 and 412 gives
						// 400.
						if((int)(Variable.Instance.Block_Data[i, j].Block_type* 0.01) * 100 == 700 || 
						   (int)(Variable.Instance.Block_Data[i, j].Block_type* 0.01) * 100 == 400)
						{
							Destroy(Variable.Instance.Block_Data[i, j].Special_object);
							Variable.Instance.Block_Data[i, j].Special_object= null;
							Variable.Instance.Block_Data[i, j].Block_Move = true;
							Variable.Instance.Block_Data[i, j].Block_Destroy_time = 0f;
							Variable.Instance.Block_Data[i, j].Block_Destroy_turn = 0;
							Variable.Instance.Block_Data[i, j].Change_block_turn = 3;
							
							// Overlay 3 is hidden and overlay 4 becomes the visible secondOBJ.
							Variable.Instance.Block_Data[i, j].Block_object.GetComponent<G_Block>().secondOBJ_List[3].SetActive(false);
							Variable.Instance.Block_Data[i, j].Block_object.GetComponent<G_Block>().secondOBJ = Variable.Instance.Block_Data[i, j].Block_object.GetComponent<G_Block>().secondOBJ_List[4];
							Variable.Instance.Block_Data[i, j].Block_object.GetComponent<G_Block>().secondOBJ.SetActive(true);
							if((int)(Variable.Instance.Block_Data[i, j].Block_type* 0.01) * 100 == 700)
							{
								List<GameObject> _obj = Util.Select_FindChild_List(Variable.Instance.Block_Data[i, j].Block_object, true);
								for(int k= 0; k < _obj.Count; k++)
								{
									if(_obj[k].transform.GetComponent<UISprite>().depth > 10)
									{
										_obj[k].transform.GetComponent<UISprite>().depth -= 10;
									}
								}
								_obj.RemoveRange(0, _obj.Count);
								
								// Blocks in the 700 band get 10 taken off the depth of children
								// above 10, and their own depth lowered by 10 without that check.
								Variable.Instance.Block_Data[i, j].Block_object.transform.GetComponent<UISprite>().depth -= 10;
							}
							
							
							// The block's type becomes its color again, parsed from its tag.
							Variable.Instance.Block_Data[i, j].Block_type= int.Parse(Variable.Instance.Block_Data[i, j].Block_object.tag);
							
							
						}
						
						
					}
				}
			}
		}
		
		//清除剩余方块
		private IEnumerator Clear_bomb()
		{
			
			// Converts leftover moves after all move-mode targets are met. One move is spent about
			// every 0.25 s: a random matchable block is cleared while removable blocks remain, and
			// after that each move adds 20 points.
			bool bomb = true;
			
			// max_count is the number of removable blocks found at the start; once that many have
			// been picked, the remaining moves turn into score.
			int max_count = 0;
			int remove_count = 0;
			int block_score = 20;
			for(int i=0; i< 7; i++)
			{
				for(int j=0; j< 8; j++)
				{
					if(G_Controler.Instance.Block_type_check(Variable.Instance.Block_Data[i, j], 2))
					{
						max_count ++;
					}
				}
			}
			
			
			// A 0.5 s pause before the first conversion.
			yield return new WaitForSeconds(0.5f);
			while(bomb)
			{
				yield return new WaitForSeconds(0.13f);
				
				bool rand_block = true;

				// The search retries random cells until it finds one that passes type check 1 and
				// is not already queued in RemoveBlock.
				if(max_count != remove_count){
					while(rand_block)
					{
						
						// Random.Range with ints excludes the upper bound, so x covers 0 to 6 and
						// y covers 0 to 7, matching the board size.
						int x = UnityEngine.Random.Range(0, 7);
						int y = UnityEngine.Random.Range(0, 8);
						if(G_Controler.Instance.Block_type_check(Variable.Instance.Block_Data[x, y],1) && !G_Controler.Instance.RemoveBlock.Contains(Variable.Instance.Block_Data[x, y]))
						{
							G_Controler.Instance.CheckBlockMatch(x, y);


							
							Variable.Instance.Stage_Info.move_or_time_max--;
							remove_count ++;
							rand_block = false;
						}
					}
				}	
				
				else
				{
					
					// Runs once per pass. For example, 2 moves left with no removable blocks
					// remaining add 40 points over two passes.
					rand_block = true;
					while(rand_block)
					{
						Variable.Instance.Stage_Info.move_or_time_max--;
						
						Variable.Instance.Stage_Info.score += block_score;
						
						
						Util.inttostring[0] = Variable.Instance.Stage_Info.score;
						Instance.Now_Score.text = Util.string_connect(1);
						rand_block = false;
					}
				}
				
				
				
				Util.inttostring[0] = Variable.Instance.Stage_Info.move_or_time_max;
				Now_Max.text = Util.string_connect(1);	
				
				yield return new WaitForSeconds(0.12f);
				
				
				// The countdown reaches exactly zero because it drops by one per pass. At that
				// point every queued block gets an effect, the star_2 objects under target_trans
				// are destroyed, and a board check runs, which calls Game_State again with no
				// moves left.
				if(Variable.Instance.Stage_Info.move_or_time_max <= 0)
				{
					
					
					for(int i= 0; i < G_Controler.Instance.RemoveBlock.Count; i++ )
					{

						GameObject _obj = (GameObject)Instantiate(result_bomb_obj[1], Vector3.zero, Quaternion.identity);
						_obj.transform.parent = G_Controler.Instance.RemoveBlock[i].Block_object.transform;
						_obj.transform.localScale = new Vector3(1, 1, 1);
						_obj.transform.localPosition = Vector3.zero;

					}
					// The loop walks backwards while destroying the found objects.
					List<GameObject> star_obj = Util.FindChild_List("target_trans", "star_2");
					
					for(int i= star_obj.Count - 1; i >= 0; i--)
					{
						star_obj[i].SetActive(false);
						Destroy(star_obj[i]);
					}
					bomb = false;
					
					// This also stops this coroutine; bomb is already false.
					StopAllCoroutines();
					Variable.Instance.Game_State = 4;
					Invoke("Check_Block", 0.01f);
				}
				
				
				
				
			}
		}
		
		
		private IEnumerator starani_destroy(int index)
		{
			yield return new WaitForSeconds(0.3f);
			// After 0.3 s the sprite named "staron_{index + 1}" under Star_obj[2] is enabled, and
			// a lasting Star_obj[1] effect is attached to it.
			List<GameObject> listsprite = Util.Select_FindChild_List(P_Control.Instance.Star_obj[2], true);
			for(int i=0; i < listsprite.Count; i++)
			{
				if(listsprite[i].name == Util.string_converting("staron_",index + 1, ""))
				{
					listsprite[i].GetComponent<UISprite>().enabled = true;
					star_effect[index]  = Instantiate(P_Control.Instance.Star_obj[1], Vector3.zero, Quaternion.identity) as GameObject;
					star_effect[index].transform.parent = listsprite[i].transform;
					star_effect[index].transform.localScale= new Vector3(1f, 1f, 1f);
					star_effect[index].transform.localPosition = Vector3.zero;        
				}
			}
			listsprite.RemoveRange(0, listsprite.Count);
			
			// The burst created by star_ani is removed once the glow is in place.
			Destroy(star_on_effect[index]);
		}
		
		private void star_ani()
		{
			// Runs every 0.3 s through InvokeRepeating in stage_Clear, adding one star burst at
			// that star's transform per call.
			star_on_effect[star_ani_index]  = Instantiate(P_Control.Instance.Star_obj[0], Vector3.zero, Quaternion.identity) as GameObject;
			star_on_effect[star_ani_index].transform.parent = P_Control.Instance.Star_Trans_arr[star_ani_index];
			star_on_effect[star_ani_index].transform.localScale= new Vector3(1f, 1f, 1f);
			star_on_effect[star_ani_index].transform.localPosition = Vector3.zero;
			StartCoroutine("starani_destroy", star_ani_index);
			star_ani_index ++;
			// CancelInvoke clears every invoke on this behaviour, not just this one. With getStar
			// at 2, calls run at 0.1 s and 0.4 s.
			if(star_ani_index == getStar)
			{
				CancelInvoke();
			}
		}
		
		
		
		//结果按钮
		private IEnumerator result_button()
		{
			// The buttons appear 1.2 s after the clear popup opens.
			yield return new WaitForSeconds(1.2f);
			GameObject parent = P_Control.Instance.pop_up.transform.FindChild("stage_clear").gameObject;
			// "bt_back" is only offered while the player has a life left.
			if (User_Info.life > 0)
			{
				Util.OBJ_FindChild(parent, "bt_back").SetActive(true);
			}
			// "next" is hidden on the last available stage.
			if(User_Info.select_stage < User_Info.max_stage)
			{
				Util.OBJ_FindChild(parent, "next").SetActive(true);
			}else
			{
				Util.OBJ_FindChild(parent, "next").SetActive(false);
			}
			
		}
		
		
		
		
		
		//游戏暂停和继续
		public void pause()
		{
			// Pause toggles only in state 5, normal play.
			if(Variable.Instance.Game_State != 5)
			{
				return;
			}
			// If the popup is already open, it closes and popup_list goes back to empty.
			if (P_Control.Instance.pop_up.activeSelf ){
				
				P_Control.Instance.pop_up.transform.FindChild("pause").gameObject.SetActive(false);
				P_Control.Instance.pop_up.SetActive(false);
				P_Control.Instance.popup_list = string.Empty;
				
			}else {
				// Opening pause first hides the item shop and puts it back in place, so the two
				// popups never overlap.
				P_Control.Instance.pop_up.transform.FindChild("item_shop").gameObject.SetActive(false);
				P_Control.Instance.pop_up.transform.FindChild("item_shop").gameObject.transform.localPosition = Vector3.zero;
				Util.PlaySound(User_Info.Sound.sound[19]);
				P_Control.Instance.pop_up.SetActive(true);			
				P_Control.Instance.pop_up.transform.FindChild("back").gameObject.SetActive(true);
				P_Control.Instance.pop_up.transform.FindChild("pause").gameObject.SetActive(true);
				P_Control.Instance.popup_list = "pause";
				
				
				// Each toggle shows one of its two sprites from User_Info.Setting: [1] for music,
				// [0] for sound, [2] for vibration.
				P_Control.Instance.music[0].gameObject.SetActive(User_Info.Setting[1]);
				P_Control.Instance.music[1].gameObject.SetActive(!User_Info.Setting[1]);
				
				P_Control.Instance.sound[0].gameObject.SetActive(User_Info.Setting[0]);
				P_Control.Instance.sound[1].gameObject.SetActive(!User_Info.Setting[0]);
				
				P_Control.Instance.vibration[0].gameObject.SetActive(User_Info.Setting[2]);
				P_Control.Instance.vibration[1].gameObject.SetActive(!User_Info.Setting[2]);
			}
		}
		
		//过关界面
		public void stage_Clear()
		{
			// Works as a toggle. If the popup is open, it closes it, optionally leaves to the
			// menu, and clears the star effects. Otherwise it opens the clear screen with score,
			// stage, record and stars.
			CancelInvoke ();
			// CancelInvoke also stops any star_ani still repeating.
			if (P_Control.Instance.pop_up.activeSelf)
			{
				
				P_Control.Instance.pop_up.SetActive(false);
				
				P_Control.Instance.pop_up.transform.FindChild("stage_clear").gameObject.SetActive(false);
				P_Control.Instance.popup_list = string.Empty;
				
				
				
				// button_Exit is set by back_button, so closing this popup with the back button
				// leaves to the menu through LoadScene.
				if(button_Exit)
				{
					User_Info.next_scene = "MenuScene";
					Application.LoadLevel("LoadScene");
				}
				
				// Both arrays are sized by getStar, and both are nulled so the next opening can
				// replay the star animation.
				if(star_effect != null)
				{
					for(int i=0; i < star_effect.Length; i++)
					{
						Destroy(star_on_effect[i]);
						Destroy(star_effect[i]);
					}
				}
				
				star_on_effect = null;
				star_effect = null;
				
				
			}else {
				// The item shop is hidden and put back in place before the result shows.
				P_Control.Instance.pop_up.transform.FindChild("item_shop").gameObject.SetActive(false);
				P_Control.Instance.pop_up.transform.FindChild("item_shop").gameObject.transform.localPosition = Vector3.zero;
				
				
				Destroy(result_ani);
				result_ani = null;
				
				
				P_Control.Instance.pop_up.SetActive(true);
				
				P_Control.Instance.pop_up.transform.FindChild("back").gameObject.SetActive(true);
				
				P_Control.Instance.pop_up.transform.FindChild("stage_clear").gameObject.SetActive(true);
				P_Control.Instance.popup_list = "stage_clear";
				
				
				Util.OBJ_FindChild(P_Control.Instance.pop_up.transform.FindChild("stage_clear").gameObject, "bt_back").SetActive(false);
				Util.OBJ_FindChild(P_Control.Instance.pop_up.transform.FindChild("stage_clear").gameObject, "next").SetActive(false);
				
				
				GameObject label_text = Util.FindChild("stage_clear", "jumsu_text", true);
				// The score and stage are parsed back from their labels, so those labels must hold
				// plain integers.
				Util.Draw_UILabel_Text(label_text, 10, int.Parse(Now_Score.text));
				
				GameObject label_text1 = Util.FindChild("stage_clear", "stage_text", true);
				Util.Draw_UILabel_Text(label_text1, 3, int.Parse(Now_Stage.text));
				
				// The "coming" marker appears when the current stage is the last one available.
				if(User_Info.select_stage == User_Info.max_stage)
				{
					Util.FindChild("stage_clear", "coming").SetActive(true);
				}
				
				newRecord= false;
				// Clear_stage_Ranking has one [score, stars] row per stage. An existing row
				// changes only when the new score beats the stored one: a stored 1200 against a
				// new 1500 is a new record.
				if(User_Info.Clear_stage_Ranking.Length / 2 >= Variable.Instance.Stage_Info.stage)
				{
					if(User_Info.Clear_stage_Ranking[Variable.Instance.Stage_Info.stage - 1, 0] < int.Parse(Now_Score.text))
					{
						newRecord= true;
						Util.PlaySound(User_Info.Sound.sound[17]);
						User_Info.Clear_stage_Ranking[Variable.Instance.Stage_Info.stage - 1, 0] = int.Parse(Now_Score.text);
						User_Info.Clear_stage_Ranking[Variable.Instance.Stage_Info.stage - 1, 1] = getStar;
						
					}
				}else
				{
					newRecord= true;
					// The table grows to this stage's row, keeping the rows it held.
					int[,] grown = new int[Variable.Instance.Stage_Info.stage, 2];
					System.Array.Copy(User_Info.Clear_stage_Ranking, grown, User_Info.Clear_stage_Ranking.Length);
					User_Info.Clear_stage_Ranking = grown;
					User_Info.Clear_stage_Ranking[Variable.Instance.Stage_Info.stage - 1, 0] = int.Parse(Now_Score.text);
					User_Info.Clear_stage_Ranking[Variable.Instance.Stage_Info.stage - 1, 1] = getStar;
				}
				// The result is posted whether or not it is a new record.
				Net_Control.Instance.PostGameResult();
				GameObject newrecord = Util.FindChild("stage_clear", "newrecord", true);
				if(newRecord)
				{
					newrecord.SetActive(true);
				}else
				{
					newrecord.SetActive(false);
				}
				
				// Star effects only start when at least one star was earned.
				if(getStar > 0)
				{
					star_on_effect = new GameObject[getStar];
					// star_effect is null only on the first opening since the last close, so
					// reopening does not replay the animation.
					if(star_effect == null)
					{
						
						star_effect = new GameObject[getStar];
						List<GameObject> listsprite = Util.Select_FindChild_List(P_Control.Instance.Star_obj[2], true);
						for(int i=0; i < listsprite.Count; i++)
						{
							listsprite[i].GetComponent<UISprite>().enabled = false;
						}
						listsprite.RemoveRange(0, listsprite.Count);
						
						// The first star appears after 0.1 s and each next one 0.3 s later, until
						// star_ani cancels.
						InvokeRepeating("star_ani", 0.1f, 0.3f);
					}
				}
				
				
				StartCoroutine("result_button");
				
			}
		}
		
		//无法溶解界面
		public void noMoves()
		{
			// Same toggle pattern as stage_Clear. Opening posts the result and shows the two retry
			// costs for move mode, and closing with the back button leaves to the menu.
			if (P_Control.Instance.pop_up.activeSelf)
			{
				
				P_Control.Instance.pop_up.transform.FindChild("noMoves").gameObject.SetActive(false);
				P_Control.Instance.pop_up.SetActive(false);
				P_Control.Instance.popup_list = string.Empty;
				
				
				if(button_Exit)
				{
					User_Info.next_scene = "MenuScene";
					Application.LoadLevel("LoadScene");
				}
			}else
			{
				// The result is posted before the popup is built, and the oops animation is
				// destroyed.
				Net_Control.Instance.PostGameResult();
				Destroy(result_ani);
				result_ani = null;
				
				
				P_Control.Instance.pop_up.transform.FindChild("item_shop").gameObject.SetActive(false);
				P_Control.Instance.pop_up.transform.FindChild("item_shop").gameObject.transform.localPosition = Vector3.zero;
				P_Control.Instance.pop_up.SetActive(true);
				P_Control.Instance.pop_up.transform.FindChild("back").gameObject.SetActive(true);
				P_Control.Instance.pop_up.transform.FindChild("noMoves").gameObject.SetActive(true);
				P_Control.Instance.popup_list = "noMoves";
				
				GameObject _obj = Util.FindChild("noMoves", "dia_text", true);
				// Move mode reads result_re_val[1] for diamonds and [0] for lives; noTimes reads
				// [3] and [2].
				Util.Draw_UILabel_Text(_obj, 2, User_Info.result_re_val[1]);
				
				GameObject _obj2 = Util.FindChild("noMoves", "life_text", true);
				Util.Draw_UILabel_Text(_obj2, 2, User_Info.result_re_val[0]);
			}
		}
		
		//时间耗尽界面
		public void noTimes()
		{
			// Time-mode twin of noMoves, reading its costs from result_re_val slots 3 and 2.
			if (P_Control.Instance.pop_up.activeSelf){
				
				P_Control.Instance.pop_up.transform.FindChild("noTimes").gameObject.SetActive(false);
				P_Control.Instance.pop_up.SetActive(false);
				P_Control.Instance.popup_list = string.Empty;
				
				
				if(button_Exit)
				{
					User_Info.next_scene = "MenuScene";
					Application.LoadLevel("LoadScene");
				}
			}else{
				Net_Control.Instance.PostGameResult();
				Destroy(result_ani);
				result_ani = null;
				
				
				P_Control.Instance.pop_up.transform.FindChild("item_shop").gameObject.SetActive(false);
				P_Control.Instance.pop_up.transform.FindChild("item_shop").gameObject.transform.localPosition = Vector3.zero;

				P_Control.Instance.pop_up.SetActive(true);
				P_Control.Instance.pop_up.transform.FindChild("back").gameObject.SetActive(true);
				P_Control.Instance.pop_up.transform.FindChild("noTimes").gameObject.SetActive(true);
				
				P_Control.Instance.popup_list = "noTimes";
				
				GameObject _obj = Util.FindChild("noTimes", "dia_text", true);
				Util.Draw_UILabel_Text(_obj, 2, User_Info.result_re_val[3]);
				
				GameObject _obj2 = Util.FindChild("noTimes", "life_text", true);
				Util.Draw_UILabel_Text(_obj2, 2, User_Info.result_re_val[2]);
			}
		}
		
		//道具栏弹窗(道具商店)
		public void Item_shop()
		{
			// The shop opens or closes only in states 5, 8, 9 and 11.
			if(Variable.Instance.Game_State != 5 && Variable.Instance.Game_State != 8 
			   && Variable.Instance.Game_State != 9 && Variable.Instance.Game_State != 11)
			{
				return;
			}
			
			// Closing hides the shop, shows the back element again and puts the shop back in
			// place.
			if(P_Control.Instance.pop_up.activeSelf)
			{
				P_Control.Instance.pop_up.transform.FindChild("item_shop").gameObject.SetActive(false);
				
				P_Control.Instance.pop_up.SetActive(false);
				P_Control.Instance.pop_up.transform.FindChild("back").gameObject.SetActive(true);
				P_Control.Instance.pop_up.transform.FindChild("item_shop").gameObject.transform.localPosition = Vector3.zero;
				P_Control.Instance.popup_list = string.Empty;
			}else
			{
				Util.PlaySound(User_Info.Sound.sound[19]);
				P_Control.Instance.pop_up.SetActive(true);
				P_Control.Instance.pop_up.transform.FindChild("item_shop").gameObject.SetActive(true);
				
				
				P_Control.Instance.pop_up.transform.FindChild("back").gameObject.SetActive(false);
				
				// The open shop is placed at a local y of -340, with back hidden, so the board
				// stays visible behind it.
				P_Control.Instance.pop_up.transform.FindChild("item_shop").gameObject.transform.localPosition = new Vector3(P_Control.Instance.pop_up.transform.FindChild("item_shop").gameObject.transform.position.x, -340f, 1f);
				P_Control.Instance.Item_popup_Setting();
				
				
				P_Control.Instance.popup_list = "item_shop";
				
				
				
				
				
				
				
			}
		}
		
		public void Exit()
		{
			
			// Routes a close to whichever popup popup_list names; each of the first five methods
			// closes its popup when the popup is active. Names not listed do nothing.
			switch(P_Control.Instance.popup_list)
			{
			case "noTimes": noTimes();  break;
			case "noMoves": noMoves();  break;
			case "stage_clear": stage_Clear();  break;
			case "pause": pause();  break;
			case "item_shop": Item_shop();  break;
				
			case "dia": P_Control.Instance.Exit();  break;
			case "itemopen": P_Control.Instance.Exit();  break;
			case "help": P_Control.Instance.Exit();  break;
			case "coupon": P_Control.Instance.Exit();  break;
			case "coupon_success": P_Control.Instance.Exit();  break;
			}
			
		}
		
		//返回按钮
		public void back_button(GameObject obj)
		{
			// In state 11, calls that pass a button object are ignored, and only a null argument
			// leaves to the menu.
			if(Variable.Instance.Game_State == 11 && obj != null)
			{
				return;
			}
			
			// Leaving after a result clears the compulsion flag.
			if(Variable.Instance.Game_State == 11)
			{
				User_Info.next_scene = "MenuScene";
				Application.LoadLevel("LoadScene");
				User_Info.compulsion = false;
			}else if (P_Control.Instance.popup_list == "help")
			{
				P_Control.Instance.Help_popup();
			}else
			{
				
				// button_Exit makes the result popups load the menu when they close.
				button_Exit= true;
				Exit();
			}
			
		}
		



		
		public void Game_State()
		{
			// Decides the outcome after a settled board or when time runs out. It returns play to
			// state 5 unless a result was already decided, then checks fail, time-mode clear,
			// move-mode clear and choco time, in that order.
			CancelInvoke();
			
			
			// Once a result is decided (state 11), later calls leave the state and User_Move as
			// they are.
			if(Variable.Instance.Game_State != 11)
			{
				Instance.User_Move = true;
				Variable.Instance.Game_State = 5; 
				System.GC.Collect();
			}
			// total_val is the sum of the remaining target counts; in move mode, 0 means every
			// target is met.
			int total_val = 0;

			
			for(int i=0; i<Variable.Instance.Stage_Info.Target.Length/2; i++)
			{
				total_val += Variable.Instance.Stage_Info.Target[i,1];
			}

			// color_check stays true when no color has four or more blocks on the board, and that
			// alone counts as a failure.
			bool color_check = true;
			for(int i =0; i< Variable.Instance.block_setting_count.Length; i ++)
			{
				if(Variable.Instance.block_setting_count[i] >= 4)
				{
					color_check = false;
					break;
				}
			}
			// Fail cases: move mode with no moves left and targets remaining, time mode with no
			// time left and the score below target, or a board where no color has four or more
			// blocks.
			if((Variable.Instance.Stage_Info.game_type == 0 && Variable.Instance.Stage_Info.move_or_time_max == 0 && total_val > 0)
			   || (Variable.Instance.Stage_Info.game_type == 1 && Variable.Instance.Stage_Info.move_or_time_max == 0 
			    && Variable.Instance.Stage_Info.score < Variable.Instance.Stage_Info.Target[0, 1]) || color_check)
			{
				
				User_Info.Achievement();
				User_Info.now_life = false;
				
				// Zeroing game_next_time stops the time countdown in Update.
				game_next_time = 0f;
				// The fail animation is created once, because result_ani stays set until a result
				// popup destroys it.
				if(result_ani == null)
				{
					Util.PlaySound(User_Info.Sound.sound[15]);
					result_ani = (GameObject)Instantiate(SetBlock.Instance.Get("oops"), Vector3.zero, Quaternion.identity);
					result_ani.transform.parent = block_main.transform;
					result_ani.transform.localPosition = new Vector3(1f, 1f, 1f);
					result_ani.transform.localScale = new Vector3(1f, 1f, 1f);
				}
				
				Instance.User_Move = false;
				Variable.Instance.Game_State = 11; 
				// Exit closes any popup still open before the result popup appears 1.25 s later.
				Exit();
				Variable.Instance.Stage_Info.result = "fail";
				
				if(Variable.Instance.Stage_Info.game_type == 0)
				{
					Invoke("noMoves", 1.25f);
				}else
				{
					Invoke("noTimes", 1.25f);
				}
			}else if(Variable.Instance.Stage_Info.game_type == 1 && Variable.Instance.Stage_Info.score >= Variable.Instance.Stage_Info.Target[0, 1] && 
			         Variable.Instance.Stage_Info.move_or_time_max == 0)
			{
				
				
				
				
				
				GameObject getBack = Center_Back.transform.GetComponent<UISprite>().gameObject;
				getBack.GetComponent<UISprite>().enabled=true;
				// Reaching a result ends choco time and destroys its animations.
				if(User_Info.choco_time)
				{
					choco_play = 0;
					if(choco_ani != null)
					{
						Destroy(choco_ani[2]);
						Destroy(choco_ani[1]);
						Destroy(choco_ani[0]);
						choco_ani = null;
					}
					User_Info.choco_time = false;
				}
				
				User_Info.Achievement();
				User_Info.now_life = true;
				game_next_time = 0f;
				if(result_ani == null)
				{
					
					Util.PlaySound(User_Info.Sound.sound[16]);
					result_ani = (GameObject)Instantiate(SetBlock.Instance.Get("great"), Vector3.zero, Quaternion.identity);
					result_ani.transform.parent = block_main.transform;
					result_ani.transform.localPosition = new Vector3(1f, 1f, 1f);
					result_ani.transform.localScale = new Vector3(1f, 1f, 1f);
				}
				
				
				
				Variable.Instance.Stage_Info.result = "jumsu";
				Instance.User_Move = false;
				Variable.Instance.Game_State = 11;
				Exit();
				Invoke("stage_Clear", 1.25f);
				if(Variable.Instance.Stage_Info.stage == User_Info.lastStage)
				{
					
					User_Info.lastStage = Variable.Instance.Stage_Info.stage + 1;
				}
			}else if(Variable.Instance.Stage_Info.game_type == 0 && total_val == 0)
			{
				GameObject getBack = Center_Back.transform.GetComponent<UISprite>().gameObject;
				getBack.GetComponent<UISprite>().enabled=true;
				if(User_Info.choco_time)
				{
					choco_play = 0;
					if(choco_ani != null)
					{
						Destroy(choco_ani[2]);
						Destroy(choco_ani[1]);
						Destroy(choco_ani[0]);
						choco_ani = null;
					}
					User_Info.choco_time = false;
				}
				
				User_Info.Achievement();
				User_Info.now_life = true;
				
				// The first time here, the great animation plays and the popup waits 1.25 s. When
				// Clear_bomb's final check arrives later, the animation already exists, so the
				// wait is 0.3 s.
				float delay = 1f;
				
				if(result_ani == null)
				{
					
					Util.PlaySound(User_Info.Sound.sound[16]);
					result_ani = (GameObject)Instantiate(SetBlock.Instance.Get("great"), Vector3.zero, Quaternion.identity);
					result_ani.transform.parent = block_main.transform;
					result_ani.transform.localPosition = new Vector3(1f, 1f, 1f);
					result_ani.transform.localScale = new Vector3(1f, 1f, 1f);
					delay = 1.25f;
				}else{
					delay = 0.3f;
				}
				
				
				Variable.Instance.Stage_Info.result = "move";
				// With moves left, state 10 hands over to Clear_bomb, whose final board check
				// calls this method again with zero moves.
				if(Variable.Instance.Stage_Info.move_or_time_max != 0)
				{
					Instance.User_Move = false;
					Variable.Instance.Game_State = 10;
					Variable.Instance.Stage_Info.combo = 0;
					StartCoroutine("Clear_bomb");
				}else
				{
					Instance.User_Move = false;
					Variable.Instance.Game_State = 11;
					Exit();
					Invoke("stage_Clear", delay);
				}
				
				if(Variable.Instance.Stage_Info.stage == User_Info.lastStage)
				{
					User_Info.lastStage = Variable.Instance.Stage_Info.stage + 1;
				}
			}else if(	!User_Info.choco_time)
			{
				// Normal play continues, and a full set of bonus flags starts choco time.
				chocoTime_Check();
				
			}
			
			// lastStage never goes past max_stage.
			if(User_Info.lastStage > User_Info.max_stage)
			{
				User_Info.lastStage = User_Info.max_stage;
			}
		}
		
		
		
		
		
		
		public void chocoTime_Check()
		{
			
			// Choco time starts only when every bonus flag is set.
			bool check = true;
			for(int i =0; i< Variable.Instance.bonustime.Length; i ++)
			{
				if(!Variable.Instance.bonustime[i])
				{
					check = false;
				}
			}
			if (check)
			{
				Util.PlayMusic(Bgm_sound[1]);
				// Achievement counters 36 and 37 go up by one unless they hold -1.
				if(User_Info.achieve_val[37] > -1)
				{
					User_Info.achieve_val[37] ++;
				}
				if(User_Info.achieve_val[36] > -1)
				{
					User_Info.achieve_val[36] ++;
				}
				
				// choco_play starts at 9, the extra first tick that chocoTime_reset spends.
				User_Info.choco_time = true;
				choco_play = 9;
				// Animations 0 and 1 are created here, and slot 2 is filled later by
				// chocoTime_reset.
				choco_ani = new GameObject[3];
				Instance.User_Move = false;
				// 초콜릿 배경
				Center_Back.transform.GetComponent<UISprite>().enabled=false; //choco
				
				choco_ani[0] = (GameObject)Instantiate(chocoTime_ani[0], Vector3.zero, Quaternion.identity);
				choco_ani[0].transform.parent = play_trans;
				choco_ani[0].transform.localScale = new Vector3(1f, 1f, 1f);
				choco_ani[0].transform.localPosition = Vector3.zero;
				choco_ani[1] = (GameObject)Instantiate(chocoTime_ani[1], Vector3.zero, Quaternion.identity);
				choco_ani[1].transform.parent = play_trans;
				choco_ani[1].transform.localScale = new Vector3(1f, 1f, 1f);
				choco_ani[1].transform.localPosition = Vector3.zero;
				// Background tiles are matched to cells by object name. Cells not of type 600 swap
				// to the choco checkerboard, with (i + j) parity choosing between the two choco
				// tiles.
				for(int i= 0; i < 7; i ++)
				{ 
					for(int j=0; j < 8; j++)
					{
						if(Variable.Instance.Block_Data[i,j].Block_type != 600){
							for(int k= 0; k< back_OBJECT.Count; k ++){
								if(Variable.Instance.Block_Data[i,j].Block_object.name == back_OBJECT[k].name){
									back_OBJECT[k].transform.FindChild("back_3").gameObject.SetActive(false);
									back_OBJECT[k].transform.FindChild("back_1").gameObject.SetActive(false);
									back_OBJECT[k].transform.FindChild("back_2").gameObject.SetActive(false);
									if((i+j)%2 == 0){
										back_OBJECT[k].transform.FindChild("choco_back1").gameObject.SetActive(true);
										back_OBJECT[k].transform.FindChild("choco_back2").gameObject.SetActive(false);
									}else{
										back_OBJECT[k].transform.FindChild("choco_back2").gameObject.SetActive(true);
										back_OBJECT[k].transform.FindChild("choco_back1").gameObject.SetActive(false);
									}
									break;
								}
							}
							
							
						}
					}
				}
				
				// choco_invisible hides animation 1 after 1.6 s, and the bonus timer restarts from
				// zero with its first threshold at 3 s.
				StartCoroutine("choco_invisible");
				choco_play_time = 0f;
				next_choco = 3;
			}
		}
		
		
		private IEnumerator choco_invisible()
		{
			// Hides choco animation 1 after 1.6 s.
			yield return new WaitForSeconds(1.6f);
			choco_ani[1].SetActive(false);
		}
		
		
		
		private IEnumerator choco_new_bomb()
		{
			// Only plain blocks (type below 100) are candidates for a choco bomb.
			List<Variable.Block> bomb_newSet = new List<Variable.Block>();
			for(int i= 0; i < 7; i ++)
			{
				for(int j=0; j < 8; j++)
				{
					if(Variable.Instance.Block_Data[i, j].Block_type < 100 )
					{
						bomb_newSet.Add(Variable.Instance.Block_Data[i, j]);
					}
				}
			}
			
			// One candidate is picked at random, and its coordinates are stored for Update to
			// convert.
			int _block = UnityEngine.Random.Range(0, bomb_newSet.Count);
			chocoBomb_x = bomb_newSet[_block].Block_arr_x;
			chocoBomb_y = bomb_newSet[_block].Block_arr_y;
			// The flying item lands 64 units below the chosen block's local position.
			Vector3 _position = new Vector3(Variable.Instance.Block_Data[chocoBomb_x, chocoBomb_y].Block_object.transform.localPosition.x,
			                                Variable.Instance.Block_Data[chocoBomb_x, chocoBomb_y].Block_object.transform.localPosition.y-64f, 
			                                1);
			// The item is copied from BonusItem[choco_play], and the original sprite is hidden.
			// The copy starts at the bonus_trans child with the same tag.
			GameObject _object= (GameObject)Instantiate(BonusItem[choco_play].gameObject, Vector3.zero, Quaternion.identity);
			_object.transform.parent = bonus_area;
			BonusItem[choco_play].enabled = false;
			// Only the first bonus_trans child with a matching tag is used.
			List<GameObject> _findObj = Util.Select_FindChild_List(Util.FindChild("bonus_area", "bonus_trans"), true);
			for(int i = 0; i < _findObj.Count; i ++)
			{
				if(BonusItem[choco_play].tag == _findObj[i].tag)
				{
					_object.transform.localPosition = _findObj[i].transform.localPosition;
					break;
				}
				
			}
			_object.transform.localScale = new Vector3(1, 1, 1);
			_object.layer = block_main.layer;
			
			// The item flies for 0.3 s, and the wait below is 0.31 s so it has landed before the
			// conversion.
			iTween.MoveTo(_object,
			              iTween.Hash("position", _position, "easeType", iTween.EaseType.linear, "time", 0.3f, "islocal", true));
			
			
			// Setting choco_bombs_on after the flight lets Update convert the cell on its next
			// frame.
			yield return new WaitForSeconds(0.31f);
			
			choco_bombs_on = true;
			_object.SetActive(false);
			Destroy(_object);
			
			
			
			
			// The drop at index 0 is the last one: normal background tiles are restored by (i + j)
			// parity, the choco animations are destroyed, normal music returns and choco time
			// ends.
			if(choco_play == 0)
			{
				
				for(int i= 0; i < 7; i ++)
				{
					for(int j=0; j < 8; j++)
					{
						if(Variable.Instance.Block_Data[i, j].Block_type != 600){
							for(int k=0; k< back_OBJECT.Count ; k++)
							{
								if(Variable.Instance.Block_Data[i, j].Block_object.name == back_OBJECT[k].name)
								{
									back_OBJECT[k].transform.FindChild("choco_back1").gameObject.SetActive(false);
									back_OBJECT[k].transform.FindChild("choco_back2").gameObject.SetActive(false);
									back_OBJECT[k].transform.FindChild("back_3").gameObject.SetActive(false);
									if((i+j)%2 == 0)
									{
										back_OBJECT[k].transform.FindChild("back_1").gameObject.SetActive(true);
										back_OBJECT[k].transform.FindChild("back_2").gameObject.SetActive(false);
									}else{
										back_OBJECT[k].transform.FindChild("back_2").gameObject.SetActive(true);
										back_OBJECT[k].transform.FindChild("back_1").gameObject.SetActive(false);
									}
									break;
								}
							}
						}
					}
				}
				
				Center_Back.transform.GetComponent<UISprite>().enabled=true;
				Variable.Instance.bonustime[choco_play] = true;
				if(choco_ani != null)
				{
					Destroy(choco_ani[2]);
					Destroy(choco_ani[1]);
					Destroy(choco_ani[0]);
					Center_Back.transform.GetComponent<UISprite>().enabled = true;
					choco_ani = null;
				}
				Util.PlayMusic(Bgm_sound[0]);
				User_Info.choco_time = false;
			}
			// Lowered after every drop, so the next chocoTime_reset uses the next lower bonus
			// slot.
			choco_play --;
		}
		
		
		
		private void chocoTime_reset()
		{
			// The first tick after choco time starts only moves the index from 9 to 8.
			if(choco_play == 9)
			{
				choco_play --;
				return;
			}
			// Clears this bonus flag, attaches a fresh choco effect to its sprite, and starts the
			// drop.
			Variable.Instance.bonustime[choco_play] = false;
			choco_ani[2]  = Instantiate(chocoTime_ani[2] ,Vector3.zero, Quaternion.identity) as GameObject;
			choco_ani[2].transform.parent = BonusItem[choco_play].transform;
			choco_ani[2].transform.localScale= new Vector3(1f, 1f, 1f);
			choco_ani[2].transform.localPosition = BonusItem[choco_play].transform.localPosition;
			// choco_new_bomb lowers choco_play once its drop finishes.
			StartCoroutine("choco_new_bomb");
		}
		
		
	}
