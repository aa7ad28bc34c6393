// Stand-in for the Unity engine (UnityEngine): MonoBehaviour with coroutines; messages are sent by the Engine loop.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, isOn, started, pending;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(routine);
			coroutines.Add(co);
			Engine.Step(this, co);
			return co;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in coroutines) co.done = true;
			coroutines.Clear();
		}
	}

	public sealed class Coroutine
	{
		internal readonly IEnumerator routine;
		internal object wait;
		internal int frame;
		internal bool done;
		internal Coroutine(IEnumerator routine) { this.routine = routine; }

		internal bool Ready(int frameCount)
		{
			if (wait == null) return frame < frameCount;
			AsyncOperation op = wait as AsyncOperation;
			if (op != null) return op.isDone;
			Coroutine inner = wait as Coroutine;
			if (inner != null) return inner.done;
			// Any other yielded value resumes at once, even in the same frame; Unity waits a
			// frame, or the time of a WaitForSeconds.
			return true;
		}
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}
}
