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
	public static class Application
	{
		public static void LoadLevel(string name) { Host.RequestLevel(name); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Host.RequestLevelAsync(levelName); }

		public static string loadedLevelName { get { return Host.s_LoadedLevelName; } }

		public static string dataPath { get { return Host.DataPath; } }
		public static string persistentDataPath { get { return Host.PersistentDataPath; } }

		/// <summary>
		/// Unlike Unity, no browser opens here: the URL is only printed on standard error.
		/// </summary>
		public static void OpenURL(string url) { Console.Error.WriteLine("[url] " + url); }
	}

	public static class Time
	{
		public static float deltaTime { get { return Host.s_DeltaTime; } }
		public static int frameCount { get { return Host.s_FrameCount; } }
		public static float realtimeSinceStartup { get { return (float)Host.s_Time; } }
		public static float timeSinceLevelLoad { get { return (float)(Host.s_Time - Host.s_LevelLoadTime); } }
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Host.KeyDown(key); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 720 by 1280 whatever the display, whereas Unity reports the actual screen size.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	public static class Debug
	{
		static readonly bool s_On = Environment.GetEnvironmentVariable("UNITY_LOG") == "1";

		/// <summary>
		/// Messages appear only when UNITY_LOG is 1, and go to standard error, whereas Unity logs
		/// every call.
		/// </summary>
		public static void Log(object message) { if (s_On) Console.Error.WriteLine(message); }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Host.LoadResource(path, null); }
		public static Object Load(string path, Type systemTypeInstance) { return Host.LoadResource(path, systemTypeInstance); }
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
							else if (p.Value.ValueKind == JsonValueKind.Number) s_Prefs[p.Name] = p.Value.GetInt32();
						}
				return s_Prefs;
			}
		}

		/// <summary>
		/// Unlike Unity, which keeps changes in memory until Save or quit, every set here rewrites
		/// the whole JSON file at once.
		/// </summary>
		static void Set(string key, object value) { Prefs[key] = value; Save(); }

		public static void Save()
		{
			StringBuilder sb = new StringBuilder("{");
			foreach (KeyValuePair<string, object> p in Prefs)
			{
				if (sb.Length > 1) sb.Append(",");
				sb.Append("\n  ").Append(JsonSerializer.Serialize(p.Key, s_Json)).Append(": ");
				if (p.Value is string s) sb.Append(JsonSerializer.Serialize(s, s_Json));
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
		public static void Vibrate() { }
	}
}
