using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Keyboard verbs: the first letter of each console command selects it (W Walk to, L Look at,
/// T Talk to, P Pick up, G Give, O Open, C Close, K Kick, M Move, U Use). checkInput reports a key
/// press; handleInput hands its command to the cursor, where Gui picks it up.
/// </summary>
public class InputManager : MonoBehaviour
{
	private Dictionary<KeyCode, string> keys = new Dictionary<KeyCode, string>();
	private string pressed;

	public void StartNow()
	{
		keys.Clear();
		foreach (CommandItem c in GameObject.Find("Gui").GetComponent<Gui>()._console._commands)
		{
			KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), c.command.Substring(0, 1).ToUpperInvariant());
			if (!keys.ContainsKey(key))
				keys.Add(key, c.command);
		}
	}

	public bool checkInput()
	{
		foreach (KeyValuePair<KeyCode, string> k in keys)
		{
			if (Input.GetKeyDown(k.Key))
			{
				pressed = k.Value;
				return true;
			}
		}
		return false;
	}

	public void handleInput()
	{
		Cursor.setInputCommand(pressed);
	}
}
