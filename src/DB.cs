/*
 * Opens one SQLite connection to a database file in the persistent data folder, copying the file
 * out of the packaged assets on first use, and moves life-timer, item and stage rows between
 * tables and the static User_Info fields. The connection, command and reader are shared fields
 * that each method replaces, so OpenDB must come before every query method. Most load and insert
 * methods call CloseDB when finished. insertData_addtime, insert_user_item and BasicQuery leave
 * the connection open. return_load records which load finished last, and callers read it through
 * get_return_load.
 */
using UnityEngine;
using System;
using System.IO;
using Mono.Data.Sqlite;
using System.Data;  


public class DB : MonoBehaviour {
	
	private string connection = "";
	
	private IDbConnection dbcon;
	private IDbCommand dbcmd;
	private IDataReader reader;
	
	/// <summary>
	/// Set to 1 by selectData_addtime, 4 by load_item_use, 3 by load_user_item and 2 by
	/// load_stage_info, only when that load runs to its end.
	/// </summary>
	private int return_load =0;
	
	public void OpenDB(string p){
		
		Util.Debug_SELMEDEX("OpenDB:"+p);	
		

		// check if file exists in Application.persistentDataPath
		string filepath = Application.persistentDataPath + "/" + p;	

		string sourcePath = "";
		// This jar:file URL points inside the application archive, which File.Exists cannot see,
		// so WWW is used to read it.
		sourcePath = "jar:file://" + Application.dataPath + "!/assets/" + p;
			
		Util.Debug_SELMEDEX("filepath  : "+filepath);
		// if it doesn't ->
		// open StreamingAssets directory and load the db -> 
		// then save to Application.persistentDataPath
		if(!File.Exists(filepath))
		{ 
			Util.Debug_SELMEDEX("File \""+filepath+"\" does not exist. Attempting to create from \""+
			               Application.dataPath+"!/assets/"+p);
			
			WWW w_reader = new WWW(sourcePath);
			// Blocks the calling thread until the read completes, so the bytes written below are
			// the whole file before the connection opens.
			while (!w_reader.isDone) { }
			File.WriteAllBytes(filepath, w_reader.bytes);
		}
				
		Util.Debug_SELMEDEX("URI=file       :"+filepath);
		
		connection = "URI=file:" + filepath;
			
		Util.Debug_SELMEDEX("Stablishing connection to:     "+connection);
		
		dbcon = new SqliteConnection(connection);
		dbcon.Open();
		
		
	}
	
	/// <summary>
	/// dbcmd is disposed without a null check, so a command must have been created since OpenDB.
	/// </summary>
	public void CloseDB(){

		if(reader != null)
		{
			reader.Close();
			reader=null;
		}
		dbcmd.Dispose();
		dbcmd=null;
		dbcon.Close();
		dbcon=null;
	}
	
	
	public int get_return_load(){
 
		return return_load;
	}

