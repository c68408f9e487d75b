/*
 * Passes straight on to room 17. The GUI is hidden, the hourglass is forced off and a fade
 * transition is set before the player is moved. Save returns null and load does nothing.
 */
using System.Collections.Generic;

public class room27_gamestart : RoomScriptBase
{
	public void DirtyStart()
	{
		base.DirtyStart();
		MainScript.instance._fToB.ForceHourGlassOff();
	}

	private void room_FirstLoad()
	{
		gameObject.GetComponent<Room>().HasPlayerBeenInRoom = true;
		room_AfterFadeIn();
	}

	private void room_Load()
	{
		GUIOff(0);
		GUIOff(1);
		cEgo.LockView(80);
		MainScript.instance._fToB.ForceHourGlassOff();
		SetNextScreenTransition(eTransitionFade);
	}

	/// <summary>
	/// Calls base.DirtyStart directly, so it skips the hourglass call in this class's DirtyStart.
	/// </summary>
	public void Reset()
	{
		base.DirtyStart();
	}

	public override Dictionary<string, object> saveNow()
	{
		return null;
	}

	public override void loadNow(Dictionary<string, object> data)
	{
	}

	private void room_AfterFadeIn()
	{
		MainScript.instance._fToB.ForceHourGlassOff();
		SetNextScreenTransition(eTransitionFade);
		cEgo.ChangeRoom(17);
	}
}
