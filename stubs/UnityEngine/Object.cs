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

		public static bool operator ==(Object a, Object b)
		{
			bool la = Alive(a), lb = Alive(b);
			if (!la || !lb) return la == lb;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.Instantiate(original, position, rotation); }

		public static void Destroy(Object obj) { Host.Destroy(obj, 0f); }

		public static void DestroyObject(Object obj) { Host.Destroy(obj, 0f); }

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

		public static Object[] FindObjectsOfType(Type type) { return Host.FindObjectsOfType(type, false); }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// Only the one-type constructor exists in this stub, while Unity's RequireComponent also
		/// takes two or three types into further fields.
		/// </summary>
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
