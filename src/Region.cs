using UnityEngine;

/// <summary>
/// A region of a room (AGS style): the cells of Room._pixelTableRegions holding RegionID. Ego
/// standing on an enabled region sets its overRegion to the ID.
/// </summary>
public class Region : MonoBehaviour
{
	public int RegionID;
	public bool Enabled = true;

	// Size of the region mask, and this region's colour in it; the Room sets them.
	public int _RealWidth;
	public int _RealHeight;
	public Color paletteColor;
}
