using UnityEngine;
using System;

/// <summary>
/// Runs the local database calls through one DB component that lives across scenes. Every call
/// opens the file and returns with it closed.
/// Tables: add_time (lives timer), stage_info (Game_Data.db), user_item (USER_Item.db),
/// item_use (Item_Use.db).
/// </summary>
public class DBControl {

	private static DBControl _instance;
	private DB db;

	private const string TABLE_ADD_TIME = "add_time";
	private const string TABLE_STAGE = "stage_info";
	private const string TABLE_ITEM = "user_item";
	private const string TABLE_ITEM_USE = "item_use";

	private DBControl()
	{
		GameObject obj = new GameObject("DBControl");
		UnityEngine.Object.DontDestroyOnLoad(obj);
		db = obj.AddComponent<DB>();
	}

	public static DBControl Instance
	{
		get
		{
			if (_instance == null) {
				_instance = new DBControl();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The last load finished: 0 none, 1 lives, 2 stages, 3 items, 4 queued item use.
	/// </summary>
	public int return_load()
	{
		return db.get_return_load();
	}

	public void select_addTime(string file)
	{
		db.OpenDB(file);
		db.selectData_addtime("Add_time_start, life, time", TABLE_ADD_TIME);
	}

	public void insert_addTime(string file)
	{
		string now_time = new TimeSpan(DateTime.Now.Ticks).TotalSeconds.ToString();
		db.OpenDB(file);
		db.insertData_addtime(now_time, User_Info.life.ToString(), User_Info.life_add_Time.ToString(), TABLE_ADD_TIME);
		db.CloseDB();
	}

	public void load_stage_info(string file)
	{
		db.OpenDB(file);
		db.load_stage_info(TABLE_STAGE);
	}

	public void insert_stage_info(string file, int stage_num, int score, int star, int _yn)
	{
		db.OpenDB(file);
		db.insert_stage_info(TABLE_STAGE, stage_num, score, star, _yn);
	}

	public void load_user_item(string file)
	{
		db.OpenDB(file);
		db.load_user_item(TABLE_ITEM);
	}

	public void insert_user_item(string file)
	{
		db.OpenDB(file);
		db.insert_user_item(TABLE_ITEM, User_Info.item[0], User_Info.item[1], User_Info.item[2], User_Info.item[3], User_Info.item[4], User_Info.item[5]);
		db.CloseDB();
	}

	public void load_item_use(string file)
	{
		db.OpenDB(file);
		db.load_item_use(TABLE_ITEM_USE);
	}

	public void insert_item_use(string file, int itemIndex)
	{
		db.OpenDB(file);
		db.insert_item_USE(TABLE_ITEM_USE, itemIndex);
	}

	public void del_item_use(string file, int idx)
	{
		db.OpenDB(file);
		db.del_item_use(TABLE_ITEM_USE, idx);
	}
}
