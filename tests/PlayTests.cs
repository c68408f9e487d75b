using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Playing in a room with the verb GUI on: walking by clicking the floor, the command line under
/// the cursor, and room 13's own cursor mode.
/// </summary>
public class PlayTests
{
	/// <summary>
	/// New game through the opening to room 1, then set up what room 1's script would do on entry.
	/// Room 1 has no script in the first commit, so nothing there turns the verb panel back on, and
	/// Ego stays at (-100,-100) with the opening's view locked. The test does it instead, through
	/// the script calls the GlobalScript object has as a RoomScriptBase (they queue like a room
	/// script's): panel on, view unlocked, Ego on the floor at (60,140). No room content is made up.
	/// </summary>
	static GameHost InRoom(int room, RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
	{
		GameHost host = null;
		OpeningTests.Printed(() => {
			host = OpeningTests.NewGame(OpeningTests.TempData(), platform);
			OpeningTests.RunUntilRoom(host, 18, 8000);
			OpeningTests.RunUntilRoom(host, 1, 4000);
			GlobalScript script = GameObject.Find("GlobalScript").GetComponent<GlobalScript>();
			if (room != 1)
			{
				script.cEgo.ChangeRoom(room, 60, 140);
				OpeningTests.RunUntilRoom(host, room, 400);
			}
			script.GUIOn(0);
			script.GUIOn(1);
			script.cEgo.UnlockView();
			script.cEgo.x = 60;
			script.cEgo.y = 140;
			host.Run("wait 40");
		});
		Assert.Equal(new Vector2(60, 140), new Vector2(GBV.cEgo.X, GBV.cEgo.Y));
		return host;
	}

	static string CommandLine()
	{
		return GameObject.Find("font_ui_font").GetComponent<exSpriteFont>().text;
	}

	/// <summary>
	/// Walks Ego to the click, frame by frame, and returns where he stood in each frame.
	/// </summary>
	static List<Vector2> ClickAndWalk(GameHost host, int x, int y)
	{
		List<Vector2> steps = new List<Vector2>();
		OpeningTests.Printed(() => {
			// The cursor runs before the GUI in a frame: move first, then click.
			host.Run("move " + x + " " + y);
			host.Run("click " + x + " " + y);
			for (int i = 0; i < 400 && (GBV.cEgo.Moving || steps.Count == 0); i++)
			{
				host.Run("wait 1");
				steps.Add(new Vector2(GBV.cEgo.X, GBV.cEgo.Y));
			}
		});
		Assert.False(GBV.cEgo.Moving);
		return steps;
	}

	static void AssertOnFloor(List<Vector2> steps)
	{
		int[,] table = GBV._GBV._rm.getCurrentRoom()._pixelTable;
		foreach (Vector2 p in steps)
			Assert.True(table[(int)p.x, (int)p.y] == 1, "Ego stepped off the walkable area at " + p);
	}

	[Theory]
	[InlineData(RuntimePlatform.WindowsPlayer, 140)]
	// On Android the command line sits on top and the camera shows the room 8 pixels lower.
	[InlineData(RuntimePlatform.Android, 132)]
	public void ClickingTheFloorOfRoom1WalksEgoThereOnWalkableGround(RuntimePlatform platform, int roomY)
	{
		GameHost host = InRoom(1, platform);

		List<Vector2> steps = ClickAndWalk(host, 300, 420);
		Assert.True(steps.Count > 10, "Ego should walk, not jump");
		Assert.Equal(new Vector2(100, roomY), steps[steps.Count - 1]);
		AssertOnFloor(steps);

		// A click on the wall above the floor: the path ends on the floor below it.
		steps = ClickAndWalk(host, 600, 200);
		Vector2 end = steps[steps.Count - 1];
		Assert.Equal(200, end.x);
		Assert.InRange(end.y, 120, 130);
		AssertOnFloor(steps);
	}

	[Fact]
	public void HoveringACommandShowsItOnTheCommandLine()
	{
		GameHost host = InRoom(1);
		// Something for the inventory to show (test setup, as the missing room 1 script would).
		GameObject.Find("GlobalScript").GetComponent<GlobalScript>().cEgo.AddInventory(GameObject.Find("iShoppingList").GetComponent<Item>());
		CommandItem lookAt = GameObject.Find("LookAt").GetComponent<CommandItem>();

		// Hovering a verb lights its button; the line keeps the chosen command.
		host.Run("move 217 550");
		host.Run("wait 1");
		Assert.Equal("Walk to", CommandLine());
		Assert.Same(lookAt.highlightTex, lookAt.renderer.material.mainTexture);

		host.Run("click 217 550");
		host.Run("wait 1");
		Assert.Equal("Look at", CommandLine());
		Assert.Same(lookAt.selectedTex, lookAt.renderer.material.mainTexture);

		// The first inventory slot under the cursor names the thing.
		host.Run("move 489 562");
		host.Run("wait 10");
		Assert.Equal("Look at Shopping list", CommandLine());
	}

	[Fact]
	public void ChangeRoomShowsTheRoomAskedForThoughAnotherWasPreloaded()
	{
		GameHost host = InRoom(1);
		RoomManager.preLoadRoom(20);
		OpeningTests.Printed(() => {
			GBV.cEgo.ChangeRoom(13, 60, 140);
			OpeningTests.RunUntilRoom(host, 13, 400);
		});
		Assert.Equal(13, GBV._GBV._rm.getCurrentRoom().Number);
	}

	[Fact]
	public void ScriptFadeInBlacksTheScreenAndHoldsIt()
	{
		GameHost host = InRoom(1);
		FadeToBlack fade = MainScript.instance._fToB;
		ScriptManager._sm.addScriptEvent("FadeIn", fade.name, new List<string> { "30" }, true);
		OpeningTests.Printed(() => host.Run("wait 40"));
		Assert.True(fade._forfunctionWait);
		Assert.True(fade.renderer.enabled);
		Dictionary<string, object> values = (Dictionary<string, object>)typeof(Material).GetField("values", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fade.renderer.material);
		Assert.True((float)values["_Alpha"] >= 1f);
	}

	[Fact]
	public void InRoom13AFloorClickDoesNotWalk()
	{
		// Until Hiccup has passed out, Cursor runs room 13's own mode: a click on the floor only
		// tells the room (noNeedToGetUp).
		GameHost host = InRoom(13);
		Assert.False(GBV._GBV.isHiccupPassedOut);
		List<Vector2> steps = ClickAndWalk(host, 300, 420);
		Assert.Equal(new Vector2(60, 140), steps[steps.Count - 1]);
	}
}
