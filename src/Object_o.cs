using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A room object (AGS style). Its place is in room pixels with y growing downwards: (X, Y) is the
/// bottom left corner of its image, and the scene position is (X, -Y) under the room. It shows
/// the sprite Graphic, or after SetView/Animate a frame of a view. Commands that scripts call
/// (Visible = .., Move, Animate, ...) queue an event in ScriptManager; the event comes back by name
/// to the List&lt;string&gt; executor below, which acts. Blocking events are released with
/// ScriptManager._sm.stopBlocking(name) once the move or animation is over (noticed in
/// UpdateView). Reading a property gives the current state at once.
/// </summary>
public class Object_o : BaseObjectClass
{
	#region set in the prefab
	public int Id;
	public string Description = string.Empty;
	public Cursor.Appearance cursorAppearance = Cursor.Appearance.DEFAULT_CURSOR;
	public Cursor.MobileAppearance mobileCursorAppearance = Cursor.MobileAppearance.LOOK_AT;
	/// <summary>
	/// True: the whole image rectangle takes the cursor; false: only its non-transparent pixels.
	/// </summary>
	public bool _useWholeImageAsHotspot;
	public bool objectOfRoom22;

	public int _x, _y, _graphic, _baseline;
	public bool _visible = true, _clickable = true, _ignoreWalkbehinds;
	// The view shown (0: none), its loop and frame; _showView is false while Graphic shows instead.
	public int _viewID, _loop, _frame;
	public bool _showView;
	#endregion

	[HideInInspector]
	public View _view;

	private float _transparency;
	private SpriteManager.Sprite_And_XY _sprite;

	// animation
	private bool _animating, _animRepeat, _animBlocking;
	private int _animDelay;
	private float _frameTimer;

	// moving
	private bool _moving, _moveBlocking;
	private float _moveX, _moveY;
	private int _toX, _toY, _moveSpeed;

	private static readonly CultureInfo inv = CultureInfo.InvariantCulture;

	/// <summary>
	/// Run by the Room after it is loaded (and after loadNow): shows the state the object holds.
	/// </summary>
	public void DirtyStart()
	{
		if (_renderLayer == RenderLayer.PLAYER)
			_renderLayer = RenderLayer.OBJECT;
		_view = _viewID > 0 ? Views.Get(_viewID) : null;
		_animating = _animating && _view != null;
		setGraphic(_graphic);
		place();
	}

	#region reading the state
	public int X { get { return _x; } set { queue("SetX", false, value); } }
	public int Y { get { return _y; } set { queue("SetY", false, value); } }
	public bool Visible { get { return _visible; } set { queue("SetVisible", false, value); } }
	public bool Clickable { get { return _clickable; } set { queue("SetClickable", false, value); } }
	public bool IgnoreWalkbehinds { get { return _ignoreWalkbehinds; } set { queue("SetIgnoreWalkbehinds", false, value); } }
	public float Transparency { get { return _transparency; } set { queue("SetTransparency", false, value); } }

	/// <summary>
	/// The sprite shown: the view frame's image while a view shows.
	/// </summary>
	public int Graphic
	{
		get { Frame f = currentFrame(); return f != null ? f._image : _graphic; }
		set { queue("SetGraphic", false, value); }
	}

	/// <summary>
	/// The row the object stands on for drawing order and cursor choice: Y unless a baseline is set.
	/// </summary>
	public int Baseline
	{
		get { return _baseline != 0 ? _baseline : _y; }
		set { queue("SetBaseline", false, value); }
	}

	/// <summary>
	/// Transparency (0 opaque .. 100 invisible) set at once, for while-functions that fade.
	/// </summary>
	public float _Transparency
	{
		get { return _transparency; }
		set { _transparency = value; applyLook(); }
	}

	/// <summary>
	/// True when the point (cursor position in the scene, y negative downwards) is on the image.
	/// </summary>
	public bool mouseOver(Vector2 p)
	{
		Texture2D tex = texture();
		int w = width(), h = height();
		if (!_visible || !_clickable || w <= 0 || h <= 0)
			return false;
		Vector3 pos = transform.position;
		// The image covers rows Y-h .. Y-1, that is scene y from pos.y + 1 to pos.y + h.
		int dx = Mathf.FloorToInt(p.x - pos.x);
		int dy = Mathf.FloorToInt(p.y - pos.y) - 1;
		if (dx < 0 || dy < 0 || dx >= w || dy >= h)
			return false;
		if (_useWholeImageAsHotspot || tex == null)
			return true;
		Frame f = currentFrame();
		if (f != null && f._flipped)
			dx = w - 1 - dx;
		return tex.GetPixel(dx * tex.width / w, dy * tex.height / h).a != 0;
	}

