using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Dialogs 7, 8 and 9 started through their scripts' public StartDialog() in room 1; option lines
/// are picked with the cursor on the option strip (rows 426, 456, 486 of the 960x600 screen).
/// </summary>
public class DialogTests
{
	/// <summary>A new game run on to room 1, and a dialog script to reach the dialogs through.</summary>
	static GameHost InRoom1(out RoomScriptBase script)
	{
		GameHost host = OpeningTests.NewGame(OpeningTests.TempData());
		OpeningTests.RunUntilRoom(host, 18, 8000);
		OpeningTests.RunUntilRoom(host, 1, 4000);
		script = GameObject.Find("dPharmacist").GetComponent<RoomScriptBase>();
		return host;
	}

	/// <summary>Runs frames until the condition holds; fails after max frames.</summary>
	static void RunUntil(GameHost host, Func<bool> condition, int max, string what)
	{
		for (int i = 0; i < max && !condition(); i++)
			host.Run("wait 1");
		Assert.True(condition(), what);
	}

	/// <summary>The texts of the option lines on show, top to bottom.</summary>
	static List<string> ShownOptions()
	{
		List<string> texts = new List<string>();
		foreach (Transform t in GBV._GBV._gui._dialogManager.transform)
			if (t.gameObject.activeInHierarchy && t.GetComponent<DialogLine>() != null)
				texts.Add(t.GetComponent<exSpriteFont>().text);
		return texts;
	}

	static bool Closed()
	{
		Gui gui = GBV._GBV._gui;
		return !gui.showingDialogs && gui.showingAdventureGUI && gui._dialogManager._activeDialog == null;
	}

	[Fact]
	public void Dialog9RunsItsOnlyOptionAndGivesTheShoppingList()
	{
		RoomScriptBase script = null;
		GameHost host = null;
		OpeningTests.Printed(() => {
			host = InRoom1(out script);
			script.dManinblack3.StartDialog();
			host.Run("wait 2");
			Assert.True(GBV._GBV._gui.showingDialogs);
			// One option on: DialogManager runs it at once, without a menu.
			RunUntil(host, Closed, 8000, "dialog 9 did not close");
		});
		Assert.True(GBV.cEgo.HasInventory(script.iShoppingList));
		Assert.Equal("Lance", script.cLance.RealName);
		Assert.Equal(1, GBV._GBV.timesTalkedWithBob);
		Assert.Empty(ShownOptions());
		Assert.True(GameObject.Find("sprite_guibase") != null);
	}

	[Fact]
	public void PharmacistOptionsAreRebuiltAfterEachPickedOption()
	{
		GameHost host = null;
		OpeningTests.Printed(() => {
			RoomScriptBase script;
			host = InRoom1(out script);
			script.dPharmacist.StartDialog();
			// Only option 1 is on at first, so it plays at once; it turns on 2, 4 and 10.
			RunUntil(host, () => ShownOptions().Count > 0, 2000, "no options after option 1");
			Assert.Equal(new[] { "Option 2", "Option 4", "Option 10" }, ShownOptions());
			Assert.Equal("Doug", script.cPharm.RealName);
			host.Run("move 300 456");
			host.Run("click 300 456");
			Assert.Empty(ShownOptions());
			RunUntil(host, () => ShownOptions().Count > 0, 2000, "no options after option 4");
		});
		Assert.Equal(new[] { "Option 2", "Option 5", "Option 11" }, ShownOptions());
		Assert.True(GBV._GBV._gui.showingDialogs);
	}

	[Fact]
	public void Dialog8GoesToMissingDialog1AndCloses()
	{
		GameHost host = null;
		List<string> lines = OpeningTests.Printed(() => {
			RoomScriptBase script;
			host = InRoom1(out script);
			script.dMeanguy2.StartDialog();
			host.Run("wait 2");
			Assert.True(GBV._GBV._gui.showingDialogs);
			RunUntil(host, Closed, 4000, "dialog 8 did not close");
		});
		Assert.Contains("text font_cMeanie: Shut yer yapper.", lines);
		Assert.False(ScriptManager._sm._insideCutscene);
		Assert.True(GBV._GBV._gui.canClickOnWorld());
	}
}
