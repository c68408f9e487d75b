/*
 * Shows an inventory close-up screen for one of four views: a newspaper with an article and photo,
 * the player's ID card, Bud's ID card, or a shopping list with four check marks. room_Load or
 * room_innerLoad picks the view from the shared GBV lookedAt flags and shows its objects.
 * room_AfterFadeIn fades them in, and room_Leave hides everything again and clears those flags.
 * The ID-card handlers swap the two photos between cards and inventory, and record the result in
 * each card item's Graphic value, which the load methods read back. room_RepExec polls one-shot
 * GBV flags so other code can switch the view or the visible photo while the screen is open.
 */
using UnityEngine;
using System.Collections.Generic;

public class room22_inventorycloseup : RoomScriptBase {
	private Object_o oArticle;

	private Object_o oBudID;

	private Object_o oBudIDPhoto;

	private Object_o oCheckAmmo;

	private Object_o oCheckGun;

	private Object_o oCheckRide;

	private Object_o oCheckWatch;

	private GameObject _bg;

	private Object_o oFesterID;

	private Object_o oFesterIDPhoto;

	private Object_o oNewspaper;

	private Object_o oNewspaperPhoto;

	private Object_o oShoppingList;

	private exSpriteFont _myfont;

	/// <summary>
	/// Resolves each close-up object by its scene name, so a missing or renamed scene object makes
	/// GetComponent fail here. Each object is tagged objectOfRoom22. The background material alpha
	/// is set to 0 directly rather than through the queued setBgAlpha, so the background starts
	/// fully transparent.
	/// </summary>
	public void DirtyStart() {
		base.DirtyStart();
		oArticle = GameObject.Find("oArticle").GetComponent<Object_o>();
		oBudID = GameObject.Find("oBudID").GetComponent<Object_o>();
		oBudIDPhoto = GameObject.Find("oBudIDPhoto").GetComponent<Object_o>();
		oCheckAmmo = GameObject.Find("oCheckAmmo").GetComponent<Object_o>();
		oCheckGun = GameObject.Find("oCheckGun").GetComponent<Object_o>();
		oCheckRide = GameObject.Find("oCheckRide").GetComponent<Object_o>();
		oCheckWatch = GameObject.Find("oCheckWatch").GetComponent<Object_o>();
		_bg = GameObject.Find("sprite_bg_22");
		oFesterID = GameObject.Find("oFesterID").GetComponent<Object_o>();
		oFesterIDPhoto = GameObject.Find("oFesterIDPhoto").GetComponent<Object_o>();
		oNewspaper = GameObject.Find("oNewspaper").GetComponent<Object_o>();
		oNewspaperPhoto = GameObject.Find("oNewspaperPhoto").GetComponent<Object_o>();
		oShoppingList = GameObject.Find("oShoppingList").GetComponent<Object_o>();
		_myfont = cEgo.myExSpriteFont;
		_myfont.transform.position = Camera.main.transform.position;
		_myfont.transform.position = new Vector3(0f, 0f, -100f);
		oArticle.objectOfRoom22 = true;
		oBudID.objectOfRoom22 = true;
		oBudIDPhoto.objectOfRoom22 = true;
		oCheckAmmo.objectOfRoom22 = true;
		oCheckGun.objectOfRoom22 = true;
		oCheckRide.objectOfRoom22 = true;
		oCheckWatch.objectOfRoom22 = true;
		oFesterID.objectOfRoom22 = true;
		oFesterIDPhoto.objectOfRoom22 = true;
		oNewspaper.objectOfRoom22 = true;
		oNewspaperPhoto.objectOfRoom22 = true;
		oShoppingList.objectOfRoom22 = true;
		_bg.GetComponent<MeshRenderer>().material.SetFloat("_Alpha", 0f);
	}

	/// <summary>
	/// Raises the close-up by one unit only on mobile with the command line placed at the top, and
	/// otherwise puts it back at 0. X and Z keep their current values.
	/// </summary>
	private void PositionMeCorrectly() {
		float offsetY = 0f;
		if (MainMenuController.instance.isMobileDevice && MainMenuController.instance.optionCommandLineAtTop) {
			offsetY = 1f;
		}
		base.gameObject.transform.localPosition = new Vector3(base.gameObject.transform.localPosition.x, offsetY, base.gameObject.transform.localPosition.z);
	}

