using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The script engine's queue rules: events reach their actors in order, a blocking event holds
/// the rest until its own actor releases it, and a while-function runs every frame until then.
/// </summary>
public class ScriptManagerTests
{
	/// <summary>An actor that notes each event it gets.</summary>
	class Recorder : MonoBehaviour
	{
		public static List<string> got = new List<string>();
		public int whileCalls;
		void Say(List<string> p) { got.Add(name + " " + p[0]); }
		void Block(List<string> p) { got.Add(name + " block"); }
		void Tick(List<string> p)
		{
			if (++whileCalls == 3)
				ScriptManager._sm.stopBlocking(name);
		}
	}

	static void Frames(ScriptManager sm, int n)
	{
		for (int i = 0; i < n; i++)
			sm.UpdateScriptManager();
	}

	[Fact]
	public void BlockingEventHoldsTheQueueUntilItsActorReleasesIt()
	{
		Player.Reset();
		MainScript.instance = new GameObject("Camera").AddComponent<MainScript>();
		ScriptManager sm = new GameObject("ScriptManager").AddComponent<ScriptManager>();
		sm.DirtyStart();
		Recorder a = new GameObject("a").AddComponent<Recorder>();
		new GameObject("b").AddComponent<Recorder>();
		Recorder.got.Clear();

		sm.queue("Say", "a", false, "one");
		sm.queue("Block", "a", true);
		sm.queue("Say", "b", false, "two");
		sm.addScriptEventWhileFunction("Tick", "a", new List<string>());
		sm.queue("Say", "b", false, "three");
		Frames(sm, 5);
		Assert.Equal(new List<string> { "a one", "a block" }, Recorder.got);

		// Another actor's release does not end it; its own does.
		sm.stopBlocking("b");
		Frames(sm, 2);
		Assert.Equal(2, Recorder.got.Count);
		sm.stopBlocking("a");
		Frames(sm, 6);
		Assert.Equal(3, a.whileCalls);
		Assert.Equal(new List<string> { "a one", "a block", "b two", "b three" }, Recorder.got);
		Assert.Empty(sm.scriptQueue);
	}
}
