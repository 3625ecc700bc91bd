using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Microsoft.Data.Sqlite;
using Xunit;

// One run of the game as the player starts it, in its own load context so that the game's
// static state (User_Info, the singletons, the engine) starts fresh for every test.
public sealed class GameRun : IDisposable
{
	static readonly string[] Fresh = { "Assembly-CSharp", "UnityEngine", "Player" };
	readonly AssemblyLoadContext context;
	readonly MethodInfo doCommand;
	public readonly string DataDir;

	public GameRun(string serverUrl = null, string dataDir = null)
	{
		DataDir = dataDir ?? Directory.CreateTempSubdirectory("match3-test").FullName;
		context = new Context();
		Type player = Load("Player").GetType("Player", true);
		doCommand = player.GetMethod("Do");
		// An unreachable loopback port stands for "no server" unless a test gives one.
		player.GetMethod("Boot").Invoke(null, new object[] { DataDir, serverUrl ?? "http://localhost:9/" });
	}

	public Assembly Load(string name) => context.LoadFromAssemblyName(new AssemblyName(name));

	// A typed command, as the player reads it.
	public string Do(string command) => (string)doCommand.Invoke(null, new object[] { command });

	public string Screen => Do("dump");
	public string Scene => Do("scene");

	// A static field or property of a type of the game or the engine, e.g. Get("User_Info", "life").
	public object Get(string type, string member)
	{
		(FieldInfo field, PropertyInfo property) = Member(type, member);
		return field != null ? field.GetValue(null) : property.GetValue(null);
	}

	public T Get<T>(string type, string member) => (T)Get(type, member);

	public void Set(string type, string member, object value)
	{
		(FieldInfo field, PropertyInfo property) = Member(type, member);
		if (field != null) field.SetValue(null, value); else property.SetValue(null, value);
	}

	// The static field of that name, else the static property.
	(FieldInfo, PropertyInfo) Member(string type, string member)
	{
		Type t = Fresh.Select(a => Load(a).GetType(type)).First(x => x != null);
		const BindingFlags any = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		FieldInfo field = t.GetField(member, any);
		return (field, field == null ? t.GetProperty(member, any) : null);
	}

	// Runs until the scene is loaded or the seconds are spent.
	public bool WaitFor(string scene, int seconds = 20)
	{
		for (int i = 0; i < seconds * 2 && Scene != scene; i++) Do("wait 0.5");
		return Scene == scene;
	}

	// What the engine logged as errors.
	public List<string> Errors => Get<List<string>>("UnityEngine.Host", "Errors");

	// The name of the open popup ("" for none).
	public string Popup => ((dynamic)Get("P_Control", "Instance")).popup_list;

	// The stage being played.
	public dynamic Var => Get("Variable", "Instance");

	// The lines of the screen from the first object named name (or starting with "name [") through its subtree.
	public string Part(string name) => Part(Screen, name);

	public static string Part(string screen, string name)
	{
		string[] lines = screen.Split('\n');
		for (int i = 0; i < lines.Length; i++) {
			string t = lines[i].TrimStart();
			if (t != name && !t.StartsWith(name + " [")) continue;
			int indent = lines[i].Length - t.Length;
			int j = i + 1;
			while (j < lines.Length && lines[j].Length - lines[j].TrimStart().Length > indent) j++;
			return string.Join("\n", lines, i, j - i) + "\n";
		}
		return string.Empty;
	}

	// Runs SQL on a DB file of the data folder; the values it reads, row by row.
	public List<long> Query(string file, string sql) => Query(DataDir, file, sql);

	public static List<long> Query(string dir, string file, string sql)
	{
		using var db = new SqliteConnection("Data Source=" + Path.Combine(dir, file) + ";Pooling=False");
		db.Open();
		using var cmd = db.CreateCommand();
		cmd.CommandText = sql;
		using var reader = cmd.ExecuteReader();
		var values = new List<long>();
		while (reader.Read()) for (int i = 0; i < reader.FieldCount; i++) values.Add(reader.GetInt64(i));
		return values;
	}

	// From the start through the title (where atTitle may change the state; then the offline notice's OK, if shown, and start) to the menu.
	public GameRun ToMenu(Action<GameRun> atTitle = null, int titleWait = 2, int menuWait = 1)
	{
		Assert.True(WaitFor("TitleScene"));
		Do("wait " + titleWait);
		atTitle?.Invoke(this);
		Do("tap ok");
		Do("tap start");
		Assert.True(WaitFor("MenuScene"));
		if (menuWait > 0) Do("wait " + menuWait);
		return this;
	}

	// From the menu: opens the stage's popup (1-based) on its map.
	public void OpenStage(int stage)
	{
		Assert.Equal("ok", Do("tap page0/" + (stage - 1) / 20));
		Do("wait 2");
		Assert.Equal("ok", Do($"tap stage{stage - 1:D3}"));
		Do("wait 1");
	}

	// Stage 1 entered: steps through its three tutorial steps, then sets the goals left and the moves left.
	public void Stage1(int goals, int moves)
	{
		for (int i = 0; i < 3; i++) Do("tap bg_pattern");
		Do("wait 1");
		int[,] target = Var.Stage_Info.Target;
		target[0, 1] = target[1, 1] = goals;
		Var.Stage_Info.move_or_time_max = moves;
	}

	// From the menu: opens the stage (1-based) on its map, seeds the engine's Random if a seed is given, starts it
	// and waits for the game scene, then the seconds given.
	public void EnterStage(int stage, int? seed = null, int wait = 4)
	{
		OpenStage(stage);
		if (seed != null) Set("UnityEngine.Random", "seed", seed.Value);
		Do("tap bt_start");
		Assert.True(WaitFor("GameScene"));
		Do("wait " + wait);
	}

	public void Dispose()
	{
		Do("quit");
		context.Unload();
	}

	sealed class Context : AssemblyLoadContext
	{
		public Context() : base(isCollectible: true) { }

		protected override Assembly Load(AssemblyName name)
		{
			if (!Fresh.Contains(name.Name)) return null;
			return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
		}
	}
}
