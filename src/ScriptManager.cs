using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The script engine. Script commands are queued as events in five parallel lists (function name,
/// actor object name, blocking, while-function, parameters; IOManager saves and loads them). Each
/// frame the front event is worked: a non-blocking event is sent and removed; a blocking event is
/// sent once and holds the queue until its actor calls stopBlocking(actor); a while-function is
/// sent every frame until it calls stopBlocking. An event is sent by name to the actor GameObject
/// with its parameter list.
/// </summary>
public class ScriptManager : MonoBehaviour
{
	public static ScriptManager _sm;

	public List<string> scriptQueue = new List<string>();
	public List<string> scriptActor = new List<string>();
	public List<bool> scriptBlocking = new List<bool>();
	public List<bool> scriptWhileFunction = new List<bool>();
	public List<List<string>> scriptParams = new List<List<string>>();

	public bool _insideCutscene;
	/// <summary>
	/// True while the player's own blocking walk holds the queue outside a cutscene: a click may
	/// cancel it (Cursor calls CancelScripts).
	/// </summary>
	public bool _halfBlocking;
	/// <summary>
	/// True in a frame where the player clicked while a script runs: the running line or wait ends.
	/// </summary>
	public bool _skip;
	/// <summary>
	/// Set to release the blocking event at the front by hand (MainScript's debug key).
	/// </summary>
	public bool _functionReady;
	/// <summary>
	/// True while a per-frame function runs (a while-function, or the room's
	/// repeatedly_execute_always): the events it adds act at once instead of queueing behind it.
	/// </summary>
	public bool _insideWhileFunction;

	// While an event is sent, where the events it adds go: right after it, in order, so that a
	// script function run by an event (a dialog's StartD, a helper's executor) goes on at once.
	// -1: at the end of the queue.
	private int _insertAt = -1;
	private bool _started;
	private bool _frontSent;
	private List<string> _sentIn;

	public void DirtyStart()
	{
		_sm = this;
		_started = true;
		_frontSent = false;
		_insideCutscene = false;
		_halfBlocking = false;
		_skip = false;
	}

	public void addScriptEvent(string function, string actor, List<string> prams)
	{
		addScriptEvent(function, actor, prams, false);
	}

	public void addScriptEvent(string function, string actor, List<string> prams, bool blocking)
	{
		add(function, actor, prams, blocking, false);
	}

	/// <summary>
	/// Queues an actor's script command, its arguments written as invariant strings.
	/// </summary>
	public void queue(string function, string actor, bool blocking, params object[] args)
	{
		List<string> prams = new List<string>();
		foreach (object a in args)
			prams.Add(System.Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture));
		addScriptEvent(function, actor, prams, blocking);
	}

	/// <summary>
	/// A blocking event sent every frame until the actor calls stopBlocking(actor).
	/// </summary>
	public void addScriptEventWhileFunction(string function, string actor, List<string> prams)
	{
		add(function, actor, prams, true, true);
	}

	private void add(string function, string actor, List<string> prams, bool blocking, bool whileFunction)
	{
		if (_insideWhileFunction && !whileFunction)
		{
			if (blocking)
				Debug.LogError("Blocking " + function + " of " + actor + " in a per-frame function: ignored");
			else
				send(function, actor, prams != null ? prams : new List<string>());
			return;
		}
		int at = _insertAt >= 0 ? Mathf.Min(_insertAt++, scriptQueue.Count) : scriptQueue.Count;
		scriptQueue.Insert(at, function);
		scriptActor.Insert(at, actor);
		scriptBlocking.Insert(at, blocking);
		scriptWhileFunction.Insert(at, whileFunction);
		scriptParams.Insert(at, prams != null ? prams : new List<string>());
	}

	/// <summary>
	/// Releases the blocking event at the front of the queue when it belongs to this actor.
	/// </summary>
	public void stopBlocking(string actor)
	{
		if (frontSent() && scriptBlocking[0] && scriptActor[0] == actor)
			removeFront();
	}

	/// <summary>
	/// Whether the front event was already sent (lists replaced by a loaded game start unsent).
	/// </summary>
	private bool frontSent()
	{
		return _frontSent && _sentIn == scriptQueue && scriptQueue.Count > 0;
	}

	private void removeFront()
	{
		scriptQueue.RemoveAt(0);
		scriptActor.RemoveAt(0);
		scriptBlocking.RemoveAt(0);
		scriptWhileFunction.RemoveAt(0);
		scriptParams.RemoveAt(0);
		if (_insertAt > 0)
			_insertAt--;
		_frontSent = false;
		_halfBlocking = false;
	}

	/// <summary>
	/// Drops every queued event. A running wait stays at the front: MainScript ends it itself and
	/// then releases the front event.
	/// </summary>
	public void EmptyScripts()
	{
		int keep = frontSent() && scriptQueue[0] == "Wait" ? 1 : 0;
		int n = scriptQueue.Count - keep;
		scriptQueue.RemoveRange(keep, n);
		scriptActor.RemoveRange(keep, n);
		scriptBlocking.RemoveRange(keep, n);
		scriptWhileFunction.RemoveRange(keep, n);
		scriptParams.RemoveRange(keep, n);
		_frontSent = keep == 1;
		_halfBlocking = false;
	}

	/// <summary>
	/// A click during the player's half-blocking walk: the walk stops and the rest of that script
	/// is dropped.
	/// </summary>
	public void CancelScripts()
	{
		if (GBV.cEgo != null)
			GBV.cEgo.StopMoving();
		EmptyScripts();
	}

	/// <summary>
	/// Works the queue for this frame, then runs the current room's repeatedly_execute_always
	/// (every frame) and room_RepExec (when no script runs). Returns true, the full room update to
	/// run, once the engine is started.
	/// </summary>
	public bool UpdateScriptManager()
	{
		if (!_started)
			return false;
		_skip = scriptQueue.Count > 0 && (Input.GetButtonDown("Mouse0") || Input.GetButtonDown("Mouse1"));
		if (_functionReady)
		{
			_functionReady = false;
			if (scriptQueue.Count > 0 && scriptBlocking[0])
				removeFront();
		}
		if (scriptQueue.Count > 0)
			step();
		updateCursorTimer();
		runRoomScripts();
		return true;
	}

	/// <summary>
	/// A script that runs longer than MainScript's cursor time (1 s) hides the cursor until it
	/// ends (Cursor reads _cursorTimerEnabled).
	/// </summary>
	private void updateCursorTimer()
	{
		MainScript ms = MainScript.instance;
		ms._cursorTimer = scriptQueue.Count > 0 ? ms._cursorTimer + 1 : 0;
		ms._cursorTimerEnabled = ms._cursorTimer >= ms._cursorTimerCount;
	}

	/// <summary>
	/// One event a frame: a non-blocking one is sent and removed; a blocking one is sent once and
	/// then holds the queue until stopBlocking; a while-function is sent every frame.
	/// </summary>
	private void step()
	{
		string function = scriptQueue[0];
		string actor = scriptActor[0];
		List<string> prams = scriptParams[0];
		if (!scriptBlocking[0])
		{
			removeFront();
			dispatch(function, actor, prams, 0);
			return;
		}
		bool whileFunction = scriptWhileFunction[0];
		if (frontSent() && !whileFunction)
			return;
		_frontSent = true;
		_sentIn = scriptQueue;
		_halfBlocking = function == "Walk" && !_insideCutscene && GBV.cEgo != null && actor == GBV.cEgo.name;
		bool found = whileFunction ? sendImmediate(function, actor, prams) : dispatch(function, actor, prams, 1);
		// A blocking event whose actor is gone would hold the queue for ever.
		if (!found)
			removeFront();
	}

	private bool send(string function, string actor, List<string> prams)
	{
		GameObject go = GameObject.Find(actor);
		if (go == null)
			go = inCloseUp(actor);
		if (go == null)
		{
			Debug.LogError("Script event " + function + ": no object " + actor);
			return false;
		}
		go.SendMessage(function, prams);
		return true;
	}

	/// <summary>
	/// GameObject.Find skips inactive objects, and MainScript hides the close-up (room 22) right
	/// after its room_Leave queued the events that hide its objects: those actors are looked up in it.
	/// </summary>
	private static GameObject inCloseUp(string actor)
	{
		GameObject closeUp = GBV._GBV != null && GBV._GBV._rm != null ? GBV._GBV._rm._inventoryCloseUp : null;
		if (closeUp == null)
			return null;
		foreach (Transform t in closeUp.GetComponentsInChildren<Transform>(true))
			if (t.gameObject.name == actor)
				return t.gameObject;
		return null;
	}

	private bool dispatch(string function, string actor, List<string> prams, int insertAt)
	{
		_insertAt = insertAt;
		try
		{
			return send(function, actor, prams);
		}
		finally
		{
			_insertAt = -1;
		}
	}

	private bool sendImmediate(string function, string actor, List<string> prams)
	{
		_insideWhileFunction = true;
		try
		{
			return send(function, actor, prams);
		}
		finally
		{
			_insideWhileFunction = false;
		}
	}

	/// <summary>
	/// repeatedly_execute_always runs every frame and acts at once; room_RepExec runs only while no
	/// script runs, and what it does is queued as usual.
	/// </summary>
	private void runRoomScripts()
	{
		if (GBV._GBV == null || GBV._GBV._rm == null || GBV._GBV._rm._activeroom == null)
			return;
		GameObject room = GBV._GBV._rm.getCurrentRoom().gameObject;
		_insideWhileFunction = true;
		try
		{
			room.SendMessage("repeatedly_execute_always", SendMessageOptions.DontRequireReceiver);
		}
		finally
		{
			_insideWhileFunction = false;
		}
		if (scriptQueue.Count == 0)
			room.SendMessage("room_RepExec", SendMessageOptions.DontRequireReceiver);
	}
}
