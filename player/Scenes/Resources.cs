// The assets the scripts load with Resources.Load: the sound list, the loading overlay, the friend
// marker on the map, the default photo and the default mail icon.
using UnityEngine;

public static class ResourceAssets
{
	// Indices 0-30 of Sound_Var.sound are played across the scripts.
	const int SoundCount = 31;

	public static void Register()
	{
		Host.RegisterResource("Sound_obj", () => Host.Asset("Sound_obj", go => {
			AudioClip[] clips = new AudioClip[SoundCount];
			for (int i = 0; i < SoundCount; i++) {
				clips[i] = Build.Clip("sound" + i.ToString("00"));
			}
			go.AddComponent<Sound_Var>().sound = clips;
		}));

		// Net_Control shows it while a request is in flight.
		Host.RegisterResource("Loading_Root", () => Host.Asset("Loading_Root", go => {
			Build.Label(go, "loading", "Loading...");
		}));

		// Main_Menu.map_sub_object: up to five friend pictures and "more".
		Host.RegisterResource("friend_map", () => Host.Asset("friend_map", go => {
			Build.Sprite(go, "more", "more", false);
			for (int i = 1; i <= 5; i++) {
				Build.Texture(Build.Child(go, "friend_" + i, false), "img");
			}
		}));

		Host.RegisterResource("ranking_photo0", () => Build.Image("ranking_photo0"));
		// The default icon of a mail row and of a picture that failed to download (P_Control).
		Host.RegisterResource("wixoss_icon", () => Build.Image("wixoss_icon"));
	}
}
