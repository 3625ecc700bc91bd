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

		public byte[] EncodeToPNG() { return m_Data; }
		public void Apply() { }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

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
		public bool HasProperty(string propertyName) { return true; }
		public void SetColor(string propertyName, Color c) { if (propertyName == "_Color") color = c; }
		public void SetFloat(string propertyName, float value) { }
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];

		public bool enabled = true;

		public Material[] materials { get { return m_Materials; } set { m_Materials = value ?? new Material[0]; } }
		public Material[] sharedMaterials { get { return m_Materials; } set { materials = value; } }
		public Material material { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { if (m_Materials.Length > 0) m_Materials[0] = value; else m_Materials = new[] { value }; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	// Plays on the game clock: isPlaying stays true for `duration` seconds after Play (always when looping).
	public class ParticleSystem : Component
	{
		double m_StartTime;
		bool m_Playing, m_Paused;

		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public float startDelay, startLifetime = 5f, emissionRate = 10f;

		internal override void EngineAwake() { if (playOnAwake) Play(false); }

		public bool isPlaying { get { return m_Playing && !m_Paused && (loop || Host.s_Time - m_StartTime < duration); } }
		public bool isStopped { get { return !isPlaying && !m_Paused; } }
		public bool isPaused { get { return m_Paused; } }
		public float time { get { return m_Playing ? (float)(Host.s_Time - m_StartTime) : 0f; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { m_Playing = true; m_Paused = false; m_StartTime = Host.s_Time; if (withChildren) Children(p => p.Play(false)); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { m_Playing = false; m_Paused = false; if (withChildren) Children(p => p.Stop(false)); }
		public void Pause() { m_Paused = true; }
		public void Clear() { }

		void Children(Action<ParticleSystem> action)
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) action(p);
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

		public float speed = 1f;
		public bool isRecording { get; private set; }
		public string currentState { get; private set; }

		public void StartRecording(int frameCount) { isRecording = true; }
		public void StopRecording() { isRecording = false; }
		public void Play(string stateName) { currentState = stateName; }
		public void Play(string stateName, int layer) { currentState = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { currentState = stateName; }
		public void SetTrigger(string name) { m_Parameters[name] = true; }
		public void ResetTrigger(string name) { m_Parameters.Remove(name); }
		public void SetBool(string name, bool value) { m_Parameters[name] = value; }
		public bool GetBool(string name) { object v; return m_Parameters.TryGetValue(name, out v) && v is bool b && b; }
		public void SetInteger(string name, int value) { m_Parameters[name] = value; }
		public int GetInteger(string name) { object v; return m_Parameters.TryGetValue(name, out v) && v is int i ? i : 0; }
		public void SetFloat(string name, float value) { m_Parameters[name] = value; }
		public float GetFloat(string name) { object v; return m_Parameters.TryGetValue(name, out v) && v is float f ? f : 0f; }
		public void Rebind() { m_Parameters.Clear(); }
	}

	public class AudioClip : Object
	{
		public float length = 1f;
		public int frequency = 44100;
		public int channels = 1;

		public AudioClip() { }
		public AudioClip(string name, float length = 1f) { this.name = name; this.length = length; }

		public int samples { get { return (int)(length * frequency); } }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class GUIText : Behaviour
	{
		public string text = "";
		public int fontSize;
		public Color color = Color.white;
		public TextAnchor anchor;

		public override string DumpText() { return text; }
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f, depth;

		public static Camera main
		{
			get
			{
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
					if (((Camera)o).tag == "MainCamera") return (Camera)o;
				return null;
			}
		}

	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public TextAnchor alignment;
		public int fontSize;
		public FontStyle fontStyle;
		public bool wordWrap;
	}

	// Immediate-mode GUI: a label drawn in OnGUI shows in Host.Dump on the line of the object that drew it.
	public static class GUI
	{
		public static Color color = Color.white;
		public static int depth;

		public static void Label(Rect position, string text) { Host.AddGuiText(text); }
		public static void Label(Rect position, string text, GUIStyle style) { Host.AddGuiText(text); }
		public static void Box(Rect position, string text) { Host.AddGuiText(text); }
		public static bool Button(Rect position, string text) { Host.AddGuiText(text); return false; }
	}
}
