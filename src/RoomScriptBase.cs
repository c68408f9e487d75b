using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

/// <summary>
/// Base of the room and dialog scripts, written like AGS scripts. Every helper that must happen in
/// order queues an event in ScriptManager with this object as actor; the event comes back by name
/// to the List&lt;string&gt; overload below, which acts (called from a per-frame function, such as a
/// while-function, it acts at once: see ScriptManager).
/// Characters, items and dialogs are looked up by their object names (cEgo, iGun, dPharmacist).
/// </summary>
public class RoomScriptBase : MonoBehaviour
{
	#region constants
	public const int eBlock = 919;
	public const int eNoBlock = 920;
	public const int eOnce = 0;
	public const int eRepeat = 1;
	public const int eAnywhere = 304;
	public const int eWalkableAreas = 305;
	// Dialog.SetOptionState takes 0 for off and 1 for on.
	public const int eOptionOff = 0;
	public const int eOptionOn = 1;
	public const int eTransitionFade = 0;
	public const int eTransitionInstant = 1;
	// Cursor sends action 8 with every "use an item on it" (UseInv) message.
	public const int USE = 8;
	#endregion

	#region view numbers (Resources/views; VIEW4 is AGS's name of view 4, Ego's usual speech view)
	public const int VIEW4 = 4;
	public const int HANDOUT = 601;
	public const int BOBGIVELIST = 602;
	public const int FESTERHANDMID = 603;
	public const int FESTNOSHOES = 604;
	public const int FESTNOSHOEST = 605;
	public const int FESTCAMPSIT = 606;
	public const int FESTCAMPTALK = 607;
	public const int BOBCAMPSIT = 608;
	public const int BOBCAMPTALK = 609;
	public const int MARTHACAMP = 610;
	public const int CAMPFIRE = 611;
	public const int STARS1 = 612;
	public const int STARS2 = 613;
	public const int STARS3 = 614;
	public const int STARS4 = 615;
	public const int SHOOTINGSTAR = 616;
	public const int FESTCAMPEAT = 617;
	public const int BOBCAMPFART = 618;
	public const int BOBCAMPEAT = 619;
	public const int FESTCAMPFART = 620;
	public const int INDIANS = 621;
	public const int BOBCAMPSURP = 622;
	public const int FESTCAMPWHAT = 623;
	public const int FESTCAMPWHATT = 624;
	public const int FESTERLYING = 625;
	public const int SCRATCH = 626;
	public const int BUDAPPEAR = 627;
	public const int GHOSTAPPEAR = 628;
	public const int BUDSCARED = 629;
	public const int GHOSTFLOAT = 630;
	public const int BUDSCAREDT = 631;
	public const int HANDSSPREAD = 632;
	public const int GHOSTFLOATMC = 633;
	public const int FESTSCARED = 634;
	public const int GHOSTATTACK = 635;
	#endregion

	/// <summary>
	/// The empty parameter list of script events that take none.
	/// </summary>
	public List<string> _dummyParam = new List<string>();

	// The last action (Cursor's mode number) and object type told by Cursor.
	protected int _actionType;
	protected int _objectType;

	private Dictionary<string, Component> _refs = new Dictionary<string, Component>();
	private static readonly CultureInfo inv = CultureInfo.InvariantCulture;

	/// <summary>
	/// Forgets the looked-up references. A room script starting up also releases a viewport lock
	/// left by the previous room, as AGS does on a room change.
	/// </summary>
	public void DirtyStart()
	{
		_refs.Clear();
		_actionType = 0;
		_objectType = 0;
		if (GetComponent<Room>() != null)
			MainScript.cameraControl = true;
	}

	public virtual Dictionary<string, object> saveNow()
	{
		return null;
	}

	public virtual void loadNow(Dictionary<string, object> data)
	{
	}

	#region characters, items, dialogs
	public Character cEgo { get { return GBV.cEgo; } }
	public Character cBigfester { get { return GBV.character("cBigfester"); } }
	public Character cBoot { get { return GBV.character("cBoot"); } }
	public Character cBud { get { return GBV.character("cBud"); } }
	public Character cFestersdog { get { return GBV.character("cFestersdog"); } }
	public Character cGhost { get { return GBV.character("cGhost"); } }
	public Character cLance { get { return GBV.cLance; } }
	public Character cMartha { get { return GBV.character("cMartha"); } }
	public Character cMeanie { get { return GBV.character("cMeanie"); } }
	public Character cPharm { get { return GBV.character("cPharm"); } }

	public Item iBudsIDCard { get { return find<Item>("Items", "iBudsIDCard"); } }
	public Item iBullet { get { return find<Item>("Items", "iBullet"); } }
	public Item iGun { get { return find<Item>("Items", "iGun"); } }
	public Item iIDCard { get { return find<Item>("Items", "iIDCard"); } }
	public Item iPhotoBud { get { return find<Item>("Items", "iPhotoBud"); } }
	public Item iPhotoFester { get { return find<Item>("Items", "iPhotoFester"); } }
	public Item iPocketWatch { get { return find<Item>("Items", "iPocketWatch"); } }
	public Item iShoppingList { get { return find<Item>("Items", "iShoppingList"); } }

