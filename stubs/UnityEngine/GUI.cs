// Stands in for the Unity engine's GUI: draws nothing, each draw call adds a line to the frame's draw list.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class GUI
	{
		internal static readonly Stack<Vector2> areas = new Stack<Vector2>();
		private static bool warnedNull;

		public static Color color = Color.white;
		public static GUISkin skin;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void DrawTexture(Rect position, Texture image)
		{
			if (image != null)
				Add("texture " + image.name, position, null);
			else if (Event.current.type == EventType.Repaint && !warnedNull)
			{
				warnedNull = true;	// Unity warns every frame; once is enough on a console
				Debug.LogWarning("null texture passed to GUI.DrawTexture");
			}
		}

		public static void Label(Rect position, string text) { Add("label", position, text); }

		public static void Box(Rect position, string text) { Add("box", position, text); }

		// GUI draws only in the Repaint event.
		private static void Add(string what, Rect r, string text)
		{
			if (Event.current.type == EventType.Repaint)
				Player.Draw(what + " " + Format(ToScreen(r)) + (text == null ? "" : ": " + text));
		}

		/// <summary>A rect of the current area through GUI.matrix, in screen pixels (origin top-left).</summary>
		internal static Rect ToScreen(Rect r)
		{
			Vector2 area = areas.Count > 0 ? areas.Peek() : Vector2.zero;
			Vector3 p = matrix.MultiplyPoint3x4(new Vector3(r.x + area.x, r.y + area.y, 0f));
			Vector3 s = matrix.MultiplyVector(new Vector3(r.width, r.height, 0f));
			return new Rect(p.x, p.y, s.x, s.y);
		}

		/// <summary>"x,y,w,h" with at most two decimals.</summary>
		internal static string Format(Rect r)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0:0.##},{1:0.##},{2:0.##},{3:0.##}", r.x, r.y, r.width, r.height);
		}
	}
}
