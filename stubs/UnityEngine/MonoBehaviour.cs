// Stands in for the Unity engine's MonoBehaviour: the base of the game's scripts, driven by Player.Frame(); draws nothing.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		/// <summary>Runs the routine up to its first yield now, then a step a frame (after Update) while the object is active.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(routine, this);
			c.Step();
			if (!c.done)
				Player.coroutines.Add(c);
			return c;
		}

		public static void print(object message) { Debug.Log(message); }
	}
}
