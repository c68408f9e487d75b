using UnityEngine;

/// <summary>
/// A walk-behind of a room (AGS style): a part of the background drawn in front of the characters
/// and objects whose baseline is above its own. RenderOrderManager orders it by Baseline. The
/// texture is the part's image over the whole room, transparent elsewhere; with Baseline 0 the
/// baseline is the lowest row the image covers.
/// </summary>
public class WalkBehind : BaseObjectClass
{
	public int Baseline;
	public Texture2D texture;

	public void DirtyStart(Room room)
	{
		_renderLayer = RenderLayer.WALKBEHIND;
		if (texture == null)
			return;
		if (Baseline == 0)
		{
			// Texture rows count from the bottom, so the first row holding a pixel is the lowest one.
			for (int y = 0; y < texture.height && Baseline == 0; y++)
			{
				for (int x = 0; x < texture.width; x++)
				{
					if (texture.GetPixel(x, y).a != 0)
					{
						Baseline = texture.height - 1 - y;
						break;
					}
				}
			}
		}
		// The image's bottom left corner sits at the room's bottom left corner (room y grows down).
		transform.localPosition = new Vector3(0, -texture.height, transform.localPosition.z);
		if (renderer != null)
			renderer.material.mainTexture = texture;
	}
}
