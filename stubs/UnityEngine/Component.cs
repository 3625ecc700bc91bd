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

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

		// Unity 4 shortcuts
		public Collider collider { get { return GetComponent<Collider>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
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

		public void StopAllCoroutines() { Host.StopCoroutines(this, co => true); }

		public void Invoke(string methodName, float time) { Host.Invoke(this, methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.Invoke(this, methodName, time, repeatRate); }

		public void CancelInvoke() { Host.CancelInvoke(this); }
	}
}
