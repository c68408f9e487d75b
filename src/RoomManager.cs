/*
 * Owns the room GameObjects placed under itself. DirtyAwake loads the palette and an ID-to-name
 * table. DirtyStart instantiates the active room from Resources by name, and setRoom swaps rooms.
 * Room 22 can be kept open as _inventoryCloseUp beside the active room, and getCurrentRoom returns
 * it while inventoryCloseUpOpen is set. A room switch destroys the old room and removes characters
 * that are not in the target room, with name-based exceptions. It then reuses a matching preloaded
 * room if there is one and shows only the characters whose current room is the active one. Static
 * methods reach the instance through GBV._GBV._rm, which DirtyAwake assigns, so DirtyAwake must
 * run before them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class RoomManager : MonoBehaviour
{
	/// <summary>
	/// Starts at 1. DirtyStart replaces it with nonstaticActiveRoom when that is non-zero.
	/// </summary>
	public static int ActiveRoom = 1;
	
	public GameObject _activeroom;
	public GameObject _inventoryCloseUp;
	public GameObject _preloadedRoom;
	
	public int nonstaticActiveRoom;
	
	public Vector2 currentRoomBorders;
	
	/// <summary>
	/// Maps room ID to the Resources prefab name, which is also used as the instance's GameObject
	/// name.
	/// </summary>
	public SortedList<int,string> _roomNames = new SortedList<int, string>();

	public static int lastRoom;
	
	/// <summary>
	/// Room.DirtyStart reads pixel (ID, 0) of this texture as the colour of each hotspot, region
	/// and walkable area.
	/// </summary>
	public static Texture2D _wabPalette;
	
	TextAsset roomNamesAsset;
	public string[] roomNameTokens;
	
	
	
	/// <summary>
	/// Selects which room getCurrentRoom and UpdateCall work on.
	/// </summary>
	public bool inventoryCloseUpOpen;
	public bool activatingCloseUp;
	public bool closeUpLoadRoom;
	
	public bool gameLoaded;
	
	public void DirtyAwake()
    {
		
		_wabPalette = Resources.Load("id-pallet") as Texture2D;
					
        roomNamesAsset = Resources.Load("roomNames") as TextAsset;
        if (roomNamesAsset != null)
        {
            // Tokens alternate name and ID, separated by single spaces. For example, "roomA 1
            // roomB 2" gives {1: roomA, 2: roomB}. A non-numeric ID makes int.Parse throw, and a
            // repeated ID makes SortedList.Add throw.
            roomNameTokens = roomNamesAsset.text.Split(' ');
        }	
		for (int j = 0; j < roomNameTokens.Length; j += 2)
        {
            _roomNames.Add(int.Parse(roomNameTokens[j + 1]), roomNameTokens[j]);
        }
		
		GBV._GBV._rm = this;
    }
	
	public void DirtyStart()
    {
		// Saved state is read first so that a saved room ID overrides the static default.
		loadNow();
		
		if(nonstaticActiveRoom  != 0)
		{
			ActiveRoom = nonstaticActiveRoom;
		}
		if (!this._roomNames.ContainsKey(ActiveRoom))
        {
            Debug.LogError("Room name not found. Id: " + ActiveRoom);
        }
        else if (this.transform.FindChild(this._roomNames[ActiveRoom]) == null)
        {
            GameObject room = (GameObject)Instantiate(Resources.Load(this._roomNames[ActiveRoom], typeof(GameObject)));
			room.name = _roomNames[ActiveRoom];
			room.transform.parent = gameObject.transform;
			_activeroom = room;
			_activeroom.GetComponent<Room>().DirtyStart();
        }
        else
        {
            Debug.LogError("Error room not found! id: " + ActiveRoom);
        }
		// The path finder is started after the room in every branch, including the error branches.
		GameObject.Find("ObjectPathFinder").GetComponent<ObjectPathFinder>().DirtyStart();
		
    }
	
	public void UpdateCall(){
		if(!GBV._GBV._rm.inventoryCloseUpOpen){
			_activeroom.GetComponent<Room>().UpdateCall();
		}else{
			_inventoryCloseUp.GetComponent<Room>().UpdateCall();
		}
	}
	
	
	//open inventory inspect script method
	void OpenInventoryCloseUp(List<string> prams)
	{
		inventoryCloseUpOpen = true;
		if(_inventoryCloseUp == null){
			if (!this._roomNames.ContainsKey(22))
	        {
	            Debug.LogError("Room name not found. Id: " + 22);
	        }
	        else if (this.transform.FindChild(this._roomNames[22]) == null)
	        {
	            GameObject room = (GameObject)Instantiate(Resources.Load(this._roomNames[22], typeof(GameObject)));
				room.name = _roomNames[22];
				room.transform.parent = gameObject.transform;
				room.GetComponent<Room>().DirtyStart();
				_inventoryCloseUp = room;
	        }
	        else
	        {
	            Debug.LogError("Error room not found! id: " + ActiveRoom);
	        }
		}else{
			GBV._GBV._rm._inventoryCloseUp.SetActive(true);
		}
		
		// The flag set above makes getCurrentRoom return the close-up, which is placed relative to
		// the main camera. For a camera at (400, 300), it lands at (240, 400, -185).
		getCurrentRoom().transform.position = new Vector3(Camera.main.transform.position.x - 160, Camera.main.transform.position.y + 100, -185);
		
		GameObject.Find("FadeToBlack").GetComponent<FadeToBlack>().fadeInInstant = true;
		GameObject.Find("FadeToBlack").GetComponent<FadeToBlack>().startFadeIn(60f);
		activatingCloseUp = true;
		closeUpLoadRoom = false;
	}
	
	/// <summary>
	/// Turns the hourglass off at once, then queues a script event that names the private overload
	/// and this GameObject.
	/// </summary>
	public static void OpenInventoryCloseUp()
	{
		MainScript.instance._fToB.ForceHourGlassOff();
		
		ScriptManager._sm.addScriptEvent("OpenInventoryCloseUp",GBV._GBV._rm.name, new List<string>());
	}
	
	/// <summary>
	/// Only resets leave handling, fades and records lastRoom = 22. inventoryCloseUpOpen and the
	/// close-up's active state are not changed here.
	/// </summary>
	void CloseInventoryCloseUp(List<string> prams)
	{
		MainScript.instance.resetLeaveCalled();
		GameObject.Find("FadeToBlack").GetComponent<FadeToBlack>().fadeInInstant = true;
		GameObject.Find("FadeToBlack").GetComponent<FadeToBlack>().startFadeIn(60f);
		activatingCloseUp = false;
		lastRoom = 22;
	}
	
	public static void CloseInventoryCloseUp()
	{
		ScriptManager._sm.addScriptEvent("CloseInventoryCloseUp",GBV._GBV._rm.name, new List<string>());
	}
	
	/// <summary>
	/// Builds and starts the room, then deactivates it so that setRoom can activate it later. There
	/// is a single preload slot, so a second preload replaces the reference.
	/// </summary>
	public static void preLoadRoom(int roomID){
		RoomManager rm = GBV._GBV._rm;
		if (!rm._roomNames.ContainsKey(roomID))
        {
            Debug.LogError("Preload room Id: " + roomID);
        }
        else if (rm.transform.FindChild(rm._roomNames[roomID]) == null)
        {
            GameObject room = (GameObject)Instantiate(Resources.Load(rm._roomNames[roomID], typeof(GameObject)));
			room.name = rm._roomNames[roomID];
			room.transform.parent = rm.gameObject.transform;
			rm._preloadedRoom = room;
			rm._preloadedRoom.GetComponent<Room>().DirtyStart();
			rm._preloadedRoom.SetActive(false);
        }
        else
        {
            Debug.LogError("Error room not found! id: " + ActiveRoom);
        }
	}
	
	/// <summary>
	/// Room 22 is refused with an error. When the ID equals ActiveRoom, only the reactivation and
	/// visibility steps below run.
	/// </summary>
	public static void setRoom(int roomID)
    {
		RoomManager _rm = GBV._GBV._rm;		
		if(roomID != 22){
			if(ActiveRoom != roomID)
			{
				// The save hook runs before the old room is destroyed.
				IOManager.afterRoomSave();
				DestroyImmediate(_rm._activeroom);
				// The loop walks backward because RemoveAt shifts the later entries.
				for(int i = GBV._GBV.characters._characters.Count - 1; i >= 0; i--)
				{
					
					if(GBV._GBV.characters._characters.Values[i]._currentRoomID != roomID)
					{
						// cCat is kept when entering rooms 1, 3, 8, 10 or 19, and cPaperboy when
						// entering rooms 19 or 21, even though their current room differs.
						if(GBV._GBV.characters._characters.Values[i].name == "cCat" && 
							(roomID == 1 || roomID == 3 || roomID == 10 || roomID == 8 ||
							roomID == 19))
						{
							//Don't Destroy Character
							continue;
						}
						if(GBV._GBV.characters._characters.Values[i].name == "cPaperboy" && 
							(roomID == 19 || roomID == 21))
						{
							//Don't Destroy Character
							continue;
						}
						DestroyImmediate(GBV._GBV.characters._characters.Values[i].gameObject);
						GBV._GBV.characters._characters.RemoveAt(i);
					}
				}
				// lastRoom receives the old ID before ActiveRoom is overwritten.
				lastRoom = ActiveRoom;
				ActiveRoom = roomID;
				if (!_rm._roomNames.ContainsKey(ActiveRoom))
		        {
		            Debug.LogError("Room name not found. Id: " + ActiveRoom);
		        }
		        else if(_rm._preloadedRoom == null || _rm._preloadedRoom.name != _rm._roomNames[ActiveRoom])
		        { 
					if(_rm.transform.FindChild(_rm._roomNames[ActiveRoom]) == null)
			        {
			            GameObject room = (GameObject)Instantiate(Resources.Load(_rm._roomNames[ActiveRoom], typeof(GameObject)));
						room.name = _rm._roomNames[ActiveRoom];
						room.transform.parent = _rm.gameObject.transform;
						_rm._activeroom = room;
						_rm._activeroom.GetComponent<Room>().DirtyStart();
			        }
			        else
			        {
			            Debug.LogError("Error room not found! id: " + ActiveRoom);
			        }
				}else{
					// The preloaded room is used when it was preloaded for this room ID, and
					// _preloadedRoom is not cleared afterwards.
					_rm._activeroom = _rm._preloadedRoom;
				}
			}
		}else
		{
			Debug.LogError("Room22 called");
		}
		// The active room is reactivated and sent "Reset" on every call, including calls that keep
		// the same room.
		if(_rm._activeroom != null){
			_rm._activeroom.SetActive(true);
			_rm._activeroom.BroadcastMessage("Reset");
			MainScript.instance.gridChanged = false;
		}
		// A character's renderer is enabled only if it is in the active room and Visible.
		// Characters elsewhere are hidden.
		foreach(Character cc in GBV._GBV.characters._characters.Values)
		{
			
			if(cc._currentRoomID == RoomManager.ActiveRoom)
			{
				if(cc.Visible)
				{
					cc.GetComponent<MeshRenderer>().enabled = true;
				}
			}
			else
			{
				cc.GetComponent<MeshRenderer>().enabled = false;
			}
		}
		
		GBV.cEgo.CharacterState = Character.CharacterStates.Idle;
		GBV.cEgo._walkFunctionRunning = false;
    }
	
	public Room getCurrentRoom(){
		if(!inventoryCloseUpOpen){
			return _activeroom.GetComponent<Room>();
		}else{
			return _inventoryCloseUp.GetComponent<Room>();
		}
	}
	
	/// <summary>
	/// Always returns the active room, even while the close-up is open.
	/// </summary>
	public Room getBackgroundRoom(){
		return _activeroom.GetComponent<Room>();
	}
	
	/// <summary>
	/// Just after game start, and when ActiveRoom is not 27, characters and audio are restored and
	/// gameLoaded is set. Otherwise the room gets "room_Load". The start flag is cleared, so only
	/// the first call takes the restore path.
	/// </summary>
	public void AfterLoad(){
			if(MainScript.instance._gameJustStarted && ActiveRoom != 27){
				IOManager.checkRoomsCharacters();
				Audio.instance.loadNow();
			}else{
				getCurrentRoom().BroadcastMessage("room_Load");
			}
		
		if(MainScript.instance._gameJustStarted && ActiveRoom != 27){
			gameLoaded = true; 
		}
		MainScript.instance._gameJustStarted = false;
	}
	
	/// <summary>
	/// After a loaded game, it restores the script queue and any starting dialog once. Otherwise it
	/// sends "room_FirstLoad" for a first visit, or "room_AfterFadeIn" while FadeInDone is false.
	/// </summary>
	public void AfterFadeIn(){
		if(gameLoaded){
			IOManager.loadScriptQueue();
			
			if(IOManager.dialogActiveOnStart){
				GBV._GBV._gui.activateDialog(IOManager.getDialogToStartWith());
			}
			gameLoaded = false;
		}else
		{
			if(!getCurrentRoom().HasPlayerBeenInRoom){
				getCurrentRoom().BroadcastMessage("room_FirstLoad");
			}else if(!getCurrentRoom().FadeInDone){
				getCurrentRoom().BroadcastMessage("room_AfterFadeIn");
			}
		}
	}
	
	/// <summary>
	/// Every region with a matching ID in the current room is changed, including those in the
	/// close-up when it is open.
	/// </summary>
	public void DisableRegion(int id)
	{
		Region[] regions = getCurrentRoom().gameObject.GetComponentsInChildren<Region>();
		for(int i = 0; i < regions.Length; i++)
		{
			if(regions[i].RegionID == id)
			{
				regions[i].Enabled = false;
			}
		}
		
	}
	
	public void EnableRegion(int id)
	{
		Region[] regions = getCurrentRoom().gameObject.GetComponentsInChildren<Region>();
		for(int i = 0; i < regions.Length; i++)
		{
			if(regions[i].RegionID == id)
			{
				regions[i].Enabled = true;
			}
		}
	}
	
	public bool HasPlayerBeenInRoom(int id)
	{
		return IOManager.hasBeenInRoom(id);
	}
	
	/// <summary>
	/// Stores the static ActiveRoom in the nonstaticActiveRoom attribute and creates the attribute
	/// on the first save.
	/// </summary>
	public void saveNow()
	{
		XmlNode roomManagerNode = IOManager.getRoomManagerNode();
		roomManagerNode.Attributes["saved"].Value = true.ToString();
		
		XmlAttribute activeRoomAttr = roomManagerNode.Attributes["nonstaticActiveRoom"];
		if(activeRoomAttr == null){
			activeRoomAttr = IOManager.createAttribute("nonstaticActiveRoom");
			roomManagerNode.Attributes.Append(activeRoomAttr);
		}
		activeRoomAttr.Value = ActiveRoom.ToString();
	}
	
	public void loadNow()
	{
		XmlNode roomManagerNode = IOManager.getRoomManagerNode();
		// The && stops the attribute from being parsed unless "saved" is "True". A stored 0 passes
		// this check, but DirtyStart ignores it.
		if(roomManagerNode.Attributes["saved"].Value == true.ToString() && int.Parse(roomManagerNode.Attributes["nonstaticActiveRoom"].Value) >= 0)
		{
			nonstaticActiveRoom = int.Parse(roomManagerNode.Attributes["nonstaticActiveRoom"].Value);
		}
	
	}
	
}