	/// <summary>
	/// The reader is returned still open; the caller reads it and then calls CloseDB.
	/// </summary>
	public IDataReader BasicQuery(string query)
	{
		dbcmd = dbcon.CreateCommand();
		dbcmd.CommandText = query;
		reader = dbcmd.ExecuteReader();
		
		return reader;
		}
	
	
	/// <summary>
	/// Attaches to the current dbcmd, so call it only after CreateCommand; a null value is stored
	/// as an empty string.
	/// </summary>
	private void AddParameter(string name, object value){
		IDbDataParameter param = dbcmd.CreateParameter();
		param.ParameterName = name;
		param.Value = value ?? "";
		dbcmd.Parameters.Add(param);
	}
	
	
	public void selectData_addtime(string item, string _table){
		
		string sql = "SELECT " + item + " FROM " + _table;
				
		dbcmd = dbcon.CreateCommand();
		dbcmd.CommandText = sql;
		
		Util.Debug_SELMEDEX(sql);
		
		reader = dbcmd.ExecuteReader();
		
		// This early return skips CloseDB and leaves return_load unchanged.
		if(reader.FieldCount==0){
			return;
			}
		
		// One array is reused for every row, so only the last row's columns survive: row[0] start
		// seconds, row[1] lives, row[2] timer seconds.
		string[] row = new string[reader.FieldCount];

		while (reader.Read())
		{	
		for (int j = 0; j < reader.FieldCount; j++) {	
				row[j] = (string) reader.GetString (j);
					
				Util.Debug_SELMEDEX("row[j]    "+row[j]);
			}
		}

		User_Info.life = int.Parse(row[1]);
		
		
		// Five lives is the cap, so no refill timer runs.
		if(User_Info.life == 5){
			User_Info.life_add_Time = 0;
			}else{
				// Ticks divided into seconds give seconds since 1 January of year 1, the same
				// scale row[0] is compared against.
				long nowTicks = System.DateTime.Now.Ticks;
				
				System.TimeSpan nowTime = new System.TimeSpan(nowTicks);  
				double nowTotalSeconds = nowTime.TotalSeconds;  
				
				string now_time = nowTotalSeconds.ToString();
				
				Util.Debug_SELMEDEX("now_time  "+now_time);
				// Remaining seconds = saved timer minus seconds elapsed since the saved start;
				// e.g. timer 600, start 1000, now 1300 gives 300.
				User_Info.life_add_Time = (float.Parse(row[2]))-(float)(double.Parse(now_time)-double.Parse(row[0]));
				Util.Debug_SELMEDEX("User_Info.life_add_Time  "+User_Info.life_add_Time);
				if(User_Info.life_add_Time < 0){
					
					// The timer reaching 0 gives one life and restarts at 600; each further 600
					// seconds over adds one more. -100 adds 1 life and leaves 500 seconds.
					User_Info.life = User_Info.life+ 1 + (int)(-(User_Info.life_add_Time/600f));
					User_Info.life_add_Time = 600f + (User_Info.life_add_Time%600f);
					Util.Debug_SELMEDEX("User_Info.life  "+User_Info.life);
					// A long absence can add more than the cap allows, so lives are clamped and
					// the timer is cleared.
					if(User_Info.life >= 5){
						User_Info.life = 5;
						User_Info.life_add_Time = 0;
					}
				}
				
				// The menu label exists only in MenuScene, so it is refreshed only there.
				if(Application.loadedLevelName == "MenuScene"){
					Main_Menu.Instance.Set_dia_life_Text();
				}
			}
		
		CloseDB();
		return_load = 1;		
	}
	
	
	public void insertData_addtime(string add_time_start, string life, string time, string _table){
		// The statement has no WHERE clause, so every row of the table takes the three bound
		// values.
		string sql = "UPDATE " + _table + " set Add_time_start =@add_time_start, life =@life, time=@time" ;
		
		dbcmd = dbcon.CreateCommand();
		dbcmd.CommandText = sql;
		AddParameter("@add_time_start", add_time_start);
		AddParameter("@life", life);
		AddParameter("@time", time);
		dbcmd.ExecuteNonQuery();
		
		Util.Debug_SELMEDEX(sql);
		
	}
	
	public void insert_item_USE(string _table, int index){
		
		// Inserts one row holding only the item index, then closes the connection.
		string sql = "INSERT INTO " + _table + " (itemindex) VALUES( "+index+" )";
		
		dbcmd = dbcon.CreateCommand();
		dbcmd.CommandText = sql;
		dbcmd.ExecuteNonQuery();
		
		Util.Debug_SELMEDEX(sql);
		
		CloseDB();
	}
	
	
	public void load_item_use(string _table){
		
		string sql = "SELECT * FROM " + _table; // user_item
				
		dbcmd = dbcon.CreateCommand();
		dbcmd.CommandText = sql;
		
		Util.Debug_SELMEDEX(sql);
		
		reader = dbcmd.ExecuteReader();		
		
		if(reader.FieldCount==0){
			return;
			}
		
		int j = 0;
		// Each row becomes a new int array appended to item_use, and any row marks User_Info as
		// synchronizing.
		while (reader.Read()) {			
			j = 0;
			int[] row = new int[reader.FieldCount];
			while (j < reader.FieldCount) {	
				row[j] = (int) reader.GetInt32(j);
				j++;
			}
			
			User_Info.Synchronize_ing = true;;
			Util.Debug_SELMEDEX("item_use   +"+row[0]+"   ,"+row[1]);
			User_Info.item_use.Add(row);
		}
		
		return_load =4;
		
		CloseDB();
}
	
	
	public void del_item_use(string _table, int idx){
		string sql;
		
		sql = "Delete FROM " + _table + " where idx= "+idx;
		
		dbcmd = dbcon.CreateCommand();
		dbcmd.CommandText = sql;
		dbcmd.ExecuteNonQuery();
		
		Util.Debug_SELMEDEX(sql);
		
		
		// Removes the last item_use entry; the list is not searched for idx.
		User_Info.item_use.RemoveRange(User_Info.item_use.Count-1,1);
		Util.Debug_SELMEDEX(User_Info.item_use.Count.ToString());
		CloseDB();
	}
	
