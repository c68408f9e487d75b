using UnityEngine;

/// <summary>
/// The game-wide script on the GlobalScript object (beside GBV). Cursor tells it the action and
/// object type of every click on a character or an inventory item (ActionType, ObjectType), as it
/// tells the rooms; it has the script helpers of a room script, and RoomScriptBase.DirtyStart
/// starts it.
/// </summary>
public class GlobalScript : RoomScriptBase
{
}
