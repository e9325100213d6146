// Stand-in for Unity (UnityEngine): MonoBehaviour with coroutines, and the yield instructions (WaitForSeconds, WaitForEndOfFrame, Coroutine, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartRoutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result;
			if (!EngineHost.TryCall(this, methodName, value, out result) || !(result is IEnumerator))
			{
				EngineHost.Write("Error: Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return EngineHost.StartRoutine(this, (IEnumerator)result, methodName);
		}

		public void StopCoroutine(string methodName) { EngineHost.StopRoutines(this, r => r.method == methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
		public WaitForEndOfFrame() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal EngineHost.Routine m_Run;
		internal Coroutine(EngineHost.Routine run) { m_Run = run; }
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		internal float m_Progress;
		internal AsyncOperation() { }

		/// <summary>
		/// Only progress is public here; Unity's AsyncOperation also exposes isDone,
		/// allowSceneActivation and priority.
		/// </summary>
		public float progress { get { return m_Progress; } }
	}
}
