using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	[Fact]
	public void OptionChangedInMenuIsSavedToSettingsFile()
	{
		string data = Path.Combine(Path.GetTempPath(), "menu-test-" + Path.GetRandomFileName());
		Application.persistentDataPath = data;
		GameHost host = new GameHost(RuntimePlatform.WindowsPlayer);

		// The splash screens last 10 s; then Main shows its Options button.
		OpeningTests.Run(host, "wait 440");
		Assert.Contains(Player.DrawList, l => l.StartsWith("texture buttons 310.5,360,"));
		// Options, switch the music off, OK.
		OpeningTests.Run(host, "click 480 408", "wait 30", "click 694 351", "wait 5", "click 304 543", "wait 30");

		XmlDocument doc = new XmlDocument();
		doc.Load(Path.Combine(data, "fester.xml"));
		Assert.Equal("False", doc.SelectSingleNode("Settings/GameSettings").Attributes["Music"].Value);

		// The next start reads it back.
		host = new GameHost(RuntimePlatform.WindowsPlayer);
		OpeningTests.Run(host, "wait 1");
		Assert.False(MainMenuController.instance.optionMusic);
		Application.persistentDataPath = null;
		Directory.Delete(data, true);
	}
}