	public Dialog dPharmacist { get { return find<Dialog>("Dialogs", "dPharmacist"); } }
	public Dialog dMeanguy2 { get { return find<Dialog>("Dialogs", "dMeanguy2"); } }
	public Dialog dManinblack3 { get { return find<Dialog>("Dialogs", "dManinblack3"); } }

	private T find<T>(string root, string childName) where T : Component
	{
		Component c;
		if (_refs.TryGetValue(childName, out c) && c != null)
			return (T)c;
		GameObject r = GameObject.Find(root);
		Transform t = r != null ? r.transform.FindChild(childName) : null;
		T found = t != null ? t.GetComponent<T>() : null;
		if (found == null)
			Debug.LogError("Script reference not found: " + root + "/" + childName);
		_refs[childName] = found;
		return found;
	}
	#endregion

	#region messages from Cursor
	public void ActionType(int action)
	{
		_actionType = action;
	}

	public void ObjectType(int type)
	{
		_objectType = type;
	}

	public bool UsedMode(int mode)
	{
		return _actionType == mode;
	}

	/// <summary>
	/// An action that no script handles: nothing happens in the game.
	/// </summary>
	public void Unhandled()
	{
		print("Unhandled: action " + _actionType + " on object type " + _objectType + " in " + name);
	}
	#endregion

	#region script helpers (queued)
	private void queue(string function, params object[] args)
	{
		ScriptManager._sm.queue(function, name, false, args);
	}

	/// <summary>
	/// Holds the script for a number of 1/40 s ticks (MainScript waits and then releases it).
	/// </summary>
	public void Wait(int ticks)
	{
		ScriptManager._sm.queue("Wait", name, true, ticks);
	}

	public void StartCutscene() { queue("StartCutscene"); }
	public void StartCutscene(int skipType) { queue("StartCutscene"); }
	public void EndCutscene() { queue("EndCutscene"); }
	public void GUIOn(int gui) { queue("GUIOn", gui); }
	public void GUIOff(int gui) { queue("GUIOff", gui); }
	public void PlayMusic(int music) { PlayMusic(music, 1f); }
	public void PlayMusic(int music, float volume) { queue("PlayMusic", music, volume); }
	public void StopMusicInstant() { queue("StopMusicInstant"); }
	public void SetMusicRepeat(int repeat) { queue("SetMusicRepeat", repeat); }
	public void PlaySound(int sound) { queue("PlaySound", sound); }
	public void SetViewport(float x, float y) { queue("SetViewport", x, y); }
	public void ReleaseViewport() { queue("ReleaseViewport"); }
	public void SetNextScreenTransition(int transition) { queue("SetNextScreenTransition", transition); }
	public void ShakeScreenBackground(int delay, int amount, int length) { queue("ShakeScreenBackground", delay, amount, length); }
	/// <summary>
	/// variable names a global as "GBV._GBV.field".
	/// </summary>
	public void SetVariable(string variable, object value) { queue("SetVariable", variable, value); }
	public void AddAchievement(string achievement) { queue("AddAchievement", achievement); }
	public void GoToDialog(int dialog) { queue("GoToDialog", dialog); }
	public void StopDialog() { queue("StopDialog"); }

	/// <summary>
	/// The player says a line in the background (Character queues it).
	/// </summary>
	public void SayBg(string text)
	{
		cEgo.SayBg(text);
	}

	/// <summary>
	/// Shows or hides the object with this Id in this room (or else the current room); the
	/// object's Visible queues the change.
	/// </summary>
	public void ObjectOn(int id) { setObjectVisible(id, true); }
	public void ObjectOff(int id) { setObjectVisible(id, false); }

	private void setObjectVisible(int id, bool visible)
	{
		Object_o o = findObject(GetComponentsInChildren<Object_o>(true), id);
		if (o == null && GBV._GBV._rm != null && GBV._GBV._rm._activeroom != null)
			o = findObject(GBV._GBV._rm.getCurrentRoom().GetComponentsInChildren<Object_o>(true), id);
		if (o == null)
			Debug.LogError("No object " + id + " in " + name);
		else
			o.Visible = visible;
	}

	private static Object_o findObject(Object_o[] objects, int id)
	{
		foreach (Object_o o in objects)
			if (o.Id == id)
				return o;
		return null;
	}
	#endregion

	#region executors (sent back by ScriptManager)
	private void Wait(List<string> prams)
	{
		MainScript.instance.gameObject.SendMessage("Wait", int.Parse(prams[0], inv));
	}

	private void StartCutscene(List<string> prams)
	{
		ScriptManager._sm._insideCutscene = true;
	}

	private void EndCutscene(List<string> prams)
	{
		ScriptManager._sm._insideCutscene = false;
	}

	private void GUIOn(List<string> prams) { showAdventureGui(true); }
	private void GUIOff(List<string> prams) { showAdventureGui(false); }

