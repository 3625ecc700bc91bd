// The loading screen between menu and game: ten hidden pictures (one is shown) and the server error panel.
using UnityEngine;
using UI = Build;

public static class LoadScene
{
	public static void Build()
	{
		GameObject root = new GameObject("Load_Main");
		root.AddComponent<Load_Main>();
		for (int i = 0; i < 10; i++) {
			UI.Sprite(root, "loading0" + i, "loading0" + i, false);
		}
		UI.ServerError(root);
	}
}