	/// <summary>
	/// The same test for the inventory close-up (room 22), which lies elsewhere in the scene; the
	/// object's scene position already holds the room's offset.
	/// </summary>
	public bool mouseOver22(Vector3 p)
	{
		return mouseOver(p);
	}
	#endregion

	#region script commands (queued)
	private void queue(string function, bool blocking, params object[] args)
	{
		ScriptManager._sm.queue(function, name, blocking, args);
	}

	private static int I(List<string> p, int i) { return int.Parse(p[i], inv); }
	private static bool B(List<string> p, int i) { return bool.Parse(p[i]); }

	public void SetView(int view) { SetView(view, 0, 0); }
	public void SetView(int view, int loop) { SetView(view, loop, 0); }
	public void SetView(int view, int loop, int frame) { queue("SetView", false, view, loop, frame); }

	public void Animate(int loop, int delay, int repeat, int block)
	{
		bool blocking = block == RoomScriptBase.eBlock;
		queue("Animate", blocking, loop, delay, repeat == RoomScriptBase.eRepeat, blocking);
	}

	/// <summary>
	/// Moves in a straight line, speed pixels a tick; objects take no walkable areas into account.
	/// </summary>
	public void Move(int x, int y, int speed, int block, int walkWhere)
	{
		bool blocking = block == RoomScriptBase.eBlock;
		queue("Move", blocking, x, y, speed, blocking);
	}
	#endregion

	#region executors (called by ScriptManager)
	private void SetX(List<string> p) { _x = I(p, 0); _moving = false; place(); }
	private void SetY(List<string> p) { _y = I(p, 0); _moving = false; place(); }
	private void SetVisible(List<string> p) { _visible = B(p, 0); applyLook(); }
	private void SetClickable(List<string> p) { _clickable = B(p, 0); }
	private void SetIgnoreWalkbehinds(List<string> p) { _ignoreWalkbehinds = B(p, 0); }
	private void SetBaseline(List<string> p) { _baseline = I(p, 0); }
	private void SetTransparency(List<string> p) { _Transparency = float.Parse(p[0], inv); }

	private void SetGraphic(List<string> p)
	{
		_animating = false;
		_showView = false;
		setGraphic(I(p, 0));
	}

	private void SetView(List<string> p)
	{
		_viewID = I(p, 0);
		_loop = I(p, 1);
		_frame = I(p, 2);
		_animating = false;
		_view = Views.Get(_viewID);
		_showView = _view != null;
		applyLook();
	}

	private void Animate(List<string> p)
	{
		_loop = I(p, 0);
		_animDelay = I(p, 1);
		_animRepeat = B(p, 2);
		_animBlocking = B(p, 3);
		_frame = 0;
		_frameTimer = 0f;
		_animating = _view != null && _view.FrameCount(_loop) > 0;
		_showView = _view != null;
		applyLook();
		if (_animating)
			playFrameSound();
		else
			release(ref _animBlocking);
	}

	private void Move(List<string> p)
	{
		_toX = I(p, 0);
		_toY = I(p, 1);
		_moveSpeed = Mathf.Max(1, I(p, 2));
		_moveBlocking = B(p, 3);
		_moveX = _x;
		_moveY = _y;
		_moving = true;
	}

	private void release(ref bool blocking)
	{
		if (blocking)
		{
			blocking = false;
			ScriptManager._sm.stopBlocking(name);
		}
	}
	#endregion

	#region per frame
	/// <summary>
	/// Run every frame by the Room: steps a move and the animation.
	/// </summary>
	public void UpdateView()
	{
		if (_moving)
			updateMove(MainScript._dt / MainScript.basicTick);
		if (_animating)
			updateFrames();
	}

	private void updateMove(float ticks)
	{
		float dx = _toX - _moveX, dy = _toY - _moveY;
		float dist = Mathf.Sqrt(dx * dx + dy * dy), step = _moveSpeed * ticks;
		if (dist <= step)
		{
			_moveX = _toX;
			_moveY = _toY;
			_moving = false;
		}
		else
		{
			_moveX += dx / dist * step;
			_moveY += dy / dist * step;
		}
		_x = Mathf.RoundToInt(_moveX);
		_y = Mathf.RoundToInt(_moveY);
		place();
		if (!_moving)
			release(ref _moveBlocking);
	}

