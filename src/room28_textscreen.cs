/*
 * Shows a text screen and picks the next room from cEgo.PreviousRoom. Coming from room 1, it shows
 * oTwoAndAHalf, fades the music and goes to room 25. Coming from room 25, it grants the
 * toBeContinued achievement, shows oToBeContinued and goes to room 29. From any other room it
 * returns to room 1. All three branches run only when gameCompleted is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class room28_textscreen : RoomScriptBase
{
	private Object_o oToBeContinued;
	private Object_o oTwoAndAHalf;
	public void DirtyStart()
	{
		base.DirtyStart();
		oToBeContinued = GameObject.Find("oToBeContinued").GetComponent<Object_o>();
		oTwoAndAHalf = GameObject.Find("oTwoAndAHalf").GetComponent<Object_o>();
	}

	public void Reset()
	{
		DirtyStart();
	}

	public override Dictionary<string, object> saveNow()
	{
		return null;
	}

	public override void loadNow(Dictionary<string, object> data)
	{
	}

	private void room_FirstLoad()
	{
		gameObject.GetComponent<Room>().HasPlayerBeenInRoom = true;
		room_AfterFadeIn();
	}

	private void room_Load()
	{
		// Room 29 follows only when the player arrives from room 25, so only that case preloads
		// it.
		if (cEgo.PreviousRoom == 25)
		{
			RoomManager.preLoadRoom(29);
		}
		GUIOff(0);
		GUIOff(1);
		cEgo.LockView(80);
	}

	private void room_AfterFadeIn()
	{
		StartCutscene();
		if (GBV._GBV.gameCompleted)
		{
			if (cEgo.PreviousRoom == 1)
			{
				Wait(30);
				oTwoAndAHalf.Visible = true;
				Wait(50);
				MusicFadeOut();
				oTwoAndAHalf.Visible = false;
				Wait(20);
				EndCutscene();
				MainScript.instance._fToB.ForceHourGlassOff();
				cEgo.ChangeRoom(25);
			}
			else if (cEgo.PreviousRoom == 25)
			{
				AddAchievement("toBeContinued");
				StopMusicInstant();
				Wait(25);
				PlayMusic(20);
				Wait(30);
				oToBeContinued.Visible = true;
				Wait(170);
				// The same object switches to graphic 38 partway through, before it is hidden.
				oToBeContinued.Graphic = 38;
				Wait(115);
				oToBeContinued.Visible = false;
				Wait(22);
				SetNextScreenTransition(eTransitionInstant);
				EndCutscene();
				MainScript.instance._fToB.ForceHourGlassOff();
				cEgo.ChangeRoom(29);
			}
			else
			{
				EndCutscene();
				MainScript.instance._fToB.ForceHourGlassOff();
				cEgo.ChangeRoom(1);
			}
		}
	}

	private void MusicFadeOut(System.Collections.Generic.List<string> pram)
	{
		if (GBV._GBV.musicSource.volume > 0f)
		{
			// At 0.01 per basic tick, a volume of 1 takes 100 ticks to reach 0, half the rate of
			// the fade in room26_dream.
			GBV._GBV.musicSource.volume -= 0.01f * (MainScript._dt / MainScript.basicTick);
		}
		else
		{
			ScriptManager._sm.stopBlocking(name);
		}
	}

	private void MusicFadeOut()
	{
		ScriptManager._sm.addScriptEventWhileFunction("MusicFadeOut", name, _dummyParam);
	}
}