	/// <summary>
	/// Re-running DirtyStart looks up every scene object again and restores the background alpha to
	/// 0.
	/// </summary>
	public void Reset() {
		DirtyStart();
	}

	/// <summary>
	/// Maps object ids to look handlers. Ids 8 through 12 all share the shopping-list text, and any
	/// id not listed, such as 1, falls through to Unhandled.
	/// </summary>
	public void LookO(int id) {
		if (id == 7) {
			oBudIDPhoto_Look();
		} else if (id == 5) {
			oBudID_Look();
		} else if (id == 6) {
			oFesterIDPhoto_Look();
		} else if (id == 3) {
			oNewspaperPhoto_Look();
		} else if (id == 4) {
			oFesterID_Look();
		} else if ((id == 8 || id == 9 || id == 10) || (id == 11 || id == 12)) {
			oShoppingList_Look();
		} else if (id == 2) {
			oArticle_Look();
		} else {
			Unhandled();
		}
	}

	/// <summary>
	/// Only the two photos, ids 6 and 7, can be picked up. The cards themselves stay in place.
	/// </summary>
	public void PickUpO(int id) {
		if (id == 6) {
			oFesterIDPhoto_PickUp();
		} else if (id == 7) {
			oBudIDPhoto_PickUp();
		} else {
			Unhandled();
		}
	}

	/// <summary>
	/// Using an inventory item is handled only on the two cards (4 and 5) and the two photos (6 and
	/// 7).
	/// </summary>
	public void UseInvO(int id) {
		if (id == 5) {
			oBudID_UseInv();
		} else if (id == 4) {
			oFesterID_UseInv();
		} else if (id == 7) {
			oBudIDPhoto_UseInv();
		} else if (id == 6) {
			oFesterIDPhoto_UseInv();
		} else {
			Unhandled();
		}
	}

	/// <summary>
	/// Resets the screen to a blank state: all twelve objects are hidden and fully transparent, and
	/// the background alpha is queued back to 0. Clearing all four lookedAt flags means the next
	/// opening shows only the view whose flag is set afresh.
	/// </summary>
	private void room_Leave() {
		GBV._GBV._cursor.myRenderer.enabled = false;
		GBV._GBV._cursor.SetAppearance(Cursor.Appearance.DEFAULT_CURSOR);
		GBV.cEgo.ShutUp();
		oNewspaper.Visible = false;
		oNewspaperPhoto.Visible = false;
		oArticle.Visible = false;
		oFesterID.Visible = false;
		oFesterIDPhoto.Visible = false;
		oBudID.Visible = false;
		oBudIDPhoto.Visible = false;
		oShoppingList.Visible = false;
		oCheckAmmo.Visible = false;
		oCheckGun.Visible = false;
		oCheckRide.Visible = false;
		oCheckWatch.Visible = false;
		oNewspaper.Transparency = 100f;
		oNewspaperPhoto.Transparency = 100f;
		oArticle.Transparency = 100f;
		oFesterID.Transparency = 100f;
		oFesterIDPhoto.Transparency = 100f;
		oBudID.Transparency = 100f;
		oBudIDPhoto.Transparency = 100f;
		oShoppingList.Transparency = 100f;
		oCheckAmmo.Transparency = 100f;
		oCheckGun.Transparency = 100f;
		oCheckRide.Transparency = 100f;
		oCheckWatch.Transparency = 100f;
		setBgAlpha(0f);
		GBV._GBV.lookedAtShoppingList = false;
		GBV._GBV.lookedAtBudID = false;
		GBV._GBV.lookedAtFesterID = false;
		GBV._GBV.lookedAtNewspaper = false;
	}

