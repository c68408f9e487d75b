using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Pause, save, quit to the menu and load, through the menu's buttons (README: "The pause menu").
/// </summary>
public class SaveLoadTests
{
	/// <summary>New game up to the given room; the loading screen builds the game first.</summary>
	static GameHost PlayUntilRoom(string data, RuntimePlatform platform, int room)
	{
		GameHost host = null;
		OpeningTests.Printed(() => {
			host = OpeningTests.NewGame(data, platform);
			for (int i = 0; i < 200 && !MainScript.instance; i++)
				host.Run("wait 1");
			OpeningTests.RunUntilRoom(host, room, 12000);
		});
		return host;
	}

	static Vector2 Ego()
	{
		return new Vector2(GBV.cEgo.X, GBV.cEgo.Y);
	}

	/// <summary>A save file without its SaveData line (name, id and date).</summary>
	static string State(string xml)
	{
		return Regex.Replace(xml, "<SaveData [^>]*>", "");
	}

	[Fact]
	public void GameSavedInRoom1LoadsEgoBackWhereHeStood()
	{
		string data = OpeningTests.TempData();
		GameHost host = PlayUntilRoom(data, RuntimePlatform.Android, 1);
		Assert.False(ScriptManager._sm._insideCutscene);
		// The last timer, with a target of 1 s, counts while Ego walks and stops past it.
		MainScript.instance._timers[19, 1] = 1f;
		// After the fade-in a floor click walks Ego (he enters room 1 off screen).
		OpeningTests.Printed(() => OpeningTests.Run(host, "wait 200", "move 300 360", "click 300 360", "wait 200"));
		float timer = MainScript.instance._timers[19, 0];
		Assert.True(timer > 1f);
		Vector2 saved = Ego();
		Assert.NotEqual(new Vector2(-100, -100), saved);

		// Pause, Save, the new-save slot, the on-screen keyboard: "GameSaved" shows the name.
		OpeningTests.Run(host, "key ESC", "wait 30", "click 395 303", "wait 30", "click 426 153", "wait 5", "type Porch", "wait 30");
		Assert.Contains(Player.DrawList, l => l.StartsWith("box ") && l.EndsWith(": \"Porch\""));
		string file = Directory.GetFiles(Path.Combine(data, "SaveGames")).Single(f => !f.EndsWith("SaveFile0.xml"));
		string savedXml = File.ReadAllText(file);
		Assert.Contains("Name=\"Porch\"", savedXml);
		Assert.Contains("<timer19 tm1=\"" + timer + "\" tm2=\"1\" />", savedXml);
		// OK goes back to the game.
		OpeningTests.Run(host, "click 480 543", "wait 30");
		Assert.False(MainScript.instance.isPaused);
		OpeningTests.Printed(() => OpeningTests.Run(host, "move 200 300", "click 200 300", "wait 200"));
		Assert.NotEqual(saved, Ego());

		// No menu button quits to the menu: the game itself calls MainScript.QuitTheGame.
		MainScript.instance.QuitTheGame();
		OpeningTests.Run(host, "wait 30");
		Assert.False(MainScript.instance);
		// Main's Load, then the save's row (row 1 is the auto-save).
		OpeningTests.Printed(() => OpeningTests.Run(host, "click 568 303", "wait 30", "click 300 249", "wait 150"));
		Assert.Equal(1, RoomManager.ActiveRoom);
		Assert.Equal(saved, Ego());
		Assert.Equal(timer, MainScript.instance._timers[19, 0]);
		Assert.False(MainScript.instance.isPaused);

		// Saved again at once, the loaded game writes the state it was loaded from (SaveFile0.xml,
		// the auto-save, is written with every save).
		OpeningTests.Run(host, "key ESC", "wait 30", "click 395 303", "wait 30", "click 426 249", "wait 5", "type Again", "wait 30");
		Assert.Equal(State(savedXml), State(File.ReadAllText(Path.Combine(data, "SaveGames", "SaveFile0.xml"))));
		Application.persistentDataPath = null;
		Directory.Delete(data, true);
	}

