// Stands in for the Unity engine's Input: the host feeds it (Set* methods, EndFrame); draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static readonly HashSet<string> held = new HashSet<string>();
		private static readonly HashSet<string> pressed = new HashSet<string>();
		private static readonly HashSet<string> released = new HashSet<string>();
		private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> keysReleased = new HashSet<KeyCode>();
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		/// <summary>Screen pixels, origin bottom-left.</summary>
		public static Vector3 mousePosition { get; private set; }

		public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return pressed.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return released.Contains(buttonName); }

		public static bool GetMouseButton(int button) { return GetButton("Mouse" + button); }
		public static bool GetMouseButtonDown(int button) { return GetButtonDown("Mouse" + button); }
		public static bool GetMouseButtonUp(int button) { return GetButtonUp("Mouse" + button); }

		public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysPressed.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysReleased.Contains(key); }

		public static float GetAxis(string axisName)
		{
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		// Host side (not Unity API).

		public static void SetMousePosition(float x, float y) { mousePosition = new Vector3(x, y, 0f); }

		/// <summary>Virtual buttons "Mouse0", "Mouse1", "ESC": Down/Up are true in the frame the state changed.</summary>
		public static void SetButton(string name, bool down)
		{
			if (down && held.Add(name))
				pressed.Add(name);
			else if (!down && held.Remove(name))
				released.Add(name);
		}

		public static void SetKey(KeyCode key, bool down)
		{
			if (down && keysHeld.Add(key))
				keysPressed.Add(key);
			else if (!down && keysHeld.Remove(key))
				keysReleased.Add(key);
		}

		public static void SetAxis(string name, float value) { axes[name] = value; }

		/// <summary>Ends the frame: clears the Down/Up edges and the wheel.</summary>
		public static void EndFrame()
		{
			pressed.Clear();
			released.Clear();
			keysPressed.Clear();
			keysReleased.Clear();
			axes.Remove("Wheel");
		}

		/// <summary>Forgets every held button, key and axis and puts the mouse at 0,0.</summary>
		public static void Reset()
		{
			EndFrame();
			held.Clear();
			keysHeld.Clear();
			axes.Clear();
			mousePosition = Vector3.zero;
		}
	}
}
