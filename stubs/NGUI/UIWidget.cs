// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture): plain components holding what the game sets, shown by the screen dump.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int depth;
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value; }
	}

	public override string DumpText() { return mText; }
}

public class UISprite : UIWidget
{
	public string spriteName = "";

	public override string DumpText() { return "sprite:" + spriteName; }
}

public class UITexture : UIWidget
{
	public Material material;

	public override string DumpText() { return "texture"; }
}
