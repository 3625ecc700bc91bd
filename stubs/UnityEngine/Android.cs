// Stands in for the Android Java bridge: a device that records every call as "method(arg,...)" in Calls and prints it on standard error.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		// Every Call made on any Java object, oldest first.
		public static readonly List<string> Calls = new List<string>();

		public AndroidJavaObject(string className, params object[] args) { }

		static void Record(string methodName, object[] args)
		{
			Calls.Add(methodName + "(" + string.Join(",", Array.ConvertAll(args ?? new object[0], a => a == null ? "null" : a.ToString())) + ")");
			Console.Error.WriteLine("[android] " + Calls[Calls.Count - 1]);
			if (methodName == "Back_KEY") Host.QuitRequested = true;
		}

		public void Call(string methodName, params object[] args) { Record(methodName, args); }
		public void Dispose() { }
	}
}
