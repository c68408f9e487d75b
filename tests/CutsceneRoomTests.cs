using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The cutscene rooms the story reaches later, each entered from room 1 by Ego's ChangeRoom as
/// the rooms before them do, play to their end and change to the next room.
/// </summary>
public class CutsceneRoomTests
{
	[Theory]
	[InlineData(25, 28)]
	[InlineData(26, 20)]
	[InlineData(28, 25)]
	[InlineData(29, 13)]
	public void RoomPlaysToItsNextRoom(int room, int next)
	{
		List<string> lines = OpeningTests.Printed(() => {
			GameHost host = EnterFromRoom1(room);
			OpeningTests.RunUntilRoom(host, next, 6000);
		});
		// Every object, character and sound the script names was found.
		Assert.DoesNotContain(lines, l => l.StartsWith("error: Script event"));
	}

	/// <summary>
	/// A new game played to room 1 until it is idle; then, with the game completed (room 28 shows
	/// its card only then), Ego's ChangeRoom to the room, run until the room is entered.
	/// </summary>
	private static GameHost EnterFromRoom1(int room)
	{
		GameHost host = OpeningTests.NewGame(OpeningTests.TempData());
		OpeningTests.RunUntilRoom(host, 1, 8000);
		FadeToBlack fade = MainScript.instance._fToB;
		for (int i = 0; i < 600 && (ScriptManager._sm.scriptQueue.Count > 0 || fade.fadeIn || fade.wait || fade.fadeOut); i++)
			host.Run("wait 1");
		GBV._GBV.gameCompleted = true;
		GBV.cEgo.ChangeRoom(room);
		OpeningTests.RunUntilRoom(host, room, 200);
		return host;
	}
}
