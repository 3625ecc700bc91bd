using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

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
		player.GetMethod("Boot").Invoke(null, new object[] { DataDir, serverUrl ?? "http://127.0.0.1:9/" });
	}

	public Assembly Load(string name) => context.LoadFromAssemblyName(new AssemblyName(name));

	// A typed command, as the player reads it.
	public string Do(string command) => (string)doCommand.Invoke(null, new object[] { command });

	public string Screen => Do("dump");
	public string Scene => Do("scene");

	// A static field or property of a type of the game or the engine, e.g. Get("User_Info", "life").
	public object Get(string type, string member)
	{
		Type t = Fresh.Select(a => Load(a).GetType(type)).First(x => x != null);
		const BindingFlags any = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		FieldInfo field = t.GetField(member, any);
		return field != null ? field.GetValue(null) : t.GetProperty(member, any).GetValue(null);
	}

	public T Get<T>(string type, string member) => (T)Get(type, member);

	public void Set(string type, string member, object value)
	{
		Type t = Fresh.Select(a => Load(a).GetType(type)).First(x => x != null);
		const BindingFlags any = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		FieldInfo field = t.GetField(member, any);
		if (field != null) field.SetValue(null, value); else t.GetProperty(member, any).SetValue(null, value);
	}

	// Runs until the scene is loaded or the seconds are spent.
	public bool WaitFor(string scene, int seconds = 20)
	{
		for (int i = 0; i < seconds * 2 && Scene != scene; i++) Do("wait 0.5");
		return Scene == scene;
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
