/*
 * Plays the end credits by scrolling the viewport over a tall background, then sends the player to
 * room 13.
 */
using UnityEngine;

public class room29_end_credits : RoomScriptBase
{
	public void DirtyStart()
	{
		base.DirtyStart();
	}

	private void room_FirstLoad()
	{
		gameObject.GetComponent<Room>().HasPlayerBeenInRoom = true;
		room_AfterFadeIn();
	}

	private void room_Load()
	{
		// The background is placed at y -512 and the viewport starts at 0; CameraMove then scrolls
		// until room29_ypos reaches 2166.
		GameObject.Find("sprite_bg_29").transform.position = new Vector3(0f, -512f, GameObject.Find("sprite_bg_29").transform.position.z);
		SetViewport(0f, 0f);
	}

	public void Reset()
	{
		DirtyStart();
	}

	public override System.Collections.Generic.Dictionary<string, object> saveNow()
	{
		return null;
	}

	public override void loadNow(System.Collections.Generic.Dictionary<string, object> data)
	{
	}

	private void room_AfterFadeIn()
	{
		StartCutscene(1);
		// There is a 157-tick pause before scrolling. Starting from 0, the blocking CameraMove
		// then takes about 2166 basic ticks.
		Wait(157);
		CameraMove();
		EndCutscene();
		MainScript.instance._fToB.ForceHourGlassOff();
		cEgo.ChangeRoom(13);
	}

	private void CameraMove(System.Collections.Generic.List<string> pram)
	{
		if (GBV._GBV.room29_ypos < 2166f)
		{
			SetViewport(0f, (int)GBV._GBV.room29_ypos);
			GBV._GBV.room29_ypos += 1f * (MainScript._dt / MainScript.basicTick);
		}
		else
		{
			ScriptManager._sm.stopBlocking(name);
		}
	}

	private void CameraMove()
	{
		ScriptManager._sm.addScriptEventWhileFunction("CameraMove", name, _dummyParam);
	}
}
