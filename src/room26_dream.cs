/*
 * Plays the dream cutscene and then sends the player to room 20, which room_Load preloads.
 * room_Load hides the GUI, starts the dream background and shows the black cover at Transparency
 * 0. room_AfterFadeIn then raises that transparency and stages the exchange with Bud, the ghost's
 * arrival and its frame-by-frame attack. Timed effects are method pairs: the parameterless one
 * registers its list-taking namesake with ScriptManager, which runs on each tick until it calls
 * stopBlocking.
 */
using System.Collections.Generic;
using UnityEngine;

public class room26_dream : RoomScriptBase
{
	private Object_o oBlackScreen;
	private Object_o oDreamBg;
	public void DirtyStart()
	{
		base.DirtyStart();
		oBlackScreen = GameObject.Find("oBlackScreen").GetComponent<Object_o>();
		oDreamBg = GameObject.Find("oDreamBg").GetComponent<Object_o>();
	}

	public void Reset()
	{
		DirtyStart();
	}

	private void room_FirstLoad()
	{
		gameObject.GetComponent<Room>().HasPlayerBeenInRoom = true;
		room_AfterFadeIn();
	}

	private void room_Load()
	{
		RoomManager.preLoadRoom(20);
		GUIOff(0);
		GUIOff(1);
		oDreamBg.SetView(500);
		oDreamBg.Animate(0, 0, eRepeat, eNoBlock);
		oBlackScreen.X = 0;
		oBlackScreen.Y = 200;
		oBlackScreen.Transparency = 0f;
		oBlackScreen.Visible = true;
		// Start value for BlackScreenTransparency, which raises it by _dt/basicTick on each tick
		// until it reaches 100.
		GBV._GBV.room26_trans = 0f;
		cEgo.x = 159;
		cEgo.y = 125;
		cEgo.LockView(FESTERLYING);
		cEgo.ManualScaling = true;
		cEgo.Scaling = 100;
	}

