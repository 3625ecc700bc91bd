using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's shared state. A plain object that lives for the whole run, so it survives scene
/// changes; G_Main.initGame and SetBlock.Block_setting set it up again for each stage.
/// </summary>
public class Variable
{
	private static Variable _instance;

	private Variable()
	{
		for(int i = 0; i < 7; i++)
		{
			for(int j = 0; j < 8; j++)
			{
				Block_Data[i, j] = new Block();
			}
		}
	}

	public static Variable Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new Variable();
			}
			return _instance;
		}
	}

	//Enum.all_state: 2 = menu / game, 3 = stage_start popup open
	public static int All_State = 0;

	//Enum.b_state
	public int Game_State = 0;

	//7 columns x 8 rows, filled by SetBlock.Block_setting
	public Block[,] Block_Data = new Block[7, 8];

	public StageInfo Stage_Info = new StageInfo();

	//Default_Block.json / Special_Block.json of the stage, one code per cell
	public string[] block_type;
	public string[] special_type;

	public SimpleJSON.JSONNode jsRoot;

	//{block code, cumulative threshold 0-100}, sorted by threshold
	public List<int[]> regen_type = new List<int[]>();

	public bool[] bonustime = new bool[9];

	//blocks on the board per colour tag 1-7
	public int[] block_setting_count = new int[7];

	//{stage, tutorial steps}
	public int[,] tutorial_max = { {1, 3}, {6, 2} };

	public int drag_start_x = -1;
	public int drag_start_y = -1;
	public int drag_end_x = -1;
	public int drag_end_y = -1;

	//particle pools, one per cell
	public GameObject[,] delete_particle = new GameObject[7, 8];
	public GameObject[,] choco_particle = new GameObject[7, 8];

	//block codes a refill can give (regen.json keys "_<code>")
	public enum Blocks
	{
		COLOR_1 = 1, COLOR_2 = 2, COLOR_3 = 3, COLOR_4 = 4, COLOR_5 = 5, COLOR_6 = 6, COLOR_PIG = 7,
		COVER_1 = 101, COVER_2 = 102, COVER_3 = 103,
		LAYER_1 = 201, LAYER_2 = 202, LAYER_3 = 203,
		BONUS_1 = 401, BONUS_2 = 402, BONUS_3 = 403, BONUS_4 = 404, BONUS_5 = 405, BONUS_6 = 406, BONUS_7 = 407, BONUS_8 = 408, BONUS_9 = 409,
		BOMB_ROW = 701, BOMB_COLUMN = 702, BOMB_CROSS = 703, BOMB_SQUARE = 704,
		RECOLOR_1 = 801, RECOLOR_2 = 802, RECOLOR_3 = 803, RECOLOR_4 = 804, RECOLOR_5 = 805, RECOLOR_6 = 806,
		CREAM = 900,
		RANDOM = 1000
	}

	public class StageInfo
	{
		public int stage;
		//0 = moves and goals, 1 = time and score
		public int game_type;
		public int move_or_time_max;
		//{goal code, count left}
		public int[,] Target;
		public GameObject[] Target_ani;
		//star thresholds
		public int[] mission_score = new int[3];
		public int combo;
		public int gauge;
		public int score;
		//"fail", "jumsu", "move"
		public string result = string.Empty;
	}

	public class Block
	{
		public GameObject Block_object;
		public GameObject Special_object;
		public int Block_type;
		public bool Block_Move;
		public int Block_arr_x;
		public int Block_arr_y;
		public float x;
		public float y;
		public float Block_Destroy_time;
		public int Block_Destroy_turn;
		public int Change_block_turn;
		public bool Block_combine;
		public bool change_monster_Block;

		//colour is the tile's colour tag
		public void SetBlock(int type, int arr_x, int arr_y, GameObject obj, float pos_x, float pos_y, int colour)
		{
			Block_type = type;
			Block_arr_x = arr_x;
			Block_arr_y = arr_y;
			Block_object = obj;
			x = pos_x;
			y = pos_y;
			Block_object.tag = colour.ToString();
		}

		public Block getBlock()
		{
			return this;
		}
	}
}
