using UnityEngine;

/// <summary>
/// The desktop mouse cursor's picture: one texture per animation loop, the loops numbered as
/// Cursor.Appearance (9 the default arrow). While this behaviour is enabled and the GUI is on, the
/// renderer shows it; Cursor itself hides the renderer in cutscenes, after UpdateView.
/// </summary>
public class Object_Cursor : BaseObjectClass
{
	public Texture2D[] loops;
	public int loop = 9;

	public void DirtyStart()
	{
		_renderLayer = RenderLayer.CURSOR;
		show();
	}

	public void SetAnimationLoopID(int id)
	{
		loop = id;
		show();
	}

	public void UpdateView()
	{
		renderer.enabled = enabled && (GBV._GBV == null || GBV._GBV._gui == null || GBV._GBV._gui.guiEnabled);
	}

	private void show()
	{
		if (loops != null && loop >= 0 && loop < loops.Length)
			renderer.material.mainTexture = loops[loop];
	}
}
