// Stands in for the Unity engine's Graphics: draws nothing, each DrawTexture adds a line to the frame's draw list.
namespace UnityEngine
{
	public static class Graphics
	{
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat)
		{
			DrawTexture(screenRect, texture, sourceRect, leftBorder, rightBorder, topBorder, bottomBorder, Color.white, mat);
		}

		/// <summary>One line: "texture NAME x,y,w,h from u,v,w,h" (screen rect through GUI.matrix, then the normalized source rect).</summary>
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color, Material mat)
		{
			if (texture == null)
				return;
			Player.Draw("texture " + texture.name + " " + GUI.Format(GUI.ToScreen(screenRect)) + " from " + GUI.Format(sourceRect));
		}
	}
}