	/// <summary>
	/// Only the first set flag is used, in the order newspaper, player ID, Bud ID, shopping list.
	/// On desktop each view fades in over ten steps with a Wait(0) between them. On mobile the
	/// objects appear at once at the same end values.
	/// </summary>
	private void room_AfterFadeIn() {
		if (GBV._GBV.lookedAtNewspaper) {
			if (!MainMenuController.instance.isMobileDevice) {
				// Traced: i = 1 gives Transparency 90 and a queued background value of 5; i = 10
				// gives Transparency 0 and 50, which setBgAlpha's handler turns into a material
				// alpha of 0.5.
				for (int i = 1; i < 11; i++) {
					Wait(0);
					oNewspaper.Transparency = 100 - i * 10;
					oArticle.Transparency = 100 - i * 10;
					oNewspaperPhoto.Transparency = 100 - i * 10;
					setBgAlpha(i * 5);
				}
			} else {
				oNewspaper.Transparency = 0f;
				oArticle.Transparency = 0f;
				oNewspaperPhoto.Transparency = 0f;
				setBgAlpha(50f);
			}
		} else if (GBV._GBV.lookedAtFesterID) {
			if (!MainMenuController.instance.isMobileDevice) {
				for (int j = 1; j < 11; j++) {
					Wait(0);
					oFesterID.Transparency = 100 - j * 10;
					oFesterIDPhoto.Transparency = 100 - j * 10;
					setBgAlpha(j * 5);
				}
			} else {
				oFesterID.Transparency = 0f;
				oFesterIDPhoto.Transparency = 0f;
				setBgAlpha(50f);
			}
		} else if (GBV._GBV.lookedAtBudID) {
			if (!MainMenuController.instance.isMobileDevice) {
				for (int k = 1; k < 11; k++) {
					Wait(0);
					oBudID.Transparency = 100 - k * 10;
					oBudIDPhoto.Transparency = 100 - k * 10;
					// The player's photo is faded too, because room_Load shows it on Bud's card
					// when that card's Graphic is 1598.
					oFesterIDPhoto.Transparency = 100 - k * 10;
					setBgAlpha(k * 5);
				}
			} else {
				oBudID.Transparency = 0f;
				oBudIDPhoto.Transparency = 0f;
				oFesterIDPhoto.Transparency = 0f;
				setBgAlpha(50f);
			}
		} else if (GBV._GBV.lookedAtShoppingList) {
			if (!MainMenuController.instance.isMobileDevice) {
				for (int l = 1; l < 11; l++) {
					Wait(0);
					oShoppingList.Transparency = 100 - l * 10;
					oCheckAmmo.Transparency = 100 - l * 10;
					oCheckGun.Transparency = 100 - l * 10;
					oCheckRide.Transparency = 100 - l * 10;
					oCheckWatch.Transparency = 100 - l * 10;
					setBgAlpha(l * 5);
				}
			} else {
				oShoppingList.Transparency = 0f;
				oCheckAmmo.Transparency = 0f;
				oCheckGun.Transparency = 0f;
				oCheckRide.Transparency = 0f;
				oCheckWatch.Transparency = 0f;
				setBgAlpha(50f);
			}
			// Check graphics for newly found items are held back at load, so the tick appears here
			// after the list is visible. Nothing below runs unless at least one hasFesterFound
			// flag is set.
			if (GBV._GBV.hasFesterFoundAmmo || GBV._GBV.hasFesterFoundGun || GBV._GBV.hasFesterFoundRide || GBV._GBV.hasFesterFoundWatch) {
				Wait(30);
				// Each item whose check flag is set gets its tick graphic and achievement again,
				// not only the newly found one.
				if (GBV._GBV.room22_checkAmmo) {
					oCheckAmmo.Graphic = 1639;
					GBV._GBV.room22_triggerPencilSound = true;
					AddAchievement("lockedAndLoaded");
				}
				if (GBV._GBV.room22_checkGun) {
					oCheckGun.Graphic = 1638;
					GBV._GBV.room22_triggerPencilSound = true;
					AddAchievement("girlyGunslinger");
				}
				if (GBV._GBV.room22_checkRide) {
					oCheckRide.Graphic = 1640;
					GBV._GBV.room22_triggerPencilSound = true;
					AddAchievement("riseAndShine");
				}
				if (GBV._GBV.room22_checkWatch) {
					oCheckWatch.Graphic = 1641;
					GBV._GBV.room22_triggerPencilSound = true;
					AddAchievement("gotTime");
				}
				// The shared trigger flag makes the pencil sound play once, however many items
				// were ticked above.
				if (GBV._GBV.room22_triggerPencilSound) {
					GBV._GBV.aPencil.Play(base.name);
					GBV._GBV.room22_triggerPencilSound = false;
				}
				Wait(60);
				// Clearing the found flags stops this tick-and-close sequence from repeating on
				// the next opening of the list.
				if (GBV._GBV.hasFesterFoundAmmo) {
					GBV._GBV.hasFesterFoundAmmo = false;
				}
				if (GBV._GBV.hasFesterFoundGun) {
					GBV._GBV.hasFesterFoundGun = false;
				}
				if (GBV._GBV.hasFesterFoundRide) {
					GBV._GBV.hasFesterFoundRide = false;
				}
				if (GBV._GBV.hasFesterFoundWatch) {
					GBV._GBV.hasFesterFoundWatch = false;
				}
				if (GBV._GBV.room22_checkAmmo && GBV._GBV.room22_checkGun && GBV._GBV.room22_checkRide && GBV._GBV.room22_checkWatch) {
					cEgo.Say("I'm done! I should return to Lance.");
					Wait(20);
				}
				// The close-up closes itself after the tick sequence, so the player does not click
				// out.
				RoomManager.CloseInventoryCloseUp();
			}
		}
		// Both calls run on every path, including when no lookedAt flag is set.
		MainScript.instance._fToB.ForceHourGlassOff();
		PositionMeCorrectly();
	}

