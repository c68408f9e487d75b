/*
 * Keeps a dialog's option texts with a parallel on/off flag array and exposes the enabled ones to
 * DialogManager. The parameterless and int overloads pack their arguments as strings and queue a
 * same-named event through ScriptManager. The List<string> overloads do the actual work. saveNow
 * and loadNow store and restore the on/off flags as attributes on this object's XML dialog node.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;

public class Dialog : MonoBehaviour
{
	public int _id;
	public string _name;
	public string[] _options;
	
	public bool[] _optionsOnOff;
	
	private bool closed;
	
	public bool getClosed()
	{
		return closed;
	}
	
	public void StartDialog(List<string> prams)
	{
		// prams[0] is the game object name that the parameterless StartDialog queued.
		_name = prams[0];
		gameObject.SendMessage("StartD");
		GameObject.Find("Gui").GetComponent<Gui>().activateDialog(_id);
	}
	
	public void StartDialog()
	{
		List<string> temp = new List<string>();
		temp.Add(gameObject.name);
		ScriptManager._sm.addScriptEvent("StartDialog",name,temp);
	}
	
	private void Update()
	{
	
	}
	
	public void endOption(List<string> prams)
	{
		GameObject.Find("DialogManager").GetComponent<DialogManager>().optionEnded = true;
	}
	
	public void endOption()
	{
		List<string> temp = new List<string>();
		ScriptManager._sm.addScriptEvent("endOption",name, temp);
	}

	public void SetOptionState(List<string> prams)
	{
		// Option numbers arrive 1-based, so "3" addresses _optionsOnOff[2]. Numbers outside the
		// array are ignored, and a state other than eOptionOn or eOptionOff leaves the flag
		// unchanged.
		int n = int.Parse(prams[0])-1;
		if(n>=0 && n<_optionsOnOff.Length)
		{
			if(int.Parse(prams[1])==RoomScriptBase.eOptionOn)
				_optionsOnOff[n] = true;
			else if(int.Parse(prams[1])==RoomScriptBase.eOptionOff)
				_optionsOnOff[n] = false;
		}
	}
	
	public void SetOptionState(int optionId, int optionState)//optionState int: 0-false,1-true
	{
		List<string> temp = new List<string>();
		temp.Add(optionId.ToString());
		temp.Add(optionState.ToString());
		ScriptManager._sm.addScriptEvent("SetOptionState",name, temp);
	}
		
	public ArrayList getOptions()
	{
		ArrayList options = new ArrayList();
		// Reads _optionsOnOff by the same index, so that array must be at least as long as
		// _options.
		for(int i=0;i<this._options.Length;i++)
		{
			if(this._optionsOnOff[i])
			{
				// Index 0 yields the function name "Option1", matching SetOptionState's 1-based
				// numbering. DialogManager later sends this name as a message to the dialog
				// object.
				Option o = new Option(this._options[i],"Option"+(i+1));
				options.Add(o);
			}
		}
		return options;
	}
	
	public void saveNow()
	{
		XmlNode node = IOManager.getDialogNode(gameObject.name);	

		node.Attributes["saved"].Value = true.ToString();
			
		for(int i=0;i<_options.Length;i++)
		{
			
			// Attributes are named line0, line1 and so on, zero-based unlike option numbers. They
			// are created on the first save.
			XmlAttribute attribute = node.Attributes["line"+i];
			
			if(attribute == null)
			{
				attribute = IOManager.createAttribute("line"+i);
				
				node.Attributes.Append(attribute);
			}
			
			attribute.Value = _optionsOnOff[i].ToString();
		}
		
		
	}
	
	public void loadNow()
	{
		XmlNode node = IOManager.getDialogNode(gameObject.name);
		
		// Restores flags only when "saved" holds "True", the text bool.ToString writes.
		if(node.Attributes["saved"].Value==true.ToString())
		{
			for(int i=0;i<_options.Length;i++)
			{
				XmlAttribute attribute = node.Attributes["line"+i];
				
				_optionsOnOff[i] = bool.Parse(attribute.Value);
			}
		}
	}
}