	private void room_AfterFadeIn()
	{
		StartCutscene(1);
		// Music plays without repeat here; repeat is set back to 1 just before the room is left.
		SetMusicRepeat(0);
		PlayMusic(12);
		BlackScreenTransparency();
		oBlackScreen.Visible = false;
		Wait(100);
		cEgo.LockView(116);
		cEgo.Animate(1, 9, eOnce, eBlock);
		cEgo.x = 158;
		cEgo.y = 104;
		cEgo.ChangeView(3);
		cEgo.PY = 20;
		cEgo.UnlockView();
		Wait(30);
		cEgo.SpeechView = SCRATCH;
		cEgo.Say("Ouch... My head.");
		Wait(40);
		cEgo.Loop = 0;
		Wait(20);
		cEgo.Loop = 2;
		Wait(40);
		cEgo.SpeechView = VIEW4;
		cEgo.Say("Where the heck am I?");
		Wait(15);
		cEgo.Loop = 0;
		Wait(15);
		cEgo.Loop = 1;
		Wait(40);
		cEgo.SpeechView = SCRATCH;
		cEgo.Say("What is this place?");
		cEgo.SpeechView = VIEW4;
		Wait(30);
		cEgo.Loop = 0;
		Wait(15);
		cEgo.Loop = 2;
		Wait(40);
		cBud.LockView(BUDAPPEAR);
		cBud.x = 77;
		cBud.y = 130;
		cBud.ChangeRoom(26);
		cBud.Animate(2, 3, eOnce, eBlock);
		cBud.UnlockView();
		cBud.PY = -6;
		cBud.PX = -1;
		Wait(35);
		cBud.Say("Fester...");
		Wait(5);
		cEgo.Say("Who's there?");
		Wait(20);
		cEgo.Say("What's going on?");
		Wait(15);
		cBud.Say("I'm over here!");
		Wait(30);
		cEgo.Say("What? I can't hear you.");
		Wait(15);
		cBud.Say("Over here, you idiot!");
		cEgo.Loop = 0;
		Wait(15);
		cEgo.Loop = 1;
		Wait(35);
		cEgo.Say("Bud... Is that you?");
		Wait(32);
		cBud.Say("Stay away from the gold, Fester...");
		Wait(25);
		cEgo.Say("Speak up! I can't hear you!");
		Wait(25);
		cBud.Say("STAY AWAY FROM THE GOLD!");
		// MusicFadeOut blocks until the volume reaches 0. At 0.02 per basic tick, a volume of 1
		// takes 50 ticks. The track is then stopped and music 13 is started.
		MusicFadeOut();
		StopMusicInstant();
		PlayMusic(13);
		GBV._GBV.aGhost_appear.Play(name);
		cGhost.LockView(GHOSTAPPEAR);
		cGhost.ManualScaling = true;
		cGhost.Scaling = 100;
		cGhost.ChangeRoom(26, 219, 111);
		cGhost.Animate(0, 3, eOnce, eBlock);
		cBud.LockView(BUDSCARED);
		cGhost.LockView(GHOSTFLOAT);
		cGhost.Animate(0, 5, eRepeat, eNoBlock);
		Wait(28);
		cBud.SpeechView = BUDSCAREDT;
		cBud.Say("FESTER! LOOK OUT!");
		Wait(28);
		cEgo.SpeechView = HANDSSPREAD;
		cEgo.Say("Still can't hear you.");
		Wait(25);
		cBud.Say("BEHIND YOU! RUN!");
		Wait(28);
		cEgo.SpeechView = HANDSSPREAD;
		cEgo.Say("Can't make out a word you're saying!");
		Wait(57);
		cEgo.SpeechView = SCRATCH;
		cEgo.Say("What's that creepy music all about?");
		cEgo.SpeechView = VIEW4;
		Wait(28);
		// The ghost is moved to x 202 only for this line and set back to 219 afterwards.
		cGhost.x = 202;
		cGhost.Say("Ahem.");
		cGhost.x = 219;
		cGhost.LockView(GHOSTFLOATMC);
		cGhost.Animate(0, 5, eRepeat, eNoBlock);
		Wait(15);
		cEgo.Loop = 0;
		Wait(10);
		cEgo.Loop = 2;
		Wait(10);
		cEgo.LockView(FESTSCARED);
		Wait(15);
		cGhost.x = 205;
		cGhost.y = 116;
		// The attack is stepped by hand through frames 0 to 5 of loop 0. Each frame raises Scaling
		// by one, from 100 to 105, with waits of 6, 5, 4, 4, 4 and 7 ticks.
		cGhost.LockViewFrame(GHOSTATTACK, 0, 0);
		StopMusicInstant();
		GBV._GBV.aGhost_attack.Play(name);
		Wait(6);
		cGhost.LockViewFrame(GHOSTATTACK, 0, 1);
		cGhost.Scaling = 101;
		Wait(5);
		cGhost.LockViewFrame(GHOSTATTACK, 0, 2);
		cGhost.Scaling = 102;
		Wait(4);
		cGhost.LockViewFrame(GHOSTATTACK, 0, 3);
		cGhost.Scaling = 103;
		Wait(4);
		cGhost.LockViewFrame(GHOSTATTACK, 0, 4);
		cGhost.Scaling = 104;
		Wait(4);
		cGhost.LockViewFrame(GHOSTATTACK, 0, 5);
		cGhost.Scaling = 105;
		Wait(7);
		SetNextScreenTransition(eTransitionInstant);
		// SilenceMusic is queued as a one-off event, not as a while-function, so it does not
		// block; it clears the music clip.
		SilenceMusic();
		SetMusicRepeat(1);
		EndCutscene();
		MainScript.instance._fToB.ForceHourGlassOff();
		cEgo.ChangeRoom(20);
	}

	private void BlackScreenTransparency(System.Collections.Generic.List<string> pram)
	{
		if (GBV._GBV.room26_trans < 100f)
		{
			GBV._GBV.room26_trans += 1f * (MainScript._dt / MainScript.basicTick);
			oBlackScreen._Transparency = GBV._GBV.room26_trans;
		}
		else
		{
			ScriptManager._sm.stopBlocking(name);
		}
	}

	private void BlackScreenTransparency()
	{
		ScriptManager._sm.addScriptEventWhileFunction("BlackScreenTransparency", name, _dummyParam);
	}

	private void MusicFadeOut(System.Collections.Generic.List<string> prams)
	{
		// At 0.02 per basic tick, a volume of 1 reaches 0 after 50 ticks, and the following tick
		// calls stopBlocking.
		if (GBV._GBV.musicSource.volume > 0f)
		{
			GBV._GBV.musicSource.volume -= 0.02f * (MainScript._dt / MainScript.basicTick);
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

	private void SilenceMusic(System.Collections.Generic.List<string> prams)
	{
		GBV._GBV.musicSource.clip = null;
	}

	private void SilenceMusic()
	{
		ScriptManager._sm.addScriptEvent("SilenceMusic", name, _dummyParam);
	}

	private void room_Leave()
	{
	}
}
