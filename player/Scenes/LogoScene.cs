// Build index 0: the logo with its skip button, the frame counters and the render queue setter.
using UnityEngine;
using UI = Build;

public static class LogoScene
{
	public static void Build()
	{
		GameObject root = new GameObject("Logo_Main");
		Logo_Main logo = root.AddComponent<Logo_Main>();
		logo.logo_sound = UI.Clip("logo_sound");
		logo.title_sound = UI.Clip("title_sound");
		logo.Logoobj = UI.Sprite(root, "logo", "logo").gameObject;
		logo.Introobj = UI.Sprite(root, "intro", "intro", false).gameObject;
		UI.Button(logo.Introobj, "skip", root, "skip_button");

		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<FPSDisplay>();

		GameObject fps = UI.Child(camera, "fps");
		fps.AddComponent<GUIText>();
		fps.AddComponent<FPSCounter>();

		// LV0_RQChanger sets the queue of the renderer's first material on the first frame.
		GameObject background = UI.Child(root, "background");
		MeshRenderer renderer = background.AddComponent<MeshRenderer>();
		renderer.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		LV0_RQChanger changer = background.AddComponent<LV0_RQChanger>();
		changer._meshRender = renderer;
		changer._renderQueue = 3100;
	}
}
