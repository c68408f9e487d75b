// Stands in for the Unity engine's Coroutine: yield null (or any value) waits a frame, yield a Coroutine waits for its end; draws nothing.
using System.Collections;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		private readonly IEnumerator routine;
		private object wait;
		internal readonly MonoBehaviour owner;
		internal bool done;

		internal Coroutine(IEnumerator routine, MonoBehaviour owner)
		{
			this.routine = routine;
			this.owner = owner;
		}

		internal void Step()
		{
			Coroutine inner = wait as Coroutine;
			if (done || (object)inner != null && !inner.done)
				return;
			if (routine.MoveNext())
				wait = routine.Current;
			else
				done = true;
		}
	}
}
