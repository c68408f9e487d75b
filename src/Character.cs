/*
 * Holds one character's state and carries out its script commands in two steps. Public commands
 * and property setters only queue a named event with ScriptManager, passing the object's name. The
 * private executor of the same name later receives the arguments as invariant-culture strings and
 * changes the fields. UpdateCall runs each frame and does three things in order: it moves the
 * character along its path, steps its frames and counts down its speech. Each of these releases
 * the script through stopBlocking when a blocking command ends. DirtyStart must run before the
 * rest, since it finds the renderer and the speech font. saveNow and loadNow exchange the state as
 * strings.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A character (AGS style). Position is in room pixels with y growing downwards (the feet); the
/// scene position is (x, -y). Commands that scripts call (Walk, Say, Animate, x = .., ...) queue an
/// event in ScriptManager; the event comes back by name to the List&lt;string&gt; overload, which acts.
/// Blocking events are released with ScriptManager._sm.stopBlocking(name) once the walk, animation
/// or speech is over (noticed in UpdateCall). Reading a property gives the current state at once.
/// </summary>
public class Character : BaseObjectClass
{
	public enum CharacterStates { Idle, Walking, Animating, Talking }

	#region set in the prefab
	public int Id;
	public string _realName;
	/// <summary>
	/// -1 is no room; the renderer is shown and mouseOver reports a hit only while this equals
	/// RoomManager.ActiveRoom.
	/// </summary>
	public int _currentRoomID = -1;
	public float posX, posY;
	public int _NormalViewID, _SpeechViewID, _IdleViewID;
	public Cursor.MobileAppearance mobileCursorAppearance = Cursor.MobileAppearance.TALK_TO;
	#endregion

	public int _currentViewID;
	public int PreviousRoom = -1;
	/// <summary>
	/// Only UpdateCall sets this back to Idle, once walking, animating and talking have all
	/// stopped.
	/// </summary>
	public CharacterStates CharacterState = CharacterStates.Idle;
	public bool _walkFunctionRunning;
	public bool _notJustEnteredRoom;
	public bool overRegionOver;
	public int overRegion;
	public bool bubbleReturned;
	public int[] tint;
	public List<int> inventory = new List<int>();

	/// <summary>
	/// A _lockedViewID of 0 means no lock, because refreshView tests for &gt; 0. _scaling is a
	/// percentage, so 100 is full size.
	/// </summary>
	private int _lockedViewID, _loop, _frame, _baseline, _scaling = 100, _px, _py;
	private bool _visible = true, _manualScaling, _ignoreWalkbehinds;
	/// <summary>
	/// Walk speeds are room pixels per basic tick along each axis. _animationSpeed is the tick
	/// delay per frame for the walk and talk cycles.
	/// </summary>
	private float _animationSpeed = 5f, _walkSpeedX = 3f, _walkSpeedY = 3f, _dialogueOffsetY;
	private View _view;
	private MeshRenderer _renderer;
	private exSpriteFont _font;

	// animation
	private bool _animating, _animRepeat, _animBlocking;
	/// <summary>
	/// _frameTimer gathers seconds of MainScript._dt until it reaches the frame's delay in ticks
	/// times basicTick.
	/// </summary>
	private int _animDelay;
	private float _frameTimer;

	// walking
	private List<Vector2> _path = new List<Vector2>();
	private bool _moving, _walkBlocking;

	// speech
	private float _speechTimer, _speechAge;
	private bool _talking, _speechBlocking;

	private static readonly CultureInfo inv = CultureInfo.InvariantCulture;

	/// <summary>
	/// CharacterManager.add calls this before loadCharacter, so the renderer and font are present
	/// when the loaded state is applied.
	/// </summary>
	public void DirtyStart()
	{
		_renderer = GetComponent<MeshRenderer>();
		_font = GetComponentInChildren<exSpriteFont>();
		refreshView();
		applyTransform();
	}

	#region reading the state
	/// <summary>
	/// The casts truncate, so a posX of 10.7 reads as 10.
	/// </summary>
	public int X { get { return (int)posX; } }
	public int Y { get { return (int)posY; } }
	public int View { get { return _currentViewID; } }
	public bool Moving { get { return _moving; } }
	public bool Animating { get { return _animating; } }
	public exSpriteFont myExSpriteFont { get { return _font; } }
	/// <summary>
	/// Reads the GUI's selected item, which is shared by all characters.
	/// </summary>
	public Item ActiveInventory { get { return GBV._GBV._gui._selectedItem; } }

	public bool HasInventory(Item item)
	{
		return item != null && inventory.Contains(item.ID);
	}

	/// <summary>
	/// True when the point (cursor position in the scene, y negative downwards) is on the
	/// character's current frame, which stands centred on the feet.
	/// </summary>
	public bool mouseOver(Vector2 p)
	{
		Frame f = currentFrame();
		if (f == null || !_visible || _currentRoomID != RoomManager.ActiveRoom)
			return false;
		// With _scaling 50 and a 40x60 frame, w = 20 and h = 30. At (100, 150) the hit box is x in
		// [90, 110) and room y in [120, 150). The scene y is negated to get room y.
		float s = _scaling / 100f, w = f._realWidth * s, h = f._realHeight * s;
		return p.x >= posX - w / 2 && p.x < posX + w / 2 && -p.y >= posY - h && -p.y < posY;
	}
	#endregion

	#region script commands (queued)
	/// <summary>
	/// The object's name routes the event back to this character; a blocking event holds the script
	/// until stopBlocking(name).
	/// </summary>
	private void queue(string function, bool blocking, params object[] args)
	{
		ScriptManager._sm.queue(function, name, blocking, args);
	}

	/// <summary>
	/// These parse executor arguments with the invariant culture; bool.Parse takes "True" or
	/// "False" in any case.
	/// </summary>
	private static int I(List<string> p, int i) { return int.Parse(p[i], inv); }
	private static float F(List<string> p, int i) { return float.Parse(p[i], inv); }
	private static bool B(List<string> p, int i) { return bool.Parse(p[i]); }

	/// <summary>
	/// "-" leaves that coordinate unchanged. A getter returns the current state, so reading x right
	/// after setting it gives the old value until the queued event runs.
	/// </summary>
	public int x { get { return X; } set { queue("SetPosition", false, value, "-"); } }
	public int y { get { return Y; } set { queue("SetPosition", false, "-", value); } }
	public int Loop { get { return _loop; } set { queue("SetLoop", false, value); } }
	public int Frame { get { return _frame; } set { queue("SetFrame", false, value); } }
	public bool Visible { get { return _visible; } set { queue("SetVisible", false, value); } }
	public int Baseline { get { return _baseline; } set { queue("SetBaseline", false, value); } }
	public bool IgnoreWalkbehinds { get { return _ignoreWalkbehinds; } set { queue("SetIgnoreWalkbehinds", false, value); } }
	public int Scaling { get { return _scaling; } set { queue("SetScaling", false, value); } }
	public bool ManualScaling { get { return _manualScaling; } set { queue("SetManualScaling", false, value); } }
	public float AnimationSpeed { get { return _animationSpeed; } set { queue("SetAnimationSpeed", false, value); } }
	public int SpeechView { get { return _SpeechViewID; } set { queue("SetSpeechView", false, value); } }
	/// <summary>
	/// Same as SpeechView.
	/// </summary>
	public int SpeechViewN { get { return _SpeechViewID; } set { queue("SetSpeechView", false, value); } }
	/// <summary>
	/// PX and PY use the same "-" scheme as x and y to change one offset alone.
	/// </summary>
	public int PX { get { return _px; } set { queue("SetSpeechOffset", false, value, "-"); } }
	public int PY { get { return _py; } set { queue("SetSpeechOffset", false, "-", value); } }
	public string RealName { get { return _realName; } set { queue("SetRealName", false, value); } }
	public float dialogueOffsetYProperty { get { return _dialogueOffsetY; } set { queue("SetDialogueOffsetY", false, value); } }

	public void Walk(int x, int y) { Walk(x, y, RoomScriptBase.eNoBlock); }
	public void Walk(int x, int y, int block) { Walk(x, y, block, RoomScriptBase.eWalkableAreas); }
	/// <summary>
	/// Only eBlock blocks. eAnywhere skips the pathfinder and walks straight to the target.
	/// </summary>
	public void Walk(int x, int y, int block, int walkWhere)
	{
		bool blocking = block == RoomScriptBase.eBlock;
		queue("Walk", blocking, x, y, blocking, walkWhere == RoomScriptBase.eAnywhere);
	}

	/// <summary>
	/// Only eRepeat loops; any other repeat value plays the loop once.
	/// </summary>
	public void Animate(int loop, int delay, int repeat, int block)
	{
		bool blocking = block == RoomScriptBase.eBlock;
		queue("Animate", blocking, loop, delay, repeat == RoomScriptBase.eRepeat, blocking);
	}

	/// <summary>
	/// Say always blocks the script; SayBackground never does.
	/// </summary>
	public void Say(string text) { queue("Say", true, text); }
	public void SayBackground(string text) { queue("SayBackground", false, text); }
	public void SayBg(string text) { SayBackground(text); }
	public void LockView(int view) { queue("LockView", false, view); }
	public void LockViewFrame(int view, int loop, int frame) { queue("LockViewFrame", false, view, loop, frame); }
	public void UnlockView() { queue("UnlockView", false); }
	public void ChangeView(int view) { queue("ChangeView", false, view); }
	public void SetIdleView(int view, int delay) { queue("SetIdleView", false, view, delay); }
	public void SetWalkSpeed(int sx, int sy) { queue("SetWalkSpeed", false, sx, sy); }
	public void FaceLocation(int x, int y) { queue("FaceLocation", false, x, y); }
	/// <summary>
	/// The block argument is ignored, so this never blocks.
	/// </summary>
	public void FaceLocation(int x, int y, int block) { FaceLocation(x, y); }
	public void ChangeRoom(int room) { queue("ChangeRoom", false, room); }
	public void ChangeRoom(int room, int x, int y) { queue("ChangeRoom", false, room, x, y); }
	public void AddInventory(Item item) { queue("AddInventory", false, item.ID); }
	public void LoseInventory(Item item) { queue("LoseInventory", false, item.ID); }
	#endregion

	#region executors (called by ScriptManager through SendMessage)
	private void SetPosition(List<string> p)
	{
		// The queued int arrives as a string; "-" keeps the old coordinate.
		if (p[0] != "-") posX = I(p, 0);
		if (p[1] != "-") posY = I(p, 1);
		applyTransform();
	}
	/// <summary>
	/// frameCount uses the shown loop, so frame resets to 0 when the new loop has fewer frames than
	/// the current frame index.
	/// </summary>
	private void SetLoop(List<string> p) { _loop = I(p, 0); if (_frame >= frameCount()) _frame = 0; }
	private void SetFrame(List<string> p) { _frame = I(p, 0); }
	private void SetVisible(List<string> p) { _visible = B(p, 0); applyTransform(); }
	private void SetBaseline(List<string> p) { _baseline = I(p, 0); }
	private void SetIgnoreWalkbehinds(List<string> p) { _ignoreWalkbehinds = B(p, 0); }
	private void SetScaling(List<string> p) { _scaling = I(p, 0); applyTransform(); }
	/// <summary>
	/// Turning manual scaling off puts the scale back to 100.
	/// </summary>
	private void SetManualScaling(List<string> p) { _manualScaling = B(p, 0); if (!_manualScaling) _scaling = 100; applyTransform(); }
	private void SetAnimationSpeed(List<string> p) { _animationSpeed = F(p, 0); }
	private void SetSpeechView(List<string> p) { _SpeechViewID = I(p, 0); }
	private void SetSpeechOffset(List<string> p)
	{
		if (p[0] != "-") _px = I(p, 0);
		if (p[1] != "-") _py = I(p, 1);
	}
	private void SetDialogueOffsetY(List<string> p) { _dialogueOffsetY = F(p, 0); }
	/// <summary>
	/// The speeds are parsed as ints although the fields are floats.
	/// </summary>
	private void SetWalkSpeed(List<string> p) { _walkSpeedX = I(p, 0); _walkSpeedY = I(p, 1); }
	private void SetRealName(List<string> p) { _realName = p[0]; }
	private void SetIdleView(List<string> p) { _IdleViewID = I(p, 0); }

	private void Walk(List<string> p)
	{
		// The arguments arrive in the order queued by the public Walk: x, y, blocking, anywhere.
		Vector2 to = new Vector2(I(p, 0), I(p, 1));
		_walkBlocking = B(p, 2);
		_path.Clear();
		List<Vector2> path = new List<Vector2> { to };
		// A straight line is used when walking anywhere or when there is no pathfinder. A null
		// FindPath result leaves _path empty.
		if (!B(p, 3) && GBV._GBV._opf != null)
			path = GBV._GBV._opf.FindPath(new Vector2(posX, posY), to);
		if (path != null)
			_path.AddRange(path);
		// With no ground to walk on the walk ends on the next update, where a blocking one is released.
		_moving = true;
		_walkFunctionRunning = true;
		// Walking cancels an Animate run so that the walk cycle drives the frames.
		_animating = false;
		CharacterState = CharacterStates.Walking;
	}

	private void Animate(List<string> p)
	{
		_loop = I(p, 0);
		_animDelay = I(p, 1);
		_animRepeat = B(p, 2);
		_animBlocking = B(p, 3);
		_animating = true;
		// Restarting at frame 0 with a zero timer shows the first frame a full delay. Its sound
		// plays here because updateFrames plays sounds only on a frame change.
		_frame = 0;
		_frameTimer = 0f;
		CharacterState = CharacterStates.Animating;
		playFrameSound();
	}

	private void Say(List<string> p) { startSpeech(p[0], true); }
	private void SayBackground(List<string> p) { startSpeech(p[0], false); }

	private void LockView(List<string> p)
	{
		// Any running animation stops and the locked view starts at frame 0.
		_lockedViewID = I(p, 0);
		_animating = false;
		_frame = 0;
		refreshView();
	}

	private void LockViewFrame(List<string> p)
	{
		_lockedViewID = I(p, 0);
		_animating = false;
		_loop = I(p, 1);
		_frame = I(p, 2);
		refreshView();
	}

	private void UnlockView(List<string> p)
	{
		// A lock id of 0 returns refreshView to the normal view.
		_lockedViewID = 0;
		_animating = false;
		_frame = 0;
		refreshView();
	}

	private void ChangeView(List<string> p)
	{
		_NormalViewID = I(p, 0);
		// While a view is locked the shown frame is kept, because the locked view stays on screen.
		if (_lockedViewID == 0)
			_frame = 0;
		refreshView();
	}

	private void FaceLocation(List<string> p)
	{
		// From (100, 100) toward (50, 100), dx is -50 and dy is 0, which gives loop 1 (left).
		_loop = direction(I(p, 0) - posX, I(p, 1) - posY);
		_frame = 0;
	}

	/// <summary>
	/// The player's room change starts MainScript's fade and room change; any other character only
	/// moves to the room, shown if it is the active one.
	/// </summary>
	private void ChangeRoom(List<string> p)
	{
		// The three-argument form (room, x, y) places the character before the room changes.
		if (p.Count > 2)
		{
			posX = I(p, 1);
			posY = I(p, 2);
		}
		int room = I(p, 0);
		// Entering the room he is already in (the start of play puts Ego into the room a game was
		// saved in) keeps the room he came from.
		if (room != _currentRoomID)
			PreviousRoom = _currentRoomID;
		_currentRoomID = room;
		// Any walk in progress is dropped, so the character stands still in the new room.
		stopWalking();
		// Only the player character makes MainScript switch rooms.
		if (this == GBV.cEgo)
			MainScript.instance.setRoom(room);
		applyTransform();
	}

	private void AddInventory(List<string> p)
	{
		// Duplicate ids are ignored, so the list holds each item at most once; the GUI inventory
		// is redrawn afterwards.
		if (!inventory.Contains(I(p, 0)))
			inventory.Add(I(p, 0));
		GBV._GBV._gui.updateInventory();
	}

	private void LoseInventory(List<string> p)
	{
		inventory.Remove(I(p, 0));
		GBV._GBV._gui.updateInventory();
	}
	#endregion

	#region direct calls
	public void StopMoving()
	{
		// The walk ends where the character stands now.
		stopWalking();
		_walkBlocking = false;
	}

	/// <summary>
	/// Ends the speech at once (text cleared); a blocking Say is released on the next update.
	/// </summary>
	public void ShutUp()
	{
		// A zero timer makes updateSpeech end the line on the next update, which also releases a
		// blocking Say.
		if (_talking)
			_speechTimer = 0f;
		setText(string.Empty);
	}

	public void Tint(int red, int green, int blue, int saturation, int luminance)
	{
		tint = new int[] { red, green, blue, saturation, luminance };
	}

	/// <summary>
	/// Reads the region under the character's feet from the room's region table; stepping onto a
	/// new enabled region tells the room through OverRegion(id).
	/// </summary>
	public void UpdateTintRegions()
	{
		Room room = GBV._GBV._rm.getCurrentRoom();
		int[,] t = room._pixelTableRegions;
		int id = 0;
		// The table is indexed [x, y] in room pixels. A position outside it or under no enabled
		// region gives id 0.
		if (t != null && X >= 0 && Y >= 0 && X <= t.GetUpperBound(0) && Y <= t.GetUpperBound(1))
		{
			foreach (Region r in room.GetComponentsInChildren<Region>())
				if (r.Enabled && r.RegionID == t[X, Y])
					id = r.RegionID;
		}
		// OverRegion fires only on a change to a nonzero region after _notJustEnteredRoom is set.
		// Leaving to region 0 resets overRegion, so re-entering the same region fires again.
		if (id != overRegion && id > 0 && _notJustEnteredRoom)
			room.BroadcastMessage("OverRegion", id, SendMessageOptions.DontRequireReceiver);
		overRegion = id;
		overRegionOver = id > 0;
	}

	public void ClearSpeech()
	{
		// Unlike ShutUp, a blocking line keeps its timer, so the script stays held until the time
		// runs out.
		if (!_speechBlocking)
			_speechTimer = 0f;
		setText(string.Empty);
	}

	/// <summary>
	/// Places the speech text above the character's head (PX, PY and dialogueOffsetYProperty move
	/// it), then keeps it on the screen.
	/// </summary>
	public void MoveBubbleAboveCharacter()
	{
		// In the inventory close-up the room script places the font itself.
		if (_font == null || GBV._GBV._rm.inventoryCloseUpOpen)
			return;
		Frame f = currentFrame();
		// A frame 60 high at 50% scaling gives h = 30. With posY 150 and zero offsets, ty = 150 -
		// 30 - 6 = 114, which is scene y -114. The fallback height is 40 when there is no frame.
		float h = (f != null ? f._realHeight : 40) * _scaling / 100f;
		float tx = posX + _px, ty = posY - h - _py - _dialogueOffsetY - 6;
		_font.transform.position = new Vector3(tx, -ty, _font.transform.position.z);
		CheckSpeedBubbleBoundaries();
	}

	/// <summary>
	/// Keeps the speech text inside the 320 x 200 view around the camera.
	/// </summary>
	public void CheckSpeedBubbleBoundaries()
	{
		if (_font == null || Camera.main == null)
			return;
		Vector3 cam = Camera.main.transform.position;
		// The half width is estimated at 3 pixels per character, capped at 150. A 20-character
		// line gives half = 60, so with the camera at x 160 the centre stays within [60, 260].
		float half = Mathf.Min(_font.text.Length * 3f, 150f);
		Vector3 pos = _font.transform.position;
		pos.x = Mathf.Max(cam.x - 160 + half, Mathf.Min(cam.x + 160 - half, pos.x));
		pos.y = Mathf.Min(cam.y + 95, Mathf.Max(cam.y - 95, pos.y));
		_font.transform.position = pos;
	}
	#endregion

	#region per frame
	public void UpdateCall()
	{
		// Converting the seconds to ticks keeps walk speeds independent of frame rate.
		float ticks = MainScript._dt / MainScript.basicTick;
		// The walk runs first, so a walk that ends this frame has already reset the frame before
		// updateFrames looks at _moving.
		updateWalk(ticks);
		updateFrames();
		updateSpeech();
		if (!_moving && !_animating && !_talking)
			CharacterState = CharacterStates.Idle;
		applyTransform();
	}

	private void updateWalk(float ticks)
	{
		if (!_moving)
			return;
		// The distance for this frame (set by the first segment's direction) is spent along the path.
		float avail = -1f;
		while (_path.Count > 0)
		{
			Vector2 d = _path[0] - new Vector2(posX, posY);
			float dist = d.magnitude;
			// Points already reached are dropped, which also keeps the division by dist below from
			// using zero.
			if (dist < 0.01f)
			{
				_path.RemoveAt(0);
				continue;
			}
			Vector2 u = d / dist;
			// During an Animate run the loop chosen by the animation is kept.
			if (!_animating)
				_loop = direction(d.x, d.y);
			if (avail < 0f)
				avail = Mathf.Max(0.1f, new Vector2(u.x * _walkSpeedX, u.y * _walkSpeedY).magnitude) * ticks;
			if (avail < dist)
			{
				posX += u.x * avail;
				posY += u.y * avail;
				break;
			}
			posX = _path[0].x;
			posY = _path[0].y;
			avail -= dist;
			_path.RemoveAt(0);
			if (avail <= 0f)
				break;
		}
		if (_path.Count == 0)
		{
			// The blocking flag is read before stopWalking clears it.
			bool release = _walkBlocking;
			stopWalking();
			if (release)
				ScriptManager._sm.stopBlocking(name);
		}
	}

	private void stopWalking()
	{
		_path.Clear();
		// The standing frame 0 is restored unless an animation owns the frame.
		if (_moving && !_animating)
			_frame = 0;
		_moving = false;
		_walkBlocking = false;
		_walkFunctionRunning = false;
	}

	/// <summary>
	/// Steps the frames: an Animate run (each frame shows delay + the frame's own delay ticks), the
	/// walk cycle (frames 1.. of the direction loop) or the speech view while talking.
	/// </summary>
	private void updateFrames()
	{
		// The view is refreshed each frame so that a blocking Say switches to the speech view.
		refreshView();
		int count = frameCount();
		// The walk cycle needs more than one frame, and the talk cycle runs only for blocking
		// speech while standing still.
		bool walkCycle = _moving && !_animating && count > 1;
		bool talkCycle = _talking && _speechBlocking && !_animating && !_moving && count > 1;
		if (!_animating && !walkCycle && !talkCycle)
			return;
		Frame f = currentFrame();
		// With _animationSpeed 5 and a frame delay of 2, the frame changes once the timer reaches
		// 7 * basicTick seconds. The timer then restarts from 0.
		int delay = (_animating ? _animDelay : (int)_animationSpeed) + (f != null ? f._delay : 0);
		_frameTimer += MainScript._dt;
		if (_frameTimer < delay * MainScript.basicTick)
			return;
		_frameTimer = 0f;
		if (_frame + 1 < count)
		{
			_frame++;
		}
		else if (_animating && !_animRepeat)
		{
			_animating = false;
			if (_animBlocking)
			{
				_animBlocking = false;
				ScriptManager._sm.stopBlocking(name);
			}
			return;
		}
		else
		{
			// The walk cycle wraps to frame 1 because frame 0 is the standing frame. Repeating
			// animations and talking wrap to 0.
			_frame = walkCycle ? 1 : 0;
		}
		playFrameSound();
	}

	private void updateSpeech()
	{
		if (!_talking)
			return;
		_speechAge += MainScript._dt;
		_speechTimer -= MainScript._dt;
		// On the first update _speechAge equals _dt, not more, so a skip pending when the line
		// starts cannot end it.
		bool skipped = _speechBlocking && _speechAge > MainScript._dt && ScriptManager._sm._skip;
		if (_speechTimer > 0f && !skipped)
		{
			if (bubbleReturned)
				MoveBubbleAboveCharacter();
			return;
		}
		// The blocking flag is read before it is cleared, to decide on the release.
		bool release = _speechBlocking;
		_talking = false;
		_speechBlocking = false;
		setText(string.Empty);
		if (release)
		{
			// After a blocking line the frame resets and refreshView drops the speech view.
			_frame = 0;
			refreshView();
			ScriptManager._sm.stopBlocking(name);
		}
	}

	/// <summary>
	/// Speech shows for (length / 15 + 1) seconds times MainMenuController's textSpeed factor.
	/// </summary>
	private void startSpeech(string text, bool blocking)
	{
		if (blocking)
		{
			_animating = false;
			_frame = 0;
			_frameTimer = 0f;
		}
		else if (_speechBlocking)
		{
			// A background line never cuts a blocking one short.
			return;
		}
		// An empty background line does not start talking. A blocking one always does, so the
		// script waits out the timer. For example, 30 characters give (2 + 1) * textSpeed seconds.
		_talking = text.Trim().Length > 0 || blocking;
		_speechBlocking = blocking;
		_speechAge = 0f;
		_speechTimer = (text.Length / 15f + 1f) * MainMenuController.instance.textSpeed;
		setText(text);
		if (blocking)
			CharacterState = CharacterStates.Talking;
	}

	private void setText(string text)
	{
		// bubbleReturned makes updateSpeech keep the text above the head while the line lasts.
		bubbleReturned = text.Length > 0;
		if (_font == null)
			return;
		_font.text = text;
		if (bubbleReturned)
			MoveBubbleAboveCharacter();
	}
	#endregion

	#region views
	/// <summary>
	/// The view shown now: the speech view while saying a line, else the locked view, else the
	/// normal view.
	/// </summary>
	private void refreshView()
	{
		// The order sets the priority: with normal view 3, a lock on 5 and speech view 7, a
		// blocking Say shows 7.
		int id = _NormalViewID;
		if (_lockedViewID > 0)
			id = _lockedViewID;
		if (_talking && _speechBlocking && _SpeechViewID > 0)
			id = _SpeechViewID;
		// Views.Get is called only when the id changes or no view is held; id 0 leaves _view null.
		if (_view == null || id != _currentViewID)
		{
			_currentViewID = id;
			_view = id > 0 ? Views.Get(id) : null;
		}
	}

	/// <summary>
	/// A loop the view lacks shows loop 0 (the script still reads the loop it set).
	/// </summary>
	private int shownLoop()
	{
		return _view != null && _loop < _view.LoopCount ? _loop : 0;
	}

	private int frameCount()
	{
		return _view == null ? 0 : _view.FrameCount(shownLoop());
	}

	private Frame currentFrame()
	{
		return _view == null ? null : _view.GetFrame(shownLoop(), _frame);
	}

	private void playFrameSound()
	{
		Frame f = currentFrame();
		if (f != null)
			f.PlaySound();
	}

	/// <summary>
	/// AGS loop order: 0 down, 1 left, 2 right, 3 up.
	/// </summary>
	private static int direction(float dx, float dy)
	{
		// Ties go to the vertical loops, so (10, 10) gives 0, down. Room y grows downwards, so a
		// negative dy means up.
		if (Mathf.Abs(dx) > Mathf.Abs(dy))
			return dx < 0 ? 1 : 2;
		return dy < 0 ? 3 : 0;
	}
	#endregion

	private void applyTransform()
	{
		// The room y grows downwards and the scene y upwards, hence the negation.
		transform.position = new Vector3(posX, -posY, transform.position.z);
		float s = _scaling / 100f;
		transform.localScale = new Vector3(s, s, 1f);
		if (_renderer != null)
			_renderer.enabled = _visible && _currentRoomID == RoomManager.ActiveRoom;
	}

	#region save and load
	/// <summary>
	/// All values are strings: numbers use the invariant culture and bools are "True" or "False".
	/// Inventory ids are joined with '|'. X and Y are truncated, and the frame, tint, path and
	/// speech are not stored.
	/// </summary>
	public Dictionary<string, object> saveNow()
	{
		Dictionary<string, object> d = new Dictionary<string, object>();
		d["Name"] = name;
		d["_currentRoomID"] = _currentRoomID.ToString(inv);
		d["PreviousRoom"] = PreviousRoom.ToString(inv);
		d["X"] = X.ToString(inv);
		d["Y"] = Y.ToString(inv);
		d["Loop"] = _loop.ToString(inv);
		d["Visible"] = _visible.ToString();
		d["RealName"] = _realName ?? "";
		d["_NormalViewID"] = _NormalViewID.ToString(inv);
		d["_SpeechViewID"] = _SpeechViewID.ToString(inv);
		d["_IdleViewID"] = _IdleViewID.ToString(inv);
		d["_lockedViewID"] = _lockedViewID.ToString(inv);
		d["Scaling"] = _scaling.ToString(inv);
		d["ManualScaling"] = _manualScaling.ToString();
		d["Baseline"] = _baseline.ToString(inv);
		d["IgnoreWalkbehinds"] = _ignoreWalkbehinds.ToString();
		d["AnimationSpeed"] = _animationSpeed.ToString(inv);
		d["WalkSpeed"] = _walkSpeedX.ToString(inv) + "|" + _walkSpeedY.ToString(inv);
		d["SpeechOffset"] = _px.ToString(inv) + "|" + _py.ToString(inv) + "|" + _dialogueOffsetY.ToString(inv);
		d["Inventory"] = string.Join("|", inventory);
		return d;
	}

	public void loadNow(Dictionary<string, object> d)
	{
		// A missing key gives null. int.TryParse then fails and sets its field to 0.
		System.Func<string, string> s = k => d.ContainsKey(k) ? d[k] as string : null;
		int.TryParse(s("_currentRoomID"), NumberStyles.Integer, inv, out _currentRoomID);
		int.TryParse(s("PreviousRoom"), NumberStyles.Integer, inv, out PreviousRoom);
		// A missing position keeps the current one.
		posX = int.Parse(s("X") ?? X.ToString(inv), inv);
		posY = int.Parse(s("Y") ?? Y.ToString(inv), inv);
		int.TryParse(s("Loop"), NumberStyles.Integer, inv, out _loop);
		// Visible stays true unless the stored value is exactly "False". ManualScaling and
		// IgnoreWalkbehinds are true only for exactly "True".
		_visible = s("Visible") != false.ToString();
		_realName = s("RealName") ?? _realName;
		int.TryParse(s("_NormalViewID"), NumberStyles.Integer, inv, out _NormalViewID);
		int.TryParse(s("_SpeechViewID"), NumberStyles.Integer, inv, out _SpeechViewID);
		int.TryParse(s("_IdleViewID"), NumberStyles.Integer, inv, out _IdleViewID);
		int.TryParse(s("_lockedViewID"), NumberStyles.Integer, inv, out _lockedViewID);
		// The fallbacks 100, 5 and 3|3 match the field initializers.
		_scaling = int.Parse(s("Scaling") ?? "100", inv);
		_manualScaling = s("ManualScaling") == true.ToString();
		int.TryParse(s("Baseline"), NumberStyles.Integer, inv, out _baseline);
		_ignoreWalkbehinds = s("IgnoreWalkbehinds") == true.ToString();
		_animationSpeed = float.Parse(s("AnimationSpeed") ?? "5", inv);
		string[] w = (s("WalkSpeed") ?? "3|3").Split('|');
		_walkSpeedX = float.Parse(w[0], inv);
		_walkSpeedY = float.Parse(w[1], inv);
		string[] o = (s("SpeechOffset") ?? "0|0|0").Split('|');
		_px = int.Parse(o[0], inv);
		_py = int.Parse(o[1], inv);
		_dialogueOffsetY = float.Parse(o[2], inv);
		inventory.Clear();
		// Empty entries are skipped, so an empty or missing value leaves the inventory empty.
		foreach (string id in (s("Inventory") ?? "").Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries))
			inventory.Add(int.Parse(id, inv));
		// The frame is reset, and the view is looked up again from the loaded view ids.
		_frame = 0;
		refreshView();
		applyTransform();
	}
	#endregion
}