	/// <summary>
	/// Each frame shows for the animation delay plus the frame's own delay, in ticks.
	/// </summary>
	private void updateFrames()
	{
		Frame f = currentFrame();
		_frameTimer += MainScript._dt;
		if (_frameTimer < (_animDelay + (f != null ? f._delay : 0)) * MainScript.basicTick)
			return;
		_frameTimer = 0f;
		if (_frame + 1 < _view.FrameCount(_loop))
		{
			_frame++;
		}
		else if (_animRepeat)
		{
			_frame = 0;
		}
		else
		{
			// A single run stops on its last frame.
			_animating = false;
			release(ref _animBlocking);
			return;
		}
		applyLook();
		playFrameSound();
	}

	private void playFrameSound()
	{
		Frame f = currentFrame();
		if (f != null)
			f.PlaySound();
	}
	#endregion

	#region showing
	private Frame currentFrame()
	{
		return _showView && _view != null ? _view.GetFrame(_loop, _frame) : null;
	}

	private Texture2D texture()
	{
		Frame f = currentFrame();
		if (f != null)
			return f._tex != null ? f._tex._tex : null;
		return _sprite != null ? _sprite._tex : null;
	}

	private int width()
	{
		Frame f = currentFrame();
		return f != null ? f._realWidth : (_sprite != null ? _sprite._x : 0);
	}

	private int height()
	{
		Frame f = currentFrame();
		return f != null ? f._realHeight : (_sprite != null ? _sprite._y : 0);
	}

	private void setGraphic(int graphic)
	{
		if (_sprite != null && graphic == _graphic)
		{
			applyLook();
			return;
		}
		SpriteManager.deleteTexture(_sprite);
		_graphic = graphic;
		_sprite = SpriteManager.getTexture(graphic);
		applyLook();
	}

	private void place()
	{
		transform.localPosition = new Vector3(_x, -_y, transform.localPosition.z);
	}

	private void applyLook()
	{
		if (renderer == null)
			return;
		renderer.enabled = _visible;
		Material m = renderer.material;
		m.mainTexture = texture();
		m.color = new Color(1f, 1f, 1f, 1f - Mathf.Clamp(_transparency, 0f, 100f) / 100f);
	}

	private void OnDestroy()
	{
		SpriteManager.deleteTexture(_sprite);
	}
	#endregion

	#region save and load
	/// <summary>
	/// The state as strings, for Room.saveRoom.
	/// </summary>
	public Dictionary<string, object> saveNow()
	{
		Dictionary<string, object> d = new Dictionary<string, object>();
		d["Visible"] = _visible.ToString();
		d["X"] = _x.ToString(inv);
		d["Y"] = _y.ToString(inv);
		d["Graphic"] = _graphic.ToString(inv);
		d["Baseline"] = _baseline.ToString(inv);
		d["Clickable"] = _clickable.ToString();
		d["IgnoreWalkbehinds"] = _ignoreWalkbehinds.ToString();
		d["Transparency"] = _transparency.ToString(inv);
		d["_useWholeImageAsHotspot"] = _useWholeImageAsHotspot.ToString();
		d["View"] = _viewID.ToString(inv);
		d["Loop"] = _loop.ToString(inv);
		d["Frame"] = _frame.ToString(inv);
		d["ShowView"] = _showView.ToString();
		// A repeating animation goes on after loading; a single run is over by then.
		d["Animating"] = (_animating && _animRepeat).ToString();
		d["AnimationDelay"] = _animDelay.ToString(inv);
		return d;
	}

	/// <summary>
	/// Takes the values saveNow gave (Room.loadRoom runs it before DirtyStart); missing ones keep
	/// the prefab's.
	/// </summary>
	public void loadNow(Dictionary<string, object> d)
	{
		System.Func<string, string> s = k => d.ContainsKey(k) ? d[k] as string : null;
		System.Func<string, bool, bool> b = (k, v) => s(k) == null ? v : s(k) == true.ToString();
		System.Func<string, int, int> n = (k, v) => s(k) == null ? v : int.Parse(s(k), inv);
		_visible = b("Visible", _visible);
		_x = n("X", _x);
		_y = n("Y", _y);
		_graphic = n("Graphic", _graphic);
		_baseline = n("Baseline", _baseline);
		_clickable = b("Clickable", _clickable);
		_ignoreWalkbehinds = b("IgnoreWalkbehinds", _ignoreWalkbehinds);
		_transparency = s("Transparency") == null ? _transparency : float.Parse(s("Transparency"), inv);
		_useWholeImageAsHotspot = b("_useWholeImageAsHotspot", _useWholeImageAsHotspot);
		_viewID = n("View", _viewID);
		_loop = n("Loop", _loop);
		_frame = n("Frame", _frame);
		_showView = b("ShowView", _showView);
		_animating = b("Animating", false);
		_animRepeat = _animating;
		_animBlocking = false;
		_animDelay = n("AnimationDelay", _animDelay);
		_moving = false;
	}
	#endregion
}
