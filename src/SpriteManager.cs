using UnityEngine;

/// <summary>
/// Hands out sprite textures by sprite number. Sprite n is the texture Resources/sprites/n; a
/// missing one gives an entry of size 0 with no texture. Every call makes a new entry, so each
/// owner (a Frame, an arrow, a button) releases its own entry with deleteTexture.
/// </summary>
public class SpriteManager : MonoBehaviour
{
	/// <summary>
	/// A sprite: its texture and its size in pixels; realBaseline is the bottom row (the height).
	/// </summary>
	public class Sprite_And_XY
	{
		public int _x;
		public int _y;
		public int realBaseline;
		public Texture2D _tex;
	}

	public void DirtyStart()
	{
		// Nothing to set up: sprites are loaded when asked for.
	}

	public static Sprite_And_XY getTexture(int image)
	{
		Sprite_And_XY s = new Sprite_And_XY();
		if (image < 0)
			return s;
		s._tex = Resources.Load("sprites/" + image, typeof(Texture2D)) as Texture2D;
		if (s._tex != null)
		{
			s._x = s._tex.width;
			s._y = s._tex.height;
			s.realBaseline = s._tex.height;
		}
		return s;
	}

	public static void deleteTexture(Sprite_And_XY s)
	{
		if (s == null || s._tex == null)
			return;
		Resources.UnloadAsset(s._tex);
		s._tex = null;
	}
}
