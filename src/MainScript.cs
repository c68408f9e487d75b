/*
 * Boots and drives the game scene each frame. DirtyStart instantiates the shared prefabs from
 * Resources, starts their managers in a fixed order and ends with InitializeRoom. After that,
 * Update advances the timers and the script wait, then runs either UpdateRoom or only the camera
 * and draw order, depending on what ScriptManager._sm.UpdateScriptManager() returns. Room changes
 * are spread over several frames: setRoom starts a fade and queues an id, and UpdateRoom's
 * fade-wait branch first runs room_Leave, then on a later frame swaps the room, resets the camera
 * and UI, restarts the cursor and frees unused views. Pausing, the tutorial and the purchase
 * prompt all share isPaused and Time.timeScale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
#pragma warning disable 0219
public class MainScript : MonoBehaviour
{
	/// <summary>
	/// When false, updateCamera stops following GBV.cEgo so other code can place the camera; screen
	/// shake still runs.
	/// </summary>
	public static bool cameraControl = true; //Is false e.g. in eggdipDone() in cKids.cs and init() in cSpider.cs.

	/// <summary>
	/// Copied from Time.deltaTime at the start of every Update, so the timers, the script wait and
	/// the shake counter all advance by the same frame time.
	/// </summary>
	public static float _dt;
	/// <summary>
	/// Wait and ShakeScreenBackground multiply tick counts by this to get seconds; for example, 80
	/// ticks give 2 s.
	/// </summary>
	public static float basicTick = 0.025f; // Tick time of 1/40 s.
	/// <summary>
	/// Set by InitializeRoom and cleared by QuitTheGame; while it is false, Update skips UpdateRoom
	/// and render ordering.
	/// </summary>
	public static bool roomStarted;

	#region pointers
	/// <summary>
	/// DirtyStart fills _fToB, and InitializeRoom fills _cam, _rm, _cursor and _gui, so methods
	/// that use them only work after DirtyStart has run.
	/// </summary>
	private Camera _cam;
	private Gui _gui;
	public RoomManager _rm;
	private Cursor _cursor;
	public FadeToBlack _fToB;
	#endregion
	/// <summary>
	/// False from setRoom until the queued room is loaded during the fade wait; it stops the swap
	/// from running again on later wait frames.
	/// </summary>
	private bool changedRoom = false;
	
	/// <summary>
	/// While false, checkIfFesterInsideRoomEdges keeps testing whether GBV.cEgo has moved inside
	/// every set room edge.
	/// </summary>
	public bool festerStartedInside = false;
	public static bool stopBlocking = false;
	/// <summary>
	/// Set after a room swap; the fade-wait branch reads it to run
	/// clearCharactersAndViewsFromMemory.
	/// </summary>
	public static bool clearMemory = false;
	/// <summary>
	/// Room id queued by setRoom and passed to changeRoom during the fade wait; it goes back to -1
	/// after the swap.
	/// </summary>
	private int _roomToChange = -1;

	/// <summary>
	/// ShakeDelay only serves as a frame parity counter that alternates the shake direction, while
	/// ShakeCounter accumulates seconds until it reaches ShakeLength.
	/// </summary>
	public bool ShakesScreen = false;
	public int ShakeDelay = 0;
	public int ShakeAmount = 0;
	public float ShakeLength = 0f;
	public float ShakeCounter = 0f;
	
	/// <summary>
	/// Guards the fade-out branch so changeGrid runs only while this is still false.
	/// </summary>
	public bool gridChanged = false;

	#region cursorTimer
	public int _cursorTimer = 0;
	public bool _cursorTimerEnabled = false;
	public int _cursorTimerCount = 40; //Defaults to 1 sec since 40 fps
	#endregion

	#region script & waiter
	//Half scripting engine, half waiter
	private static bool RunningScript = false;
	/// <summary>
	/// Wait arms this state: _waitCount is the target in seconds and _waitTimer the elapsed time,
	/// and Update calls MakeScriptsWait each frame while _wait is true.
	/// </summary>
	private bool _wait;
	private float _waitTimer;
	private float _waitCount;
	public static string _waitBlockActor = "";
	#endregion

	#region names
	/// <summary>
	/// Read by SaveCharacterNames, which writes each entry as its name followed by its key.
	/// </summary>
	private SortedList<int, string> _charNames = new SortedList<int, string>();
	#endregion

	#region timers
	/// <summary>
	/// Twenty timer slots, each stored as [elapsed, limit]; a slot with a limit of 0 stays idle.
	/// </summary>
	public float[,] _timers = new float[20,2];
	#endregion

	#region hide the original gui base
	/// <summary>
	/// Found by name in DirtyStart and moved to (160, -200) whenever a room is swapped.
	/// </summary>
	GameObject _guibase; //Used to hide the original gui base by hiding it under the black bar.
	#endregion
	#region game has just started
	/// <summary>
	/// Marks the first room after start: the fade-wait branch then skips room_Leave and the
	/// FadeInDone reset and loads saved timers instead, and changeRoom keeps GBV.cEgo's scale.
	/// </summary>
	public bool _gameJustStarted = false;
	/// <summary>
	/// While false, the next fade-wait frame runs the leave step and sets it to true; on the frame
	/// after that, the room swap runs.
	/// </summary>
	private bool leaveCalled = true;
	#endregion
	#region loopingaudio
	AudioListener myAudioListener; //Turns off the speakers when game is paused, otherwise they may get stuck to a loop.
	#endregion

	#region static pointers
	/// <summary>
	/// Only the first DirtyAwake sets it; later MainScript objects leave the existing value in
	/// place.
	/// </summary>
	public static MainScript instance;
	#endregion

	/// <summary>
	/// Command line text found by name in Say; it is static so that Say works without an instance,
	/// and every user checks it for null.
	/// </summary>
	private static exSpriteFont commandLineFont;

	/// <summary>
	/// Entry point for the scene: registers the instance, then builds everything through
	/// DirtyStart.
	/// </summary>
	public void DirtyAwake(){
		if(!MainScript.instance){
			MainScript.instance = this;
		}
		DirtyStart();
	}


	#region Pause Game on BackButton and Tutorial things
	public bool isPaused = false;
	public GameObject tutorialPrefab;
	public Transform LIMIT_LEFT, LIMIT_RIGHT, LIMIT_UP, LIMIT_DOWN;
	public GUISkin myHackSkin;
	public Renderer hourGlass;
	#endregion



	#region Global Game Graphics Things
	/// <summary>
	/// Moves the camera, the command line text and the dialog manager together between two layouts.
	/// The top layout is used only when putItTop is true and the active room is not one of those
	/// listed, so the listed rooms always get the bottom layout. Example: putItTop true in room 3
	/// gives camera y -92, text y 87 and dialog y -150.
	/// </summary>
	public void PutCommandLineOnTop(bool putItTop){
		float cameraY = -100f;
		float textY = -58f;
		float dialogY = -142f;
		if(putItTop && RoomManager.ActiveRoom != 28 && RoomManager.ActiveRoom != 17 && RoomManager.ActiveRoom != 18
		   && RoomManager.ActiveRoom != 27 && RoomManager.ActiveRoom != 29 
		   && RoomManager.ActiveRoom != 11 && RoomManager.ActiveRoom != 25 && RoomManager.ActiveRoom != 26){
			cameraY = -92f;
			textY = 87f;
			dialogY = -150f;
		}

		// Only the y of this object's camera changes here; x is left to updateCamera.
		camera.transform.position = new Vector3(camera.transform.position.x, cameraY, camera.transform.position.z);

		if(commandLineFont != null)
		{
			commandLineFont.transform.localPosition = new Vector3(commandLineFont.transform.localPosition.x,textY,commandLineFont.transform.localPosition.z);
		}

		_gui._dialogManager.transform.localPosition = new Vector3(_gui._dialogManager.transform.localPosition.x,dialogY,_gui._dialogManager.transform.localPosition.z);

	}
	#endregion
	#region Android IAP Purchasegetting
	bool askingForAndroid = false;
	
	/// <summary>
	/// Pauses through isPaused and timeScale while the purchase is pending and resumes when called
	/// with false; only the true case starts a purchase.
	/// </summary>
	public void AskForAndroidIAP(bool asking){
		isPaused = asking;
		Time.timeScale = (asking) ? 0 : 1;
		askingForAndroid = asking;
		
		if(asking){
			GoogleIAB.purchaseProduct("unlock_full_version");
		}
	}
	
	/// <summary>
	/// Success callback: resumes play, records the paid state in MainMenuController and saves it,
	/// logs an analytics event, then broadcasts OverRegion with a code to the room manager's object
	/// and its children.
	/// </summary>
	public void FullVersionUnlocked(){
		AskForAndroidIAP(false);
		MainMenuController.instance.androidHasNotPaidIAP = false;
		MainMenuController.instance.saveNow ();
		FlurryAndroid.logEvent("Full version unlocked.");
		_rm.BroadcastMessage("OverRegion", 509);
	}
	/// <summary>
	/// Cancel and failure both resume play and mark the game unpaid without saving, and each
	/// broadcasts its own OverRegion code so receivers can tell the outcomes apart.
	/// </summary>
	public void FullVersionCancelled(){
		AskForAndroidIAP(false);
		MainMenuController.instance.androidHasNotPaidIAP = true;
		FlurryAndroid.logEvent("Full version unlock cancelled.");
		_rm.BroadcastMessage("OverRegion", 609);
	}
	public void FullVersionFailed(){
		AskForAndroidIAP(false);
		MainMenuController.instance.androidHasNotPaidIAP = true;
		FlurryAndroid.logEvent("Full version unlock failed.");
		_rm.BroadcastMessage("OverRegion", 709);
	}
	#endregion Android
	
	/// <summary>
	/// All prefabs are instantiated and renamed before any GameObject.Find call, because the
	/// start-up calls below look these objects up by the names given here; InitializeRoom runs
	/// last, once every manager has started.
	/// </summary>
	private void DirtyStart(){  
		GameObject characters = (GameObject)Instantiate(Resources.Load("prefabs/Characters", typeof(GameObject)));
		#pragma warning disable 0168
		// Each prefab is parented next to MainScript and renamed so that Find and deleteEverything
		// can locate it without Unity's "(Clone)" suffix.
		characters.transform.parent = transform.parent;
		characters.name = "Characters";
		GameObject cursor = (GameObject)Instantiate(Resources.Load("prefabs/Cursor", typeof(GameObject)));
		cursor.transform.parent = transform.parent;
		cursor.name = "Cursor";
		GameObject dialogs = (GameObject)Instantiate(Resources.Load("prefabs/Dialogs", typeof(GameObject)));
		dialogs.transform.parent = transform.parent;
		dialogs.name = "Dialogs";
		GameObject fadeToBlack = (GameObject)Instantiate(Resources.Load("prefabs/FadeToBlack", typeof(GameObject)));
		fadeToBlack.transform.parent = transform.parent;
		fadeToBlack.name = "FadeToBlack";
		GameObject globalScript = (GameObject)Instantiate(Resources.Load("prefabs/GlobalScript", typeof(GameObject)));
		globalScript.transform.parent = transform.parent;
		globalScript.name = "GlobalScript";
		GameObject items = (GameObject)Instantiate(Resources.Load("prefabs/Items", typeof(GameObject)));
		items.transform.parent = transform.parent;
		items.name = "Items";
		GameObject objectPathFinder = (GameObject)Instantiate(Resources.Load("prefabs/ObjectPathFinder", typeof(GameObject)));
		objectPathFinder.transform.parent = transform.parent;
		objectPathFinder.name = "ObjectPathFinder";
		GameObject rooms = (GameObject)Instantiate(Resources.Load("prefabs/Rooms", typeof(GameObject)));
		rooms.transform.parent = transform.parent;
		rooms.name = "Rooms";
		GameObject scriptManager = (GameObject)Instantiate(Resources.Load("prefabs/ScriptManager", typeof(GameObject)));
		scriptManager.transform.parent = transform.parent;
		scriptManager.name = "ScriptManager";
		GameObject sprites = (GameObject)Instantiate(Resources.Load("prefabs/Sprites", typeof(GameObject)));
		sprites.transform.parent = transform.parent;
		sprites.name = "Sprites";
		GameObject views = (GameObject)Instantiate(Resources.Load("prefabs/Views", typeof(GameObject)));
		#pragma warning restore 0219
		#pragma warning restore 0168
		views.transform.parent = transform.parent;
		views.name = "Views";

		GameObject.Find("GlobalScript").GetComponent<GBV>().DirtyAwake();
		GameObject.Find("Rooms").GetComponent<RoomManager>().DirtyAwake();
		GameObject.Find("Characters").GetComponent<CharacterManager>().DirtyStart();
		GameObject.Find("ScriptManager").GetComponent<ScriptManager>().DirtyStart();//DS

		GBV._GBV.DirtyStart();
		
		// Android picks 30 or 60 fps depending on the device; every other platform runs at 40 fps,
		// matching the 1/40 s basicTick.
		if(Application.platform == RuntimePlatform.Android){
			if(MainMenuController.instance.isCrappyDevice){
				Application.targetFrameRate = 30;
			}else{
				Application.targetFrameRate = 60;
			}
		}else{
			Application.targetFrameRate = 40; //Normal speed for Windows version.
		}

		// Cached once here so that PauseGame and QuitTheGame can toggle it.
		if(!myAudioListener){
			myAudioListener = GetComponent<AudioListener>();
		}

		GameObject.Find("Sprites").GetComponent<SpriteManager>().DirtyStart();

		_guibase = GameObject.Find("sprite_guibase");
		_fToB = GameObject.Find("FadeToBlack").GetComponent<FadeToBlack>();
		_fToB.DirtyStart();
		
		// Say runs only while the font is not cached yet; it finds the font and shows the starting
		// command text.
		if(commandLineFont == null){
			Say("Walk to");
		}

		//clear timer array
		for(int y=0;y<=_timers.GetUpperBound(0);y++)
		{
			// Both columns are zeroed, so no timer counts until its limit is set.
			_timers[y,0] = 0f;
			_timers[y,1] = 0f;	
		}
		// InitializeRoom needs the Views, Rooms, Cursor and Gui objects created above.
		InitializeRoom();

		_gameJustStarted = true;
	}
	#region Tutorial
	/// <summary>
	/// Spawns the tutorial only when val is true, but both cases set isPaused and timeScale, so
	/// false also resumes play. Unlike PauseGame, it leaves the cursor, the camera and the audio
	/// listener on.
	/// </summary>
	public void LaunchTutorial(bool val){ //Launch tutorial thing... This is used also to pause the game... Dirty.
		if(val){
			Instantiate(tutorialPrefab, Vector3.zero, Quaternion.identity);
		}
		isPaused = val;
		if(val){
			Time.timeScale = 0f;
		}else{
			Time.timeScale = 1f;
		}
	}
	#endregion Tutorial
	
	
	
	
	private void Update()
	{	
		_dt = Time.deltaTime;

		if(Screen.showCursor && !MainMenuController.instance.isMobileDevice){ //Hides the cursor on launch.
			Screen.showCursor = false;
		}

		// Paused frames stop here, so the timers, the script wait, room updates and the back
		// button check all freeze until PauseGame(false), LaunchTutorial(false) or
		// AskForAndroidIAP(false) clears isPaused.
		if(isPaused){
			return;
		}
		if(_wait){
			MakeScriptsWait();
		}

		// A slot counts up while its limit is nonzero and elapsed has not passed the limit, so it
		// can overshoot by one frame. Example: limit 1.0 and elapsed 0.99 with a 0.025 s frame
		// gives 1.015, after which the test fails and the slot stops.
		for(int i=0;i<=_timers.GetUpperBound(0);i++)
		{
			if(_timers[i,1] != 0 && _timers[i,0] <= _timers[i,1])
			{
				_timers[i,0] += _dt;
			}
		}
		
		// When this returns true, the full room update runs; otherwise the cursor, room and
		// characters are not updated this frame and only the camera and draw order are refreshed.
		if(ScriptManager._sm.UpdateScriptManager()){ //If script engine is updating...

			if(roomStarted){
				UpdateRoom();
			}
			
		}else{
		
			updateCamera();
			
			if(roomStarted){
				RenderOrderManager.instance.UpdateOrderManager();
			}
		}
		
		Cursor.EmptyClicked();
		
		if(Input.GetButtonDown("ESC")){ // Hardware back button
			TryToPause();
		}
	}

	/// <summary>
	/// Ignored while any fade phase is active; otherwise a back press first closes an open
	/// inventory close up, and the game pauses only when none is open.
	/// </summary>
	public void TryToPause(){
		if(_fToB.fadeIn == false && _fToB.wait == false && _fToB.fadeOut == false){
			if(_rm.inventoryCloseUpOpen){
				RoomManager.CloseInventoryCloseUp();
			}else{
				PauseGame(true);
			}
		}
	}

	/// <summary>
	/// Disables the cursor, this object's camera and the audio listener, and pauses the music along
	/// with timeScale; false reverses all of these, but only true opens the pause menu.
	/// </summary>
	public void PauseGame(bool val){
		_cursor.enabled = !val;
		camera.enabled = !val;
		isPaused = val;
		myAudioListener.enabled = !val;
		Audio.instance.PauseMusic(val);

		if(val){
			MainMenuController.instance.OpenPauseMenu();
			Time.timeScale = 0f;
		}else{
			Time.timeScale = 1f;
		}
	}

	/// <summary>
	/// Clears roomStarted and leaves isPaused true and timeScale at 0 before handing control to the
	/// menu, so this scene stops updating; the music is paused, but its volume is reset to 1 unless
	/// music is disabled.
	/// </summary>
	public void QuitTheGame(){
		isPaused = true;
		roomStarted = false;

		myAudioListener.enabled = false;
		Audio.instance.PauseMusic(true);
		if(!Audio.instance.disableMusic){
			Audio.instance.audio.volume = 1f; //Turns the volume back on..
		}

		MainMenuController.instance.QuitToMenu();
		Time.timeScale = 0f;
	}
	
	/*
	*
	*   I n i t i a l i z e    R o o m
	*
	*/
	
	private void InitializeRoom() //This method is mainly called via DirtyStart from instance.
	{
		// The room manager must start before the cursor, because the cursor is started with the
		// current room background's real width and height.
		transform.FindChild("screen_frame").GetComponent<Sprite>().DirtyStart();//DS
		roomStarted = true;
		GameObject.Find("Views").GetComponent<Views>().DirtyStart();
		_rm = GameObject.Find("Rooms").GetComponent<RoomManager>();

		_rm.DirtyStart();
		_cursor = GameObject.Find("Cursor").GetComponent<Cursor>();
		_cursor.DirtyStart(_rm.getCurrentRoom().Background.GetComponent<Sprite>()._RealWidth,_rm.getCurrentRoom().Background.GetComponent<Sprite>()._RealHeight);//DS

		_cam = Camera.main;
		_gui = GameObject.Find("Gui").GetComponent<Gui>();
		_gui.StartNow();
		RenderOrderManager.instance.StartOrderManager();
		// One room update runs before the render order reset; after that, GBV.cEgo is moved into
		// the active room and GBV.Reset runs before the global script starts.
		_rm.UpdateCall();
		RenderOrderManager.instance.Reset();
		
		GBV.cEgo.ChangeRoom(_rm.nonstaticActiveRoom);
		GBV.Reset();

		GameObject.Find("GlobalScript").GetComponent<GlobalScript>().DirtyStart();//DS

		gameObject.GetComponent<AudioListener>().enabled = true;
		// Also set at the end of DirtyStart.
		_gameJustStarted = true;

		
	}
	//*******************************************
	//	updates everything
	//*******************************************
	private void UpdateRoom()
	{
		// With no fade phase active, this is the normal frame: cursor, room, edge check,
		// characters, GUI, draw order and camera, in that order. While the inventory close up is
		// open, only GBV.cEgo is updated, so the other characters freeze behind it.
		if (_fToB.fadeIn == false && _fToB.wait == false && _fToB.fadeOut == false)
			{
				_cursor.UpdateCall();
				_rm.UpdateCall();
			
				checkIfFesterInsideRoomEdges();

				if (GBV._GBV._rm.inventoryCloseUpOpen == false)
				{
					for (int i=0;i<GBV._GBV.characters._characters.Count;i++)
					{
						GBV._GBV.characters._characters.Values[i].UpdateCall();
					}
				}
				else	//inventory close up open
				{
					GBV.cEgo.UpdateCall();
				}
				
				_gui.UpdateCall();
				if (roomStarted)
					RenderOrderManager.instance.UpdateOrderManager();
				updateCamera();
			}
			else
			{
				//Fade in wait
				if (_fToB.fadeIn == true)
				{
					// For instant fades, fadeDTtimer is set one past fadeTimer instead of counting
					// up.
					if (_fToB.fadeInInstant)
						_fToB.fadeDTtimer = _fToB.fadeTimer+1;
				}
				else if (_fToB.wait == true)
				{
					// The wait phase changes rooms in two passes. The first pass after setRoom,
					// with leaveCalled false, runs room_Leave and sets leaveCalled. The next pass,
					// with leaveCalled true, swaps the room and sets changedRoom, so neither step
					// repeats.
					if (changedRoom == false)
					{
	
						if(leaveCalled){ //Leave called, now changing room, leaveCalled is always made to be false just after leftRoom for room changes.
								// These are the same bottom-layout values PutCommandLineOnTop
								// defaults to; mobile devices may move them to the top after the
								// swap.
								float cameraY = -100f;
								float textY = -58f;
								float dialogY = -142f;
							// Camera x goes back to 160, the same left limit updateCamera uses, so
							// the new room starts at its left edge.
							_cam.transform.position = new Vector3(160, cameraY, _cam.transform.position.z);

							_gui._dialogManager.transform.localPosition = new Vector3(_gui._dialogManager.transform.localPosition.x,dialogY,_gui._dialogManager.transform.localPosition.z);

							if(commandLineFont != null)
							{
								commandLineFont.transform.localPosition = new Vector3(commandLineFont.transform.localPosition.x, textY, commandLineFont.transform.localPosition.z);
							}
							_guibase.transform.localPosition = new Vector3(160,-200,_guibase.transform.localPosition.z);
							
							// Empties the text of every exSpriteFont under the characters object
							// so no text from the old room carries over.
							foreach (exSpriteFont item in GBV._GBV.characters.gameObject.GetComponentsInChildren<exSpriteFont>())
							{
								item.text = string.Empty;
							}

							changeRoom(_roomToChange);
							
							_rm.UpdateCall();//rm
							_cursor.DirtyStart(_rm.getCurrentRoom().Background.GetComponent<Sprite>()._RealWidth,_rm.getCurrentRoom().Background.GetComponent<Sprite>()._RealHeight);//DS: needed for character movement to work

							_rm.AfterLoad();
							// After this, the swap block is skipped for the rest of the wait.
							changedRoom = true;
							_roomToChange = -1;

							for(int i=0;i<GBV._GBV.characters._characters.Count;i++)
							{
								GBV._GBV.characters._characters.Values[i].UpdateCall();
							}
							// Only mobile devices apply the command-line-at-top option; other
							// platforms keep the bottom layout set above.
							if(MainMenuController.instance.isMobileDevice){
								PutCommandLineOnTop(MainMenuController.instance.optionCommandLineAtTop);
							}
							updateCamera();
							RenderOrderManager.instance.Reset();
							//update
							checkIfFesterStartsOverRegion();
							if (_fToB.fadeInInstant)
								_fToB.fadeDTtimer = _fToB.fadeTimer+1;
							// Requests the view cleanup, which runs in the changedRoom block below
							// on this same frame.
							clearMemory = true;
						}
						else	
						{
							// FadeInDone is reset and room_Leave is broadcast only on real room
							// changes, not for the first room after start.
							if(!_gameJustStarted)
								_rm.getCurrentRoom().FadeInDone = false;
							GBV.cEgo._notJustEnteredRoom = false;
							
							// if the game has just started, dont run the scripts that are used to leave  a room
							if (!_gameJustStarted)
								_rm.getCurrentRoom().BroadcastMessage("room_Leave", SendMessageOptions.DontRequireReceiver);

							if(_gameJustStarted)
							{
								
								// For the first room after start, saved timers are loaded instead
								// of leaving a room; room 2 also gets a tint on GBV.cMirrorfester.
								IOManager.loadTimers();
								// add code here to do any game loaded stuff
								if(RoomManager.ActiveRoom == 2)
									GBV.cMirrorfester.Tint(5, 5, 8, 50+20, 51+50);
							}
							
							GBV._GBV._gui.resetSelected();
							leaveCalled = true;
						}
					}

					// leaveCalled can only be false here when changedRoom is already true, because
					// the block above otherwise sets it; this happens after resetLeaveCalled, and
					// the leave step then runs for an open close up without swapping rooms.
					if(!leaveCalled){ //Is outside the changedRoom, because changeRoom and changeRoom animation are never played at the same time otherwise (only in screen one atm, but better not mix.)
						if(GBV._GBV._rm.inventoryCloseUpOpen){ //CloseUp opened...
							GBV.cEgo._notJustEnteredRoom = false;
							
							// if the game has just started, dont run the scripts that are used to leave  a room
							if (!_gameJustStarted)
								_rm.getCurrentRoom().BroadcastMessage("room_Leave", SendMessageOptions.DontRequireReceiver);

							if(_gameJustStarted)
							{
								IOManager.loadTimers();
							}
							GBV._GBV._gui.resetSelected();
							leaveCalled = true;
						}
					}else if(leaveCalled && GBV._GBV._rm.inventoryCloseUpOpen && !_rm.activatingCloseUp){
						GBV._GBV._rm.inventoryCloseUpOpen = false;
						GBV._GBV._rm._inventoryCloseUp.SetActive(false);
					}
					
					if(changedRoom)
					{

						// After the swap, each remaining wait frame keeps the room and characters
						// updating; with a close up open, AfterLoad instead runs once, guarded by
						// closeUpLoadRoom.
						if(GBV._GBV._rm.inventoryCloseUpOpen == false)
						{ 
							_rm.UpdateCall();
							for(int i=0;i<GBV._GBV.characters._characters.Count;i++)
							{
								GBV._GBV.characters._characters.Values[i].UpdateCall();
							}
							GBV.cEgo.UpdateTintRegions();
						}else{
							if(!_rm.closeUpLoadRoom){
								_rm.AfterLoad();
								_rm.closeUpLoadRoom = true;
							}
							RenderOrderManager.instance.Reset();
						}
						//This here messes with finishing up scripts that are still ongoing when room animation ends
						if(ScriptManager._sm.scriptQueue.Count < 1)
							_fToB._fadeoutCompleted = true;
						
						// The cleanup resets clearMemory only when it gets past its room and
						// empty-list checks.
						if(clearMemory==true)
						{
							clearCharactersAndViewsFromMemory();
						}
					}
				}
				else if (_fToB.fadeOut == true)
				{
					// Loads the path finder grid for the active room on the first fade-out frame
					// while gridChanged is false.
					if(!gridChanged)
					{
						gridChanged = true;
						GBV._GBV._opf.changeGrid(RoomManager.ActiveRoom);
					}
					_rm.UpdateCall();
					if(GBV._GBV._rm.inventoryCloseUpOpen == false)
					{
						for (int i2=0;i2<GBV._GBV.characters._characters.Count;i2++)
						{
							GBV._GBV.characters._characters.Values[i2].UpdateCall();
						}
					}
					
					updateCamera();
					if (roomStarted)
					{
						RenderOrderManager.instance.UpdateOrderManager();
					}

					// The fade-out is cut short for instant fades and when coming from room 22;
					// fadeInInstant is then cleared so the next fade runs normally.
					if (_fToB.fadeInInstant || RoomManager.lastRoom == 22)
						_fToB.fadeDTtimer = _fToB.fadeTimer+1;
					_fToB.fadeInInstant = false;
				}

			}
		// FadeToBlack advances on every UpdateRoom call, whatever the phase, after the phase work
		// above.
		_fToB.UpdateCall();			
	}
	
	/// <summary>
	/// Reads the region id at GBV.cEgo's pixel in the room's region table; if an enabled Region
	/// child has that id, it becomes the current region, otherwise the region is cleared. Positions
	/// outside the table leave tempRegion at -1. Example: at (50, 120) with table value 3 and an
	/// enabled Region 3, overRegion becomes 3.
	/// </summary>
	private void checkIfFesterStartsOverRegion()
	{
		Region[] regions = _rm.getCurrentRoom().GetComponentsInChildren<Region>();
		bool foundRegion = false;
		int regionId = 0;
		
		// With no region table, the previous region state is left unchanged.
		if (regions != null && _rm.getCurrentRoom()._pixelTableRegions != null)
		{
			//store the clickmap value at this location
			int tempRegion = -1;
			if( GBV.cEgo.X >= 0 && GBV.cEgo.Y >= 0 
				&& GBV.cEgo.X <= _rm.getCurrentRoom()._pixelTableRegions.GetUpperBound(0) 
				&& GBV.cEgo.Y <= _rm.getCurrentRoom()._pixelTableRegions.GetUpperBound(1) ){
				tempRegion = _rm.getCurrentRoom()._pixelTableRegions[GBV.cEgo.X, GBV.cEgo.Y]; 
			}
			
			foreach (Region c in regions)
			{
				//Check if area is Enabled
				if (c.Enabled)
				{	
					//if area 
					if (tempRegion == c.RegionID)
					{
						foundRegion = true;
						regionId = c.RegionID;
						break;
					}
				}
			}
			if (foundRegion)
			{
				GBV.cEgo.overRegionOver = true;
				GBV.cEgo.overRegion = regionId;
			}
			else
			{
				GBV.cEgo.overRegion = 0;
				GBV.cEgo.overRegionOver = false;
			}
		}
	}
	
	#region clean up memory
	/// <summary>
	/// Walks the views from the end so RemoveAt does not shift entries still to be checked. A view
	/// is kept if any character uses it as its normal, current, speech or idle view, if any object
	/// tagged "object" shows it, or if it falls in the listed id ranges in the listed rooms; every
	/// other view is destroyed and removed.
	/// </summary>
	private void clearCharactersAndViewsFromMemory()
	{
		//Don't do this in close up rooms
		if(RoomManager.ActiveRoom == 6 || RoomManager.ActiveRoom == 5 || RoomManager.ActiveRoom == 1 || RoomManager.ActiveRoom == 25
		   || RoomManager.ActiveRoom == 28 || RoomManager.ActiveRoom == 29
		   || RoomManager.ActiveRoom == 17 || RoomManager.ActiveRoom == 18)
		{
			return;
		}
		
		if(GBV._GBV.views._views.Count <= 0)
			return;
		for(int i=GBV._GBV.views._views.Count-1;i>=0;i--)
		{
			bool viewInUse = false;
			for (int j=0;j<GBV._GBV.characters._characters.Count;j++)
			{
				if(GBV._GBV.characters._characters.Values[j]._NormalViewID == GBV._GBV.views._views.Values[i].ID)
				{
					viewInUse = true;
					break;
				}
				else if(GBV._GBV.characters._characters.Values[j]._currentViewID == GBV._GBV.views._views.Values[i].ID)
				{
					viewInUse = true;
					break;
				}
				else if (GBV._GBV.characters._characters.Values[j]._SpeechViewID == GBV._GBV.views._views.Values[i].ID)
				{
					viewInUse = true;
					break;
				}
				else if (GBV._GBV.characters._characters.Values[j]._IdleViewID == GBV._GBV.views._views.Values[i].ID)
				{
					viewInUse = true;
					break;
				}
			}
			// The tagged objects are looked up again for each view, and each one needs an Object_o
			// component for the check.
			GameObject[] objectTags = GameObject.FindGameObjectsWithTag("object");
			if (objectTags != null)
			{
				for (int j = 0; j < objectTags.Length; j++)
				{
					if (objectTags[j].GetComponent<Object_o>()._view != null && objectTags[j].GetComponent<Object_o>()._view.ID == GBV._GBV.views._views.Values[i].ID)
					{
						viewInUse = true;
						break;
					}
				}
			}
			
			//Don't destroy paperboy and map bubble.
			if(GBV._GBV.views._views.Values[i].ID >= 74 && GBV._GBV.views._views.Values[i].ID <= 79
				&& (RoomManager.ActiveRoom == 8 || RoomManager.ActiveRoom == 10 || RoomManager.ActiveRoom == 1 ||  RoomManager.ActiveRoom == 3 || RoomManager.ActiveRoom == 19))
			{
				continue;
			}
			if(GBV._GBV.views._views.Values[i].ID >= 182 && GBV._GBV.views._views.Values[i].ID <= 184 && (RoomManager.ActiveRoom == 21 || RoomManager.ActiveRoom == 19))
			{
				continue;
			}

			
			if(viewInUse == false)
			{
				DestroyImmediate(GBV._GBV.views._views.Values[i].gameObject);
				GBV._GBV.views._views.RemoveAt(i);
			}
		}
		// Runs after the loop so all destroyed views' assets can be released in one pass.
		Resources.UnloadUnusedAssets();
		
		clearMemory = false;
	}
	#endregion
	
	//check if fester is inside the room boundaries
	private void checkIfFesterInsideRoomEdges()
	{
		// An edge value of 0 counts as passed, and each set edge must be strictly crossed: Y below
		// BottomEdgeY and above TopEdgeY, X below RightEdgeX and above LeftEdgeX. Example: left
		// 20, right 300, top 40, bottom 190 and position (100, 150) pass all four, so
		// _notJustEnteredRoom becomes true and the test stops.
		if (festerStartedInside == false && GBV.cEgo._notJustEnteredRoom == false)
		{
			int edgesPassed = 0;
			if (_rm.getCurrentRoom().BottomEdgeY != 0)
			{
				if (GBV.cEgo.Y < _rm.getCurrentRoom().BottomEdgeY)
					edgesPassed++;
			}
			else edgesPassed++;
			
			if (_rm.getCurrentRoom().TopEdgeY != 0)
			{
				if (GBV.cEgo.Y > _rm.getCurrentRoom().TopEdgeY)
					edgesPassed++;
			}
			else edgesPassed++;
			
			if (_rm.getCurrentRoom().RightEdgeX != 0)
			{
				if (GBV.cEgo.X < _rm.getCurrentRoom().RightEdgeX)
					edgesPassed++;
			}
			else edgesPassed++;
			
			if (_rm.getCurrentRoom().LeftEdgeX != 0)
			{
				if (GBV.cEgo.X > _rm.getCurrentRoom().LeftEdgeX)
					edgesPassed++;
			}
			else edgesPassed++;
			
			if (edgesPassed >= 4)
			{
				GBV.cEgo._notJustEnteredRoom = true;
			}
		}
	}
	
	/// <summary>
	/// Adds frame time until the target set by Wait is reached, then clears the wait and unblocks
	/// the first script actor. On non-mobile devices, a script skip jumps straight to the target so
	/// the wait ends this frame. Example: Wait(40) gives a 1 s target, about 40 frames at 40 fps.
	/// </summary>
	private void MakeScriptsWait()
	{
		if(!MainMenuController.instance.isMobileDevice && ScriptManager._sm._skip){
			_waitTimer = _waitCount;
		}
		_waitTimer += _dt;
		if (_waitTimer >= _waitCount)
		{
			_wait = false;
			_waitCount = 0f;
			_waitTimer = 0f;
			ScriptManager._sm.stopBlocking(ScriptManager._sm.scriptActor[0]);
		}
	}
	
	private void CheckKeyInputs()
	{
		if(Input.GetKeyDown(KeyCode.Y))
		{
			GBV.cEgo._notJustEnteredRoom = true;
		}
		
		if(Input.GetKeyDown(KeyCode.G))
		{
			_gui.EnableGui();
		}
		
		if(Input.GetKeyDown(KeyCode.I))
		{
			ScriptManager._sm.EmptyScripts();
		}
		if(Input.GetKeyDown(KeyCode.J))
		{
			ScriptManager._sm._functionReady = true;
		}
	}
	
	/// <summary>
	/// This only starts the fade and queues the id. The real changeRoom happens later, during the
	/// fade's wait phase in UpdateRoom, after room_Leave has run.
	/// </summary>
	public void setRoom(int id)
	{
		// Clearing both flags arms the two-pass change in UpdateRoom; calling this again before
		// the swap only replaces the queued id.
		_fToB.startFadeIn(60);
		changedRoom = false;
		leaveCalled = false;
		_roomToChange = id;
	}
	/// <summary>
	/// Clears only leaveCalled, so with changedRoom already true, the next fade-wait frame runs the
	/// leave step without loading a room.
	/// </summary>
	public void resetLeaveCalled()
	{
		leaveCalled = false;
	}
	private void changeRoom(int id)
	{
		// normalize the scale
		if (!MainScript.instance._gameJustStarted)
		{
			// The scale is reset to 1 on every change except the first room after start.
			GBV.cEgo.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		RoomManager.setRoom(id);
	}
	#region camera scrolling
	/// <summary>
	/// Moves the camera x to GBV.cEgo's X, clamped to the range 160 to WIDTH - 160, where WIDTH is
	/// the room's pixel table width; on desktop, the cursor shifts by the same amount. Example:
	/// WIDTH 640 gives the range 160 to 480, so X 500 puts the camera at 480. Following is off
	/// during a shake.
	/// </summary>
	private void updateCamera()
	{
		if(cameraControl && !ShakesScreen){
		
			if (_rm.getCurrentRoom()._scrollableRoomX)
			{
				int WIDTH = _rm.getCurrentRoom()._pixelTable.GetUpperBound(0)+1;
	
				if (GBV.cEgo.X <= 160)
				{
					_cam.transform.position = new Vector3(160, _cam.transform.position.y, _cam.transform.position.z);
				}
				else if (GBV.cEgo.X <= WIDTH - (320) + 160 && GBV.cEgo.X >= 160 )
				{
					int diffX = (int)(GBV.cEgo.X - _cam.transform.position.x);
					_cam.transform.position = new Vector3(_cam.transform.position.x + diffX, _cam.transform.position.y, _cam.transform.position.z);
					
					if(!MainMenuController.instance.isMobileDevice){
						_cursor.transform.position = new Vector3(_cursor.transform.position.x + diffX, _cursor.transform.position.y, _cursor.transform.position.z);
					}
					
					if(GBV.cEgo.bubbleReturned)
						GBV.cEgo.CheckSpeedBubbleBoundaries();
					if (RoomManager.ActiveRoom == 19 && GBV._GBV.photoPuzzleProgression == 4 && GBV.cPaperboy.bubbleReturned == true)
							GBV.cPaperboy.MoveBubbleAboveCharacter();
				}
				else if (GBV.cEgo.X > WIDTH - (320) + 160)
				{
					_cam.transform.position = new Vector3(WIDTH - (320) + 160, _cam.transform.position.y, _cam.transform.position.z);
				}
			}
			
			// Camera y follows Y only while Y lies between 200 - HEIGHT/2 and (HEIGHT-200)/2 +
			// 100, using integer division; outside that range the camera stays put. Example:
			// HEIGHT 400 gives 0 to 200.
			if (_rm.getCurrentRoom()._scrollableRoomY && _rm.getCurrentRoom()._pixelTable != null)
			{
				int HEIGHT = _rm.getCurrentRoom()._pixelTable.GetUpperBound(1)+1;
	
				if (GBV.cEgo.Y <= (HEIGHT-200)/2 + 100 && GBV.cEgo.Y >= (200 - (HEIGHT/2)))
				{
					int diffY = (int)(GBV.cEgo.Y - _cam.transform.position.y);
					_cam.transform.position = new Vector3(_cam.transform.position.x, _cam.transform.position.y + diffY, _cam.transform.position.z);
				}
			}
		}
		
		// On even frames the camera moves up by ShakeAmount, on odd frames down, and its child
		// screen_frame is moved by the opposite amount so its world position stays the same. After
		// ShakeLength seconds the frame is placed back at the camera position.
		if(ShakesScreen == true)
		{
			if(ShakeDelay%2 == 0)
			{
				_cam.transform.position = new Vector3(_cam.transform.position.x, _cam.transform.position.y + ShakeAmount, _cam.transform.position.z);
				Vector3 movePos = _cam.transform.FindChild("screen_frame").position;
				movePos.y -= ShakeAmount;
				_cam.transform.FindChild("screen_frame").position = movePos;
			}
			else
			{
				_cam.transform.position = new Vector3(_cam.transform.position.x, _cam.transform.position.y - ShakeAmount, _cam.transform.position.z);
				Vector3 movePos = _cam.transform.FindChild("screen_frame").position;
				movePos.y += ShakeAmount;
				_cam.transform.FindChild("screen_frame").position = movePos;
			}
			ShakeCounter += _dt;
			ShakeDelay++;
			
			if(ShakeCounter >= ShakeLength)
			{
				ShakesScreen = false;
				ShakeCounter = 0f;
				ShakeAmount = 0;
				ShakeDelay = 0;
				_cam.transform.FindChild("screen_frame").position = _cam.transform.position;
			}
			
		}
	}
	#endregion
	
	#region save grid
	/// <summary>
	/// Writes one text row per y of space-separated walkable ids to convertedImages/grid.txt beside
	/// the data folder; cells whose area exists but is disabled are written as -1, and ids with no
	/// matching area are written unchanged.
	/// </summary>
	public void saveGrid()
	{
		WalkableArea[] walkableAreas = GBV._GBV._rm.getCurrentRoom().GetComponentsInChildren<WalkableArea>();
		string str = string.Empty;
		for(int i=0;i<=_rm.getCurrentRoom()._pixelTable.GetUpperBound(1);i++)
		{
			for(int j=0;j<=_rm.getCurrentRoom()._pixelTable.GetUpperBound(0);j++)
			{
				int tempWalkableArea = _rm.getCurrentRoom()._pixelTable[j,i];
				bool found = false;
				foreach(WalkableArea x in walkableAreas)
				{
					if (x.WalkableAreaID == tempWalkableArea)
					{
						found = true;
						if(x.Enabled)
							str += tempWalkableArea.ToString() + " ";
						else
							str += "-1" + " ";
						break;
					}
				}
				if (found == false)
				{
					str += tempWalkableArea.ToString() + " ";
				}
			}
			str+= "\n";
		}
		System.IO.File.WriteAllText(Application.dataPath+"/../convertedImages/grid.txt", str);
	}
	#endregion
	
	#region delete all entities
	/// <summary>
	/// Stops and clears the audio source, then destroys each object DirtyStart created, using the
	/// names it gave them; Destroy takes effect at the end of the frame, and isPaused keeps Update
	/// away from these objects meanwhile.
	/// </summary>
	public void deleteEverything(){
		isPaused = true;
		GameObject.Find("Audio").GetComponent<AudioSource>().Stop();
		GameObject.Find("Audio").GetComponent<AudioSource>().clip = null;
		Destroy(GameObject.Find("Characters"));
		Destroy(GameObject.Find("Cursor"));
		Destroy(GameObject.Find("Dialogs"));
		Destroy(GameObject.Find("FadeToBlack"));
		Destroy(GameObject.Find("GlobalScript"));
		Destroy(GameObject.Find("Items"));
		Destroy(GameObject.Find("ObjectPathFinder"));
		Destroy(GameObject.Find("Rooms"));
		Destroy(GameObject.Find("ScriptManager"));
		Destroy(GameObject.Find("Sprites"));
		Destroy(GameObject.Find("Views"));
	}
	#endregion
	
	///<summary>
	///Returns RoomManager component attached to MainScript.
	///</summary>
	public RoomManager getRM()
	{
		// Looks on this object, not on the Rooms object _rm comes from, so it returns null unless
		// a RoomManager is also attached here.
		return	GetComponent<RoomManager>();
	}
	#region wait 
	/// <summary>
	/// Converts ticks to seconds with basicTick and arms MakeScriptsWait; calling it again restarts
	/// the count.
	/// </summary>
	private void Wait(int wtime)
	{
		_waitCount = wtime * basicTick;
		_waitTimer = 0f;
		_wait = true;
	}
	#endregion
	#region shake screen
	/// <summary>
	/// length is in ticks, so 20 gives 0.5 s; since ShakeDelay starts at 0, the first shake frame
	/// adds amount to the camera y.
	/// </summary>
	public void ShakeScreenBackground(int delay, int amount, int length)
	{
		ShakeDelay = 0;
		ShakeAmount = amount;
		ShakeLength = length * basicTick;
		ShakesScreen = true;
	}
	#endregion
	#region command say //Only used to display "walk to" as start.
	/// <summary>
	/// Finds and caches the font on first use, then writes str only when it differs from the
	/// current text; if the font object is missing, the call does nothing and the search repeats
	/// next time.
	/// </summary>
	public static void Say(string str){

		if(commandLineFont == null){ 
			GameObject commandLine = GameObject.Find("font_ui_font");
			if(commandLine != null){
				commandLineFont = commandLine.GetComponent<exSpriteFont>();
			}
		}
		
		if(commandLineFont != null && str != commandLineFont.text)
		{
			commandLineFont.text = str;
		}
	}
	#endregion
	#region Saving char names thing for iPhone.
	/// <summary>
	/// Writes every entry as name then key, space-separated on one line, in ascending key order
	/// because _charNames is a SortedList.
	/// </summary>
	public void SaveCharacterNames(){
		string str = string.Empty;
		for(int i = 0; i < _charNames.Count; ++i)
		{
			str += _charNames.Values[i] + " ";
			str += _charNames.Keys[i].ToString () + " ";
		}
		System.IO.File.WriteAllText(UnityEngine.Application.dataPath+"/../convertedImages/characterNames.txt", str);
	}
	#endregion
}
