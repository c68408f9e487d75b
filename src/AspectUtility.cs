using UnityEngine;

/// <summary>
/// Maps the real screen to the game's 320x200 (16:10) picture. When the screen's aspect differs,
/// the picture is letterboxed: bars left and right on a wider screen, above and below on a taller
/// one. screenWidth/screenHeight are the picture's size in screen pixels, xOffset/yOffset the bar
/// sizes, and mousePosition the mouse in picture pixels (origin bottom-left of the picture).
/// </summary>
public static class AspectUtility
{
	public const float wantedAspectRatio = 320f / 200f;

	/// <summary>The picture's part of the screen, normalized (0..1), as a camera viewport.</summary>
	public static Rect viewRect
	{
		get
		{
			float current = (float)Screen.width / Screen.height;
			if (Mathf.Abs(current - wantedAspectRatio) < 0.01f)
				return new Rect(0f, 0f, 1f, 1f);
			if (current > wantedAspectRatio)
			{
				float w = wantedAspectRatio / current;
				return new Rect((1f - w) / 2f, 0f, w, 1f);
			}
			float h = current / wantedAspectRatio;
			return new Rect(0f, (1f - h) / 2f, 1f, h);
		}
	}

	public static int screenWidth { get { return (int)(Screen.width * viewRect.width); } }
	public static int screenHeight { get { return (int)(Screen.height * viewRect.height); } }
	public static int xOffset { get { return (int)(Screen.width * viewRect.x); } }
	public static int yOffset { get { return (int)(Screen.height * viewRect.y); } }

	public static Vector3 mousePosition
	{
		get
		{
			Vector3 pos = Input.mousePosition;
			pos.x -= xOffset;
			pos.y -= yOffset;
			return pos;
		}
	}

	/// <summary>
	/// Letterboxes the camera that now shows the game or the menu.
	/// </summary>
	public static void ChangeCamera(Camera cam)
	{
		if (cam != null)
			cam.rect = viewRect;
	}
}
