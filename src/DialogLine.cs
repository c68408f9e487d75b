/*
 * Per-line data for one option line: the dialog object to message, the message name, and the
 * wrapped row count that DialogManager.parseRow fills in.
 */
using UnityEngine;

public class DialogLine : MonoBehaviour
{
	public GameObject dialogObject;
	public string command;
	public int rows;
	
}
