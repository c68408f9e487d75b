using UnityEngine;

/// <summary>
/// One verb of the command console. command is the text the command line shows; mode is the
/// action number the cursor sends for it (0 Walk to, 1 Look at, 2 Talk to, 3 Pick up, 4 Give,
/// 5 Open, 6 Close, 7 Kick, 8 Move, 9 Use). A button shows one of three textures; the default
/// command (Walk to) has no button, so no renderer.
/// </summary>
public class CommandItem : MonoBehaviour
{
	public string command;
	public int mode;

	public Texture2D normalTex;
	public Texture2D selectedTex;
	public Texture2D highlightTex;

	public void resetTexture()
	{
		show(normalTex);
	}

	public void selectedTexture()
	{
		show(selectedTex);
	}

	public void highlightTexture()
	{
		show(highlightTex);
	}

	private void show(Texture2D tex)
	{
		if (renderer != null)
			renderer.material.mainTexture = tex;
	}
}
