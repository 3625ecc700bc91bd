// Stands in for UnityEngine.Object: names, instantiation, destruction and Unity's "destroyed equals null" comparison.
using System;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal int m_InstanceID = ++nextId;
		internal bool m_Dead;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && m_Dead); }

		public override int GetHashCode() { return m_InstanceID; }

		internal static bool Alive(Object o) { return (object)o != null && !o.m_Dead; }

		internal Object CloneShallow()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceID = ++nextId;
			copy.m_Dead = false;
			return copy;
		}

		public static implicit operator bool(Object o) { return Alive(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool la = Alive(a), lb = Alive(b);
			if (!la || !lb) return la == lb;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static Object Instantiate(Object original) { return Host.Instantiate(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.Instantiate(original, position, rotation); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Host.Instantiate(original, null, null); }

		public static void Destroy(Object obj) { Host.Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t) { Host.Destroy(obj, t); }

		public static void DestroyObject(Object obj) { Host.Destroy(obj, 0f); }

		public static void DestroyObject(Object obj, float t) { Host.Destroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.m_DontDestroy = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = Host.FindObjectsOfType(type, true);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type) { return Host.FindObjectsOfType(type, false); }

		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
		public AddComponentMenu(string menuName, int order) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
}
