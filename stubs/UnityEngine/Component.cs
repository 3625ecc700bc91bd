// Stands in for UnityEngine.Component, Behaviour and MonoBehaviour (coroutines and invokes run in Host).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken;   // Awake has run
		internal bool m_Live;     // OnEnable has run and OnDisable has not: awake, enabled, active in hierarchy
		internal bool m_Started;

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return m_GameObject?.m_Transform; } }

		public override string name
		{
			get { return m_GameObject != null ? m_GameObject.name : base.name; }
			set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
		}

		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		// What this component shows on the screen, for Host.Dump (null: nothing).
		public virtual string DumpText() { return null; }

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }

		// Unity 4 shortcuts
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled == value) return; m_Enabled = value; Host.Refresh(this); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return Host.StartCoroutine(this, methodName, null, false); }

		public Coroutine StartCoroutine(string methodName, object value) { return Host.StartCoroutine(this, methodName, value, true); }

		public void StopCoroutine(string methodName) { Host.StopCoroutines(this, co => co.m_MethodName == methodName); }

		public void StopCoroutine(IEnumerator routine) { Host.StopCoroutines(this, co => co.m_Routine == routine); }

		public void StopCoroutine(Coroutine routine) { Host.StopCoroutines(this, co => co == routine); }

		public void StopAllCoroutines() { Host.StopCoroutines(this, co => true); }

		public void Invoke(string methodName, float time) { Host.Invoke(this, methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.Invoke(this, methodName, time, repeatRate); }

		public void CancelInvoke() { Host.CancelInvoke(this, null); }

		public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }
	}
}
