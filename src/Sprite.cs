using UnityEngine;

/// <summary>
/// A background or screen sprite (room background, screen frame, GUI base): its texture and its
/// size in world pixels. A size left at 0 is taken from the texture.
/// </summary>
public class Sprite : MonoBehaviour
{
	public Texture2D _tex;
	public int _RealWidth;
	public int _RealHeight;

	public void DirtyStart()
	{
		if (_tex == null)
			return;
		if (_RealWidth == 0)
			_RealWidth = _tex.width;
		if (_RealHeight == 0)
			_RealHeight = _tex.height;
	}
}
