// Stands in for the Unity engine's Input: the host feeds it (Set* methods, EndFrame); draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static readonly HashSet<string> held = new HashSet<string>();
		private static readonly HashSet<string> pressed = new HashSet<string>();
		private static readonly HashSet<string> released = new HashSet<string>();
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		/// <summary>Screen pixels, origin bottom-left.</summary>
		public static Vector3 mousePosition { get; private set; }

		public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return pressed.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return released.Contains(buttonName); }

		public static bool GetMouseButton(int button) { return GetButton("Mouse" + button); }

		public static bool GetKeyDown(KeyCode key) { return GetButtonDown(key.ToString()); }

		/// <summary>The characters typed this frame; Return is '\n', Backspace '\b'.</summary>
		public static string inputString { get; private set; } = "";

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

		/// <summary>A key is held, pressed and released as the button of its name.</summary>
		public static void SetKey(KeyCode key, bool down) { SetButton(key.ToString(), down); }

		public static void SetAxis(string name, float value) { axes[name] = value; }

		/// <summary>Characters typed in this frame (inputString).</summary>
		public static void SetInputString(string text) { inputString = text; }

		/// <summary>Ends the frame: clears the Down/Up edges and the wheel.</summary>
		public static void EndFrame()
		{
			pressed.Clear();
			released.Clear();
			axes.Remove("Wheel");
			inputString = "";
		}

		/// <summary>Forgets every held button, key and axis and puts the mouse at 0,0.</summary>
		public static void Reset()
		{
			EndFrame();
			held.Clear();
			axes.Clear();
			mousePosition = Vector3.zero;
		}
	}
}
