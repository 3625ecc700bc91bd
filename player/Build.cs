// Helpers that lay out the placeholder scenes and prefabs: blank objects with the names,
// components, tags and field values that the game's scripts look up.
using System;
using UnityEngine;

public static class Build
{
	// A child object, active unless told otherwise.
	public static GameObject Child(GameObject parent, string name, bool active = true, string tag = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		if (tag != null) go.tag = tag;
		go.SetActive(active);
		return go;
	}

	// A child with a UILabel holding text.
	public static UILabel Label(GameObject parent, string name, string text = "", bool active = true)
	{
		UILabel label = Child(parent, name, active).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	// A child with a UISprite showing spriteName.
	public static UISprite Sprite(GameObject parent, string name, string spriteName = "", bool active = true, string tag = null)
	{
		UISprite sprite = Child(parent, name, active, tag).AddComponent<UISprite>();
		sprite.spriteName = spriteName;
		return sprite;
	}

	// A child with a UITexture that has a material, as NGUI's photo frames have.
	public static UITexture Texture(GameObject parent, string name, bool active = true)
	{
		UITexture texture = Child(parent, name, active).AddComponent<UITexture>();
		texture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		return texture;
	}

	// A button wired as NGUI wires it: a click sends functionName to target with the button as argument.
	public static GameObject Button(GameObject parent, string name, GameObject target, string functionName, bool active = true, string tag = null)
	{
		GameObject go = Child(parent, name, active, tag);
		Wire(go, target, functionName);
		return go;
	}

	public static void Wire(GameObject button, GameObject target, string functionName)
	{
		UIButtonMessage message = button.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = functionName;
	}

	// A button wired through NGUI's On Click notify: the method is called with its parameters left empty.
	public static void Notify(GameObject parent, string name, MonoBehaviour target, string method)
	{
		Child(parent, name).AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
	}

	// A hidden popup under pop_up with a close button sending closeFunction to target.
	public static GameObject Popup(GameObject popUp, string name, GameObject target, string closeFunction)
	{
		GameObject popup = Child(popUp, name, false);
		Button(popup, "close", target, closeFunction);
		return popup;
	}

	// The on/off button pair of a setting: [0] shown when on.
	public static UIButton[] Toggle(GameObject parent, string name, GameObject target, string functionName)
	{
		return new UIButton[] {
			Button(parent, name + "_on", target, functionName).AddComponent<UIButton>(),
			Button(parent, name + "_off", target, functionName, false).AddComponent<UIButton>()
		};
	}

	// An item button: tag = 1-based item number, as I_Main.Item_Select passes it on to I_Control.
	public static GameObject ItemButton(GameObject parent, string name, int number)
	{
		GameObject item = Child(parent, name, true, number.ToString());
		item.AddComponent<I_Main>();
		Wire(item, item, "Item_Select");
		return item;
	}

	// The hidden panel a scene shows when a request fails.
	public static void ServerError(GameObject parent)
	{
		Label(parent, "serverERROR", "Server error.", false);
	}

	// The goals of a stage (stage_start, the game's target and mission): block1..4 with blockN_text, and
	// jumsu, whose first descendant is the score goal label. Returns { block, jumsu }.
	public static GameObject[] Goals(GameObject parent, bool active)
	{
		GameObject block = Child(parent, "block", active);
		for (int i = 1; i <= 4; i++) {
			Sprite(block, "block" + i, "", false);
			Label(block, "block" + i + "_text", "", false);
		}
		GameObject jumsu = Child(parent, "jumsu", active);
		Label(jumsu, "jumsu_text");
		return new GameObject[] { block, jumsu };
	}

	// The contents of the popups the menu and the game scene both have (P_Control's handlers).
	public static void ItemShop(GameObject shop, GameObject popupControl, P_Control p)
	{
		Label(shop, "price");
		p.item = new GameObject[6];
		for (int i = 0; i < 6; i++) {
			p.item[i] = Sprite(shop, "shop_item" + (i + 1), "item" + (i + 1), false).gameObject;
		}
		Button(shop, "bt_buy_item", popupControl, "Click_Buy");
	}

	public static void ItemOpen(GameObject itemOpen)
	{
		for (int i = 1; i <= 6; i++) {
			Sprite(itemOpen, i.ToString(), "item_open" + i, false);
		}
	}

	public static void Help(GameObject help, GameObject popupControl)
	{
		for (int i = 0; i < 16; i++) {
			Sprite(help, i.ToString(), "help" + i, i == 0);
		}
		Label(help, "view", "1");
		Button(help, "left", popupControl, "Help_click_page");
		Button(help, "right", popupControl, "Help_click_page");
	}

	public static void EnergyShop(GameObject energy, GameObject popupControl)
	{
		Label(energy, "text_ui");
		Button(energy, "bt_life_buy", popupControl, "Life_Buy_click");
	}

	public static void DiaShop(GameObject dia, GameObject popupControl)
	{
		for (int i = 1; i <= 6; i++) {
			GameObject pack = Button(dia, i.ToString(), popupControl, "Dia_Buy_click");
			Label(pack, i + "_dia_text");
			Label(pack, i + "_text");
		}
	}

	// A named placeholder sound.
	public static AudioClip Clip(string name)
	{
		return new AudioClip(name);
	}

	// A named placeholder picture.
	public static Texture2D Image(string name)
	{
		Texture2D texture = new Texture2D(2, 2);
		texture.name = name;
		return texture;
	}
}
