// Stands in for the Unity engine's GUILayout: areas offset the GUI draw lines; draws nothing.
namespace UnityEngine
{
	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect)
		{
			Vector2 outer = GUI.areas.Count > 0 ? GUI.areas.Peek() : Vector2.zero;
			GUI.areas.Push(new Vector2(outer.x + screenRect.x, outer.y + screenRect.y));
		}

		public static void EndArea()
		{
			if (GUI.areas.Count > 0)
				GUI.areas.Pop();
		}
	}
}
