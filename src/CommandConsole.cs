using UnityEngine;

/// <summary>
/// The verb buttons. Every CommandItem child is a command; those with a renderer are buttons,
/// laid out from the draw coordinate in columns of `rows` buttons, in child order. Gui's raycast
/// takes a button for a direct child of this object with a collider on the adventureGuiDalretia
/// layer.
/// </summary>
public class CommandConsole : MonoBehaviour
{
	public CommandItem[] _commands;
	public CommandItem defaultCommand;

	public int buttonWidth = 48;
	public int buttonHeight = 11;
	public int rows = 3;

	public void StartNow()
	{
		_commands = GetComponentsInChildren<CommandItem>();
		int k = 0;
		foreach (CommandItem c in _commands)
		{
			if (c.renderer == null)
				continue;
			c.transform.localPosition = new Vector3((k / rows) * buttonWidth, -(k % rows) * buttonHeight, 0f);
			makeQuad(c.gameObject, buttonWidth - 1, buttonHeight);
			k++;
		}
	}

	/// <summary>
	/// x, y: the top-left pixel of the first button, from the GUI's top-left corner (y down).
	/// </summary>
	public void setDrawCoord(int x, int y)
	{
		transform.localPosition = new Vector3(x, -y, transform.localPosition.z);
	}

	public void drawConsole()
	{
		foreach (CommandItem c in _commands)
			c.resetTexture();
	}

	public CommandItem getCommand(string com)
	{
		foreach (CommandItem c in _commands)
		{
			if (c.command == com)
				return c;
		}
		return null;
	}

	public CommandItem getDefaultCommand()
	{
		return defaultCommand;
	}

	public void showHide(bool show)
	{
		foreach (CommandItem c in _commands)
			showHide(c.gameObject, show);
	}

	/// <summary>
	/// Shows or hides a GUI element: its renderer and, so that it can't be clicked, its collider.
	/// </summary>
	public static void showHide(GameObject go, bool show)
	{
		if (go.renderer != null)
			go.renderer.enabled = show;
		if (go.collider != null)
			go.collider.enabled = show;
	}

	/// <summary>
	/// Gives a GUI element a w x h quad hanging down and right from its position, and a box
	/// collider over it.
	/// </summary>
	public static void makeQuad(GameObject go, float w, float h)
	{
		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[] { new Vector3(0, 0), new Vector3(w, 0), new Vector3(w, -h), new Vector3(0, -h) };
		mesh.uv = new Vector2[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0) };
		mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
		MeshFilter filter = go.GetComponent<MeshFilter>();
		if (filter == null)
			filter = go.AddComponent<MeshFilter>();
		filter.mesh = mesh;
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null)
			box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(w, h, 1f);
		box.center = new Vector3(w / 2f, -h / 2f, 0f);
	}
}
