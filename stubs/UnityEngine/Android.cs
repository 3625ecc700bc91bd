// Stands in for the Android Java bridge: a device that records every call as "method(arg,...)" in Calls and prints it on standard error.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		// Every Call/CallStatic made on any Java object, oldest first.
		public static readonly List<string> Calls = new List<string>();

		public string className { get; private set; }

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		static void Record(string methodName, object[] args)
		{
			Calls.Add(methodName + "(" + string.Join(",", Array.ConvertAll(args ?? new object[0], a => a == null ? "null" : a.ToString())) + ")");
			Console.Error.WriteLine("[android] " + Calls[Calls.Count - 1]);
			if (methodName == "Back_KEY") Host.QuitRequested = true;
		}

		static T Result<T>()
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("java.lang.Object");
			if (typeof(T) == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass("java.lang.Class");
			return default(T);
		}

		public void Call(string methodName, params object[] args) { Record(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return Result<T>(); }
		public T Get<T>(string fieldName) { return Result<T>(); }
		public void Set<T>(string fieldName, T value) { }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
