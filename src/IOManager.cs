/*
 * Holds the game's save state as one in-memory XML document and the player preferences as a second
 * one, and moves both between memory and files under Application.persistentDataPath. Other systems
 * fetch their nodes through the static getters, which create the node if it is missing, and write
 * into them. manualSave asks each subsystem to do this, and autoSave and writeSaveFile then write
 * the whole document to SaveGames/SaveFile{id}.xml. Loading reads a file back into that same
 * document and relabels it as the auto-save with ID "0", so later auto-saves go to SaveFile0.xml.
 * State is shared through the static instance, which startNow must set before other static calls.
 * A save document must also exist, made by createNewSave or loadSaveFile, before anything is
 * saved.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// I/O manager.
/// </summary>
public class IOManager : MonoBehaviour
{
	/// <summary>
	/// Objects to save.
	/// </summary>
	public GameObject[] objectsToSave;
	/// <summary>
	/// The dialog active on start.
	/// </summary>
	public static bool dialogActiveOnStart;
	/// <summary>
	/// The save file name.
	/// </summary>
	public string saveFileName = "Save1";
	/// <summary>
	/// The load file name.
	/// </summary>
	public string loadFileName = "Save1";
	/// <summary>
	/// The instance.
	/// </summary>
	public static IOManager instance = null;
	private Dictionary<string, object> loadData;

	/// <summary>
	/// The save document that the static getters read and that the subsystem saveNow calls write
	/// into. It is null until createNewSave or loadSaveFile runs; until then, the getters that
	/// check it return null or -1.
	/// </summary>
	private XmlDocument currentFile;
	/// <summary>
	/// Preferences are kept in their own document, persisted to fester.xml rather than to the
	/// SaveGames folder. It is initialised here so createSettingsAttribute has a document even
	/// before loadSettings runs.
	/// </summary>
	private XmlDocument settingsFile = new XmlDocument();
	/// <summary>
	/// Set to true by createNewSave and loadSaveFile and never set back to false in this class. It
	/// is read by both isReadyToSave and isReadyToLoad.
	/// </summary>
	private static bool readyToSave;
	private string downloadingFile = string.Empty;
	/// <summary>
	/// The done.
	/// </summary>
	public bool done = false;
	/// <summary>
	/// Keyed by a file name of the form "SaveFile" + id + ".xml", which is the key loadSaveFile
	/// looks up.
	/// </summary>
	private Dictionary<string, XmlDocument> saveGamesFromCloud = new Dictionary<string, XmlDocument>();

	/// <summary>
	/// Rows of [id, name]. It is assigned by getSaveFileNames on its folder-scanning call when at
	/// least one save is found, and by getSaveFileNamesiOS.
	/// </summary>
	public string[,] saveFiles; //What will be shown in the maingui list! (iOS)

	/// <summary>
	/// Name given to the working document. Loading, creating and writeSaveFile all leave SaveData's
	/// Name set to this and its ID set to "0", so between explicit saves the in-memory document
	/// carries the auto-save identity.
	/// </summary>
	private static string autoSaveName = "-- AUTO-SAVE --";

	/// <summary>
	/// Maps save id to display name. Null means the SaveGames folder has not been scanned, and
	/// getSaveFileNames uses this to choose between returning the cache and scanning disk.
	/// writeSaveFile, autoSave and removeSaveGame update it for the files they write or delete.
	/// </summary>
	private Dictionary<string, string> localSaves; //to check whether or not to dialog it

	private bool fileDownloaded;

	/// <summary>
	/// Starts the now.
	/// </summary>
	public static void startNow() 
	{
		// Must run before the other static members, since most of them go through instance. The
		// scene needs an object named exactly IOManager that carries this component.
		instance = GameObject.Find("IOManager").GetComponent<IOManager>();
		// Runs after instance is set, because loadSettings writes into instance.settingsFile.
		loadSettings();
	}

	/// <summary>
	/// Hases the been in room.
	/// </summary>
	/// <returns><c>true</c>, if been in room was hased, <c>false</c> otherwise.</returns>
	/// <param name="number">Number.</param>
	public static bool hasBeenInRoom(int number)
	{
		// Rooms are elements named after the room, each carrying an ID attribute. The wildcard
		// matches any child of Rooms by that attribute, so number 5 finds the room whose ID is "5"
		// whatever its element name is.
		XmlNode roomNode = instance.currentFile.SelectSingleNode("SaveData/Rooms/*[@ID='" + number + "']");
		if (roomNode != null)
		{
			// Booleans are stored as bool.ToString() text ("True"/"False"), so the test compares
			// against that text instead of parsing it.
			if (roomNode.Attributes["HasPlayerBeenInRoom"].Value == true.ToString())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Gets the room the character is currently in.
	/// </summary>
	/// <returns>The room ID, or -1 if unknown.</returns>
	/// <param name="cname">Character name.</param>
	public static int characterCurrentRoom(string cname)
	{
		// Characters are elements named directly by cname under SaveData/Characters.
		XmlNode charNode = instance.currentFile.SelectSingleNode("SaveData/Characters/" + cname);
		if (charNode != null)
		{
			// A node can exist without _currentRoomID (getCharacterNode creates nodes with only
			// "saved"). In that case the result is -1 and the fallbacks below are not used.
			if (charNode.Attributes["_currentRoomID"] != null)
			{
				return int.Parse(charNode.Attributes["_currentRoomID"].Value);
			}
		}
		else //default values for rooms (doesn't always get saved)
		{
			// These fallbacks apply only when the character has no node at all. For example,
			// cDoggie with no node gives 3, and any other missing name gives -1.
			if (cname == "cDoggie")
			{
				return 3;
			}
			else if (cname == "cBeggar")
			{
				return -1;
			}
		}
		return -1;
	}

	/// <summary>
	/// Saves the date.
	/// </summary>
	private static void saveDate()
	{
		// Overwrites the Date attribute that createNewSaveFile creates. DateTime.ToString() uses
		// the current culture's default format, so the stored text depends on the device locale.
		instance.currentFile.SelectSingleNode("SaveData").Attributes["Date"].Value = DateTime.Now.ToString(); 
	}

	/// <summary>
	/// createNewSaveFile does not create a Device attribute, so this method appends one when absent
	/// before setting its value to "-".
	/// </summary>
	private static void saveDevice ()
	{
		XmlNode save = instance.currentFile.SelectSingleNode("SaveData");
		XmlAttribute att = save.Attributes["Device"];

		if (att == null)
		{
			att = createAttribute("Device");
			save.Attributes.Append(att);
		}
		save.Attributes["Device"].Value = "-";
	}

	/// <summary>
	/// Manuals the save.
	/// </summary>
	private static void manualSave()
	{
		// Each subsystem writes its own state into currentFile. saveScriptQueue runs late because it
		// replaces the ScriptManager node wholesale.
		GBV._GBV._rm.saveNow();
		// Only the currently active room's Room component is asked to save here.
		GBV._GBV._rm._activeroom.GetComponent<Room>().saveRoom();
		GBV._GBV.characters.saveNow();
		GBV._GBV._gui.saveNow();
		Audio.instance.saveNow();
		GBV.saveNow();
		// Timers, date and device are written by this class itself rather than by a subsystem.
		saveTimers();
		saveDate();
		saveDevice();
		saveScriptQueue();

		// Called last, after every write into currentFile above.
		MainMenuController.instance.saveNow();
	}

	public static void loadAutoSave()
	{
		// The auto-save is stored under id "0", which is the SaveFile0.xml that autoSave writes.
		loadSaveFile("0");
	}

	/// <summary>
	/// A narrower in-memory refresh than manualSave: it updates only the active room, the
	/// characters and GBV, and writes nothing to disk.
	/// </summary>
	public static void afterRoomSave()
	{
		GBV._GBV._rm._activeroom.GetComponent<Room>().saveRoom();
		GBV._GBV.characters.saveNow();
		GBV.saveNow();
	}

	/// <summary>
	/// Determines whether this instance is ready to save.
	/// </summary>
	/// <returns><c>true</c> if this instance is ready to save; otherwise, <c>false</c>.</returns>
	public static bool isReadyToSave()
	{
		return readyToSave;
	}

	/// <summary>
	/// Determines whether this instance is ready to load.
	/// </summary>
	/// <returns><c>true</c> if this instance is ready to load; otherwise, <c>false</c>.</returns>
	public static bool isReadyToLoad()
	{
		// Reports the same flag as isReadyToSave; there is no separate load-readiness state.
		return readyToSave;
	}

	/// <summary>
	/// Gets the type of the dialog.
	/// </summary>
	/// <returns>The dialog.</returns>
	public static int getDialogToStartWith()
	{
		if (instance.currentFile != null)
		{
			// Reads activeDialogID from the Dialogs node. createNewSaveFile does not create that
			// attribute, so it must already have been written when currentFile is non-null.
			return int.Parse(getDialogManagerNode().Attributes["activeDialogID"].Value);
		}
		return -1;
	}

	/// <summary>
	/// Nodes must come from currentFile to be appended into it, because XmlDocument rejects nodes
	/// created by another document.
	/// </summary>
	public static XmlNode createElementNode(string name)
	{
		if (instance.currentFile != null)
		{
			return instance.currentFile.CreateElement(name);
		}		
		
		return null;
	}

	/// <summary>
	/// Attributes for the settings come from settingsFile for the same reason: they must belong to
	/// that document, not to the save.
	/// </summary>
	public static XmlAttribute createSettingsAttribute(string name)
	{
		if (instance.settingsFile != null)
		{
			return instance.settingsFile.CreateAttribute(name);
		}
		
		return null; 
	}

	public static XmlAttribute createAttribute(string name)
	{
		if (instance.currentFile != null)
		{
			return instance.currentFile.CreateAttribute(name);
		}		
		
		return null;
	}

	/// <summary>
	/// Get-or-create. A missing character gets an empty element with saved="False", so callers
	/// receive a node to write into whenever currentFile exists.
	/// </summary>
	public static XmlNode getCharacterNode(string charName)
	{
		if (instance.currentFile != null)
		{
			XmlNode charNode = instance.currentFile.SelectSingleNode("SaveData/Characters/" + charName);

			if (charNode == null)
			{
				// Relies on SaveData/Characters existing, as createNewSaveFile makes it.
				XmlNode characters = instance.currentFile.SelectSingleNode("SaveData/Characters");
				charNode = instance.currentFile.CreateElement(charName);
				characters.AppendChild(charNode);
				XmlAttribute attr = instance.currentFile.CreateAttribute("saved");
				attr.Value = false.ToString();
				charNode.Attributes.Append(attr);
			}

			return charNode;
		}
		return null;
	}

	/// <summary>
	/// For each character whose _currentRoomID equals RoomManager.ActiveRoom, this asks the
	/// CharacterManager for that character by its Name attribute. The returned value is not used
	/// here.
	/// </summary>
	public static void checkRoomsCharacters()
	{
		if (instance.currentFile != null)
		{
			XmlNode characters = instance.currentFile.SelectSingleNode("SaveData/Characters");
			if (characters != null)
			{
				foreach (XmlNode child in characters)
				{
					if (child != null)
					{
						// Each child of Characters must already carry both _currentRoomID and Name
						// attributes when this runs.
						if (int.Parse(child.Attributes.GetNamedItem("_currentRoomID").Value) == RoomManager.ActiveRoom)
						{
							GameObject.Find("Characters").GetComponent<CharacterManager>().getCharacter(child.Attributes.GetNamedItem("Name").Value);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Gets the room manager node.
	/// </summary>
	/// <returns>The room manager node.</returns>
	public static XmlNode getRoomManagerNode()
	{
		if (instance.currentFile != null)
		{
			return instance.currentFile.SelectSingleNode("SaveData/RoomManager");
		}	
		return null;
	}

	public static XmlNode getGBVNode()
	{
		if (instance.currentFile != null)
		{
			return instance.currentFile.SelectSingleNode("SaveData/GBV");
		}	
		return null;
	}

	/// <summary>
	/// Gets the dialog manager node.
	/// </summary>
	/// <returns>The dialog manager node.</returns>
	public static XmlNode getDialogManagerNode()
	{
		if (instance.currentFile != null)
		{
			// Dialogs sit under GUI, not directly under SaveData, matching the layout
			// createNewSaveFile builds.
			return instance.currentFile.SelectSingleNode("SaveData/GUI/Dialogs");
		}	
		return null;
	}

	/// <summary>
	/// Gets the room node.
	/// </summary>
	/// <returns>The room node.</returns>
	public static XmlNode getRoomNode(string roomName)
	{
		if (instance.currentFile != null)
		{
			// Unlike hasBeenInRoom, this method looks the room up by element name. A newly made
			// room starts with ID "-1", so hasBeenInRoom cannot match it by number until something
			// writes a real ID.
			XmlNode roomNode = instance.currentFile.SelectSingleNode("SaveData/Rooms/" + roomName);

			if (roomNode == null)
			{
				XmlNode rooms = instance.currentFile.SelectSingleNode("SaveData/Rooms");
				roomNode = instance.currentFile.CreateElement(roomName);
				XmlAttribute attr = instance.currentFile.CreateAttribute("HasPlayerBeenInRoom");
				attr.Value = false.ToString();
				roomNode.Attributes.Append(attr);

				attr = instance.currentFile.CreateAttribute("FadeInDone");
				attr.Value = false.ToString();
				roomNode.Attributes.Append(attr);

				attr = instance.currentFile.CreateAttribute("saved");
				attr.Value = false.ToString();
				roomNode.Attributes.Append(attr);

				attr = instance.currentFile.CreateAttribute("ID");
				attr.Value = (-1).ToString();
				roomNode.Attributes.Append(attr);

				// The four child containers are created with the room, so code that fills a room
				// finds them already present.
				XmlNode hotspotsNode = instance.currentFile.CreateElement("Hotspots");
				roomNode.AppendChild(hotspotsNode);

				XmlNode regionsNode = instance.currentFile.CreateElement("Regions");
				roomNode.AppendChild(regionsNode);

				XmlNode objectsNode = instance.currentFile.CreateElement("Objects");
				roomNode.AppendChild(objectsNode);

				XmlNode walkableAreasNode = instance.currentFile.CreateElement("WalkableAreas");
				roomNode.AppendChild(walkableAreasNode);


				rooms.AppendChild(roomNode);
			}

			return roomNode;
		}
		return null;
	}

	/// <summary>
	/// Gets the inventory node.
	/// </summary>
	/// <returns>The inventory node.</returns>
	public static XmlNode getInventoryNode()
	{
		if (instance.currentFile != null)
		{
			return instance.currentFile.SelectSingleNode("SaveData/GUI/Inventory");
		}

		return null;
	}

	/// <summary>
	/// Gets the GUI node.
	/// </summary>
	/// <returns>The GUI node.</returns>
	public static XmlNode getGUINode()
	{
		if (instance.currentFile != null)
		{
			return instance.currentFile.SelectSingleNode("SaveData/GUI");
		}	
		return null;
	}

	/// <summary>
	/// Gets the dialog node.
	/// </summary>
	/// <returns>The dialog node.</returns>
	public static XmlNode getDialogNode(string dialogName)
	{
		if (instance.currentFile != null)
		{
			// Same get-or-create pattern as characters: a missing dialog becomes an empty element
			// with saved="False" under GUI/Dialogs.
			XmlNode dialogNode = instance.currentFile.SelectSingleNode("SaveData/GUI/Dialogs/" + dialogName);

			if (dialogNode == null)
			{
				XmlNode dialogs = instance.currentFile.SelectSingleNode("SaveData/GUI/Dialogs");
				dialogNode = instance.currentFile.CreateElement(dialogName);
				dialogs.AppendChild(dialogNode);

				XmlAttribute attr = instance.currentFile.CreateAttribute("saved");
				attr.Value = false.ToString();
				dialogNode.Attributes.Append(attr);
			}

			return dialogNode;
		}
		return null;
	}

	/// <summary>
	/// Builds the skeleton the getters' paths expect: SaveData (ID "0", the auto-save name and
	/// Date) holding GBV, RoomManager, Rooms, GUI (with Inventory and Dialogs), Characters, Timers
	/// and ScriptManager. It replaces currentFile outright, so any unsaved in-memory state is
	/// discarded.
	/// </summary>
	public void createNewSaveFile()
	{
		//XML INIT
		currentFile = new XmlDocument();
		// The XML declaration has to be the document's first child, ahead of the SaveData root
		// element.
		XmlNode root = currentFile.CreateXmlDeclaration("1.0", "UTF-8", null);
		currentFile.AppendChild(root);

		//SAVE DATA
		root = currentFile.CreateElement("SaveData");
		currentFile.AppendChild(root);
		XmlAttribute attr = currentFile.CreateAttribute("ID");
		root.Attributes.Append(attr);
		attr.Value = "0";
		attr = currentFile.CreateAttribute("Name");
		root.Attributes.Append(attr);
		attr.Value = autoSaveName;
		attr = currentFile.CreateAttribute("Date");
		root.Attributes.Append(attr);
		attr.Value = System.DateTime.Now.ToString();

		//GBV
		XmlNode gbvNode = currentFile.CreateElement("GBV");
		root.AppendChild(gbvNode);
		attr = currentFile.CreateAttribute("saved");
		attr.Value = false.ToString();
		gbvNode.Attributes.Append(attr);

		//ROOMMANAGER
		XmlNode roomManagerNode = currentFile.CreateElement("RoomManager");
		root.AppendChild(roomManagerNode);
		attr = currentFile.CreateAttribute("saved");
		attr.Value = false.ToString();
		roomManagerNode.Attributes.Append(attr);
		attr = currentFile.CreateAttribute("nonstaticActiveRoom");
		attr.Value = (-1).ToString();
		roomManagerNode.Attributes.Append(attr);

		//ROOMS
		XmlNode roomsNode = currentFile.CreateElement("Rooms");
		root.AppendChild(roomsNode);

		//GUI
		XmlNode guiNode = currentFile.CreateElement("GUI");
		root.AppendChild(guiNode);
		attr = currentFile.CreateAttribute("saved");
		guiNode.Attributes.Append(attr);
		attr.Value = false.ToString();
		attr = currentFile.CreateAttribute("dialogsON");
		guiNode.Attributes.Append(attr);
		attr.Value = false.ToString();
		attr = currentFile.CreateAttribute("guiON");
		guiNode.Attributes.Append(attr);
		attr.Value = true.ToString();

		//INVENTORY
		XmlNode inventoryNode = currentFile.CreateElement("Inventory");
		guiNode.AppendChild(inventoryNode);
		attr = currentFile.CreateAttribute("saved");
		attr.Value = false.ToString();
		inventoryNode.Attributes.Append(attr);

		//DIALOGS
		XmlNode dialogsNode = currentFile.CreateElement("Dialogs");
		guiNode.AppendChild(dialogsNode);

		//CHARACTERS
		XmlNode charactersNode = currentFile.CreateElement("Characters");
		root.AppendChild(charactersNode);

		//TIMERS
		XmlNode timersNode = currentFile.CreateElement("Timers");
		root.AppendChild(timersNode);

		//SCRIPT QUEUE
		XmlNode scriptManagerNode = currentFile.CreateElement("ScriptManager");
		root.AppendChild(scriptManagerNode);
	}

	/// <summary>
	/// Prints the document.
	/// </summary>
	public static void printDocument()
	{
	}

	/// <summary>
	/// Creates the new save.
	/// </summary>
	public static void createNewSave()
	{
		// Does nothing if startNow has not run, and readyToSave then stays false.
		if (instance != null)
		{
			instance.createNewSaveFile();
			readyToSave = true;
		}
	}

	/// <summary>
	/// Removes the save game.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public static void removeSaveGame(string id)
	{
		// Deletes SaveFile{id}.xml when it exists and drops the id from the cache.
		// Dictionary.Remove on an id that is not present simply returns false.
		if (File.Exists(Application.persistentDataPath + "/SaveGames/SaveFile" + id + ".xml"))
		{
			File.Delete(Application.persistentDataPath + "/SaveGames/SaveFile" + id + ".xml");
		}
		if (instance.localSaves != null)
		{
			instance.localSaves.Remove(id);
		}
	}

	/// <summary>
	/// Loads the save file.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public static void loadSaveFile(string id)
	{
		// Set before the read, so readyToSave becomes true whether the file exists or a fresh
		// document is made below.
		readyToSave = true;
		bool ios = false;

		if (ios)
		{
			if (instance.saveGamesFromCloud.ContainsKey("SaveFile" + id + ".xml"))
			{
				instance.currentFile = (XmlDocument)instance.saveGamesFromCloud["SaveFile" + id + ".xml"].CloneNode(true);
				instance.currentFile.SelectSingleNode("SaveData").Attributes["Name"].Value = autoSaveName;
				instance.currentFile.SelectSingleNode("SaveData").Attributes["ID"].Value = "0";
			}
			else
			{
				instance.createNewSaveFile();
			}
		}
		else
		{
			// If the file does not exist, a fresh document is used instead, so loadAutoSave with
			// no SaveFile0.xml starts from an empty state.
			if (File.Exists(Application.persistentDataPath + "/SaveGames/SaveFile" + id + ".xml"))
			{
				TextReader reader = new StreamReader(Application.persistentDataPath + "/SaveGames/SaveFile" + id + ".xml");
				instance.currentFile = new XmlDocument();
				// The finally closes the reader even when Load throws on malformed XML; the
				// exception still reaches the caller.
				try { instance.currentFile.Load(reader); } finally { reader.Close(); }
				// The loaded slot is relabelled as the auto-save. The next autoSave therefore
				// writes SaveFile0.xml, and the slot it came from changes only through
				// writeSaveFile with that id.
				instance.currentFile.SelectSingleNode("SaveData").Attributes["Name"].Value = autoSaveName;
				instance.currentFile.SelectSingleNode("SaveData").Attributes["ID"].Value = "0";
			}
			else
			{
				instance.createNewSaveFile();
			}
		}

	}

	/// <summary>
	/// Saves the timers.
	/// </summary>
	public static void saveTimers()
	{
		XmlNode timersNode = instance.currentFile.SelectSingleNode("SaveData/Timers");

		// GetUpperBound(0) is the last row index, so the <= bound visits every row; for example, a
		// 4x2 array gives rows 0 to 3. Row i is stored as element "timer" + i, created on first
		// save and updated in place afterwards.
		for (int i = 0; i <= MainScript.instance._timers.GetUpperBound(0); i++)
		{
			XmlNode timerNode = instance.currentFile.SelectSingleNode("SaveData/Timers/timer" + i.ToString());
			if (timerNode == null)
			{
				timerNode = instance.currentFile.CreateElement("timer" + i);
				timersNode.AppendChild(timerNode);
			}

			if (timerNode.Attributes["tm1"] == null)
			{
				XmlAttribute attrib = instance.currentFile.CreateAttribute("tm1");
				// Column 0 goes to tm1 and column 1 goes to tm2, the same mapping loadTimers reads
				// back.
				attrib.Value = MainScript.instance._timers[i, 0].ToString();
				timerNode.Attributes.Append(attrib);
			}
			else
			{
				timerNode.Attributes["tm1"].Value = MainScript.instance._timers[i, 0].ToString();
			}

			if (timerNode.Attributes["tm2"] == null)
			{
				XmlAttribute attrib = instance.currentFile.CreateAttribute("tm2");
				attrib.Value = MainScript.instance._timers[i, 1].ToString();
				timerNode.Attributes.Append(attrib);
			}
			else
			{
				timerNode.Attributes["tm2"].Value = MainScript.instance._timers[i, 1].ToString();
			}
		}
	}
	/// <summary>
	/// Loads the timers.
	/// </summary>
	public static void loadTimers()
	{
		for (int i = 0; i <= MainScript.instance._timers.GetUpperBound(0); i++)
		{
			XmlNode timerNode = instance.currentFile.SelectSingleNode("SaveData/Timers/timer" + i.ToString());
			if (timerNode == null)
			{
				// Loading stops at the first missing timerN element, leaving that row and later
				// rows at their current values. For example, a file holding timer0 and timer1 with
				// a 5-row array restores rows 0 and 1 only.
				break;
			}
			if (timerNode.Attributes == null)
			{
				Debug.LogError("Error in loadTimers(): Attribute[\"tm1\"]!");
			}
			else
			{
				// float.Parse uses the current culture, as float.ToString did in saveTimers, so
				// the text must parse under that culture.
				MainScript.instance._timers[i, 0] = float.Parse(timerNode.Attributes["tm1"].Value);
			}
			if (timerNode.Attributes == null)
			{
				Debug.LogError("Error in loadTimers(): Attribute[\"tm2\"]!");
			}
			else
			{
				MainScript.instance._timers[i, 1] = float.Parse(timerNode.Attributes["tm2"].Value);
			}
		}
	}

	/// <summary>
	/// Saves the script queue.
	/// </summary>
	public static void saveScriptQueue()
	{
		// The whole node is dropped and rebuilt on every save, so entries from an earlier, longer
		// queue cannot remain as stale Att attributes.
		XmlNode scriptManagerNode = instance.currentFile.SelectSingleNode("SaveData/ScriptManager");
		if (scriptManagerNode != null)
		{
			instance.currentFile.SelectSingleNode("SaveData").RemoveChild(scriptManagerNode);
		}

		// currentFile was already dereferenced above, so createElementNode returns a real node
		// here.
		scriptManagerNode = createElementNode("ScriptManager");
		instance.currentFile.SelectSingleNode("SaveData").AppendChild(scriptManagerNode);

		XmlNode node = createElementNode("scriptQueue");
		scriptManagerNode.AppendChild(node);
		node = createElementNode("scriptActor");
		scriptManagerNode.AppendChild(node);
		node = createElementNode("scriptBlocking");
		scriptManagerNode.AppendChild(node);
		node = createElementNode("scriptWhileFunction");
		scriptManagerNode.AppendChild(node);
		node = createElementNode("scriptParams");
		scriptManagerNode.AppendChild(node);


		// Entry i of each parallel list is stored as attribute "Att"+i on its own node, and its
		// params as child "List"+i. loadScriptQueue reads them back by these names, so the lists must have
		// equal length.
		for (int i = 0; i < ScriptManager._sm.scriptQueue.Count; i++)
		{
			node = scriptManagerNode.SelectSingleNode("scriptQueue");
			XmlAttribute att = createAttribute("Att" + i);
			node.Attributes.Append(att);
			att.Value = ScriptManager._sm.scriptQueue[i];
			node = scriptManagerNode.SelectSingleNode("scriptActor");
			att = createAttribute("Att" + i);
			node.Attributes.Append(att);
			att.Value = ScriptManager._sm.scriptActor[i];
			node = scriptManagerNode.SelectSingleNode("scriptBlocking");
			att = createAttribute("Att" + i);
			node.Attributes.Append(att);
			att.Value = ScriptManager._sm.scriptBlocking[i].ToString();
			node = scriptManagerNode.SelectSingleNode("scriptWhileFunction");
			att = createAttribute("Att" + i);
			node.Attributes.Append(att);
			att.Value = ScriptManager._sm.scriptWhileFunction[i].ToString();
			// Each entry's parameters become their own child element with the strings as Att0,
			// Att1 and so on. For example, entry 2 with params ["a","b"] becomes List2 Att0="a"
			// Att1="b".
			List<string> list = ScriptManager._sm.scriptParams[i];
			node = scriptManagerNode.SelectSingleNode("scriptParams");
			XmlNode child = createElementNode("List" + i);
			node.AppendChild(child);
			// An empty parameter list leaves List{i} with no attributes, which loadScriptQueue
			// reads back as an empty list.
			for (int j = 0; j < list.Count; j++)
			{
				att = createAttribute("Att" + j);
				child.Attributes.Append(att);
				att.Value = list[j];
			}
		}
	}

	public static void loadScriptQueue()
	{
		XmlNode scriptManagerNode = instance.currentFile.SelectSingleNode("SaveData/ScriptManager");
		List<List<string>> scriptParams = new List<List<string>>();
		if (scriptManagerNode != null)
		{
			// A ScriptManager node with no children, as createNewSaveFile makes it, leaves
			// ScriptManager's lists untouched. After saveScriptQueue has run, the five children
			// exist even for an empty queue, so the lists are then replaced with empty ones.
			if (scriptManagerNode.ChildNodes.Count > 0)
			{
				List<string> scriptQueue, scriptActor;
				List<bool> scriptBlocking, scriptWhileFunction;
				XmlNode node1 = scriptManagerNode.SelectSingleNode("scriptQueue");
				scriptQueue = new List<string>();
				// The attribute count gives the entry count, and each value is fetched by the name
				// "Att" + i. The attributes must therefore be numbered 0 to Count-1 without gaps,
				// as saveScriptQueue writes them.
				for (int i = 0; i < node1.Attributes.Count; i++)
				{
					scriptQueue.Add(node1.Attributes["Att" + i].Value);
				}
				ScriptManager._sm.scriptQueue = scriptQueue;
				node1 = scriptManagerNode.SelectSingleNode("scriptActor");
				scriptActor = new List<string>();
				for (int i = 0; i < node1.Attributes.Count; i++)
				{
					scriptActor.Add(node1.Attributes["Att" + i].Value);
				}
				ScriptManager._sm.scriptActor = scriptActor;
				node1 = scriptManagerNode.SelectSingleNode("scriptBlocking");
				scriptBlocking = new List<bool>();
				for (int i = 0; i < node1.Attributes.Count; i++)
				{
					// bool.Parse accepts the "True"/"False" text that bool.ToString produced when
					// saving.
					scriptBlocking.Add(bool.Parse(node1.Attributes["Att" + i].Value));
				}
				ScriptManager._sm.scriptBlocking = scriptBlocking;
				node1 = scriptManagerNode.SelectSingleNode("scriptWhileFunction");
				scriptWhileFunction = new List<bool>();
				for (int i = 0; i < node1.Attributes.Count; i++)
				{
					scriptWhileFunction.Add(bool.Parse(node1.Attributes["Att" + i].Value));
				}
				ScriptManager._sm.scriptWhileFunction = scriptWhileFunction;
				node1 = scriptManagerNode.SelectSingleNode("scriptParams");
				// Parameter lists are read by child count and by the child name "List" + i. Each
				// list's length comes from its own attribute count.
				for (int i = 0; i < node1.ChildNodes.Count; i++)
				{
					XmlNode child = node1.SelectSingleNode("List" + i);
					scriptQueue = new List<string>();
					for (int j = 0; j < child.Attributes.Count; j++)
					{
						scriptQueue.Add(child.Attributes["Att" + j].Value);
					}
					scriptParams.Add(scriptQueue);
				}
				ScriptManager._sm.scriptParams = scriptParams;
			}
		}
	}

	/// <summary>
	/// Auto-saves first, then runs manualSave again. It then relabels the document with the
	/// caller's name and id, writes SaveFile{id}.xml, restores the auto-save identity and returns
	/// the id it used.
	/// </summary>
	public static string writeSaveFile(string name, string id)
	{
		// autoSave skips everything when currentFile is null, but manualSave and the lines below
		// dereference it, so a document must already exist.
		autoSave();

		if (id == null || id == string.Empty)
		{
			// A missing id is made from the clock as twelve digits, two each for year, month, day,
			// hour, minute and second. This numeric form is what the save list compares with
			// long.Parse.
			id = DateTime.Now.ToString("yyMMddHHmmss");
		}

		manualSave();

		instance.currentFile.SelectSingleNode("SaveData").Attributes["Name"].Value = name;
		instance.currentFile.SelectSingleNode("SaveData").Attributes["ID"].Value = id;

		if (!Directory.Exists(Application.persistentDataPath + "/SaveGames"))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/SaveGames");
		}
		// StreamWriter replaces any existing file with the same id.
		TextWriter writer = new StreamWriter(Application.persistentDataPath + "/SaveGames/SaveFile" + id + ".xml");
		instance.currentFile.Save(writer);
		writer.Close();

		// Keeps the cache matching disk: an existing id gets its name replaced, and a new id is
		// added. Creating localSaves here means a later getSaveFileNames returns this cache
		// instead of scanning the folder.
		if (instance.localSaves != null && instance.localSaves.ContainsKey(id))
		{
			instance.localSaves[id] = name;
		}
		else
		{
			if (instance.localSaves == null)
			{
				instance.localSaves = new Dictionary<string, string>();
			}
			instance.localSaves.Add(id, name);
		}

		// Restored after writing, so later auto-saves keep going to id "0".
		instance.currentFile.SelectSingleNode("SaveData").Attributes["Name"].Value = autoSaveName;
		instance.currentFile.SelectSingleNode("SaveData").Attributes["ID"].Value = "0";
		return id;
	}

	/// <summary>
	/// Does nothing until a document exists. Otherwise it writes the full current state to
	/// SaveFile0.xml and records id "0" under the document's current Name, which is the auto-save
	/// name outside writeSaveFile.
	/// </summary>
	public static void autoSave()
	{
		if (instance.currentFile != null)
		{
			manualSave();
			
			if (!Directory.Exists(Application.persistentDataPath + "/SaveGames"))
			{
				Directory.CreateDirectory(Application.persistentDataPath + "/SaveGames");
			}
			TextWriter writer = new StreamWriter(Application.persistentDataPath + "/SaveGames/SaveFile" + "0" + ".xml");
			instance.currentFile.Save(writer);
			writer.Close();
			
			if (instance.localSaves != null && instance.localSaves.ContainsKey("0"))
			{
				instance.localSaves["0"] = instance.currentFile.SelectSingleNode("SaveData").Attributes["Name"].Value;
			}
			else
			{
				if (instance.localSaves == null)
				{
					instance.localSaves = new Dictionary<string, string>();
				}
				instance.localSaves.Add("0", instance.currentFile.SelectSingleNode("SaveData").Attributes["Name"].Value);
			}
		}
	}

	/// <summary>
	/// Gets the save file names.
	/// </summary>
	/// <returns>The save file names.</returns>
	public string[,] getSaveFileNames()
	{
		// Once localSaves exists, rows come from the cache in the dictionary's enumeration order
		// rather than the sorted order of the first scan.
		if (localSaves != null)
		{
			int i = 0;
			string[,] cachedSaves = new string[localSaves.Keys.Count, 2];
			foreach (string str in localSaves.Keys)
			{
				cachedSaves[i, 0] = str;
				cachedSaves[i, 1] = localSaves[str];
				i++;
			}
			return cachedSaves;
		}
		else //First time
		{
			string[,] saveData = new string[0,0];
			// The cache is created before scanning, so even an empty or failed scan leaves it
			// non-null and later calls return that cache.
			localSaves = new Dictionary<string, string>();
			
			DirectoryInfo dirInfo = null;
			FileSystemInfo[] infos = null;

			try
			{
				if (Directory.Exists(Application.persistentDataPath + "/SaveGames"))
				{
					dirInfo = new DirectoryInfo(Application.persistentDataPath + "/SaveGames");
					infos = dirInfo.GetFileSystemInfos();
					// Entries are sorted by file name in ordinal order before they are read.
					Array.Sort(infos, (a, b) => string.CompareOrdinal(a.Name, b.Name));
					if (infos == null || infos.Length == 0)
					{
						return saveData;
					}
				}
				else
				{
					return saveData;
				}
			}
			catch (IOException ioex)
			{
				print(ioex);
				return saveData;
			}
			catch (UnityException uex)
			{
				print(uex);
				return saveData;
			}
			
			List<string> idArr = new List<string>();
			List<string> nameArr = new List<string>();
			
			if (infos.Length > 0)
			{
				string id = string.Empty;
				string name = string.Empty;
				for (int i = 0; i < infos.Length; i++)
				{
					try
					{
						// Every entry in the folder is tried as XML. Files that fail to load or
						// lack a SaveData root are skipped, and the XML, I/O or Unity error is
						// printed.
						TextReader reader = new StreamReader(Application.persistentDataPath + "/SaveGames/" + infos[i].Name);
						XmlDocument doc = new XmlDocument();
						try { doc.Load(reader); } finally { reader.Close(); }
						
						if (doc.SelectSingleNode("SaveData") == null)
						{
							continue;
						}

						// The id and name shown in the list come from the root's attributes, not
						// from the file name.
						id = doc.SelectSingleNode("SaveData").Attributes["ID"].Value;
						name = doc.SelectSingleNode("SaveData").Attributes["Name"].Value;
					}
					catch (XmlException xmlex)
					{
						print(xmlex);
						continue;
					}
					catch (IOException ioex)
					{
						print(ioex);
						continue;
					}
					catch (UnityException uex)
					{
						print(uex);
						continue;
					}

					idArr.Add(id);
					nameArr.Add(name);
				}
			}

			if (idArr.Count > 0)
			{
				// The bubble sort starts at index 1, so the first row stays where the name sort
				// put it and only the rows after it are ordered by ascending numeric id; two or
				// fewer rows are left as they are. For example, ids [0, 120, 35] in name order
				// become [0, 35, 120]. Every id after the first must parse as a long.
				if (idArr.Count > 2)
				{
					bool swapped = true;
					while (swapped)
					{
						swapped = false;
						for (int i = 1; i < idArr.Count - 1; i++)
						{
							if (long.Parse(idArr[i]) > long.Parse(idArr[i + 1]))
							{
								swapped = true;
								string temp = idArr[i + 1];
								idArr[i + 1] = idArr[i];
								idArr[i] = temp;

								temp = nameArr[i + 1];
								nameArr[i + 1] = nameArr[i];
								nameArr[i] = temp;
							}
						}
					}
				}

				saveData = new string[idArr.Count, 2];
				for (int i = 0; i < idArr.Count; i++)
				{
					saveData[i, 0] = idArr[i];
					saveData[i, 1] = nameArr[i];
					// Dictionary.Add throws if two files carry the same ID attribute.
					localSaves.Add(idArr[i], nameArr[i]);
				}

				// saveFiles is assigned only when at least one save was found; otherwise it keeps
				// its previous value.
				saveFiles = saveData;
				return saveData;
			}
			
			return saveData;
		}
	}

	/// <summary>
	/// Gets the save file names ios.
	/// </summary>
	/// <returns>The save file names ios.</returns>
	public IEnumerator getSaveFileNamesiOS()
	{
		// Rescans the folder on every call and resets localSaves to an empty map that it does not
		// refill, so results are published only through saveFiles. Unlike getSaveFileNames, it
		// does not sort entries by file name before reading them, and all its work runs as soon as
		// the coroutine is first advanced.
		string[,] saveData = null;		
		
		DirectoryInfo dirInfo = null;
		FileSystemInfo[] infos = null;

		bool cloudSuccess = false; 
		bool quit = false;
		localSaves = new Dictionary<string, string>();

		try
		{	
			if (!cloudSuccess)
			{
				if (Directory.Exists(Application.persistentDataPath + "/SaveGames"))
				{
					dirInfo = new DirectoryInfo(Application.persistentDataPath + "/SaveGames");
					infos = dirInfo.GetFileSystemInfos();
					if (infos == null || infos.Length == 0)
					{
						quit = true;
					}
				}
				else
				{
					quit = true;
				}
			}
		}
		catch (IOException ioex)
		{
			print(ioex);
			quit = true;
		}
		catch (UnityException uex)
		{
			print(uex);
			quit = true;
		}

		if (!quit)
		{
			if (!cloudSuccess)
			{
				List<string> idArr = new List<string>();
				List<string> nameArr = new List<string>();

				if (infos.Length > 0)
				{
					string id = string.Empty;
					string name = string.Empty;
					for (int i = 0; i < infos.Length; i++)
					{
						
						try
						{
							TextReader reader = new StreamReader(Application.persistentDataPath + "/SaveGames/" + infos[i].Name);
							XmlDocument doc = new XmlDocument();
							try { doc.Load(reader); } finally { reader.Close(); }
							
							if (doc.SelectSingleNode("SaveData") == null)
							{
								continue;
							}
							
							id = doc.SelectSingleNode("SaveData").Attributes["ID"].Value;
							name = doc.SelectSingleNode("SaveData").Attributes["Name"].Value;

						}
						catch (XmlException xmlex)
						{
							print(xmlex);
							continue;
						}
						catch (IOException ioex)
						{
							print(ioex);
							continue;
						}
						catch (UnityException uex)
						{
							print(uex);
							continue;
						}

						idArr.Add(id);
						nameArr.Add(name);
					}
				}
				
				if (idArr.Count > 0)
				{
					// Same ordering rule as getSaveFileNames: the row at index 0 stays put and the
					// rows after it are sorted by numeric id.
					if (idArr.Count > 2)
					{
						bool swapped = true;
						while (swapped)
						{
							swapped = false;
							for (int i = 1; i < idArr.Count - 1; i++)
							{
								if (long.Parse(idArr[i]) > long.Parse(idArr[i + 1]))
								{
									swapped = true;
									string temp = idArr[i + 1];
									idArr[i + 1] = idArr[i];
									idArr[i] = temp;
									
									temp = nameArr[i + 1];
									nameArr[i + 1] = nameArr[i];
									nameArr[i] = temp;
								}
							}
						}
					}
					
					
					saveData = new string[idArr.Count, 2];		
					for (int i = 0; i < idArr.Count; i++)
					{
						saveData[i, 0] = idArr[i];
						saveData[i, 1] = nameArr[i];
					}
					saveFiles = saveData;
				}
			}
			else
			{
				yield return null;
			}	
		}
	}

	/// <summary>
	/// Prints the array.
	/// </summary>
	/// <returns>The array.</returns>
	/// <param name="arr">Arr.</param>
	/// <param name="name">Name.</param>
	public static string printArray(object[] arr, string name)
	{
		// Builds one "[i]: value" line per element between start and end marker lines. String
		// concatenation treats a null element as empty text.
		string temp = string.Empty;
		temp += "Printing Start: " + name + "\n";

		for (int i = 0; i < arr.Length; i++)
		{
			temp += "[" + i + "]: " + arr[i] + "\n";
		}
		temp += "Printing End: " + name + "\n";

		return temp;
	}

	/// <summary>
	/// Creates the new settings.
	/// </summary>
	public static void createNewSettings()
	{
		// Replaces the settings with defaults in memory only; saveSettings must be called to write
		// them to disk.
		createSettings();
	}

	/// <summary>
	/// Loads the settings.
	/// </summary>
	private static void loadSettings()
	{
		// Settings live directly in persistentDataPath as fester.xml, outside SaveGames, so the
		// save-list scans never read them.
		if (File.Exists(Application.persistentDataPath + "/fester.xml"))
		{
			TextReader reader = new StreamReader(Application.persistentDataPath + "/fester.xml");
			// XmlDocument.Load clears the existing settingsFile contents before filling it from
			// the file.
			instance.settingsFile.Load(reader);
			reader.Close();
		}
		else
		{
			createSettings();
		}
	}

	/// <summary>
	/// Creates the settings.
	/// </summary>
	private static void createSettings()
	{
		// A new document replaces the old one, so defaults are never merged with existing
		// settings.
		instance.settingsFile = new XmlDocument();
		XmlDocument xmlDoc = instance.settingsFile;
		
		XmlNode decNode = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
		xmlDoc.AppendChild(decNode);
		
		decNode = xmlDoc.CreateElement("Settings");
		xmlDoc.AppendChild(decNode);
		
		XmlNode node = xmlDoc.CreateElement("GameSettings");
		decNode.AppendChild(node);
		
		XmlAttribute attr = xmlDoc.CreateAttribute("TextSpeed");
		node.Attributes.Append(attr);
		// Values are stored as ToString text: 1f gives "1" and booleans give "True" or "False".
		attr.Value = 1f.ToString();
		attr = xmlDoc.CreateAttribute("Music");
		node.Attributes.Append(attr);
		attr.Value = true.ToString();
		attr = xmlDoc.CreateAttribute("Sfx");
		node.Attributes.Append(attr);
		attr.Value = true.ToString();
		attr = xmlDoc.CreateAttribute("TextSpeedSetting");
		node.Attributes.Append(attr);
		attr.Value = 2.ToString();
		attr = xmlDoc.CreateAttribute("HidePauseButton");
		node.Attributes.Append(attr);
		attr.Value = false.ToString();
		attr = xmlDoc.CreateAttribute("UseCloud");
		node.Attributes.Append(attr);
		attr.Value = false.ToString();
		// This reads MainMenuController.instance, so that controller must exist whenever defaults
		// are built, including during startNow when no settings file is present.
		if (MainMenuController.instance.isIOS)
		{
			attr.Value = true.ToString();
		}
		attr = xmlDoc.CreateAttribute("CommandLineAtTop");
		node.Attributes.Append(attr);
		if (MainMenuController.instance.isMobileDevice)
		{
			attr.Value = true.ToString();
		}
		else
		{
			attr.Value = false.ToString();
		}
		attr = xmlDoc.CreateAttribute("AndroidGamer");
		node.Attributes.Append(attr);
		if (Application.platform == RuntimePlatform.Android)
		{
			attr.Value = true.ToString();
		}
		else
		{
			attr.Value = false.ToString();
		}
		
		// GlobalSettings is created empty.
		node = xmlDoc.CreateElement("GlobalSettings");
		decNode.AppendChild(node);
	}

	/// <summary>
	/// Gets the game settings.
	/// </summary>
	/// <returns>The game settings.</returns>
	public static XmlNode getGameSettings()
	{
		// Returns null only before startNow. Afterwards, it finds the node for defaults built
		// here, and for a loaded file only if that file contains the path.
		if (instance != null)
		{
			return instance.settingsFile.SelectSingleNode("Settings/GameSettings");
		}
		return null;
	}

	/// <summary>
	/// Saves to file.
	/// </summary>
	/// <param name="doc">Document.</param>
	/// <param name="name">Name.</param>
	private void saveToFile(XmlDocument doc, string name)
	{
		if (!Directory.Exists(Application.persistentDataPath + "/SaveGames"))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/SaveGames");
		}

		TextWriter writer = new StreamWriter(Application.persistentDataPath + "/SaveGames/" + name);
		doc.Save(writer);
		writer.Close();
	}

	/// <summary>
	/// Saves the settings.
	/// </summary>
	public static void saveSettings()
	{
		// Overwrites fester.xml with settingsFile. Nothing in this class calls it, so edits made
		// through getGameSettings() stay in memory until a caller does.
		TextWriter writer = new StreamWriter(Application.persistentDataPath + "/fester.xml");
		instance.settingsFile.Save(writer);
		writer.Close();
	}

	public void startCO()
	{
		// Runs through MonoBehaviour.StartCoroutine, so this component must be on an active
		// object.
		StartCoroutine(getSaveFileNamesCoroutine());
	}

	public IEnumerator getSaveFileNamesCoroutine()
	{
		// Yielding the nested coroutine waits for getSaveFileNamesiOS to finish before done is
		// set. done is never reset here, so after the first scan it stays true for later scans.
		yield return StartCoroutine(getSaveFileNamesiOS());

		done = true;
	}
}
