// The game in one process: registers the scenes and resources, boots at the logo scene and runs
// typed commands (the finger, the keyboard, the back key, the clock and the screen dump).
using System;
using System.Globalization;
using UnityEngine;

public static class Player
{
	public static void Boot(string dataDir = null, string serverUrl = null)
	{
		if (dataDir != null) Host.PersistentDataPath = dataDir;
		if (serverUrl != null) User_Info.Server_url = serverUrl.EndsWith("/") ? serverUrl : serverUrl + "/";
		// Scenes in build order (index 0 first) and every asset the scripts load by name.
		Host.RegisterScene("LogoScene", LogoScene.Build);
		Host.RegisterScene("TitleScene", TitleScene.Build);
		Host.RegisterScene("LoadScene", LoadScene.Build);
		Host.RegisterScene("MenuScene", MenuScene.Build);
		Host.RegisterScene("GameScene", GameScene.Build);
		ResourceAssets.Register();
		GamePrefabs.Register();
		Host.Start();
	}

	// One command; returns what it prints. Errors come back as one line, never as an exception.
	public static string Do(string command)
	{
		string[] words = (command ?? string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return string.Empty;
		try {
			switch (words[0]) {
				case "tap":
					if (words.Length != 2) return "usage: tap NAME";
					GameObject button = Host.FindActive(words[1]);
					if (button == null) return "no active object " + words[1];
					Host.Tap(button);
					Host.Frame();
					return "ok";
				case "type":
					if (words.Length < 2) return "usage: type NAME TEXT";
					GameObject box = Host.FindActive(words[1]);
					UIInput input = box != null ? box.GetComponent<UIInput>() : null;
					if (input == null) return "no active input " + words[1];
					input.value = string.Join(" ", words, 2, words.Length - 2);
					Host.Frame();
					return "ok";
				case "drag":
					if (words.Length != 3) return "usage: drag X_Y X_Y";
					return Drag(words[1], words[2]);
				case "back":
					Host.PressKey(KeyCode.Escape);
					Host.Frame();
					return "ok";
				case "wait":
					float seconds;
					if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
						return "usage: wait SECONDS";
					}
					Host.Wait(seconds);
					return "ok";
				case "dump":
					return Host.Dump();
				case "scene":
					return Application.loadedLevelName;
				case "quit":
					// Sends OnApplicationQuit to every live component.
					Host.Reset();
					return string.Empty;
				default:
					return "unknown command " + words[0] + " (tap, type, drag, back, wait, dump, scene, quit)";
			}
		} catch (Exception e) {
			return "error: " + e.GetType().Name + ": " + e.Message;
		}
	}

	// Drags the tile named X_Y under the board parent onto the cell of the second name.
	static string Drag(string from, string to)
	{
		int x, y;
		if (!Cell(to, out x, out y)) return "not a cell: " + to;
		GameObject tile = Host.FindActive("block_main/" + from);
		if (tile == null) return "no tile " + from;
		Host.Drag(tile, GameScene.CellPosition(x, y, tile.transform.localPosition.z));
		Host.Frame();
		return "ok";
	}

	static bool Cell(string name, out int x, out int y)
	{
		y = 0;
		string[] parts = name.Split('_');
		return int.TryParse(parts[0], out x) && parts.Length == 2 && int.TryParse(parts[1], out y);
	}
}
