/*
 * Plays the campfire cutscene and then sends the player to room 28. room_Load places the two
 * background layers, the black cover and both seated characters, and starts the looping campfire,
 * Martha and star animations. room_AfterFadeIn then runs a fixed script of waits, sounds,
 * animations and spoken lines. Each timed effect is a pair of methods: the parameterless one
 * registers its list-taking namesake with ScriptManager. That namesake runs on each tick against a
 * shared GBV value and calls stopBlocking when it reaches its target. The object fields are set
 * only in DirtyStart, so DirtyStart must run before room_Load uses them.
 */
using UnityEngine;

public class room25_campfire : RoomScriptBase
{
	private Object_o oBlackScreen;
	private Object_o oCampfire;
	private Object_o oIndians;
	private Object_o oMartha;
	private Object_o oShootingStar;
	private Object_o oStars1;
	private Object_o oStars2;
	private Object_o oStars3;
	private Object_o oStars4;
	/// <summary>
	/// GameObject.Find returns null when no active object has the given name, so a renamed or
	/// disabled scene object makes the GetComponent call here throw.
	/// </summary>
	public void DirtyStart()
	{
		base.DirtyStart();
		oBlackScreen = GameObject.Find("oBlackScreen").GetComponent<Object_o>();
		oCampfire = GameObject.Find("oCampfire").GetComponent<Object_o>();
		oIndians = GameObject.Find("oIndians").GetComponent<Object_o>();
		oMartha = GameObject.Find("oMartha").GetComponent<Object_o>();
		oShootingStar = GameObject.Find("oShootingStar").GetComponent<Object_o>();
		oStars1 = GameObject.Find("oStars1").GetComponent<Object_o>();
		oStars2 = GameObject.Find("oStars2").GetComponent<Object_o>();
		oStars3 = GameObject.Find("oStars3").GetComponent<Object_o>();
		oStars4 = GameObject.Find("oStars4").GetComponent<Object_o>();
	}

	public void Reset()
	{
		DirtyStart();
	}

	private void room_FirstLoad()
	{
		// The visited flag is set before the cutscene runs, because room_AfterFadeIn ends by
		// leaving the room.
		gameObject.GetComponent<Room>().HasPlayerBeenInRoom = true;
		room_AfterFadeIn();
	}

	private void room_Load()
	{
		// The cutscene ends with cEgo.ChangeRoom(28), so that room is preloaded while this one
		// plays.
		RoomManager.preLoadRoom(28);
		GBV.cLance.DirtyStart();
		// Both background layers get the same y of -209, so they stay aligned while CameraMove1
		// and CameraMove2 scroll the viewport over them.
		GameObject.Find("sprite_bg_25").transform.position = new Vector3(0f, -209f, GameObject.Find("sprite_bg_25").transform.position.z);
		GameObject.Find("wb_1_campfire").transform.position = new Vector3(0f, -209f, GameObject.Find("wb_1_campfire").transform.position.z);
		oBlackScreen.X = 0;
		oBlackScreen.Y = 200;
		oBlackScreen.Transparency = 0f;
		oBlackScreen.Visible = true;
		oBlackScreen.X = 0;
		oBlackScreen.Y = 200;
		oBlackScreen.Transparency = 0f;
		oBlackScreen.Visible = true;
		// Resets the counter that ScreenFadeIn raises toward 100; it starts equal to the cover's
		// Transparency of 0.
		GBV._GBV.room25_trans = 0f;
		GUIOff(0);
		GUIOff(1);
		StopMusicInstant();
		SetViewport(0f, 0f);
		cEgo.ManualScaling = true;
		cEgo.Scaling = 100;
		cEgo.x = 175;
		cEgo.y = 354;
		cEgo.ChangeView(FESTCAMPSIT);
		cEgo.SpeechView = FESTCAMPTALK;
		cLance.dialogueOffsetYProperty = 48f;
		cLance.ChangeRoom(25);
		cLance.ManualScaling = true;
		cLance.Scaling = 100;
		cLance.x = 133;
		cLance.y = 353;
		cLance.ChangeView(BOBCAMPSIT);
		cLance.SpeechView = BOBCAMPTALK;
		cLance.SetIdleView(-1, 0);
		oMartha.SetView(MARTHACAMP);
		oMartha.Animate(0, 6, eRepeat, eNoBlock);
		oCampfire.SetView(CAMPFIRE);
		oCampfire.Animate(0, 5, eRepeat, eNoBlock);
		oStars1.SetView(STARS1, 0, 0);
		oStars1.Animate(0, 41, eRepeat, eNoBlock);
		oStars2.SetView(STARS2, 0, 0);
		oStars2.Animate(0, 39, eRepeat, eNoBlock);
		oStars3.SetView(STARS3, 0, 0);
		oStars3.Animate(0, 47, eRepeat, eNoBlock);
		oStars4.SetView(STARS4, 0, 0);
		oStars4.Animate(0, 34, eRepeat, eNoBlock);
	}

