using UnityEngine;

/// <summary>
/// A room's area mask (walkable areas, hotspots or regions): each pixel holds the palette colour of
/// an area ID (RoomManager._wabPalette, row 0). The Room reads it once into its pixel table and then
/// destroys this component.
/// </summary>
public class WAB : MonoBehaviour
{
	public Texture2D texture;
}
