using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// New game from the Main screen, through room 27 and the opening cutscenes of rooms 17 and 18.
/// </summary>
public class OpeningTests
{
	/// <summary>Starts the scene, clicks New Game on Main and returns the host.</summary>
	public static GameHost NewGame(string data, RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
	{
		Application.persistentDataPath = data;
		GameHost host = new GameHost(platform);
		Assert.True(host.Run("wait 440"));
		Assert.True(host.Run("click 480 198"));
		return host;
	}

	/// <summary>Runs host commands, each of which must leave the program running.</summary>
	public static void Run(GameHost host, params string[] lines)
	{
		foreach (string line in lines)
			Assert.True(host.Run(line), line);
	}

	/// <summary>Runs frames until the room is active; fails after the given number of frames.</summary>
	internal static void RunUntilRoom(GameHost host, int room, int frames, Action eachFrame = null)
	{
		for (int i = 0; i < frames && !(MainScript.instance && MainScript.instance._rm && MainScript.instance._rm._activeroom && MainScript.instance._rm.getCurrentRoom().Number == room); i++)
		{
			host.Run("wait 1");
			if (eachFrame != null)
				eachFrame();
		}
		Assert.Equal(room, RoomManager.ActiveRoom);
	}

	/// <summary>Runs the action and returns what it printed, a line each.</summary>
	public static List<string> Printed(Action action)
	{
		StringWriter console = new StringWriter();
		TextWriter old = Console.Out;
		Console.SetOut(console);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(old);
		}
		return console.ToString().Split('\n').Select(l => l.TrimEnd('\r')).ToList();
	}

	public static string TempData()
	{
		return Path.Combine(Path.GetTempPath(), "game-test-" + Path.GetRandomFileName());
	}

	[Fact]
	public void GameThatStartsInACutsceneRunsWithTheCursorHidden()
	{
		Printed(() => {
			GameHost host = NewGame(TempData());
			for (int i = 0; i < 200 && !MainScript.instance; i++)
				host.Run("wait 1");
			// A cutscene begun before the cursor's first update, as a room's StartCutscene would.
			ScriptManager._sm._insideCutscene = true;
			Run(host, "wait 100");
		});
	}

	[Fact]
	public void NewGameFadesFromRoom27ToRoom17()
	{
		bool sawRoom27 = false;
		GameHost host = null;
		List<string> lines = Printed(() => {
			host = NewGame(TempData());
			RunUntilRoom(host, 17, 600, () => sawRoom27 |= RoomManager.ActiveRoom == 27);
		});
		Assert.True(sawRoom27);
		Assert.Contains("text font_ui_font: Walk to", lines);
		// room_AfterFadeIn's cutscene shows the title card.
		Object_o title = GameObject.Find("oThisGame").GetComponent<Object_o>();
		for (int i = 0; i < 300 && !title.Visible; i++)
			host.Run("wait 1");
		Assert.True(title.Visible);
	}

	[Fact]
	public void Room17CutsceneShowsItsLinesInOrderThenRoom18()
	{
		List<string> lines = Printed(() => RunUntilRoom(NewGame(TempData()), 18, 8000));
		string[] expected = {
			"text font_cFestersdog: BARK!",
			"text font_cEgo: *SNORT*",
			"text font_cEgo: Oh, shut yer yapper!",
			"text font_cEgo: Doggone mutt.",
			"text font_cEgo: Well, I'll be damned...",
			"text font_cBigfester: \"Dear brother,\"",
			"text font_cMartha: ?",
		};
		int at = 0;
		foreach (string e in expected)
		{
			at = lines.IndexOf(e, at);
			Assert.True(at >= 0, "missing or out of order: " + e);
		}
		Assert.Contains("sound 5", lines);
	}

	[Fact]
	public void Room18MovesTheTitleHalvesThenSendsEgoToRoom1()
	{
		GameHost host = NewGame(TempData());
		RunUntilRoom(host, 18, 8000);
		Dictionary<string, Vector2> last = new Dictionary<string, Vector2>();
		string[] halves = { "oFes", "oTer", "oMu", "oDd" };
		RunUntilRoom(host, 1, 4000, () => {
			foreach (string n in halves)
			{
				GameObject o = GameObject.Find(n);
				if (o != null)
					last[n] = new Vector2(o.GetComponent<Object_o>().X, o.GetComponent<Object_o>().Y);
			}
		});
		Assert.Equal(new Vector2(88, 73), last["oFes"]);
		Assert.Equal(new Vector2(156, 73), last["oTer"]);
		Assert.Equal(new Vector2(87, 132), last["oMu"]);
		Assert.Equal(new Vector2(164, 132), last["oDd"]);
	}
}
