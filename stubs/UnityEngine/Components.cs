// Stands in for Unity's built-in components and assets: textures, materials, shaders, renderers, colliders,
// particle systems, animators, audio clips, GUIText, cameras and the immediate-mode GUI.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		byte[] m_Data = new byte[0];

		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		// Keeps the encoded image; width and height are read from a PNG or JPEG header.
		public bool LoadImage(byte[] data)
		{
			// Unlike Unity, no pixels are decoded: the bytes are kept and only width and height
			// are read from a PNG or JPEG header, and a JPEG with no size marker still returns
			// true with the old size.
			if (data == null || data.Length < 24) return false;
			m_Data = data;
			if (data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				return true;
			}
			if (data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 9 < data.Length;)
				{
					if (data[i] != 0xFF) { i++; continue; }
					byte marker = data[i + 1];
					if (marker >= 0xC0 && marker <= 0xC3) { height = (data[i + 5] << 8) | data[i + 6]; width = (data[i + 7] << 8) | data[i + 8]; return true; }
					i += 2 + ((data[i + 2] << 8) | data[i + 3]);
				}
				return true;
			}
			return false;
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		/// <summary>
		/// Every shader starts with queue 3000 here, whereas Unity takes the queue from the shader
		/// itself.
		/// </summary>
		public int renderQueue = 3000;

		public static Shader Find(string name)
		{
			Shader s;
			if (!s_Shaders.TryGetValue(name, out s)) s_Shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		int m_RenderQueue = -1;

		public Shader shader;
		public Color color = Color.white;

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			m_RenderQueue = source.m_RenderQueue;
			foreach (KeyValuePair<string, Texture> p in source.m_Textures) m_Textures[p.Key] = p.Value;
			name = source.name;
		}

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public int renderQueue { get { return m_RenderQueue >= 0 ? m_RenderQueue : shader != null ? shader.renderQueue : 2000; } set { m_RenderQueue = value; } }

		public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { Texture t; return m_Textures.TryGetValue(propertyName, out t) ? t : null; }
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];

		public Material[] materials { get { return m_Materials; } set { m_Materials = value ?? new Material[0]; } }
		public Material material { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { if (m_Materials.Length > 0) m_Materials[0] = value; else m_Materials = new[] { value }; } }
	}

	public class MeshRenderer : Renderer { }

	public class Collider : Component
	{
		/// <summary>
		/// A plain flag with no effect in this stub, whereas Unity's Collider.enabled switches
		/// collisions on and off.
		/// </summary>
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
	}

	public class ParticleSystem : Component
	{
		public float duration = 5f;
	}

	public class Animator : Behaviour
	{
		public void StopRecording() { }
	}

	public class AudioClip : Object
	{
		public float length = 1f;

		public AudioClip(string name, float length = 1f) { this.name = name; this.length = length; }
	}

	public enum TextAnchor { UpperLeft }

	public class GUIText : Behaviour
	{
		public string text = "";

		public override string DumpText() { return text; }
	}

	public class Camera : Behaviour
	{
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public TextAnchor alignment;
		public int fontSize;
	}

	// Immediate-mode GUI: a label drawn in OnGUI shows in Host.Dump on the line of the object that drew it.
	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style) { Host.AddGuiText(text); }
	}
}
