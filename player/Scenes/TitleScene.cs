// The title: login buttons, the loading progress labels, the offline notice and the server error panel.
using UnityEngine;
using UI = Build;

public static class TitleScene
{
	public static void Build()
	{
		GameObject root = new GameObject("Title_Main");
		Title_Main title = root.AddComponent<Title_Main>();
		title.title_sound = UI.Clip("title_sound");
		title.progress = new UILabel[] {
			UI.Label(root, "progress", "", false),
			UI.Label(root, "percent", "", false)
		};
		title.Guest_labe = UI.Label(root, "guest_label", "Guest");
		title.synch_ing = UI.Child(root, "synch_ing", false);
		title.Click_Button = new GameObject[] {
			UI.Button(root, "guest", root, "guestLogin"),
			UI.Button(root, "facebook", root, "faceBookLogin"),
			UI.Button(root, "start", root, "gameStart")
		};
		UI.Button(root, "google", root, "GoogleLogin");

		// Shown by Start when the server was not reachable: the game goes on offline.
		title.confirm = UI.Child(root, "confirm", false);
		UI.Label(title.confirm, "text", "No connection to the server.\nPlay offline?");
		UI.Button(title.confirm, "ok", root, "guestLogin_OK");
		UI.Button(title.confirm, "no", root, "guestLogin_NO");

		UI.ServerError(root);
	}
}
