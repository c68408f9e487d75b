using UnityEngine;
using Xunit;

/// <summary>
/// The Android purchase of the full version: the billing stand-in answers cancelled unless the
/// test itself makes it answer bought.
/// </summary>
public class PurchaseTests
{
	static void StartAndroidGame()
	{
		GameHost host = OpeningTests.NewGame(OpeningTests.TempData(), RuntimePlatform.Android);
		OpeningTests.RunUntilRoom(host, 17, 600);
	}

	[Fact]
	public void AskingForThePurchaseResumesTheGameStillUnpaid()
	{
		StartAndroidGame();
		MainScript.instance.AskForAndroidIAP(true);

		Assert.Contains("purchaseProduct unlock_full_version", GoogleIAB.requests);
		Assert.False(MainScript.instance.isPaused);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(MainMenuController.instance.androidHasNotPaidIAP);
	}

	[Fact]
	public void ABoughtAnswerUnlocksTheFullVersion()
	{
		StartAndroidGame();
		GoogleIAB.answerBought = true;
		try
		{
			MainScript.instance.AskForAndroidIAP(true);
		}
		finally
		{
			GoogleIAB.answerBought = false;
		}
		Assert.False(MainScript.instance.isPaused);
		Assert.False(MainMenuController.instance.androidHasNotPaidIAP);
	}
}
