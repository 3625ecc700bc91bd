// Stands in for Unity's yield instructions: YieldInstruction, WaitForSeconds, Coroutine, AsyncOperation.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;   // set when started by name
		internal bool m_Finished, m_Stopped;
		internal object m_Waiting;      // what the last yield returned
		internal int m_ResumeFrame;
		internal double m_ResumeTime;
	}

	// A scene load started by Application.LoadLevelAsync: progress climbs to 0.9 over three frames,
	// then the scene switches at the end of the first frame in which allowSceneActivation is true.
	public class AsyncOperation : YieldInstruction
	{
		internal string m_Scene;

		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}
}
