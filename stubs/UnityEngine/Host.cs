// Stands in for the Unity player loop: scenes, assets, frames, lifecycle messages, coroutines, invokes and
// destruction, plus the hooks the player and the tests drive it with (Tap, Drag, PressKey, Dump, Reset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Host
	{
		const double Epsilon = 1e-5;   // slack when comparing the game clock with a due time

		class InvokeCall
		{
			public MonoBehaviour owner;
			public string method;
			public double time;
			public float repeat;   // < 0: once
			public bool cancelled;
		}

		// registrations, kept by Reset
		static readonly List<string> s_SceneNames = new List<string>();
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<Object>> s_Resources = new Dictionary<string, Func<Object>>();

		// the running game
		static readonly Dictionary<string, Object> s_ResourceCache = new Dictionary<string, Object>();
		static readonly List<GameObject> s_Objects = new List<GameObject>();      // scene objects, creation order
		static readonly List<Component> s_Components = new List<Component>();    // their components, creation order
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
		static readonly List<KeyValuePair<Object, double>> s_DestroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly List<AsyncOperation> s_Loads = new List<AsyncOperation>();
		static readonly HashSet<KeyCode> s_PressedKeys = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		static readonly Dictionary<Component, List<string>> s_GuiTexts = new Dictionary<Component, List<string>>();
		static readonly HashSet<string> s_Reported = new HashSet<string>();
		static Component s_GuiOwner;
		static string s_PendingLevel;
		static int s_Building, s_MakingAssets;
		static bool s_LevelJustLoaded, s_InFrame;
		static string s_PersistentDataPath;

		// the clock, read by Time
		internal static double s_Time, s_LevelLoadTime;
		internal static float s_DeltaTime;
		internal static int s_FrameCount;
		internal static string s_LoadedLevelName = "";

		public static bool QuitRequested;
		// Exceptions thrown by game code (caught as Unity does) and engine errors, oldest first (at most 1000).
		public static readonly List<string> Errors = new List<string>();

		internal static bool MakingAssets { get { return s_MakingAssets > 0; } }

		public static string PersistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
					s_PersistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Path.GetTempPath(), "match3-data");
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
			set { s_PersistentDataPath = value; PlayerPrefs.Unload(); }
		}

		/// <summary>
		/// Unlike Unity's data folder, this is an assets directory beside the running program, and
		/// nothing checks that it exists.
		/// </summary>
		public static string DataPath { get { return Path.Combine(AppContext.BaseDirectory, "assets"); } }

		// ---- registration and building ----

		public static void RegisterScene(string name, Action build)
		{
			if (!s_Scenes.ContainsKey(name)) s_SceneNames.Add(name);
			s_Scenes[name] = build;
		}

		public static void RegisterResource(string path, Func<Object> build) { s_Resources[path] = build; s_ResourceCache.Remove(path); }

		public static GameObject Asset(string name, Action<GameObject> build)
		{
			s_Building++;
			s_MakingAssets++;
			try
			{
				GameObject go = new GameObject(name);
				if (build != null) build(go);
				return go;
			}
			finally { s_MakingAssets--; s_Building--; }
		}

		internal static Object LoadResource(string path, Type type)
		{
			Object o;
			if (!s_ResourceCache.TryGetValue(path, out o) || !Object.Alive(o))
			{
				Func<Object> build;
				if (!s_Resources.TryGetValue(path, out build)) return null;
				o = build();
				s_ResourceCache[path] = o;
			}
			if (type == null || o == null || type.IsInstanceOfType(o)) return o;
			if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}

		internal static void Register(GameObject go) { if (!go.m_IsAsset) s_Objects.Add(go); }

		internal static void Register(Component c) { s_Components.Add(c); }

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in s_Objects) if (!go.m_Dead) yield return go;
		}

		internal static Object[] FindObjectsOfType(Type type, bool firstOnly)
		{
			List<Object> found = new List<Object>();
			if (type.IsAssignableFrom(typeof(GameObject)))
				foreach (GameObject go in s_Objects)
					if (!go.m_Dead && go.activeInHierarchy) { found.Add(go); if (firstOnly) return found.ToArray(); }
			foreach (Component c in s_Components)
				if (!c.m_Dead && type.IsInstanceOfType(c) && c.m_GameObject.activeInHierarchy) { found.Add(c); if (firstOnly) break; }
			return found.ToArray();
		}

		// ---- scenes ----

		public static void Start()
		{
			if (s_SceneNames.Count == 0) throw new InvalidOperationException("no scene registered");
			LoadScene(s_SceneNames[0]);
		}

		// Destroys every object not kept by DontDestroyOnLoad, builds the scene (Awake deferred), then wakes it.
		public static void LoadScene(string name)
		{
			Action build;
			if (!s_Scenes.TryGetValue(name, out build)) throw new ArgumentException("scene '" + name + "' is not registered");
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Dead && go.m_Transform.m_Parent == null && !go.m_DontDestroy) DestroyTree(go);
			s_DestroyQueue.RemoveAll(p => !Object.Alive(p.Key));
			Sweep();
			s_Loads.Clear();
			s_PendingLevel = null;
			s_LoadedLevelName = name;
			s_LevelLoadTime = s_Time;
			s_Building++;
			try { build(); }
			finally { s_Building--; }
			if (s_Building == 0) AwakeAll();
			s_LevelJustLoaded = true;
		}

		static bool InBuild(string name)
		{
			if (name != null && s_Scenes.ContainsKey(name)) return true;
			EngineError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			return false;
		}

		internal static void RequestLevel(string name)
		{
			if (InBuild(name)) s_PendingLevel = name;
		}

		internal static AsyncOperation RequestLevelAsync(string name)
		{
			if (!InBuild(name)) return null;
			AsyncOperation op = new AsyncOperation { m_Scene = name };
			s_Loads.Add(op);
			return op;
		}

		static void AwakeAll()
		{
			Component[] all = s_Components.ToArray();
			foreach (Component c in all)
				if (!c.m_Dead && !c.m_Awoken && c.m_GameObject.activeInHierarchy) Wake(c);
			// Unlike Unity, which calls Awake and then OnEnable component by component, every
			// component of the new scene is woken first and only then gets OnEnable through
			// Refresh.
			foreach (Component c in all) Refresh(c);
		}

		// ---- the frame ----

		public static void Frame(float dt = 1f / 30f)
		{
			if (s_InFrame) throw new InvalidOperationException("Host.Frame is not re-entrant");
			s_InFrame = true;
			try
			{
				s_FrameCount++;
				// Unlike Unity's measured frame time, the clock moves by exactly dt each Frame, so
				// deltaTime, realtimeSinceStartup and the due times of WaitForSeconds and Invoke
				// all follow these steps; at the default, 30 frames make one second.
				s_DeltaTime = dt;
				s_Time += dt;
				if (s_LevelJustLoaded) { s_LevelLoadTime = s_Time; s_LevelJustLoaded = false; }
				s_KeysDown = new HashSet<KeyCode>(s_PressedKeys);
				s_PressedKeys.Clear();
				if (s_Loads.Count > 0) s_Loads[0].progress = Math.Min(0.9f, s_Loads[0].progress + 0.3f);

				foreach (Component c in s_Components.ToArray())
				{
					if (!c.m_Live || c.m_Started || !(c is MonoBehaviour)) continue;
					c.m_Started = true;
					IEnumerator routine = Message(c, "Start") as IEnumerator;
					if (routine != null) StartCoroutine((MonoBehaviour)c, routine, null);
				}
				Broadcast("Update");
				RunCoroutines();
				RunInvokes();
				Broadcast("LateUpdate");
				s_GuiTexts.Clear();
				foreach (Component c in s_Components.ToArray())
				{
					if (!c.m_Live || !(c is MonoBehaviour)) continue;
					s_GuiOwner = c;
					// Unlike Unity, which calls OnGUI several times a frame for layout and repaint
					// events, each live MonoBehaviour gets it once here, after LateUpdate, and its
					// labels replace last frame's in Dump.
					Message(c, "OnGUI");
				}
				s_GuiOwner = null;
				RunDestroys();
				if (s_PendingLevel != null)
					LoadScene(s_PendingLevel);
				else if (s_Loads.Count > 0 && s_Loads[0].progress >= 0.9f && s_Loads[0].allowSceneActivation)
				{
					AsyncOperation op = s_Loads[0];
					s_Loads.RemoveAt(0);
					LoadScene(op.m_Scene);
					op.progress = 1f;
					op.isDone = true;
				}
				s_KeysDown.Clear();
			}
			finally { s_InFrame = false; s_GuiOwner = null; }
		}

		static void Broadcast(string message)
		{
			foreach (Component c in s_Components.ToArray())
				if (c.m_Live && c.m_Started && c is MonoBehaviour) Message(c, message);
		}

		// Frames of 1/30 s until `seconds` have passed.
		public static void Wait(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds * 30.0 - 1e-4);
			for (int i = 0; i < frames; i++) Frame();
		}

		// ---- input and inspection ----

		public static void PressKey(KeyCode key) { s_PressedKeys.Add(key); }

		internal static bool KeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

		public static void Tap(GameObject go)
		{
			if (!Object.Alive(go)) throw new ArgumentNullException("go", "Tap on a missing object");
			// Unlike real touch input, no camera or raycast is involved: the messages go straight
			// to this object's components, and a Tap on an inactive object reaches nothing and
			// logs no error.
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}

		// As UICamera drags a finger: press, move by the delta (UIDragObject moves its target, if any), release.
		public static void Drag(GameObject go, Vector3 localPosition)
		{
			if (!Object.Alive(go)) throw new ArgumentNullException("go", "Drag on a missing object");
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			Vector3 delta = localPosition - go.transform.localPosition;
			go.SendMessage("OnDrag", new Vector2(delta.x, delta.y), SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		}

		// The first active scene object with that name, or for "a/b/c" an active b below an active a, and so on.
		public static GameObject FindActive(string nameOrPath)
		{
			string[] parts = nameOrPath.Split('/');
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Dead || go.name != parts[0] || !go.activeInHierarchy) continue;
				GameObject found = FindBelow(go, parts, 1);
				if (found != null) return found;
			}
			return null;
		}

		// parts[index..] below go: parts[index] is any active descendant of go, and so on.
		static GameObject FindBelow(GameObject go, string[] parts, int index)
		{
			if (index == parts.Length) return go;
			foreach (Transform child in go.m_Transform.m_Children)
			{
				GameObject c = child.m_GameObject;
				if (c.m_Dead || !c.m_ActiveSelf) continue;
				GameObject found = c.name == parts[index] ? FindBelow(c, parts, index + 1) : null;
				if (found == null) found = FindBelow(c, parts, index);
				if (found != null) return found;
			}
			return null;
		}

		// The screen: active objects as an indented tree, each with the text its enabled components show.
		public static string Dump()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Dead && go.m_Transform.m_Parent == null && go.m_ActiveSelf) DumpTree(go, 0, sb);
			return sb.ToString();
		}

		static void DumpTree(GameObject go, int depth, StringBuilder sb)
		{
			sb.Append(' ', depth * 2).Append(go.name);
			foreach (Component c in go.m_Components)
			{
				if (c.m_Dead || (c is Behaviour b && !b.m_Enabled)) continue;
				string text = c.DumpText();
				if (text != null) sb.Append(" [").Append(text.Replace("\n", "\\n")).Append(']');
				List<string> gui;
				if (s_GuiTexts.TryGetValue(c, out gui))
					foreach (string s in gui) sb.Append(" [").Append(s.Replace("\n", "\\n")).Append(']');
			}
			sb.Append('\n');
			foreach (Transform child in go.m_Transform.m_Children)
				if (!child.m_GameObject.m_Dead && child.m_GameObject.m_ActiveSelf) DumpTree(child.m_GameObject, depth + 1, sb);
		}

		internal static void AddGuiText(string text)
		{
			if (s_GuiOwner == null) return;
			List<string> list;
			if (!s_GuiTexts.TryGetValue(s_GuiOwner, out list)) s_GuiTexts[s_GuiOwner] = list = new List<string>();
			list.Add(text);
		}

		// OnApplicationQuit to every live component, then drops every scene object; clock back to 0.
		public static void Reset()
		{
			foreach (Component c in s_Components.ToArray())
				if (c.m_Awoken && !c.m_Dead && c.m_GameObject.activeInHierarchy) Message(c, "OnApplicationQuit");
			foreach (Component c in s_Components) { c.m_Dead = true; c.m_Live = false; }
			foreach (GameObject go in s_Objects) go.m_Dead = true;
			s_Objects.Clear();
			s_Components.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_DestroyQueue.Clear();
			s_Loads.Clear();
			s_ResourceCache.Clear();
			s_PressedKeys.Clear();
			s_KeysDown.Clear();
			s_GuiTexts.Clear();
			s_PendingLevel = null;
			s_Building = s_MakingAssets = 0;
			s_LevelJustLoaded = false;
			s_Time = s_LevelLoadTime = 0;
			s_DeltaTime = 0;
			s_FrameCount = 0;
			s_LoadedLevelName = "";
			QuitRequested = false;
			Errors.Clear();
			s_Reported.Clear();
			AndroidJavaObject.Calls.Clear();
			PlayerPrefs.Unload();
		}

		// ---- activation and messages ----

		// Brings a component's Awake/OnEnable/OnDisable state in line with its object's activity and enabled flag.
		internal static void Refresh(Component c)
		{
			GameObject go = c.m_GameObject;
			// While a scene or asset is being built, nothing gets Awake or OnEnable, whereas
			// Unity's AddComponent on an active object calls Awake at once. The scene is woken by
			// AwakeAll after its build, and asset components never are.
			if (c.m_Dead || go.m_IsAsset || s_Building > 0) return;
			if (!c.m_Awoken)
			{
				if (!go.activeInHierarchy) return;
				Wake(c);
			}
			bool live = !c.m_Dead && go.activeInHierarchy && (!(c is Behaviour b) || b.m_Enabled);
			if (live == c.m_Live) return;
			c.m_Live = live;
			Message(c, live ? "OnEnable" : "OnDisable");
		}

		static void Wake(Component c)
		{
			c.m_Awoken = true;
			Message(c, "Awake");
		}

		internal static void HierarchyActiveChanged(GameObject root)
		{
			bool active = root.activeInHierarchy;
			foreach (GameObject go in Subtree(root))
			{
				foreach (Component c in go.m_Components.ToArray()) Refresh(c);
				if (!active)
					foreach (Coroutine co in s_Coroutines)
						if (co.m_Owner.m_GameObject == go) co.m_Stopped = true;
			}
		}

		static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> list = new List<GameObject> { root };
			for (int i = 0; i < list.Count; i++)
				foreach (Transform t in list[i].m_Transform.m_Children) list.Add(t.m_GameObject);
			return list;
		}

		static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Messages = new Dictionary<(Type, string, int), MethodInfo>();

		// Instance methods of that name, public or not, declared below MonoBehaviour; most derived first.
		static MethodInfo[] Methods(Type type, string name)
		{
			MethodInfo[] found;
			if (s_Methods.TryGetValue((type, name), out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition) list.Add(m);
			return s_Methods[(type, name)] = list.ToArray();
		}

		static MethodInfo MessageMethod(Type type, string name, int arity)
		{
			MethodInfo found;
			if (s_Messages.TryGetValue((type, name, arity), out found)) return found;
			found = Methods(type, name).FirstOrDefault(m => m.GetParameters().Length == arity);
			return s_Messages[(type, name, arity)] = found;
		}

		// A method taking the argument (any reference type when it is null), else one without parameters.
		static MethodInfo SelectMethod(Type type, string name, object arg, bool hasArg, bool enumerator)
		{
			MethodInfo none = null, one = null;
			foreach (MethodInfo m in Methods(type, name))
			{
				if (enumerator && !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (none == null) none = m; }
				else if (ps.Length == 1 && one == null && (arg == null ? !ps[0].ParameterType.IsValueType || !hasArg : ps[0].ParameterType.IsInstanceOfType(arg))) one = m;
			}
			if (hasArg) return one ?? none;
			return enumerator ? none ?? one : none;
		}

		static object Call(Component c, MethodInfo m, object[] args)
		{
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e, c.GetType().Name + "." + m.Name); }
			catch (ArgumentException e) { Report(e, c.GetType().Name + "." + m.Name); }
			return null;
		}

		internal static object Message(Component c, string name, params object[] args)
		{
			if (!(c is MonoBehaviour)) return null;
			MethodInfo m = MessageMethod(c.GetType(), name, args.Length);
			return m == null ? null : Call(c, m, args);
		}

		internal static void SendMessage(GameObject go, string name, object value, bool hasArg, SendMessageOptions options)
		{
			if (!Object.Alive(go)) return;
			bool received = false;
			if (go.activeInHierarchy)
				foreach (Component c in go.m_Components.ToArray())
				{
					if (c.m_Dead || !(c is MonoBehaviour)) continue;
					MethodInfo m = SelectMethod(c.GetType(), name, value, hasArg, false);
					if (m == null) continue;
					received = true;
					Call(c, m, m.GetParameters().Length == 1 ? new[] { value } : new object[0]);
				}
			if (!received && options == SendMessageOptions.RequireReceiver)
				EngineError("SendMessage " + name + " has no receiver! (" + go.name + ")");
		}

		static void Report(Exception e, string where)
		{
			EngineError(where + ": " + e.GetType().Name + ": " + e.Message, Environment.NewLine + e.StackTrace);
		}

		// Keeps the error (at most 1000) and prints each distinct one once.
		internal static void EngineError(string message, string detail = "")
		{
			if (Errors.Count < 1000) Errors.Add(message);
			// Unity logs an error every time it happens; here each distinct message is printed
			// only once, while Errors still keeps repeats, up to 1000 entries.
			if (s_Reported.Add(message)) Console.Error.WriteLine("[engine] " + message + detail);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, string methodName, object value, bool hasValue)
		{
			MethodInfo m = SelectMethod(owner.GetType(), methodName, value, hasValue, true);
			if (m == null) { EngineError("Coroutine '" + methodName + "' couldn't be started! (" + owner.GetType().Name + ")"); return null; }
			if (!owner.m_GameObject.activeInHierarchy) return StartCoroutine(owner, (IEnumerator)null, methodName);
			IEnumerator routine = Call(owner, m, m.GetParameters().Length == 1 ? new[] { value } : new object[0]) as IEnumerator;
			return StartCoroutine(owner, routine, methodName);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (owner.m_Dead || !owner.m_GameObject.activeInHierarchy)
			{
				EngineError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			if (routine == null) return null;
			Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		// Runs a coroutine to its next yield and notes what it waits for.
		static void Step(Coroutine co)
		{
			bool more;
			try { more = co.m_Routine.MoveNext(); }
			catch (Exception e) { Report(e, co.m_Owner.GetType().Name + "." + (co.m_MethodName ?? "coroutine")); more = false; }
			if (co.m_Stopped) return;
			if (!more) { Finish(co); return; }
			object y = co.m_Routine.Current;
			co.m_Waiting = y;
			co.m_ResumeFrame = s_FrameCount + 1;
			co.m_ResumeTime = y is WaitForSeconds w ? s_Time + w.m_Seconds : 0;
		}

		// A finished coroutine at once resumes the coroutines that yielded it.
		static void Finish(Coroutine co)
		{
			co.m_Finished = true;
			foreach (Coroutine w in s_Coroutines.ToArray())
			{
				if (w.m_Waiting != co || w.m_Finished || w.m_Stopped) continue;
				w.m_Waiting = null;
				if (OwnerActive(w)) Step(w);
			}
		}

		static bool OwnerActive(Coroutine co)
		{
			if (!co.m_Owner.m_Dead && co.m_Owner.m_GameObject.activeInHierarchy) return true;
			co.m_Stopped = true;
			return false;
		}

		static bool Ready(Coroutine co)
		{
			if (s_FrameCount < co.m_ResumeFrame) return false;
			object y = co.m_Waiting;
			// Waits run on the Frame clock with no time scale; Epsilon absorbs rounding from
			// summing float steps so a wait that is due is not put off a frame.
			if (y is WaitForSeconds) return s_Time + Epsilon >= co.m_ResumeTime;
			if (y is WWW www) return www.isDone;
			if (y is AsyncOperation op) return op.isDone;
			if (y is Coroutine inner) return inner.m_Finished;
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
				if (!co.m_Finished && !co.m_Stopped && OwnerActive(co) && Ready(co)) Step(co);
			s_Coroutines.RemoveAll(co => co.m_Finished || co.m_Stopped);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in s_Coroutines)
				if (co.m_Owner == (object)owner && !co.m_Finished && match(co)) co.m_Stopped = true;
		}

		// ---- invokes ----

		internal static void Invoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
		{
			s_Invokes.Add(new InvokeCall { owner = owner, method = methodName, time = s_Time + time, repeat = repeatRate });
		}

		internal static void CancelInvoke(MonoBehaviour owner)
		{
			foreach (InvokeCall call in s_Invokes)
				if (call.owner == (object)owner) call.cancelled = true;
		}

		static void RunInvokes()
		{
			foreach (InvokeCall call in s_Invokes.OrderBy(call => call.time).ToArray())
			{
				if (call.cancelled) continue;
				if (call.owner.m_Dead) { call.cancelled = true; continue; }
				if (call.time > s_Time + Epsilon) continue;
				if (call.repeat >= 0) call.time += call.repeat;
				else call.cancelled = true;
				MethodInfo m = MessageMethod(call.owner.GetType(), call.method, 0);
				if (m == null) EngineError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.method + " couldn't be called.");
				else Call(call.owner, m, new object[0]);
			}
			s_Invokes.RemoveAll(call => call.cancelled);
		}

		// ---- instantiate ----

		internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
			if (source == null)
			{
				Object copy = original is Material mat ? new Material(mat) : original.CloneShallow();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> made = new List<Component>();
			GameObject root = CopyTree(source, null, map, made);
			root.name = source.name + "(Clone)";
			root.m_Transform.m_LocalPosition = position;
			root.m_Transform.m_LocalRotation = rotation;
			foreach (Component c in made) Remap(c, map);
			foreach (Component c in made) Refresh(c);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> made)
		{
			GameObject go = new GameObject(source.name);
			go.m_ActiveSelf = source.m_ActiveSelf;
			go.tag = source.tag;
			go.layer = source.layer;
			Transform t = go.m_Transform, st = source.m_Transform;
			t.m_LocalPosition = st.m_LocalPosition;
			t.m_LocalRotation = st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
			map[source] = go;
			map[st] = t;
			foreach (Component c in source.m_Components)
			{
				if (c.m_Dead || c is Transform) continue;
				Component copy = (Component)c.CloneShallow();
				copy.m_Awoken = copy.m_Live = copy.m_Started = false;
				go.Attach(copy);
				map[c] = copy;
				made.Add(copy);
			}
			foreach (Transform child in st.m_Children)
				if (!child.m_GameObject.m_Dead) CopyTree(child.m_GameObject, t, map, made);
			return go;
		}

		// Points the copy's references into the copied hierarchy; arrays and lists are copied, not shared.
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			// Unlike Unity, which copies and remaps only serialized fields, every instance field
			// declared below MonoBehaviour, Behaviour or Component is visited here, private ones
			// included. Other reference types, such as dictionaries or plain class instances, stay
			// shared between the original and the clone.
			for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string)) continue;
					object value = f.GetValue(c);
					object mapped = RemapValue(value, map);
					if (!ReferenceEquals(mapped, value)) f.SetValue(c, mapped);
				}
		}

		static object RemapValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
			if (value is Array array && array.Rank == 1)
			{
				Array copy = (Array)array.Clone();
				if (!array.GetType().GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(RemapValue(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(item is Object ? RemapValue(item, map) : item);
				return copy;
			}
			return value;
		}

		// ---- destroy ----

		internal static void Destroy(Object o, float delay)
		{
			if (Object.Alive(o)) s_DestroyQueue.Add(new KeyValuePair<Object, double>(o, s_Time + delay));
		}

		static void RunDestroys()
		{
			for (int round = 0; round < 100; round++)
			{
				List<KeyValuePair<Object, double>> due = s_DestroyQueue.FindAll(p => p.Value <= s_Time + Epsilon);
				if (due.Count == 0) break;
				s_DestroyQueue.RemoveAll(p => p.Value <= s_Time + Epsilon);
				foreach (KeyValuePair<Object, double> p in due) DestroyNow(p.Key);
			}
			Sweep();
		}

		internal static void DestroyNow(Object o)
		{
			if (!Object.Alive(o)) return;
			if (o is GameObject go) DestroyTree(go);
			else if (o is Transform) EngineError("Can't destroy Transform component of '" + o.name + "'.");
			else if (o is Component c) { KillComponent(c); c.m_GameObject.m_Components.Remove(c); }
			else o.m_Dead = true;
		}

		static void DestroyTree(GameObject go)
		{
			if (go.m_Destroying) return;
			go.m_Destroying = true;
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
			foreach (Component c in go.m_Components.ToArray()) KillComponent(c);
			if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
			go.m_Dead = true;
		}

		static void KillComponent(Component c)
		{
			if (c.m_Dead) return;
			if (c.m_Live) { c.m_Live = false; Message(c, "OnDisable"); }
			if (c.m_Awoken) Message(c, "OnDestroy");
			c.m_Dead = true;
			if (c is MonoBehaviour mb) { StopCoroutines(mb, co => true); CancelInvoke(mb); }
		}

		static void Sweep()
		{
			s_Objects.RemoveAll(go => go.m_Dead);
			s_Components.RemoveAll(c => c.m_Dead);
		}
	}
}
