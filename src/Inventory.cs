using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Shows the items Ego holds, in the order he got them, one row of slots at a time: the Slot
/// children (slotNumber 0..3) from the draw coordinate, then the UpArrow and DownArrow children,
/// which page one row back or forward. A slot number is the visible slot; getItemBySlot adds the
/// page offset. Gui's raycast takes these children for direct children of this object with
/// colliders on the adventureGuiDalretia layer.
/// </summary>
public class Inventory : MonoBehaviour
{
	public int slotWidth = 37;
	public int slotHeight = 25;
	public int arrowWidth = 24;
	public int arrowHeight = 12;
	public Texture2D arrowTex;
	public Texture2D arrowHighlightTex;
	public Color highlightColor = new Color(1f, 0.9f, 0.5f, 1f);

	private Slot[] slots;
	private GameObject upArrow;
	private GameObject downArrow;
	private Item[] allItems;
	private List<Item> held = new List<Item>();
	private int offset;
	private Item highlighted;

	public void StartNow()
	{
		Slot[] found = GetComponentsInChildren<Slot>();
		slots = new Slot[found.Length];
		foreach (Slot s in found)
		{
			slots[s.slotNumber] = s;
			s.transform.localPosition = new Vector3(s.slotNumber * slotWidth, 0f, 0f);
			CommandConsole.makeQuad(s.gameObject, slotWidth - 1, slotHeight);
		}
		upArrow = transform.FindChild("UpArrow").gameObject;
		downArrow = transform.FindChild("DownArrow").gameObject;
		upArrow.transform.localPosition = new Vector3(slots.Length * slotWidth, 0f, 0f);
		downArrow.transform.localPosition = new Vector3(slots.Length * slotWidth, -(slotHeight - arrowHeight), 0f);
		CommandConsole.makeQuad(upArrow, arrowWidth, arrowHeight);
		CommandConsole.makeQuad(downArrow, arrowWidth, arrowHeight);
		resetHighlightOnArrow(upArrow);
		resetHighlightOnArrow(downArrow);
		allItems = GameObject.Find("Items").GetComponentsInChildren<Item>();
	}

	/// <summary>
	/// x, y: the top-left pixel of the first slot, from the GUI's top-left corner (y down).
	/// </summary>
	public void setDrawCoord(int x, int y)
	{
		transform.localPosition = new Vector3(x, -y, transform.localPosition.z);
	}

	/// <summary>
	/// Takes in the items Ego got and drops the ones he lost; a page left empty turns back.
	/// </summary>
	private void refresh()
	{
		if (GBV.cEgo == null)
			return;
		held.RemoveAll(i => i == null || !GBV.cEgo.HasInventory(i));
		foreach (Item i in allItems)
		{
			if (!held.Contains(i) && GBV.cEgo.HasInventory(i))
				held.Add(i);
		}
		while (offset > 0 && offset >= held.Count)
			offset -= slots.Length;
	}

	public void drawInventory()
	{
		refresh();
		for (int i = 0; i < slots.Length; i++)
		{
			Item item = offset + i < held.Count ? held[offset + i] : null;
			Material m = slots[i].renderer.material;
			m.mainTexture = item != null ? item.texture : null;
			m.color = (item != null && item == highlighted) ? highlightColor : Color.white;
		}
	}

	public Item getItemBySlot(int slot)
	{
		refresh();
		if (slot < 0 || slot >= slots.Length || offset + slot >= held.Count)
			return null;
		return held[offset + slot];
	}

	public void highlightSlot(int slot)
	{
		highlighted = getItemBySlot(slot);
		drawInventory();
	}

	public void clearHighlight()
	{
		highlighted = null;
		drawInventory();
	}

	/// <summary>
	/// Turns one row back; false when already on the first.
	/// </summary>
	public bool pageUp()
	{
		if (offset <= 0)
			return false;
		offset -= slots.Length;
		drawInventory();
		return true;
	}

	/// <summary>
	/// Turns one row forward; false when no item lies beyond this row.
	/// </summary>
	public bool pageDown()
	{
		refresh();
		if (offset + slots.Length >= held.Count)
			return false;
		offset += slots.Length;
		drawInventory();
		return true;
	}

	public void highlightArrow(GameObject arrow)
	{
		arrow.renderer.material.mainTexture = arrowHighlightTex;
	}

	public void resetHighlightOnArrow(GameObject arrow)
	{
		arrow.renderer.material.mainTexture = arrowTex;
	}

	public void showHide(bool show)
	{
		foreach (Slot s in slots)
			CommandConsole.showHide(s.gameObject, show);
		CommandConsole.showHide(upArrow, show);
		CommandConsole.showHide(downArrow, show);
	}

	/// <summary>
	/// Keeps the item order ("items": IDs), the page ("offset") and every item's picture
	/// ("images": ID:image pairs), as Graphic changes are part of the story.
	/// </summary>
	public void saveNow()
	{
		XmlNode node = IOManager.getInventoryNode();
		List<string> ids = new List<string>();
		foreach (Item i in held)
			ids.Add(i.ID.ToString());
		List<string> images = new List<string>();
		foreach (Item i in allItems)
			images.Add(i.ID + ":" + i.image);
		GBV.setAttribute(node, "saved", true.ToString());
		GBV.setAttribute(node, "items", string.Join("|", ids.ToArray()));
		GBV.setAttribute(node, "offset", offset.ToString());
		GBV.setAttribute(node, "images", string.Join("|", images.ToArray()));
	}

	public void loadNow()
	{
		XmlNode node = IOManager.getInventoryNode();
		if (node == null || node.Attributes["items"] == null)
			return;
		held.Clear();
		foreach (string id in node.Attributes["items"].Value.Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			Item i = Cursor.getItem(int.Parse(id));
			if (i != null)
				held.Add(i);
		}
		offset = int.Parse(node.Attributes["offset"].Value);
		foreach (string pair in node.Attributes["images"].Value.Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			string[] p = pair.Split(':');
			Item i = Cursor.getItem(int.Parse(p[0]));
			if (i != null)
				i.image = int.Parse(p[1]);
		}
		drawInventory();
	}
}
