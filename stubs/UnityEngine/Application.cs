// Stands in for Unity's static services: Application, Time, Input, Screen, Debug, Resources, PlayerPrefs, Handheld.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static void LoadLevel(string name) { Host.RequestLevel(name); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Host.RequestLevelAsync(levelName); }

		public static string loadedLevelName { get { return Host.s_LoadedLevelName; } }

		public static string dataPath { get { return Host.DataPath; } }
		public static string persistentDataPath { get { return Host.PersistentDataPath; } }

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static void OpenURL(string url) { Host.OpenedUrls.Add(url); Console.Error.WriteLine("[url] " + url); }
	}

	public static class Time
	{
		public static float time { get { return (float)Host.s_Time; } }
		public static float deltaTime { get { return Host.s_DeltaTime; } }
		public static int frameCount { get { return Host.s_FrameCount; } }
		public static float realtimeSinceStartup { get { return (float)Host.s_Time; } }
		public static float timeSinceLevelLoad { get { return (float)(Host.s_Time - Host.s_LevelLoadTime); } }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		Menu = 319, Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Host.KeyDown(key); }
	}

	public static class Screen
	{
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	public static class Debug
	{
		static readonly bool s_On = Environment.GetEnvironmentVariable("UNITY_LOG") == "1";

		static void Write(string kind, object message) { if (s_On) Console.Error.WriteLine(kind + message); }

		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Host.LoadResource(path, null); }
		public static Object Load(string path, Type systemTypeInstance) { return Host.LoadResource(path, systemTypeInstance); }
		public static T Load<T>(string path) where T : Object { return Host.LoadResource(path, typeof(T)) as T; }
	}

	// Keys live in PersistentDataPath/PlayerPrefs.json; every change is written at once.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Prefs;
		static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		static string FilePath { get { return Path.Combine(Host.PersistentDataPath, "PlayerPrefs.json"); } }

		internal static void Unload() { s_Prefs = null; }

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (s_Prefs != null) return s_Prefs;
				s_Prefs = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
						foreach (JsonProperty p in doc.RootElement.EnumerateObject())
						{
							if (p.Value.ValueKind == JsonValueKind.String) s_Prefs[p.Name] = p.Value.GetString();
							else if (p.Value.ValueKind == JsonValueKind.Number)
							{
								string raw = p.Value.GetRawText();
								s_Prefs[p.Name] = raw.Contains('.') || raw.Contains('e') || raw.Contains('E') ? (object)p.Value.GetSingle() : p.Value.GetInt32();
							}
						}
				return s_Prefs;
			}
		}

		static void Set(string key, object value) { Prefs[key] = value; Save(); }

		public static void Save()
		{
			StringBuilder sb = new StringBuilder("{");
			foreach (KeyValuePair<string, object> p in Prefs)
			{
				if (sb.Length > 1) sb.Append(",");
				sb.Append("\n  ").Append(JsonSerializer.Serialize(p.Key, s_Json)).Append(": ");
				if (p.Value is string s) sb.Append(JsonSerializer.Serialize(s, s_Json));
				else if (p.Value is float f)
				{
					string n = f.ToString("R", CultureInfo.InvariantCulture);
					sb.Append(n.Contains('.') || n.Contains('E') ? n : n + ".0");
				}
				else sb.Append(((int)p.Value).ToString(CultureInfo.InvariantCulture));
			}
			sb.Append("\n}\n");
			File.WriteAllText(FilePath, sb.ToString());
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key, int defaultValue = 0) { object v; return Prefs.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return Prefs.TryGetValue(key, out v) && v is string s ? s : defaultValue; }

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
	}

	public static class Handheld
	{
		// How often Vibrate was called.
		public static int VibrateCount;

		public static void Vibrate() { VibrateCount++; }
	}
}