	/// <summary>
	/// Derives the four shopping-list check flags from inventory and game state. These flags are
	/// only ever set to true here, never cleared. It then shows the current view's objects at
	/// Transparency 100, ready for room_AfterFadeIn to fade them in.
	/// </summary>
	private void room_Load() {
		GUIOn(0);
		GUIOn(1);
		if (cEgo.HasInventory(iBullet)) {
			GBV._GBV.room22_checkAmmo = true;
			if (!GBV._GBV.hasFesterFoundAmmo) {
				oCheckAmmo.Graphic = 1639;
			}
		}
		if (cEgo.HasInventory(iGun)) {
			GBV._GBV.room22_checkGun = true;
			if (!GBV._GBV.hasFesterFoundGun) {
				oCheckGun.Graphic = 1638;
			}
		}
		if (GBV._GBV.room1_hasFesterWokenUpMartha) {
			GBV._GBV.room22_checkRide = true;
			if (!GBV._GBV.hasFesterFoundRide) {
				oCheckRide.Graphic = 1640;
			}
		}
		// The watch counts as done either when it is held or when lanceKnowsAboutWatch is set, so
		// giving the watch away keeps it checked.
		if (cEgo.HasInventory(iPocketWatch) || GBV._GBV.lanceKnowsAboutWatch) {
			GBV._GBV.room22_checkWatch = true;
			if (!GBV._GBV.hasFesterFoundWatch) {
				oCheckWatch.Graphic = 1641;
			}
		}
		if (GBV._GBV.lookedAtNewspaper) {
			oNewspaper.Visible = true;
			oNewspaper.Transparency = 100f;
			oNewspaperPhoto.Visible = true;
			oNewspaperPhoto.Transparency = 100f;
			oArticle.Transparency = 100f;
			oArticle.Visible = true;
		} else if (GBV._GBV.lookedAtFesterID) {
			oFesterID.Visible = true;
			// Graphic 3 is the value oFesterID_UseInv sets when the photo goes back on the
			// player's card. Any other value leaves the card shown without its photo.
			if (iIDCard.Graphic == 3) {
				oFesterIDPhoto.Visible = true;
			}
			oFesterID.Transparency = 100f;
			oFesterIDPhoto.Transparency = 100f;
		} else if (GBV._GBV.lookedAtBudID) {
			oBudID.Visible = true;
			// 800 means Bud's photo is on his card and 1598 means the player's photo is. Any other
			// value, such as 1599 after a pickup, shows the card with no photo.
			if (iBudsIDCard.Graphic == 800) {
				oBudIDPhoto.Visible = true;
			} else if (iBudsIDCard.Graphic == 1598) {
				oFesterIDPhoto.Visible = true;
			}
			oBudID.Transparency = 100f;
			oBudIDPhoto.Transparency = 100f;
			oFesterIDPhoto.Transparency = 100f;
		} else if (GBV._GBV.lookedAtShoppingList) {
			oShoppingList.Visible = true;
			oShoppingList.Transparency = 100f;
			oCheckAmmo.Visible = true;
			oCheckAmmo.Transparency = 100f;
			oCheckGun.Visible = true;
			oCheckGun.Transparency = 100f;
			oCheckRide.Visible = true;
			oCheckRide.Transparency = 100f;
			oCheckWatch.Visible = true;
			oCheckWatch.Transparency = 100f;
		}
		// Clearing this flag ends the view switch that room_RepExec started.
		if (GBV._GBV.changeInventoryCloseup) {
			GBV._GBV.changeInventoryCloseup = false;
		}
	}