	private void ScreenFadeIn(System.Collections.Generic.List<string> pram)
	{
		// Runs only while the cover's transparency is below 100 and the music volume is below 1,
		// so whichever limit is reached first ends the fade. Each tick adds _dt/basicTick units;
		// with _dt equal to basicTick the cover needs 100 ticks.
		if (GBV._GBV.room25_trans < 100f && GBV._GBV.musicSource.volume < 1f)
		{
			GBV._GBV.room25_trans += 1f * (MainScript._dt / MainScript.basicTick);
			// The volume rises only when the music option is on. With the option off, the volume
			// does not move and the transparency alone ends the step.
			if (MainMenuController.instance.optionMusic)
			{
				GBV._GBV.musicSource.volume += 0.01f * (MainScript._dt / MainScript.basicTick);
			}
			oBlackScreen.Transparency = GBV._GBV.room25_trans;
		}
		else
		{
			ScriptManager._sm.stopBlocking(name);
		}
	}

	private void ScreenFadeIn()
	{
		// The string names the list-taking overload above, which does the work on each tick.
		ScriptManager._sm.addScriptEventWhileFunction("ScreenFadeIn", name, _dummyParam);
	}

	private void CameraMove1(System.Collections.Generic.List<string> pram)
	{
		// The viewport is set before the increment and the value is truncated. If ypos goes from
		// 179.5 to 180.5, the last SetViewport is at 179 and the next tick stops.
		if (GBV._GBV.room25_ypos < 180f)
		{
			SetViewport(0f, (int)GBV._GBV.room25_ypos);
			GBV._GBV.room25_ypos += 1f * (MainScript._dt / MainScript.basicTick);
		}
		else
		{
			ScriptManager._sm.stopBlocking(name);
		}
	}

	private void CameraMove1()
	{
		ScriptManager._sm.addScriptEventWhileFunction("CameraMove1", name, _dummyParam);
	}

	private void CameraMove2(System.Collections.Generic.List<string> pram)
	{
		// Continues from wherever CameraMove1 left room25_ypos, up to 219. Nothing in this class
		// resets the value between the two moves.
		if (GBV._GBV.room25_ypos < 219f)
		{
			SetViewport(0f, (int)GBV._GBV.room25_ypos);
			GBV._GBV.room25_ypos += 1f * (MainScript._dt / MainScript.basicTick);
		}
		else
		{
			ScriptManager._sm.stopBlocking(name);
		}
	}

	private void CameraMove2()
	{
		ScriptManager._sm.addScriptEventWhileFunction("CameraMove2", name, _dummyParam);
	}

	private void WaitForFart(System.Collections.Generic.List<string> pram)
	{
		// The wait ends only when all three fart clips are silent, so it covers whichever one was
		// just played.
		if (!GBV._GBV.aFart1.isPlaying() && !GBV._GBV.aFart2.isPlaying() && !GBV._GBV.aFart3.isPlaying())
		{
			ScriptManager._sm.stopBlocking(name);
		}
	}

	private void WaitForFart()
	{
		ScriptManager._sm.addScriptEventWhileFunction("WaitForFart", name, _dummyParam);
	}

	private void WhileFesterAnimates(System.Collections.Generic.List<string> pram)
	{
		// Blocks until the player character's current animation has finished.
		if (!cEgo.Animating)
		{
			ScriptManager._sm.stopBlocking(name);
		}
	}

	private void WhileFesterAnimates()
	{
		ScriptManager._sm.addScriptEventWhileFunction("WhileFesterAnimates", name, _dummyParam);
	}

