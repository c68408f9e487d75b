using UnityEngine;

/// <summary>
/// The game-wide script on the GlobalScript object (beside GBV). Cursor tells it the action and
/// object type of every click on a character or an inventory item (ActionType, ObjectType), as it
/// tells the rooms; it has the script helpers of a room script.
/// </summary>
public class GlobalScript : RoomScriptBase
{
	/// <summary>
	/// At the start of play: takes the script references and starts with no action told.
	/// </summary>
	public new void DirtyStart()
	{
		base.DirtyStart();
	}
}