	/// <summary>
	/// Same as room_Load, except the objects are shown at Transparency 0. This is needed because
	/// room_RepExec calls it while the screen is already open, when no fade-in follows.
	/// </summary>
	private void room_innerLoad() {
		GUIOn(0);
		GUIOn(1);
		if (cEgo.HasInventory(iBullet)) {
			GBV._GBV.room22_checkAmmo = true;
			if (!GBV._GBV.hasFesterFoundAmmo) {
				oCheckAmmo.Graphic = 1639;
			}
		}
		if (cEgo.HasInventory(iGun)) {
			GBV._GBV.room22_checkGun = true;
			if (!GBV._GBV.hasFesterFoundGun) {
				oCheckGun.Graphic = 1638;
			}
		}
		if (GBV._GBV.room1_hasFesterWokenUpMartha) {
			GBV._GBV.room22_checkRide = true;
			if (!GBV._GBV.hasFesterFoundRide) {
				oCheckRide.Graphic = 1640;
			}
		}
		if (cEgo.HasInventory(iPocketWatch) || GBV._GBV.lanceKnowsAboutWatch) {
			GBV._GBV.room22_checkWatch = true;
			if (!GBV._GBV.hasFesterFoundWatch) {
				oCheckWatch.Graphic = 1641;
			}
		}
		if (GBV._GBV.lookedAtNewspaper) {
			oNewspaper.Visible = true;
			oNewspaper.Transparency = 0f;
			oNewspaperPhoto.Visible = true;
			oNewspaperPhoto.Transparency = 0f;
			oArticle.Transparency = 0f;
			oArticle.Visible = true;
		} else if (GBV._GBV.lookedAtFesterID) {
			oFesterID.Visible = true;
			if (iIDCard.Graphic == 3) {
				oFesterIDPhoto.Visible = true;
			}
			oFesterID.Transparency = 0f;
			oFesterIDPhoto.Transparency = 0f;
		} else if (GBV._GBV.lookedAtBudID) {
			oBudID.Visible = true;
			if (iBudsIDCard.Graphic == 800) {
				oBudIDPhoto.Visible = true;
			} else if (iBudsIDCard.Graphic == 1598) {
				oFesterIDPhoto.Visible = true;
			}
			oBudID.Transparency = 0f;
			oBudIDPhoto.Transparency = 0f;
			oFesterIDPhoto.Transparency = 0f;
		} else if (GBV._GBV.lookedAtShoppingList) {
			oShoppingList.Visible = true;
			oShoppingList.Transparency = 0f;
			oCheckAmmo.Visible = true;
			oCheckAmmo.Transparency = 0f;
			oCheckGun.Visible = true;
			oCheckGun.Transparency = 0f;
			oCheckRide.Visible = true;
			oCheckRide.Transparency = 0f;
			oCheckWatch.Visible = true;
			oCheckWatch.Transparency = 0f;
		}
		if (GBV._GBV.changeInventoryCloseup) {
			GBV._GBV.changeInventoryCloseup = false;
		}
	}

	/// <summary>
	/// Polled each cycle. A view switch hides all twelve objects first, so nothing from the
	/// previous view stays visible, then rebuilds through room_innerLoad, which clears the flag so
	/// the switch runs once.
	/// </summary>
	private void room_RepExec() {
		if (GBV._GBV.changeInventoryCloseup) {
			oNewspaper.Visible = false;
			oNewspaperPhoto.Visible = false;
			oArticle.Visible = false;
			oFesterID.Visible = false;
			oFesterIDPhoto.Visible = false;
			oBudID.Visible = false;
			oBudIDPhoto.Visible = false;
			oShoppingList.Visible = false;
			oCheckAmmo.Visible = false;
			oCheckGun.Visible = false;
			oCheckRide.Visible = false;
			oCheckWatch.Visible = false;
			room_innerLoad();
		}
		// Each photo flag is a one-shot request that shows one photo and hides the other. If both
		// are set in the same cycle, Bud's photo wins because it is handled last.
		if (GBV._GBV.festerPhotoVisible) {
			GBV._GBV.festerPhotoVisible = false;
			oFesterIDPhoto.Visible = true;
			oBudIDPhoto.Visible = false;
		}
		if (GBV._GBV.budPhotoVisible) {
			GBV._GBV.budPhotoVisible = false;
			oBudIDPhoto.Visible = true;
			oFesterIDPhoto.Visible = false;
		}
	}

