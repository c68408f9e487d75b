/*
 * Runs a one-time scripted scene and then sends the player to room 18. The first visit marks the
 * room as seen and runs one long sequence of animations, dialogue and waits. Meanwhile
 * repeatedly_execute_always watches character views, loops and frames to add the snore text, bark
 * sounds, the boot landing and the dog's exit, with GBV flags keeping the one-shot effects to a
 * single firing. Helpers come in pairs: the no-argument overload queues a named event with
 * ScriptManager, and the List<string> overload of the same name is its body. DirtyStart must fill
 * the object fields before the scene or the polling use them.
 */
using UnityEngine;
using System.Collections.Generic;

public class room17_festerhouse : RoomScriptBase {
		/// <summary>
		/// Each field is looked up by GameObject name in DirtyStart; if a named object is missing,
		/// Find returns null and the GetComponent call on it throws.
		/// </summary>
		Object_o oBigfestbg;
		Object_o oBlackScreen;
		Object_o oBootground;
		Object_o oEyes;
		Object_o oLetter;
		Object_o oMailbox;
		Object_o oSun;
		Object_o oThisGame;

	/// <summary>
	/// Base setup runs first, then each scene object is cached; the cutscene and
	/// repeatedly_execute_always use these fields with no null checks.
	/// </summary>
	public void DirtyStart () {
		base.DirtyStart();
		oBigfestbg = GameObject.Find("oBigfestbg").GetComponent<Object_o>();
		oBlackScreen = GameObject.Find("oBlackScreen").GetComponent<Object_o>();
		oBootground = GameObject.Find("oBootground").GetComponent<Object_o>();
		oEyes = GameObject.Find("oEyes").GetComponent<Object_o>();
		oLetter = GameObject.Find("oLetter").GetComponent<Object_o>();
		oMailbox = GameObject.Find("oMailbox").GetComponent<Object_o>();
		oSun = GameObject.Find("oSun").GetComponent<Object_o>();
		oThisGame = GameObject.Find("oThisGame").GetComponent<Object_o>();
		}
	
	/// <summary>
	/// Reset only repeats the lookups, which refreshes the cached references.
	/// </summary>
	public void Reset() {
		DirtyStart();
		}
	
	/// <summary>
	/// Marks the room as visited, then runs the whole scene directly from here.
	/// </summary>
	void room_FirstLoad () {
		GetComponent<Room>().HasPlayerBeenInRoom = true;
		room_AfterFadeIn ();
	}
	
	/// <summary>
	/// Preloads room 18, where the scene ends. Martha is placed at 307,137 so that her later walk
	/// to 347,137 brings her into view, and GUIs 0 and 1 are hidden for the scene.
	/// </summary>
	void room_Load () {
		RoomManager.preLoadRoom(18);
		SetMusicRepeat(0);
		cMartha.ManualScaling = true;
		cMartha.Scaling = 94;
		cMartha.ChangeRoom(17, 307, 137);
		cMartha.ChangeView(177);
		cMartha.Loop = 2;
		cMartha.SetWalkSpeed(4, 3);
		SetViewport(20, 0);
		cEgo.ManualScaling = true;
		cEgo.Scaling = 100;
		cEgo.LockView(151);
		cFestersdog.Loop = 1;
		GUIOff(0);
		GUIOff(1);
	}
	
