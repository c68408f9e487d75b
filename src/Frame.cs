/*
 * An animation frame: DirtyStart fetches its sprite from SpriteManager by _image. When both size
 * values are non-zero, it takes _id from the object's name, which must parse as an int, and
 * records the real width, height and baseline. An attached clip is wrapped once in an audioEffect,
 * and OnDestroy hands the texture back to SpriteManager.
 */
using UnityEngine;

public class Frame : MonoBehaviour {
	
	public int _delay;
	public bool _flipped;
	public int _image;
	public int _id;
	
	public AudioClip _aclip;
	public audioEffect _aFX;
	
	public SpriteManager.Sprite_And_XY _tex;

	public int _realWidth;
	public int _realHeight;
	public int _realBaseline;
	public void DirtyStart()
	{
		this._tex = SpriteManager.getTexture(_image);

		if(this._tex._x!=0&&this._tex._y!=0)
		{
			this._id = int.Parse(this.name);
			this._realWidth = this._tex._x;
			this._realHeight = this._tex._y;
			this._realBaseline = this._tex.realBaseline;
		}
		if(this._aclip!=null)
		{
			this._aFX = new audioEffect(this._aclip);
			// Clearing the clip keeps a repeated DirtyStart from wrapping it again.
			this._aclip = null;
		}
	}

	public Texture2D getTexture()
	{
		return this._tex._tex;
	}

	/// <summary>
	/// Returns this frame when a sound was played and null when it has none.
	/// </summary>
	public Frame PlaySound()//on frame change
	{
		if(this._aFX!=null)
		{
			this._aFX.PlayInstantly();
			return this;
		}
		return null;
	}

	private void OnDestroy()
	{
		SpriteManager.deleteTexture(this._tex);
	}

}