	/// <summary>
	/// Marks the room as visited, then runs the fade-in directly.
	/// </summary>
	private void room_FirstLoad() {
		base.gameObject.GetComponent<Room>().HasPlayerBeenInRoom = true;
		room_AfterFadeIn();
	}

	/// <summary>
	/// Clicking the background closes the close-up with an instant transition. It first puts the
	/// player back at the position saved in cegoX and cegoY.
	/// </summary>
	private void oCloseupBackground_AnyClick() {
		SetNextScreenTransition(eTransitionInstant);
		cEgo.x = GBV._GBV.cegoX;
		cEgo.y = GBV._GBV.cegoY;
		RoomManager.CloseInventoryCloseUp();
	}

	private void oNewspaperPhoto_Look() {
		SayBg("Damn, I'm ugly!");
	}

	private void oArticle_Look() {
		cEgo.Say("\"An unknown stranger took down a group of three bank robbers this morning in the local bank.\"");
		cEgo.Say("\"Witnesses claim that the heroic man with no name drew his gun faster than the eye could follow.\"");
		cEgo.Say("\"Casualties were avoided, as the loner mercifully captured the bank robbers with a skillful shot that detached a chandelier, dropping it on top of the baffled robbers.\"");
		cEgo.Say("\"The notorious bank robbers - by the name of Stumbleton Brothers - were taken into custody by the local sheriff.\"");
		cEgo.Say("\"Soon after the thrilling chain of events, Loamsmouth Express was fortunate enough to capture a photograph of the mysterious stranger...\"");
		cEgo.Say("\"...only a moment before he rode into the horizon - undoubtedly to face new dangers and exciting ventures.\"");
	}

	/// <summary>
	/// The player's photo can sit on either card. The card that lost it is chosen by which card is
	/// visible, the player's card first. Both new graphics, 1600 and 1599, are values for which the
	/// load methods show no photo.
	/// </summary>
	private void oFesterIDPhoto_PickUp() {
		oFesterIDPhoto.Visible = false;
		cEgo.AddInventory(iPhotoFester);
		if (oFesterID.Visible) {
			iIDCard.Graphic = 1600;
		} else if (oBudID.Visible) {
			iBudsIDCard.Graphic = 1599;
		}
		GBV._GBV.aRemove_photo.Play(base.name);
	}

	private void oBudIDPhoto_PickUp() {
		oBudIDPhoto.Visible = false;
		cEgo.AddInventory(iPhotoBud);
		iBudsIDCard.Graphic = 1599;
		GBV._GBV.aRemove_photo.Play(base.name);
	}

	/// <summary>
	/// Only the player's own photo can go on the player's card. Bud's photo gets a refusal line,
	/// and any other item gets Unhandled.
	/// </summary>
	private void oFesterID_UseInv() {
		if (cEgo.ActiveInventory == iPhotoFester && UsedMode(USE)) {
			oFesterIDPhoto.Visible = true;
			oFesterIDPhoto._Transparency = 0f;
			cEgo.LoseInventory(iPhotoFester);
			iIDCard.Graphic = 3;
			GBV._GBV.aPlace_photo.Play(base.name);
			SayBg("I put my photo on back on my ID card.");
		} else if (cEgo.ActiveInventory == iPhotoBud && UsedMode(USE)) {
			SayBg("I don't think I need to put Bud's photo on my ID card.");
		} else {
			Unhandled();
		}
	}