	void room_AfterFadeIn () {
		// Steps run strictly in order: each blocking call (eBlock, Say, Wait) holds the script
		// until it finishes, while each eNoBlock call starts an action that runs alongside the
		// following steps.
		StartCutscene (1);
		Wait (30);
		oThisGame.Visible = true;
		Wait (150);
		oThisGame.Visible = false;
		Wait (50);
		oBlackScreen.Visible = false;
		PlayMusic (5);
		cEgo.IgnoreWalkbehinds = true;
		cFestersdog.IgnoreWalkbehinds = true;
		oMailbox.IgnoreWalkbehinds = true;
		oLetter.IgnoreWalkbehinds = true;
		oSun.SetView (164, 0);
		// These repeat without blocking. The player's loop 0 of view 151 is the state that
		// repeatedly_execute_always checks to show the snore text.
		oSun.Animate (0, 7, eRepeat, eNoBlock);
		cEgo.Animate (0, 6, eRepeat, eNoBlock);
		cFestersdog.Walk(272, 173, eBlock);
		cFestersdog.LockView(154);
		cFestersdog.Animate (1, 6, eOnce, eBlock);
		cFestersdog.UnlockView();
		cFestersdog.Walk (255, 166, eBlock);
		cFestersdog.LockView(155);
		cFestersdog.Animate (1, 6, eOnce, eBlock);
		cFestersdog.Animate (2, 6, eOnce, eBlock);
		cFestersdog.UnlockView();
		cFestersdog.ChangeView (156);
		cFestersdog.Walk (279, 166, eBlock);
		cFestersdog.LockView (155);
		cFestersdog.Loop = 3;
		Wait (4);
		cFestersdog.LockView(152);
		cFestersdog.x = 277;
		cFestersdog.y = 166;
		cFestersdog.Animate (3, 6, eOnce, eBlock);
		cFestersdog.Animate (4, 6, eOnce, eBlock);
		cFestersdog.Animate (2, 6, eOnce, eBlock);
		cFestersdog.Animate (2, 6, eOnce, eBlock);
		cFestersdog.Animate (5, 7, eOnce, eBlock);
		// Each call queues a reset that clears the dog's speech and sets the bark flag back to 0.
		// Without it, only the first bark frame would play a sound.
		setBarkSound();
		cEgo.SayBackground("*SNORT*");
		cEgo.Animate(1, 8, eOnce, eNoBlock);
		Wait (20);
		cFestersdog.Animate (5, 7, eOnce, eBlock);
		setBarkSound();
		cFestersdog.Animate (2, 6, eOnce, eBlock);
		cFestersdog.Animate (2, 6, eOnce, eBlock);
		cFestersdog.Animate (3, 5, eOnce, eBlock);
		cFestersdog.Animate (6, 6, eOnce, eBlock);
		setBarkSound();
		cFestersdog.Animate (6, 6, eOnce, eBlock);
		setBarkSound();
		Wait (8);
		cFestersdog.Animate (6, 6, eOnce, eBlock);
		setBarkSound();
		Wait (8);
		cFestersdog.Animate (4, 6, eOnce, eBlock);
		cFestersdog.Animate (2, 6, eOnce, eBlock);
		cEgo.ChangeView(151);
		cEgo.UnlockView();
		cEgo.SpeechViewN = 157;
		cEgo.SayBg("Oh, shut yer yapper!");
		cFestersdog.Animate (2, 4, eOnce, eBlock);
		cFestersdog.x = 275;
		cFestersdog.LockView (155);
		cFestersdog.Animate (4, 7, eOnce, eBlock);
		cFestersdog.x = 272;
		cFestersdog.Animate (5, 7, eOnce, eBlock);
		setBarkSound();
		Wait (40);
		cEgo.LockView(151);
		Wait (10);
		cFestersdog.LockView(152);
		cFestersdog.Animate (7, 4, eOnce, eBlock);
		setBarkSound();
		cFestersdog.Animate (7, 4, eOnce, eBlock);
		setBarkSound();
		cFestersdog.Animate (7, 4, eOnce, eBlock);
		setBarkSound();
		cFestersdog.LockView(155);
		cFestersdog.Loop = 5;
		cFestersdog.Frame = 1;
		cEgo.Animate(4, 5, eOnce, eBlock);
		ObjectOff(0);
		cEgo.Animate(5, 5, eOnce, eBlock);
		// The boot is dropped in at 159,128 and sent on a non-blocking walk with eAnywhere. isBoot
		// then raises the flag that makes repeatedly_execute_always swap the boot for the ground
		// object once it stops moving.
		cBoot.ChangeRoom(17, 159, 128);
		cBoot.Walk(238, 164, eNoBlock, eAnywhere);
		isBoot();
		cFestersdog.LockView(155);
		// Starting loop 6 of view 155 without blocking arms the check in repeatedly_execute_always
		// that makes the dog run off once this loop has finished.
		cFestersdog.Animate(6, 4, eOnce, eNoBlock);
		cEgo.Animate(6, 4, eOnce, eBlock);
		cEgo.Loop = 3;
		Wait (100);
		cEgo.SpeechViewN = 157;
		cEgo.Say ("Doggone mutt.");
		cEgo.SpeechViewN = VIEW4;
		Wait(15);
		cEgo.Animate (7, 11, eOnce, eBlock);
		cEgo.ManualScaling = false;
		cEgo.UnlockView();
		cEgo.x = 134;
		cEgo.y = 143;
		cEgo.ChangeView (FESTNOSHOES);
		cEgo.Loop = 0;
		Wait (15);
		cEgo.LockView (169);
		cEgo.SayBackground("*YAWN*");
		cEgo.Animate (0, 7, eOnce, eBlock);
		cEgo.UnlockView ();
		Wait (30);
		cEgo.Walk(134, 163, eBlock);
		Wait (20);
		cEgo.FaceLocation(500, 162);
		Wait (40);
		cEgo.SpeechView = FESTNOSHOEST;
		cEgo.Say ("Well, I'll be damned...");
		cFestersdog.ChangeRoom(-1);
		Wait (5);
		cEgo.ManualScaling = true;
		// The walk is non-blocking, so the camera pan below runs while the player is still
		// walking.
		cEgo.Walk(272, 165, eNoBlock);
		Wait (7);
		SetViewport(21, 0);
		// Holds the script until the shared x counter reaches 80, moving the viewport as it goes.
		CameraMove ();
		Wait (47);
		cEgo.Say ("I haven't received mail in years...");
		cEgo.Say ("Who could it be?");
		Wait (5);
		cEgo.LockView (151);
		cEgo.Animate (8, 10, eOnce, eBlock);
		oMailbox.Graphic = 1148;
		PlaySound (37);
		ObjectOn (4);
		cEgo.Animate (9, 10, eOnce, eBlock);
		ObjectOff (4);
		cEgo.Animate (10, 10, eOnce, eBlock);
		Wait (60);
		cEgo.Loop = 2;
		cEgo.SpeechViewN = 170;
		cEgo.Say ("It's from Bud, my brother!");
		cEgo.Loop = 10;
		Wait (15);
		cEgo.Loop = 2;
		cEgo.Say ("I haven't heard from him in ages...");
		cEgo.Loop = 10;
		Wait (10);
		cEgo.IgnoreWalkbehinds = false;
		// These baselines fix the draw order now that walk-behinds apply again: 155 for the player
		// and 154 for the mailbox.
		cEgo.Baseline = 155;
		oMailbox.IgnoreWalkbehinds = false;
		oMailbox.Baseline = 154;
		cBigfester.ManualScaling = true;
		cBigfester.Scaling = 100;
		oBigfestbg.Visible = true;
		oBigfestbg.SetView (172);
		oBigfestbg.Animate (0, 2, eOnce, eBlock);
		oBigfestbg.Graphic = 1159;
		cBigfester.ChangeRoom(17, 240, 167);
		cBigfester.Baseline = 195;
		cBigfester.LockView (171);
		cBigfester.Animate(0, 7, eOnce, eBlock);
		// The eyes overlay starts on loop 0. It is later switched to loop 1 and back between
		// lines, and loop 2 plays once before the overlay is hidden.
		oEyes.X = 237;
		oEyes.Y = 90;
		oEyes.Visible = true;
		oEyes.SetView (174);
		oEyes.Animate (0, 7, eRepeat, eNoBlock);
		cBigfester.Say ("\"Dear brother,\"");
		Wait (40);
		cBigfester.Say ("\"How ya been, you old coot?\"");
		Wait (10);
		cBigfester.Say ("\"Still living happily together with Martha, I assume?\"");
		Wait (30);
		cBigfester.Say ("\"I've got some great news...\"");
		Wait (20);
		cBigfester.Say ("\"...and I'm writing to you 'cause you're the only one I can trust.\"");
		Wait (30);
		oEyes.Animate (1, 7, eRepeat, eNoBlock);
		cBigfester.Say ("\"I'VE FOUND GOLD!\"");
		cBigfester.LockView (173);
		cBigfester.Frame = 4;
		Wait (40);
		cBigfester.UnlockView ();
		cBigfester.Say ("\"That's right, GOLD! Heaps of it!\"");
		Wait (10);
		cBigfester.Say ("\"There's plenty of gold for the both of us...\"");
		cBigfester.Say ("\"...just drag your butt over here and help me with the diggings!\"");
		Wait (30);
		oEyes.Animate (0, 7, eRepeat, eNoBlock);
		cBigfester.Say ("\"Meet me up at Torn Blister, the saloon in Loamsmouth.\"");
		Wait (30);
		cBigfester.Say ("\"Signed, Bud Mudd.\"");
		cBigfester.LockView (171);
		cBigfester.Loop = 1;
		oEyes.Animate (2, 7, eOnce, eBlock);
		oEyes.Visible = false;
		Wait (30);
		cEgo.Loop = 11;
		oBigfestbg.SetView (172);
		// The figure leaves the room (room -1) before the backdrop plays its closing loop 1.
		cBigfester.ChangeRoom(-1);
		oBigfestbg.Animate (1, 2, eOnce, eBlock);
		oBigfestbg.Visible = false;
		Wait (30);
		cEgo.Animate (11, 7, eOnce, eBlock);
		cEgo.LockView (176);
		cEgo.Loop = 2;
		cEgo.SpeechViewN = 175;
		Wait (30);
		cEgo.Say ("Gold, eh?");
		Wait (50);
		cEgo.FaceLocation(272, 0, eBlock);
		Wait (20);
		cEgo.FaceLocation (0, 165, eBlock);
		Wait (40);
		cEgo.Say ("Martha!");
		Wait (60);
		cEgo.FaceLocation (272, 0, eBlock);
		Wait (15);
		cEgo.FaceLocation (600, 165, eBlock);
		Wait (30);
		cEgo.Say ("Where is she?");
		Wait (20);
		cEgo.FaceLocation (272, 0, eBlock);
		Wait (35);
		cEgo.Say ("MARTHA!");
		// With eAnywhere, walkable areas do not restrict Martha's route from her load position.
		GBV._GBV.aMartha_appear.Play(name);
		cMartha.Walk (347, 137, eBlock, eAnywhere);
		Wait (10);
		cMartha.Loop = 3;
		Wait (5);
		cMartha.Loop = 2;
		Wait (5);
		cMartha.Loop = 3;
		Wait (5);
		cMartha.Loop = 2;
		Wait (15);
		cMartha.Say ("?");
		Wait (30);
		cEgo.Say ("Get your saddle on, we're heading for Loamsmouth!");
		Wait(5);
		cEgo.FaceLocation(600, 165, eBlock);
		Wait (7);
		cEgo.FaceLocation(272, 600, eBlock);
		Wait (20);
		cEgo.Say ("Why, with my orienteering skills the trip shouldn't take more than two weeks!");
		Wait (20);
		// The music stops and the cutscene ends before the instant transition. room_Leave then
		// resets the player's position, scaling, view and speech view.
		StopMusicInstant ();
		EndCutscene ();
		SetNextScreenTransition(eTransitionInstant);
		MainScript.instance._fToB.ForceHourGlassOff ();
		cEgo.ChangeRoom(18);
	}
	/// <summary>
	/// Body of the queued setBarkSound event: it clears the dog's speech text and resets the shared
	/// flag, so the next bark frame may play a sound again.
	/// </summary>
	void setBarkSound (List<string> prams) {
		cFestersdog.SayBackground(string.Empty);
		GBV._GBV.room17_barkSound = 0;
	}