	public void insert_user_item(string _table, int hammer, int shuffle, int bomb, int rainbow, int foot, int clock){
		
		string sql;
		
		// The statement has no WHERE clause, so every row gets all six counts; the connection
		// stays open.
		sql = "UPDATE " + _table + " set hammer =" + hammer +", shuffle ="+shuffle +", bomb="+bomb+", rainbow="+rainbow+", footprint ="+foot+", clock ="+clock;
			
		dbcmd = dbcon.CreateCommand();
		dbcmd.CommandText = sql;
		dbcmd.ExecuteNonQuery();
		
		Util.Debug_SELMEDEX(sql);
			
		
	}
	
	
	public void load_user_item(string _table){
		
		string sql = "SELECT * FROM " + _table; // user_item
						
		dbcmd = dbcon.CreateCommand();
		dbcmd.CommandText = sql;
		
		Util.Debug_SELMEDEX(sql);
		
		reader = dbcmd.ExecuteReader();
		
		if(reader.FieldCount==0){
			return;
			}
		
		int[] row = new int[reader.FieldCount];
		
		while (reader.Read())
		 {
			for (int j = 0; j < reader.FieldCount; j++) {	
				
				row[j] = (int) reader.GetInt32(j);
				// Column j maps to item slot j; with several rows, later rows overwrite earlier
				// ones.
				User_Info.item[j] = row[j];
				
				Util.Debug_SELMEDEX("User_Info.item   +"+row[j]);
			}
		}
		
		return_load = 3;
		
		CloseDB();
	}
	
	/// <summary>
	/// Scans stored scores first, then reopens Game_Data.db to write. A stored stage with score 500
	/// and a new score of 600 leads to an UPDATE. A new score of 400 writes nothing. An absent
	/// stage leads to an INSERT.
	/// </summary>
	public void insert_stage_info(string _table, int stage_num, int score, int star, int _yn ){
		
		string sql;
		
		sql = "SELECT * FROM " + _table;// stage_info
		
		dbcmd = dbcon.CreateCommand();
		dbcmd.CommandText = sql;		
		
		Util.Debug_SELMEDEX(sql);
		
		reader = dbcmd.ExecuteReader();
		bool ok = true;
		
		bool updateoradd = false;
		
		if(reader.FieldCount != 0){
		
			int[] row = new int[reader.FieldCount];
			while (reader.Read() )
			{
				if(reader.GetInt32(0) == stage_num && reader.GetInt32(1) <= score){
					
					updateoradd=true;					
					break;
				}else
				if(reader.GetInt32(0) == stage_num && reader.GetInt32(1) > score){
					ok=false;					
					break;
				}
		}
		}
		
		CloseDB();
		
		if(!ok){
			return;
		}
		
		// CloseDB above released the connection, so it is reopened on the fixed file Game_Data.db
		// before writing.
		OpenDB("Game_Data.db");
		
		if(updateoradd){
			sql = "UPDATE " + _table + " set stage_num =" + stage_num +", score ="+score +", star="+star+", new=" + _yn + " where stage_num ="+ stage_num;
		}else{
			sql = "INSERT INTO " + _table + " (stage_num, score, star, new) VALUES( " + stage_num + ", "+score+", "+star+", "+ _yn+" )";
		}
		
		dbcmd = dbcon.CreateCommand();
		dbcmd.CommandText = sql;
		dbcmd.ExecuteNonQuery();
		
		Util.Debug_SELMEDEX(sql);
		
		if(User_Info.Synchronize_ing){
			// While synchronizing, one pending stage_new entry is dropped for each write.
			User_Info.stage_new.RemoveRange(User_Info.stage_new.Count-1,1);
		}
		
		CloseDB();
}
	
	public void load_stage_info(string _table){
		
		string sql = "SELECT * FROM " + _table; // stage_info
						
		dbcmd = dbcon.CreateCommand();
		dbcmd.CommandText = sql;
		
		Util.Debug_SELMEDEX(sql);
		
		reader = dbcmd.ExecuteReader();		
		
		if(reader.FieldCount==0){
			return;
			}
		
		int j=0;
		while (reader.Read()) {	
			
			j=0;
			
			int[] row = new int[reader.FieldCount];
			
			
			Util.Debug_SELMEDEX("j   "+j);
			while (j < reader.FieldCount) {				
				row[j] = (int) reader.GetInt32(j);
				
				Util.Debug_SELMEDEX("row   "+row[j]);
				j++;
			}
			
			// Every row overwrites lastStage, so the last row read sets it; stage 3 gives
			// lastStage 5 and select_stage 4.
			User_Info.lastStage = row[0]+2;
			User_Info.select_stage = User_Info.lastStage-1;
			User_Info.Clear_stage_Ranking[row[0],0] = row[1];
			
			User_Info.Clear_stage_Ranking[row[0],1] = row[2]; // star
			
			// A new flag of -1 marks a stage with nothing pending; other values queue the row in
			// stage_new.
			if(row[3] != -1){
				User_Info.stage_new.Add(row);
				User_Info.Synchronize_ing = true;
			}
			
		Util.Debug_SELMEDEX("stage   :"+User_Info.select_stage+"   ,"+User_Info.Clear_stage_Ranking[row[0],0]+"  ,"+User_Info.Clear_stage_Ranking[row[0],1]+"  ,"+row[3]);

		}
		
		return_load =2;
		CloseDB();
	}
	
	
}