	/// <summary>
	/// Placing a photo on Bud's card swaps it with whatever photo is already there. The displaced
	/// photo returns to inventory after a Wait(5), so the remove and place sounds do not overlap.
	/// </summary>
	private void oBudID_UseInv() {
		if (cEgo.ActiveInventory == iPhotoFester && UsedMode(USE)) {
			if (oBudIDPhoto.Visible) {
				oBudIDPhoto.Visible = false;
				GBV._GBV.aRemove_photo.Play(base.name);
				Wait(5);
				cEgo.AddInventory(iPhotoBud);
			}
			oFesterIDPhoto.Visible = true;
			oFesterIDPhoto._Transparency = 0f;
			cEgo.LoseInventory(iPhotoFester);
			// 1598 records the player's photo on Bud's card. room_Load reads it back to show
			// oFesterIDPhoto there.
			iBudsIDCard.Graphic = 1598;
			GBV._GBV.aPlace_photo.Play(base.name);
			SayBg("I put my photo on Bud's ID card.");
		} else if (cEgo.ActiveInventory == iPhotoBud && UsedMode(USE)) {
			if (oFesterIDPhoto.Visible) {
				oFesterIDPhoto.Visible = false;
				GBV._GBV.aRemove_photo.Play(base.name);
				Wait(5);
				cEgo.AddInventory(iPhotoFester);
			}
			oBudIDPhoto.Visible = true;
			oBudIDPhoto._Transparency = 0f;
			iBudsIDCard.Graphic = 800;
			cEgo.LoseInventory(iPhotoBud);
			GBV._GBV.aPlace_photo.Play(base.name);
			SayBg("I put Bud's photo back on his ID card.");
		} else {
			Unhandled();
		}
	}

	/// <summary>
	/// Clicking Bud's visible photo with the player's photo always replaces it. There is no
	/// visibility check, because the click target is that photo itself.
	/// </summary>
	private void oBudIDPhoto_UseInv() {
		if (cEgo.ActiveInventory == iPhotoFester && UsedMode(USE)) {
			oBudIDPhoto.Visible = false;
			GBV._GBV.aRemove_photo.Play(base.name);
			Wait(5);
			cEgo.AddInventory(iPhotoBud);
			oFesterIDPhoto.Visible = true;
			oFesterIDPhoto._Transparency = 0f;
			cEgo.LoseInventory(iPhotoFester);
			iBudsIDCard.Graphic = 1598;
			GBV._GBV.aPlace_photo.Play(base.name);
			SayBg("I replaced Bud's photo with mine.");
		} else {
			Unhandled();
		}
	}

	/// <summary>
	/// Bud's photo on the player's photo is a swap only when Bud's card is showing. Otherwise the
	/// photo lies on the player's own card and the swap is refused.
	/// </summary>
	private void oFesterIDPhoto_UseInv() {
		if (cEgo.ActiveInventory == iPhotoBud && UsedMode(USE)) {
			if (oBudID.Visible) {
				oFesterIDPhoto.Visible = false;
				GBV._GBV.aRemove_photo.Play(base.name);
				Wait(5);
				cEgo.AddInventory(iPhotoFester);
				oBudIDPhoto.Visible = true;
				oBudIDPhoto._Transparency = 0f;
				cEgo.LoseInventory(iPhotoBud);
				iBudsIDCard.Graphic = 800;
				GBV._GBV.aPlace_photo.Play(base.name);
				SayBg("I put Bud's photo back on his ID card.");
			} else {
				SayBg("I don't think I need to put Bud's photo on my ID card.");
			}
		} else {
			Unhandled();
		}
	}

	private void oFesterIDPhoto_Look() {
		SayBg("Damn I'm ugly!");
	}

	private void oBudIDPhoto_Look() {
		SayBg("Bud's even uglier than me!");
	}

	private void oBudID_Look() {
		SayBg("It's Bud's ID card.");
	}

	private void oFesterID_Look() {
		SayBg("It's my ID card.");
	}

	/// <summary>
	/// Handler for the queued "setBgAlpha" event. It parses the single string parameter and scales
	/// it by 0.01, so "50" becomes a material alpha of 0.5.
	/// </summary>
	private void setBgAlpha(List<string> prams) {
		_bg.GetComponent<MeshRenderer>().material.SetFloat("_Alpha", float.Parse(prams[0]) * 0.01f);
	}

	/// <summary>
	/// Does not change the material itself. It queues a "setBgAlpha" event on ScriptManager, under
	/// this object's name and with the value as a string, so the change takes effect in order with
	/// the other queued script events.
	/// </summary>
	private void setBgAlpha(float alpha) {
		List<string> parameters = new List<string>();
		parameters.Add(alpha.ToString());
		ScriptManager._sm.addScriptEvent("setBgAlpha", base.name, parameters);
	}

