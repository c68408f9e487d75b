using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A clickable region of a room. It is found by looking up HotspotID in the room's per-pixel
/// hotspot table.
/// </summary>
public class Hotspot : MonoBehaviour 
{
	public int HotspotID;
	public string Description;

	public int _RealWidth;
	public int _RealHeight;
   public Color paletteColor;

	// Need to know which cursor to select when this hotspot is in use, so here it is :)
	public Cursor.Appearance cursorAppearance = Cursor.Appearance.DEFAULT_CURSOR;
    public Cursor.MobileAppearance mobileCursorAppearance = Cursor.MobileAppearance.LOOK_AT;
	
	public bool Enabled = true;		// Set this when finished with the hotspot

	// check if point sent in 'vec' is over this hotspot
	// this is used with pixelcoord
	public bool mouseOver(Vector3 vec)
	{
		// The hotspot must sit two levels under the Room object, or room is null and the check
		// throws.
		Room room = transform.parent.parent.GetComponent<Room>();
		// Screen y is negative going down, so it is negated to index the table.
		if (Enabled && room._pixelTableHotspots != null && vec.x<=room._pixelTableHotspots.GetUpperBound(0) && vec.x>=0 && vec.y*-1>=0 && vec.y*-1<=room._pixelTableHotspots.GetUpperBound(1))
			if (room._pixelTableHotspots[(int)vec.x, (int)vec.y*-1]==HotspotID)
				return true;

		return false;
	}

    /// <summary>
    /// Same test for coordinates already in table space, with y positive.
    /// </summary>
    public bool mouseOverRealCoords(Vector3 vec)
    {
        Room room = transform.parent.parent.GetComponent<Room>();
        if (Enabled && room._pixelTableHotspots!=null && vec.x <= room._pixelTableHotspots.GetUpperBound(0) && vec.x >= 0 && vec.y >=0 && vec.y <= room._pixelTableHotspots.GetUpperBound(1))
            if (room._pixelTableHotspots[(int)vec.x, (int)vec.y] == HotspotID)
                return true;

        return false;
    }

   public Dictionary<string,object> saveNow()
   {
      Dictionary<string,object> _data = new Dictionary<string, object>();
      _data.Add("Enabled",Enabled.ToString());
      return _data;
   }
   public void loadNow(Dictionary<string,object> data)
   {
      // Only UnityException is caught. A missing key or an unparsable value throws a different
      // exception, which passes through.
      try{   Enabled = bool.Parse(data["Enabled"] as string);}
      catch(UnityException e)
      {print(e);}
   }
}
