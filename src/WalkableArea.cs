using UnityEngine;

/// <summary>
/// A walkable area of a room (AGS style): the cells of Room._pixelTable holding WalkableAreaID.
/// The Room sets MIN and MAX to the top and bottom rows the area covers; an area marked
/// UseForPlayer only gives that range and leaves its cells out of the walkable table.
/// </summary>
public class WalkableArea : MonoBehaviour
{
	public int WalkableAreaID;
	public bool Enabled = true;
	public bool UseForPlayer;

	public int MIN;
	public int MAX;
	public Color paletteColor;
}