	/// <summary>
	/// GUIs 0 (the command line) and 1 (verbs and inventory) make up the adventure GUI panel, which
	/// the scripts switch together. Only the panel is shown or hidden: unlike Gui.DisableGui (AGS's
	/// DisableInterface) the cursor and clicks on the room stay. Open dialog options are left alone.
	/// </summary>
	private static void showAdventureGui(bool show)
	{
		Gui gui = GBV._GBV._gui;
		if (!gui.showingAdventureGUI)
			return;
		gui._console.showHide(show);
		gui.GetComponentInChildren<Inventory>().showHide(show);
		Transform guibase = gui.transform.FindChild("sprite_guibase");
		if (guibase != null)
			guibase.gameObject.SetActive(show);
		gui._fontUI.SetActive(true);
		gui._fontUI.GetComponent<exSpriteFont>().enabled = show;
		gui.commandBackGround.enabled = show;
	}

	/// <summary>
	/// Music n is Resources/Audio/Music/n, played on the music source (muted when music is off),
	/// repeating as SetMusicRepeat says.
	/// </summary>
	private void PlayMusic(List<string> prams)
	{
		AudioSource source = GBV._GBV.musicSource;
		AudioClip clip = Resources.Load("Audio/Music/" + prams[0], typeof(AudioClip)) as AudioClip;
		if (clip == null)
		{
			Debug.LogError("No music " + prams[0]);
			return;
		}
		source.Stop();
		source.clip = clip;
		source.loop = GBV._GBV.audioLoop;
		source.volume = Audio.instance.disableMusic ? 0f : float.Parse(prams[1], inv);
		source.Play();
	}

	private void StopMusicInstant(List<string> prams)
	{
		GBV._GBV.musicSource.Stop();
	}

	private void SetMusicRepeat(List<string> prams)
	{
		GBV._GBV.audioLoop = prams[0] != "0";
		GBV._GBV.musicSource.loop = GBV._GBV.audioLoop;
	}

	/// <summary>
	/// Sound n is Resources/Audio/Sounds/n, played once on the sound-effect source unless sound
	/// effects are off.
	/// </summary>
	private void PlaySound(List<string> prams)
	{
		AudioClip clip = Resources.Load("Audio/Sounds/" + prams[0], typeof(AudioClip)) as AudioClip;
		if (clip == null)
		{
			Debug.LogError("No sound " + prams[0]);
			return;
		}
		audioEffect.playOnce(clip);
	}

	/// <summary>
	/// Puts the top-left corner of the view at room point (x, y) and stops the camera following
	/// the player until ReleaseViewport.
	/// </summary>
	private void SetViewport(List<string> prams)
	{
		MainScript.cameraControl = false;
		Transform cam = Camera.main.transform;
		cam.position = new Vector3(float.Parse(prams[0], inv) + 160f, -100f - float.Parse(prams[1], inv), cam.position.z);
	}

	private void ReleaseViewport(List<string> prams)
	{
		MainScript.cameraControl = true;
	}

	private void SetNextScreenTransition(List<string> prams)
	{
		MainScript.instance._fToB.fadeInInstant = int.Parse(prams[0], inv) == eTransitionInstant;
	}

	private void ShakeScreenBackground(List<string> prams)
	{
		MainScript.instance.ShakeScreenBackground(int.Parse(prams[0], inv), int.Parse(prams[1], inv), int.Parse(prams[2], inv));
	}

	private void SetVariable(List<string> prams)
	{
		const string prefix = "GBV._GBV.";
		FieldInfo field = prams[0].StartsWith(prefix) ? typeof(GBV).GetField(prams[0].Substring(prefix.Length)) : null;
		if (field == null)
		{
			Debug.LogError("SetVariable: no variable " + prams[0]);
			return;
		}
		field.SetValue(GBV._GBV, System.Convert.ChangeType(prams[1], field.FieldType, inv));
	}

	/// <summary>
	/// Reported to Game Center when the player is signed in there; otherwise only written out.
	/// </summary>
	private void AddAchievement(List<string> prams)
	{
		if (GameCenterBinding.isGameCenterAvailable() && GameCenterBinding.isPlayerAuthenticated())
			GameCenterBinding.reportAchievement(prams[0], 100f);
		else
			print("Achievement: " + prams[0]);
	}

	/// <summary>
	/// Opens the dialog with this id; with no such dialog the conversation closes.
	/// </summary>
	private void GoToDialog(List<string> prams)
	{
		Gui gui = GBV._GBV._gui;
		gui.activateDialog(int.Parse(prams[0], inv));
		if (gui._dialogManager._activeDialog == null)
			gui.closeDialog();
	}

	private void StopDialog(List<string> prams)
	{
		GBV._GBV._gui.closeDialog();
	}

	/// <summary>
	/// The queued end of an audioEffect's Play(owner).
	/// </summary>
	private void PlayAudioEffect(List<string> prams)
	{
		audioEffect.PlayQueued(prams);
	}
	#endregion
}

// The dialog scripts import AGS.Engine, the AGS script API; in this game its names are the members
// of RoomScriptBase, so the namespace holds nothing else.
namespace AGS.Engine
{
}