	/// <summary>
	/// The sixteen branches cover each combination of the four check flags exactly once, from none
	/// checked to all checked, so one line is always spoken.
	/// </summary>
	private void oShoppingList_Look() {
		if (!GBV._GBV.room22_checkAmmo && !GBV._GBV.room22_checkGun && !GBV._GBV.room22_checkRide && !GBV._GBV.room22_checkWatch) {
			SayBg("Bummer... I'm still missing everything on the list.");
		} else if (GBV._GBV.room22_checkAmmo && !GBV._GBV.room22_checkGun && !GBV._GBV.room22_checkRide && !GBV._GBV.room22_checkWatch) {
			SayBg("I've got ammo, but I'm still missing everything else.");
		} else if (!GBV._GBV.room22_checkAmmo && GBV._GBV.room22_checkGun && !GBV._GBV.room22_checkRide && !GBV._GBV.room22_checkWatch) {
			SayBg("I've got a gun, but I'm still missing everything else.");
		} else if (!GBV._GBV.room22_checkAmmo && !GBV._GBV.room22_checkGun && GBV._GBV.room22_checkRide && !GBV._GBV.room22_checkWatch) {
			SayBg("Martha is ready to go, but I still need to get the other stuff.");
		} else if (!GBV._GBV.room22_checkAmmo && !GBV._GBV.room22_checkGun && !GBV._GBV.room22_checkRide && GBV._GBV.room22_checkWatch) {
			SayBg("I found Lance's pocket watch, but I still need to get the other stuff.");
		} else if (GBV._GBV.room22_checkAmmo && GBV._GBV.room22_checkGun && !GBV._GBV.room22_checkRide && !GBV._GBV.room22_checkWatch) {
			SayBg("I still need to wake up Martha and find Lance's pocket watch.");
		} else if (GBV._GBV.room22_checkAmmo && !GBV._GBV.room22_checkGun && GBV._GBV.room22_checkRide && !GBV._GBV.room22_checkWatch) {
			SayBg("I still need to get a gun and find Lance's pocket watch.");
		} else if (GBV._GBV.room22_checkAmmo && !GBV._GBV.room22_checkGun && !GBV._GBV.room22_checkRide && GBV._GBV.room22_checkWatch) {
			SayBg("I still need to get a gun and wake up Martha.");
		} else if (GBV._GBV.room22_checkAmmo && GBV._GBV.room22_checkGun && GBV._GBV.room22_checkRide && !GBV._GBV.room22_checkWatch) {
			SayBg("I still need to get Lance's pocket watch.");
		} else if (GBV._GBV.room22_checkAmmo && GBV._GBV.room22_checkGun && !GBV._GBV.room22_checkRide && GBV._GBV.room22_checkWatch) {
			SayBg("I still need to wake up Martha.");
		} else if (GBV._GBV.room22_checkAmmo && !GBV._GBV.room22_checkGun && GBV._GBV.room22_checkRide && GBV._GBV.room22_checkWatch) {
			SayBg("I still need to get a gun.");
		} else if (!GBV._GBV.room22_checkAmmo && GBV._GBV.room22_checkGun && GBV._GBV.room22_checkRide && !GBV._GBV.room22_checkWatch) {
			SayBg("I still need to get ammo and Lance's pocket watch.");
		} else if (!GBV._GBV.room22_checkAmmo && GBV._GBV.room22_checkGun && !GBV._GBV.room22_checkRide && GBV._GBV.room22_checkWatch) {
			SayBg("I still need to get ammo and wake up Martha.");
		} else if (!GBV._GBV.room22_checkAmmo && GBV._GBV.room22_checkGun && GBV._GBV.room22_checkRide && GBV._GBV.room22_checkWatch) {
			SayBg("I still need to get ammo.");
		} else if (!GBV._GBV.room22_checkAmmo && !GBV._GBV.room22_checkGun && GBV._GBV.room22_checkRide && GBV._GBV.room22_checkWatch) {
			SayBg("I still need to get a gun and ammo.");
		} else if (GBV._GBV.room22_checkAmmo && GBV._GBV.room22_checkGun && GBV._GBV.room22_checkRide && GBV._GBV.room22_checkWatch) {
			SayBg("I'm done! I should return to Lance.");
		}
	}
}