	/// <summary>
	/// Does not run the body here. It queues an event named setBarkSound for this object, matching
	/// the List&lt;string&gt; overload above.
	/// </summary>
	void setBarkSound () {
		ScriptManager._sm.addScriptEvent("setBarkSound", name, _dummyParam);
	}
	
	/// <summary>
	/// Each block is keyed on a character's current state. The one-shot blocks check and set a GBV
	/// flag so their actions start only once.
	/// </summary>
	void repeatedly_execute_always () {
		// While loop 0 of view 151 cycles, frame 1 shows the snore text and frame 0 replaces it
		// with a space.
		if (cEgo.View == 151 && cEgo.Loop == 0) {
			if (cEgo.Frame == 1) {
				cEgo.SayBackground("*snore*");
			} else if (cEgo.Frame == 0) {
				cEgo.SayBackground(" ");
			}
		}
		if (cFestersdog.View == 152) {
			if (cFestersdog.Loop == 5 || cFestersdog.Loop == 6 || cFestersdog.Loop == 7) {
				if (cFestersdog.Frame == 1) {
					cFestersdog.SayBackground("BARK!");
					// The cast binds before the multiplication, so the seed is whole seconds times
					// 1000. For example, Time.time 3.7 gives a seed of 3000.
					Random.seed = (int)Time.time * 1000;
					if (GBV._GBV.room17_barkSound == 0) {
						// With int bounds the upper limit is excluded, so the values 0, 1 and 2
						// pick sounds 31, 32 and 33. Every branch sets the flag to 1, so the
						// frame-1 check plays at most one sound until setBarkSound resets it.
						int random = Random.Range (0, 3);
						if (random == 0) {
							PlaySound(31);
							GBV._GBV.room17_barkSound = 1;
						}
						else if (random == 1) {
							PlaySound(32);
							GBV._GBV.room17_barkSound = 1;
						}
						else {
							PlaySound(33);
							GBV._GBV.room17_barkSound = 1;
						}
					}
				}
			}	
		}
		// Fires once the boot has stopped and the flag is set. The flag is cleared first, so the
		// landing animation starts only once.
		if (!cBoot.Moving) {
			if (GBV._GBV.room17_isBootFlying) {
				GBV._GBV.room17_isBootFlying = false;
				cBoot.ChangeRoom(-1);
				oBootground.Visible = true;
				oBootground.SetView (168);
				oBootground.Animate (0, 5, eOnce, eNoBlock);
			}
		}
		// After the loop-6 animation finishes, the flag makes the dog start its faster run to
		// 295,173 only once.
		if (cFestersdog.View == 155 && cFestersdog.Loop == 6 && !cFestersdog.Animating) {
			if (!GBV._GBV.room17_fester_does_something_stupid) {
				GBV._GBV.room17_fester_does_something_stupid = true;
				cFestersdog.SetWalkSpeed(11, 6);
				cFestersdog.AnimationSpeed = 4f;
				cFestersdog.Loop = 2;
				cFestersdog.UnlockView();
				cFestersdog.ChangeView(156);
				cFestersdog.Walk(295, 173, eNoBlock);
			}
		}
		// For whole coordinates this means x 294–296 and y 172–174, around the end of the run. The
		// flag starts the exit walk to 394 only once.
		if (cFestersdog.x < 297 && cFestersdog.x > 293 && cFestersdog.y > 171 && cFestersdog.y < 175 && !cFestersdog.Moving) {
			if (!GBV._GBV.room17_dogLeavesScreen) {
				GBV._GBV.room17_dogLeavesScreen = true;
				cFestersdog.Walk(394, 173, eNoBlock, eAnywhere);
			}
		}
	}
	/// <summary>
	/// Body of the while-function event started by CameraMove. Each call moves the viewport to the
	/// shared x counter, and once the counter reaches 80 the call releases the blocked script.
	/// </summary>
	void CameraMove (List<string> pram) {
		if (GBV._GBV.room17_xpos < 80) {
			SetViewport((int)GBV._GBV.room17_xpos, 0);
			// The step is scaled by elapsed time over the basic tick. At a ratio of 0.5 the
			// counter gains half a pixel per call, and the int cast moves the viewport only in
			// whole pixels.
			GBV._GBV.room17_xpos += 1f * (MainScript._dt / MainScript.basicTick);
		}
		else {
			ScriptManager._sm.stopBlocking(name);
		}
	}
	void CameraMove () {
		ScriptManager._sm.addScriptEventWhileFunction ("CameraMove", name, _dummyParam);
	}	
	/// <summary>
	/// Body of the queued isBoot event. It sets the flag checked together with cBoot.Moving.
	/// </summary>
	void isBoot (List<string> pram) {
		GBV._GBV.room17_isBootFlying = true;
	}
	void isBoot () {
		ScriptManager._sm.addScriptEvent("isBoot", name, _dummyParam);
	}
	/// <summary>
	/// Puts the player off-screen at x -100 and undoes the manual scaling, locked view and speech
	/// view set during the scene.
	/// </summary>
	void room_Leave () {
		cEgo.x = -100;
		cEgo.ManualScaling = false;
		cEgo.UnlockView ();
		cEgo.SpeechViewN = VIEW4;
	}
}
