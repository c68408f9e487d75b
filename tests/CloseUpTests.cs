using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The inventory close-up (room 22) over room 1, opened as an item's look handler opens it.
/// </summary>
public class CloseUpTests
{
	[Fact]
	public void ShoppingListTicksTheNewGunThenClosesByItself()
	{
		List<string> lines = OpeningTests.Printed(() => OpenCloseUp(null, "lookedAtShoppingList"));
		RoomManager rm = GBV._GBV._rm;
		Object_o gunBox = rm._inventoryCloseUp.GetComponentsInChildren<Object_o>(true).First(o => o.name == "oCheckGun");
		Assert.Equal(1638, gunBox.Graphic);
		Assert.Contains("Achievement: girlyGunslinger", lines);
		Assert.Contains("sound aPencil", lines);
		Assert.False(rm.inventoryCloseUpOpen);
		Assert.Equal(1, rm.getCurrentRoom().Number);
		Assert.Equal(new Vector2(150, 150), new Vector2(GBV.cEgo.X, GBV.cEgo.Y));
	}

	[Fact]
	public void NextCloseUpShowsOnlyItsOwnGroupAndAClickOutsideClosesIt()
	{
		GameHost host = OpenCloseUp(OpenCloseUp(null, "lookedAtShoppingList"), "lookedAtFesterID");
		GameObject closeUp = GBV._GBV._rm._inventoryCloseUp;
		string[] shown = closeUp.GetComponentsInChildren<Object_o>(true).Where(o => o.Visible).Select(o => o.name).ToArray();
		Assert.Equal(new[] { "oFesterID", "oFesterIDPhoto" }, shown);
		// Room pixel (300, 5): inside the play area, on none of the close-up's objects.
		Vector3 s = Camera.main.WorldToScreenPoint(closeUp.transform.position + new Vector3(300, -5, 0));
		host.Run("click " + (int)s.x + " " + (600 - (int)s.y));
		host.Run("wait 60");
		Assert.False(GBV._GBV._rm.inventoryCloseUpOpen);
		Assert.False(closeUp.activeSelf);
	}

	[Fact]
	public void SwitchedWithoutFadeToBudsCardFestersPhotoOnItShows()
	{
		GameHost host = OpenCloseUp(OpenCloseUp(null, "lookedAtShoppingList"), "lookedAtNewspaper");
		GameObject.Find("iBudsIDCard").GetComponent<Item>().Graphic = 1598;
		GBV._GBV.lookedAtNewspaper = false;
		GBV._GBV.lookedAtBudID = true;
		GBV._GBV.changeInventoryCloseup = true;
		OpeningTests.Printed(() => host.Run("wait 40"));
		Object_o photo = GBV._GBV._rm._inventoryCloseUp.GetComponentsInChildren<Object_o>(true).First(o => o.name == "oFesterIDPhoto");
		Assert.True(photo.Visible);
		Assert.Equal(0f, photo.Transparency);
	}

	/// <summary>
	/// Opens the close-up as an item's look handler would (the flag set, Ego's place kept) and runs
	/// until its script and the fades are done. With no host, a new game is played to room 1 first,
	/// where Ego stands at (150, 150) with a gun the shopping list has not ticked yet.
	/// </summary>
	private static GameHost OpenCloseUp(GameHost host, string lookedAt)
	{
		// Until the script and the fades are done.
		void runUntilIdle()
		{
			FadeToBlack fade = MainScript.instance._fToB;
			host.Run("wait 20");
			for (int i = 0; i < 600 && (ScriptManager._sm.scriptQueue.Count > 0 || fade.fadeIn || fade.wait || fade.fadeOut); i++)
				host.Run("wait 1");
			host.Run("wait 2");
		}
		if (host == null)
		{
			host = OpeningTests.NewGame(OpeningTests.TempData());
			OpeningTests.RunUntilRoom(host, 1, 8000);
			GBV.cEgo.x = 150;
			GBV.cEgo.y = 150;
			GBV.cEgo.AddInventory(GameObject.Find("GlobalScript").GetComponent<GlobalScript>().iGun);
			GBV._GBV.hasFesterFoundGun = true;
			// The cursor's line is set in a frame with no script running, as before any item's look.
			runUntilIdle();
		}
		typeof(GBV).GetField(lookedAt).SetValue(GBV._GBV, true);
		GBV._GBV.cegoX = GBV.cEgo.X;
		GBV._GBV.cegoY = GBV.cEgo.Y;
		RoomManager.OpenInventoryCloseUp();
		runUntilIdle();
		return host;
	}
}
