/*
 * Plays a timed title sequence and then sends the player to room 1. Four lettering objects slide
 * in as two pairs, each pair followed by a screen shake and a sound. A logo and a halo then fade
 * through while-function events that step shared GBV counters each call and release the script at
 * their limits. Credit and episode graphics are shown in turn.
 */
using UnityEngine;
using System.Collections.Generic;

public class room18_openingcredits : RoomScriptBase {
	Object_o oBiglogo;
	Object_o oCredit;
	Object_o oDd;
	Object_o oEpisode;
	Object_o oFes;
	Object_o oHalo;
	Object_o oMu;
	Object_o oTer;

	public void DirtyStart () {
		base.DirtyStart();
		oBiglogo = GameObject.Find("oBiglogo").GetComponent<Object_o>();
		oCredit = GameObject.Find("oCredit").GetComponent<Object_o>();
		oDd = GameObject.Find("oDd").GetComponent<Object_o>();
		oEpisode = GameObject.Find("oEpisode").GetComponent<Object_o>();
		oFes = GameObject.Find("oFes").GetComponent<Object_o>();
		oHalo = GameObject.Find("oHalo").GetComponent<Object_o>();
		oMu = GameObject.Find("oMu").GetComponent<Object_o>();
		oTer = GameObject.Find("oTer").GetComponent<Object_o>();
	}
	
	public void Reset() {
		DirtyStart();
	}
	
	void room_Load () {
		GUIOff(0);
		GUIOff(1);
	}
	
	void room_FirstLoad () {
		GetComponent<Room>().HasPlayerBeenInRoom = true;
		room_AfterFadeIn ();
	}
	
	void room_AfterFadeIn () {
		StartCutscene(1);
		PlayMusic(11);
		Wait(25);
		// Starting positions lie off the sides of the screen. oFes travels 203 pixels to 88 and
		// oTer 199 to 156, while oMu and oDd each travel 196.
		oFes.X = -115;
		oFes.Y = 73;
		oTer.X = 355;
		oTer.Y = 73;
		oMu.X = -109;
		oMu.Y = 132;
		oDd.X = 360;
		oDd.Y = 132;
		oBiglogo.Transparency = 100f;
		oHalo.Transparency = 100f;
		ObjectOn(1);
		ObjectOn(2);
		ObjectOn(3);
		ObjectOn(4);
		ObjectOn(5);
		ObjectOn(6);
		Wait(30);
		ObjectOn(0);
		Wait(85);
		oCredit.Visible = false;
		Wait(15);
		// In each pair the first move does not block and the second does, so both pieces slide at
		// once and the script resumes when the second one arrives.
		oFes.Move(88, 73, 6, eNoBlock, eAnywhere);
		oTer.Move(156, 73, 6, eBlock, eAnywhere);
		ShakeScreenBackground(5, 2, 15);
		PlaySound(38);
		oMu.Move(87, 132, 6, eNoBlock, eAnywhere);
		oDd.Move(164, 132, 6, eBlock, eAnywhere);
		ShakeScreenBackground(5, 2, 15);
		PlaySound(26);
		Wait(35);
		// Seeds the counter from the logo's current transparency of 100.
		SetVariable("GBV._GBV.room18_trans1", (int)oBiglogo.Transparency);
		// At a time ratio of 1, the counter drops by 2 per call. After 51 calls it is below zero,
		// and the next call clamps it to 0 and releases the script.
		BigLogoTransparency();
		SetVariable("GBV._GBV.room18_trans2", 100);
		// The three halo fades share room18_trans2, so their order matters. The first fades from
		// 100 to 0, the second raises it back to 25, and the third lowers it from 25 to 0.
		HaloTransparency1();
		Wait(5);
		HaloTransparency2();
		HaloTransparency3();
		Wait(22);
		ObjectOff(1);
		ObjectOff(2);
		ObjectOff(3);
		ObjectOff(4);
		ObjectOff(5);
		ObjectOff(6);
		Wait(22);
		oCredit.Graphic = 1227;
		oCredit.Visible = true;
		Wait(105);
		oCredit.Visible = false;
		oCredit.Graphic = 1228;
		oCredit.Visible = false;
		Wait(22);
		oCredit.Visible = true;
		// When the target frame rate is under 40, this credit stays up for 90 ticks instead of
		// 110.
		if (Application.targetFrameRate < 40) {
			Wait(90);	
		}
		else {
			Wait(110);
		}
		oCredit.Visible = false;
		Wait(22);
		oEpisode.Visible = true;
		Wait(22);
		oEpisode.Graphic = 2100;
		Wait(85);
		oEpisode.Visible = false;
		Wait(25);
		// The player's view is locked and the player is placed at -100,-100 in room 1 before the
		// cutscene ends.
		cEgo.LockView (80);
		cEgo.ChangeRoom(1, -100, -100);
		EndCutscene ();	
	}
	void BigLogoTransparency (List<string> pram) {
		if (GBV._GBV.room18_trans1 >= 0) {
			GBV._GBV.room18_trans1 = GBV._GBV.room18_trans1 - 2 * (MainScript._dt / MainScript.basicTick);
			oBiglogo._Transparency = GBV._GBV.room18_trans1;
		}
		else {
			oBiglogo._Transparency = 0;
			GBV._GBV.room18_trans1 = 0;
			ScriptManager._sm.stopBlocking(name);
		}
	}

	void BigLogoTransparency () {
		ScriptManager._sm.addScriptEventWhileFunction("BigLogoTransparency", name, _dummyParam);
	}
	void HaloTransparency1 (List<string> pram) {
		if (GBV._GBV.room18_trans2 >= 0) {
			GBV._GBV.room18_trans2 -= 4 * (MainScript._dt / MainScript.basicTick);
			oHalo._Transparency = GBV._GBV.room18_trans2;
		}
		else {
			GBV._GBV.room18_trans2 = 0;
			oHalo._Transparency = 0;
			ScriptManager._sm.stopBlocking(name);
		}
	}
	
	void HaloTransparency1 () {
		ScriptManager._sm.addScriptEventWhileFunction("HaloTransparency1", name, _dummyParam);
	}
	/// <summary>
	/// Counts upward, unlike the other two fades, and clamps at 25 rather than 0 when the limit is
	/// passed.
	/// </summary>
	void HaloTransparency2 (List<string> pram) {
		if (GBV._GBV.room18_trans2 <= 25) {
			GBV._GBV.room18_trans2 += 1 * (MainScript._dt / MainScript.basicTick);
			oHalo._Transparency = GBV._GBV.room18_trans2;
		}
		else {
			oHalo._Transparency = 25;
			GBV._GBV.room18_trans2 = 25;
			ScriptManager._sm.stopBlocking(name);
		}
	}
	
	void HaloTransparency2 () {
		ScriptManager._sm.addScriptEventWhileFunction("HaloTransparency2", name, _dummyParam);
	}
	void HaloTransparency3 (List<string> pram) {
		if (GBV._GBV.room18_trans2 >= 0) {
			GBV._GBV.room18_trans2 -= 1 * (MainScript._dt / MainScript.basicTick);
			oHalo._Transparency = GBV._GBV.room18_trans2;
		}
		else {
			GBV._GBV.room18_trans2 = 0;
			oHalo._Transparency = 0;
			ScriptManager._sm.stopBlocking(name);
		}
	}
	
	void HaloTransparency3 () {
		ScriptManager._sm.addScriptEventWhileFunction("HaloTransparency3", name, _dummyParam);
	}
}
