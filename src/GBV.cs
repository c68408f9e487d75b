using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;

/// <summary>
/// The game's global variables and pointers, on the GlobalScript object. The public number, bool
/// and string fields are the saved globals: saveNow writes each one as an attribute of the
/// SaveData/GBV node and Reset reads them back at the start of a loaded game.
/// </summary>
public class GBV : MonoBehaviour
{
	public static GBV _GBV;

	#region pointers
	public RoomManager _rm;
	public Gui _gui;
	public Cursor _cursor;
	public ObjectPathFinder _opf;
	public CharacterManager characters;
	public Views views;
	/// <summary>
	/// The music source: the Audio object's first AudioSource.
	/// </summary>
	public AudioSource musicSource;
	#endregion

	#region music state (written by Audio.saveNow and PauseMusic)
	public string audioClipName = string.Empty;
	public bool audioLoop = true;
	public float audioTime;
	public bool audioIsPlaying;
	#endregion

	#region story state
	public int photoPuzzleProgression;
	public bool isHiccupPassedOut;
	public int room21_festerOnLadder;
	public bool room1_hasFesterWokenUpMartha;
	public bool lanceKnowsAboutWatch;
	public bool isLocationLakeActive;
	public bool talkedWithBob;
	public int timesTalkedWithBob;
	public bool gameCompleted;
	#endregion

	#region room 17
	public int room17_barkSound;
	public bool room17_isBootFlying;
	public bool room17_fester_does_something_stupid;
	public bool room17_dogLeavesScreen;
	// The camera pan starts where the script's SetViewport(21, 0) left the view.
	public float room17_xpos = 21f;
	#endregion

	#region room 18
	public float room18_trans1;
	public float room18_trans2;
	#endregion

	#region room 22 (inventory close-up)
	public bool lookedAtShoppingList;
	public bool lookedAtBudID;
	public bool lookedAtFesterID;
	public bool lookedAtNewspaper;
	public bool hasFesterFoundWatch;
	public bool hasFesterFoundAmmo;
	public bool hasFesterFoundGun;
	public bool hasFesterFoundRide;
	public bool room22_checkAmmo;
	public bool room22_checkGun;
	public bool room22_checkRide;
	public bool room22_checkWatch;
	public bool room22_triggerPencilSound;
	public bool changeInventoryCloseup;
	public bool festerPhotoVisible;
	public bool budPhotoVisible;
	// The player's place in the room the close-up was opened from.
	public int cegoX;
	public int cegoY;
	#endregion

	#region rooms 25, 26, 29
	public float room25_trans;
	public float room25_ypos;
	public float room26_trans;
	public float room29_ypos;
	#endregion

	#region sound effects (Resources/Audio/Sounds/<name>)
	public audioEffect aMartha_appear;
	public audioEffect aPencil;
	public audioEffect aRemove_photo;
	public audioEffect aPlace_photo;
	public audioEffect aFart1;
	public audioEffect aFart2;
	public audioEffect aFart3;
	public audioEffect aFart_flame;
	public audioEffect aOwl1;
	public audioEffect aOwl2;
	public audioEffect aIndians_step;
	public audioEffect aGhost_appear;
	public audioEffect aGhost_attack;
	#endregion

	private Dictionary<string, Character> _characterRefs = new Dictionary<string, Character>();
	private static readonly CultureInfo inv = CultureInfo.InvariantCulture;

	#region characters
	public static Character cEgo { get { return character("cEgo"); } }
	public static Character cLance { get { return character("cLance"); } }
	public static Character cMirrorfester { get { return character("cMirrorfester"); } }
	public static Character cPaperboy { get { return character("cPaperboy"); } }

	/// <summary>
	/// Looked up by object name; made again by CharacterManager when a room change destroyed it.
	/// </summary>
	public static Character character(string charName)
	{
		if (_GBV == null || _GBV.characters == null)
			return null;
		Character c;
		if (!_GBV._characterRefs.TryGetValue(charName, out c) || c == null)
		{
			c = _GBV.characters.getCharacter(charName);
			_GBV._characterRefs[charName] = c;
		}
		return c;
	}
	#endregion

	/// <summary>
	/// Runs first of the game's parts: the globals become reachable, the sounds are loaded.
	/// </summary>
	public void DirtyAwake()
	{
		_GBV = this;
		musicSource = GameObject.Find("Audio").GetComponent<AudioSource>();
		aMartha_appear = effect("aMartha_appear");
		aPencil = effect("aPencil");
		aRemove_photo = effect("aRemove_photo");
		aPlace_photo = effect("aPlace_photo");
		aFart1 = effect("aFart1");
		aFart2 = effect("aFart2");
		aFart3 = effect("aFart3");
		aFart_flame = effect("aFart_flame");
		aOwl1 = effect("aOwl1");
		aOwl2 = effect("aOwl2");
		aIndians_step = effect("aIndians_step");
		aGhost_appear = effect("aGhost_appear");
		aGhost_attack = effect("aGhost_attack");
	}

	private static audioEffect effect(string clipName)
	{
		AudioClip clip = Resources.Load("Audio/Sounds/" + clipName, typeof(AudioClip)) as AudioClip;
		if (clip == null)
			Debug.LogError("No sound " + clipName);
		return new audioEffect(clip);
	}

	/// <summary>
	/// Takes the pointers to the cursor and the GUI once their objects exist (CharacterManager,
	/// Views and ObjectPathFinder set their own pointers in their DirtyStart).
	/// </summary>
	public void DirtyStart()
	{
		_cursor = GameObject.Find("Cursor").GetComponent<Cursor>();
		GameObject gui = GameObject.Find("Gui");
		if (gui != null)
			_gui = gui.GetComponent<Gui>();
	}

	#region save and load
	private static List<FieldInfo> savedFields()
	{
		List<FieldInfo> fields = new List<FieldInfo>();
		foreach (FieldInfo f in typeof(GBV).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
		{
			if (f.FieldType == typeof(bool) || f.FieldType == typeof(int) || f.FieldType == typeof(float) || f.FieldType == typeof(string))
				fields.Add(f);
		}
		return fields;
	}

	/// <summary>
	/// Writes every global into SaveData/GBV and marks it saved.
	/// </summary>
	public static void saveNow()
	{
		XmlNode node = IOManager.getGBVNode();
		if (node == null || _GBV == null)
			return;
		foreach (FieldInfo f in savedFields())
			setAttribute(node, f.Name, System.Convert.ToString(f.GetValue(_GBV), inv));
		setAttribute(node, "saved", true.ToString());
	}

	public static void setAttribute(XmlNode node, string attributeName, string value)
	{
		XmlAttribute a = node.Attributes[attributeName];
		if (a == null)
		{
			a = IOManager.createAttribute(attributeName);
			node.Attributes.Append(a);
		}
		a.Value = value;
	}

	/// <summary>
	/// At the start of play: a saved game's globals are read back; a new game keeps the defaults.
	/// </summary>
	public static void Reset()
	{
		XmlNode node = IOManager.getGBVNode();
		if (node == null || _GBV == null || node.Attributes["saved"] == null || node.Attributes["saved"].Value != true.ToString())
			return;
		foreach (FieldInfo f in savedFields())
		{
			XmlAttribute a = node.Attributes[f.Name];
			if (a != null)
				f.SetValue(_GBV, System.Convert.ChangeType(a.Value, f.FieldType, inv));
		}
	}
	#endregion
}