	private void room_AfterFadeIn()
	{
		StartCutscene(1);
		SetMusicRepeat(1);
		PlayMusic(26, 0f);
		// The fade blocks until it is done, and only then is the cover hidden.
		ScreenFadeIn();
		oBlackScreen.Visible = false;
		Wait(70);
		GBV._GBV.aOwl1.Play(name);
		Wait(55);
		GBV._GBV.aOwl2.Play(name);
		Wait(60);
		oShootingStar.Visible = true;
		oShootingStar.SetView(SHOOTINGSTAR, 0, 0);
		oShootingStar.Animate(0, 3, eOnce, eBlock);
		oShootingStar.Visible = false;
		Wait(100);
		GBV._GBV.aFart1.Play(name);
		Wait(36);
		GBV._GBV.aFart_flame.Play(name);
		Wait(110);
		GBV._GBV.aFart2.Play(name);
		Wait(36);
		GBV._GBV.aFart_flame.Play(name);
		Wait(55);
		// The pan has two stages: to 180, then the non-blocking eating animation starts, then on
		// to 219 before the viewport is released.
		CameraMove1();
		cEgo.LockView(FESTCAMPEAT);
		cEgo.Animate(0, 6, eOnce, eNoBlock);
		CameraMove2();
		ReleaseViewport();
		cLance.LockView(BOBCAMPFART);
		Wait(12);
		GBV._GBV.aFart1.Play(name);
		// With sound effects off, a fixed 15-tick pause is used. Otherwise the script waits for
		// the clip itself to end. The same choice follows each later fart sound.
		if (!MainMenuController.instance.optionSFX)
		{
			Wait(15);
		}
		else
		{
			WaitForFart();
		}
		Wait(8);
		cLance.UnlockView();
		Wait(13);
		// Campfire loop 1 plays once and blocks, then loop 0 resumes repeating. This pair follows
		// each fart.
		oCampfire.Animate(1, 5, eOnce, eBlock);
		oCampfire.Animate(0, 5, eRepeat, eNoBlock);
		Wait(25);
		cLance.LockView(BOBCAMPEAT);
		cLance.Animate(0, 6, eOnce, eNoBlock);
		Wait(25);
		cEgo.Say("You know...");
		Wait(12);
		cEgo.LockView(FESTCAMPFART);
		Wait(19);
		GBV._GBV.aFart3.Play(name);
		if (!MainMenuController.instance.optionSFX)
		{
			Wait(15);
		}
		else
		{
			WaitForFart();
		}
		Wait(22);
		cEgo.UnlockView();
		oCampfire.Animate(1, 5, eOnce, eBlock);
		oCampfire.Animate(0, 5, eRepeat, eNoBlock);
		Wait(25);
		SayBg("I'm starting to think that maybe we should've taken something else with us besides beans.");
		Wait(50);
		cLance.LockView(BOBCAMPEAT);
		cLance.Animate(0, 6, eOnce, eNoBlock);
		Wait(150);
		cLance.LockView(BOBCAMPFART);
		Wait(12);
		GBV._GBV.aFart2.Play(name);
		if (!MainMenuController.instance.optionSFX)
		{
			Wait(15);
		}
		else
		{
			WaitForFart();
		}
		Wait(4);
		cLance.UnlockView();
		Wait(23);
		oCampfire.Animate(1, 5, eOnce, eBlock);
		oCampfire.Animate(0, 5, eRepeat, eNoBlock);
		cEgo.LockView(FESTCAMPEAT);
		cEgo.Animate(0, 6, eOnce, eNoBlock);
		Wait(30);
		// The eating animation was started with eNoBlock two steps earlier; this waits for it to
		// finish before Lance starts his own.
		WhileFesterAnimates();
		Wait(15);
		cLance.LockView(BOBCAMPEAT);
		cLance.Animate(0, 6, eOnce, eNoBlock);
		cEgo.Say("Like marshmallows. Or...");
		cEgo.LockView(FESTCAMPFART);
		Wait(19);
		GBV._GBV.aFart1.Play(name);
		if (!MainMenuController.instance.optionSFX)
		{
			Wait(15);
		}
		else
		{
			WaitForFart();
		}
		Wait(4);
		cEgo.UnlockView();
		Wait(10);
		oCampfire.Animate(1, 5, eOnce, eBlock);
		oCampfire.Animate(0, 5, eRepeat, eNoBlock);
		Wait(15);
		cEgo.Say("Pancakes! Pancakes are yummy.");
		cLance.SpeechView = BOBCAMPTALK;
		Wait(15);
		cLance.Say("Do you ever shut up?");
		cEgo.LockView(FESTCAMPEAT);
		cEgo.Animate(0, 6, eOnce, eNoBlock);
		Wait(15);
		cLance.Say("You're worse than my mother, for crying out loud.");
		Wait(25);
		oIndians.SetView(INDIANS);
		oIndians.Visible = true;
		GBV._GBV.aIndians_step.Play(name);
		oIndians.Animate(0, 7, eOnce, eBlock);
		cLance.LockView(BOBCAMPSURP);
		Wait(35);
		cEgo.LockView(FESTCAMPFART);
		Wait(19);
		GBV._GBV.aFart3.Play(name);
		if (!MainMenuController.instance.optionSFX)
		{
			Wait(15);
		}
		else
		{
			WaitForFart();
		}
		Wait(8);
		cEgo.UnlockView();
		Wait(12);
		oCampfire.Animate(1, 5, eOnce, eBlock);
		oCampfire.Animate(0, 5, eRepeat, eNoBlock);
		Wait(35);
		cEgo.LockView(FESTCAMPWHAT);
		Wait(35);
		cEgo.SpeechView = FESTCAMPWHATT;
		cEgo.Say("What?");
		Wait(50);
		// The cutscene ends and the hourglass is forced off before the instant switch to room 28.
		EndCutscene();
		SetNextScreenTransition(eTransitionInstant);
		MainScript.instance._fToB.ForceHourGlassOff();
		cEgo.ChangeRoom(28);
	}
}