	[Fact]
	public void DesktopSaveTakesTheTypedName()
	{
		string data = OpeningTests.TempData();
		GameHost host = PlayUntilRoom(data, RuntimePlatform.WindowsPlayer, 1);
		// Pause, Save, the new-save slot, then the name typed with Return.
		OpeningTests.Run(host, "wait 200", "key ESC", "wait 30", "click 395 303", "wait 30", "click 426 153", "wait 5", "type Porch", "wait 30");
		Assert.Contains(Player.DrawList, l => l.StartsWith("box ") && l.EndsWith(": \"Porch\""));
		string file = Directory.GetFiles(Path.Combine(data, "SaveGames")).Single(f => !f.EndsWith("SaveFile0.xml"));
		Assert.Contains("Name=\"Porch\"", File.ReadAllText(file));
		Application.persistentDataPath = null;
		Directory.Delete(data, true);
	}

	[Fact]
	public void SaveIsRefusedDuringTheRoom17Cutscene()
	{
		string data = OpeningTests.TempData();
		GameHost host = PlayUntilRoom(data, RuntimePlatform.WindowsPlayer, 17);
		FadeToBlack fade = MainScript.instance._fToB;
		for (int i = 0; i < 2000 && !(ScriptManager._sm._insideCutscene && !fade.fadeIn && !fade.wait && !fade.fadeOut); i++)
			host.Run("wait 1");
		Assert.True(ScriptManager._sm._insideCutscene);

		OpeningTests.Run(host, "key ESC", "wait 30", "click 395 303", "wait 30");
		string screen = (string)typeof(MainMenuController).GetField("currentState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MainMenuController.instance);
		Assert.Equal("CannotSave", screen);
		Assert.False(Directory.Exists(Path.Combine(data, "SaveGames")));
		// Back, then Continue resumes the cutscene.
		OpeningTests.Run(host, "click 480 543", "wait 30", "click 480 93", "wait 5");
		Assert.False(MainScript.instance.isPaused);
		Application.persistentDataPath = null;
		Directory.Delete(data, true);
	}

	[Fact]
	public void LoadListOfANewStartBeginsWithTheAutoSaveThenTheSavesByID()
	{
		string data = OpeningTests.TempData();
		string saves = Path.Combine(data, "SaveGames");
		Directory.CreateDirectory(saves);
		File.WriteAllText(Path.Combine(saves, "SaveFile0.xml"), "<SaveData ID=\"0\" Name=\"-- AUTO-SAVE --\" />");
		foreach (string n in new[] { "A", "B", "C", "D" })
		{
			string id = "26120" + (n[0] - 'A' + 1) + "000000";
			File.WriteAllText(Path.Combine(saves, "SaveFile" + id + ".xml"), "<SaveData ID=\"" + id + "\" Name=\"" + n + "\" />");
		}
		Application.persistentDataPath = data;
		GameHost host = new GameHost(RuntimePlatform.Android);

		// Main's Load shows the last four entries; scrolled up, entry 0 heads the list, unnumbered.
		OpeningTests.Run(host, "wait 440", "click 568 303", "wait 30");
		Assert.Equal(new[] { "1: A", "2: B", "3: C", "4: D" }, Labels());
		OpeningTests.Run(host, "move 816 201", "click 816 201", "wait 5");
		Assert.Equal(new[] { "-- AUTO-SAVE --", "1: A", "2: B", "3: C" }, Labels());
		Application.persistentDataPath = null;
		Directory.Delete(data, true);
	}

	static string[] Labels()
	{
		return Player.DrawList.Where(l => l.StartsWith("label ")).Select(l => l.Substring(l.IndexOf(": ") + 2)).ToArray();
	}
}
