using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The "Characters" object: its children are the characters, listed in _characters by Id.
/// RoomManager.setRoom destroys the characters that are not in the new room (after saving them);
/// getCharacter brings one back from the Characters prefab with its saved state.
/// </summary>
public class CharacterManager : MonoBehaviour
{
	public SortedList<int, Character> _characters = new SortedList<int, Character>();

	public void DirtyStart()
	{
		GBV._GBV.characters = this;
		_characters.Clear();
		foreach (Character c in GetComponentsInChildren<Character>())
		{
			add(c);
		}
	}

	private void add(Character c)
	{
		c.DirtyStart();
		loadCharacter(c);
		_characters[c.Id] = c;
	}

	/// <summary>
	/// The character with this object name (e.g. "cEgo"); made again from the prefab when it was
	/// destroyed by a room change. Null when no character has the name.
	/// </summary>
	public Character getCharacter(string charName)
	{
		foreach (Character c in _characters.Values)
		{
			if (c != null && c.name == charName)
				return c;
		}
		GameObject prefab = Resources.Load("prefabs/Characters", typeof(GameObject)) as GameObject;
		Transform t = prefab != null ? prefab.transform.FindChild(charName) : null;
		if (t == null)
		{
			Debug.LogError("Character not found: " + charName);
			return null;
		}
		GameObject go = (GameObject)Instantiate(t.gameObject);
		go.name = charName;
		go.transform.parent = transform;
		Character ch = go.GetComponent<Character>();
		add(ch);
		return ch;
	}

	/// <summary>
	/// Blanks every character's speech (a fade starts); a blocking line still runs out its time.
	/// </summary>
	public void ClearSpeechBubbles()
	{
		foreach (Character c in _characters.Values)
		{
			if (c != null)
				c.ClearSpeech();
		}
	}

	/// <summary>
	/// Writes every present character into its SaveData/Characters node.
	/// </summary>
	public void saveNow()
	{
		foreach (Character c in _characters.Values)
		{
			if (c != null)
				saveCharacter(c, IOManager.getCharacterNode(c.name));
		}
	}

	private static void saveCharacter(Character c, XmlNode node)
	{
		if (node == null)
			return;
		Dictionary<string, object> data = c.saveNow();
		data["saved"] = true.ToString();
		foreach (string k in data.Keys)
			GBV.setAttribute(node, k, data[k] as string);
	}

	/// <summary>
	/// Takes the saved state when there is one; otherwise writes the prefab state, so every node
	/// under SaveData/Characters carries Name and _currentRoomID (IOManager.checkRoomsCharacters
	/// reads them).
	/// </summary>
	private static void loadCharacter(Character c)
	{
		XmlNode node = IOManager.getCharacterNode(c.name);
		if (node == null)
			return;
		if (node.Attributes["saved"] == null || node.Attributes["saved"].Value != true.ToString())
		{
			saveCharacter(c, node);
			return;
		}
		Dictionary<string, object> data = new Dictionary<string, object>();
		foreach (XmlAttribute attr in node.Attributes)
			data[attr.Name] = attr.Value;
		c.loadNow(data);
	}
}
