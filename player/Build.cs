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
