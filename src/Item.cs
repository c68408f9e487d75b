using UnityEngine;

/// <summary>
/// An inventory item, a child of the Items object named after its script name (iGun, ...).
/// image is its sprite number; Graphic is the same number under AGS's name. slot is the visible
/// inventory slot it was last picked or hovered in (Gui keeps it in step with paging).
/// </summary>
public class Item : MonoBehaviour
{
	public int ID;
	public string description;
	public int image;
	[HideInInspector]
	public int slot;

	private SpriteManager.Sprite_And_XY sprite;
	private int spriteImage;

	/// <summary>
	/// Setting it shows the new picture in the inventory at once.
	/// </summary>
	public int Graphic
	{
		get { return image; }
		set
		{
			image = value;
			if (GBV._GBV != null && GBV._GBV._gui != null)
				GBV._GBV._gui.updateInventory();
		}
	}

	/// <summary>
	/// The sprite's texture (null when the sprite is missing), loaded once per image number.
	/// </summary>
	public Texture2D texture
	{
		get
		{
			if (sprite == null || spriteImage != image)
			{
				SpriteManager.deleteTexture(sprite);
				sprite = SpriteManager.getTexture(image);
				spriteImage = image;
			}
			return sprite._tex;
		}
	}
}
