/*
 * Builds per-pixel ID tables for a room's hotspots, regions and walkable areas, and copies the
 * room's state to and from an XML save tree. DirtyStart first restores saved state through
 * loadRoom. It then starts the background sprite, objects and walk-behinds. Next it scans the WAB
 * texture under each named child and turns each pixel colour into an ID by matching it against
 * colours read from RoomManager._wabPalette. loadRoom and saveRoom walk the same four child groups
 * (Hotspots, Objects, Regions, WalkableAreas) and pair each grandchild with an XML element of the
 * same GameObject name. RoomManager._wabPalette must be loaded before DirtyStart runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class Room : MonoBehaviour
{
    private string Description;
    private string Filename;
    public int Number;
    private bool StateSaving;
    public int BottomEdgeY;
    public int LeftEdgeX;
    public int RightEdgeX;
    public int TopEdgeY;
    public int BackGroundAnimationDelay;
	public int PlayerCharacterView;
	public bool ShowPlayerCharacter;
	public bool HasPlayerBeenInRoom;
	public bool FadeInDone;
	public GameObject Background;
	
	/// <summary>
	/// Set by DirtyStart when the walkable-area image is wider than the threshold below;
	/// _scrollableRoomY is the same test on height.
	/// </summary>
	public bool _scrollableRoomX;
	public bool _scrollableRoomY;
	
	/// <summary>
	/// Walkable-area ID per pixel, indexed [x, y] with y = 0 at the top of the image. Holds -1
	/// where no area matches, and also for pixels of areas flagged UseForPlayer.
	/// </summary>
	public int[,] _pixelTable;
	public int[,] _pixelTableHotspots;
	public int[,] _pixelTableRegions;
	
	public bool setToBackGround;
	
	
	
	public void DirtyStart() 
	{
		if(IOManager.isReadyToLoad())
		{
			loadRoom();
		}
		
		Background.GetComponent<Sprite>().DirtyStart();
		// GetComponentsInChildren without arguments skips components on inactive GameObjects, so
		// only active children are started and scanned.
		Object_o[] NewObjects = gameObject.GetComponentsInChildren<Object_o>();
		WalkableArea[] NewWalkAble = GetComponentsInChildren<WalkableArea>();
		Hotspot[] NewHotSpots = gameObject.GetComponentsInChildren<Hotspot>();
		Region[] newRegions = gameObject.GetComponentsInChildren<Region>();
		WalkBehind[] newWalkbehinds = gameObject.GetComponentsInChildren<WalkBehind>();
		
		foreach(Object_o o in NewObjects)
		{
			o.DirtyStart();
		}
		
		//Create hotspotpixeltable
		
		if(transform.FindChild("Hotspots") != null)
		{
			if(transform.FindChild("Hotspots").GetComponent<WAB>() != null){
				WAB HotSpotImage =  transform.FindChild("Hotspots").GetComponent<WAB>();
				// The table is sized to the image, and each hotspot is given the same dimensions
				// so that it can work with the table's coordinates.
				_pixelTableHotspots = new int[HotSpotImage.texture.width,HotSpotImage.texture.height];
				
				foreach( Hotspot hs in NewHotSpots )
				{
					hs._RealHeight = HotSpotImage.texture.height;
					hs._RealWidth = HotSpotImage.texture.width;
					
					// A hotspot's colour is the palette pixel at x = HotspotID, row 0; hotspot 3
					// is recognised by the colour of palette pixel (3, 0).
					hs.paletteColor = RoomManager._wabPalette.GetPixel(hs.HotspotID,0);
				}
				
				for(int x = 0; x < HotSpotImage.texture.width; x++)
				{
					for(int y = 0; y < HotSpotImage.texture.height; y++)
					{
						// The source row is flipped (height - 1 - y), so table row 0 is the top of the
						// image.
						Color pixelColor = HotSpotImage.texture.GetPixel(x,HotSpotImage.texture.height - 1 - y);
						
						bool found = false;
						// Fully transparent pixels become -1 without a search. Otherwise the first
						// hotspot in array order whose palette colour compares equal to the pixel
						// claims it.
						if(pixelColor.a != 0)
						{
							foreach( Hotspot hs in NewHotSpots )
							{
								if(pixelColor == hs.paletteColor){ 
									found = true;
									_pixelTableHotspots[x,y] = hs.HotspotID;
									break;
								}
							}
							// An opaque colour that matches no hotspot is also stored as -1.
							if(!found)
							{
								_pixelTableHotspots[x,y] = -1;
							}
						}
						else
						{
							_pixelTableHotspots[x,y] = -1;
						}
					}
				}
			}
			// The source image component is destroyed once the scan is done, and the table keeps
			// the result.
			Destroy(transform.FindChild("Hotspots").GetComponent<WAB>());
		}
		
		//Create regionpixeltable
		
		if(transform.FindChild("Regions") != null)
		{
			if(transform.FindChild("Regions").GetComponent<WAB>() != null){
				WAB RegionImage =  transform.FindChild("Regions").GetComponent<WAB>();
				// Uses the same scheme as the hotspots, with RegionID choosing both the palette
				// column and the stored value.
				_pixelTableRegions = new int[RegionImage.texture.width,RegionImage.texture.height];
				
				foreach( Region r in newRegions )
				{
					r._RealHeight = RegionImage.texture.height;
					r._RealWidth = RegionImage.texture.width;
					
					r.paletteColor = RoomManager._wabPalette.GetPixel(r.RegionID,0);
				}

				for(int x = 0; x < RegionImage.texture.width; x++)
				{
					for(int y = 0; y < RegionImage.texture.height; y++)
					{
						Color pixelColor = RegionImage.texture.GetPixel(x,RegionImage.texture.height - 1 - y);
						
						bool found = false;
						if(pixelColor.a != 0)
						{
							foreach( Region r in newRegions )
							{
								if(pixelColor == r.paletteColor){ 
									_pixelTableRegions[x,y] = r.RegionID;
									found = true;
									break;
								}
							}
							if(!found)
							{
								_pixelTableRegions[x,y] = -1;
							}
						}
						else
						{
							_pixelTableRegions[x,y] = -1;						
						}
					}
				}
			}
			Destroy(transform.FindChild("Regions").GetComponent<WAB>());
		}
			
		// Walk-behinds are started after the hotspot and region tables exist, and each receives
		// this room.
		foreach(WalkBehind w in newWalkbehinds)
		{
			w.DirtyStart(this);
		}
			
		foreach(WalkableArea wa in NewWalkAble)
		{
			// MAX = 0 and MIN = 999 are sentinels that the first matching row overwrites. An area
			// with no pixels keeps 0 and 999.
			wa.MAX = 0;
			wa.MIN = 999;
			wa.paletteColor = RoomManager._wabPalette.GetPixel(wa.WalkableAreaID,0);
		}
		
		// The walkable table is only built when at least one walkable area exists, and it reads
		// the child named "WalkableAreas".
		if(NewWalkAble != null && NewWalkAble.Length > 0)
		{
			//Create pixeltable
			Texture2D WalkableAreaImage = transform.FindChild("WalkableAreas").GetComponent<WAB>().texture;
			_pixelTable = new int[WalkableAreaImage.width,WalkableAreaImage.height];
			
			// GetUpperBound gives size minus one, so a 321-pixel-wide image (bound 320) is not
			// scrollable, while a 322-pixel one (bound 321) is.
			if(_pixelTable.GetUpperBound(0) > 320)
				_scrollableRoomX = true;
			
			if(_pixelTable.GetUpperBound(1) > 200)
				_scrollableRoomY = true;
			
			for(int x = 0; x < WalkableAreaImage.width; x++)
			{
				for(int y = 0; y < WalkableAreaImage.height; y++)
				{
					Color pixelColor = WalkableAreaImage.GetPixel(x,WalkableAreaImage.height - 1 - y);
					
					// Each pixel starts as -1 and is overwritten only by a matching area that is
					// not flagged UseForPlayer. MIN and MAX are still tracked for flagged areas.
					// For example, an area covering rows 40 to 90 ends with MIN 40 and MAX 90.
					_pixelTable[x,y] = -1;
					
					foreach(WalkableArea wa in NewWalkAble)
					{
						if(pixelColor == wa.paletteColor){ 
							if(wa.MIN > y )
							{
								wa.MIN = y;
							}
							if(wa.MAX < y )
							{
								wa.MAX = y;
							}
							
							if(!wa.UseForPlayer)
								_pixelTable[x,y] = wa.WalkableAreaID;
							// The first area in array order with the matching colour claims the
							// pixel, and later areas are not checked.
							break;
						}
					}
				}
			}
			Destroy(transform.FindChild("WalkableAreas").GetComponent<WAB>());
			
		}
		// "Reset" goes to this GameObject and every child once all the tables are ready.
		BroadcastMessage("Reset");
	}
	
	/// <summary>
	/// Collects the objects again on each call and calls UpdateView on those whose GameObject is
	/// active in the hierarchy.
	/// </summary>
	public void UpdateCall(){
		Object_o[] NewObjects = gameObject.GetComponentsInChildren<Object_o>();
		for(int i=0;i<NewObjects.Length;i++){
			if(NewObjects[i].gameObject.activeInHierarchy){
				NewObjects[i].UpdateView();
			}
		}
                   
	}
	
	/// <summary>
	/// Unloads the background texture asset and destroys each child GameObject along with the room.
	/// </summary>
	void OnDestroy()
	{
		Resources.UnloadAsset(Background.GetComponent<Sprite>()._tex);
		
		for( int i = 0; i < transform.GetChildCount(); i++ )
		{
			Destroy(transform.GetChild(i).gameObject);
		}
	}
	
	/// <summary>
	/// Looks up the room's XML node by this GameObject's name and applies it only when the "saved"
	/// attribute reads "True". Children without a matching element keep their current values.
	/// </summary>
	public void loadRoom()
	{
		XmlNode room = IOManager.getRoomNode(gameObject.name);
		if(room != null)
		{
			
			// bool.ToString gives "True", which matches what saveRoom writes.
			if(room.Attributes["saved"].Value == true.ToString()){
				HasPlayerBeenInRoom = bool.Parse(room.Attributes["HasPlayerBeenInRoom"].Value);
				FadeInDone = bool.Parse(room.Attributes["FadeInDone"].Value);
				foreach( Transform t in this.transform ){
					if(t.name == "Hotspots"){
						XmlNode hotspots = room.SelectSingleNode("Hotspots");
						foreach( Transform ts in t ){
							Hotspot hotspot = ts.GetComponent<Hotspot>();
							XmlNode hotspotNode = hotspots.SelectSingleNode(hotspot.gameObject.name);
							if(hotspotNode != null){
								hotspot.Enabled = bool.Parse(hotspotNode.Attributes["Enabled"].Value);
							}
						}
					}else if(t.name == "Objects"){
						XmlNode objects = room.SelectSingleNode("Objects");
						foreach( Transform _object in t ){
							Object_o obj_o = _object.GetComponent<Object_o>();
							XmlNode objNode = objects.SelectSingleNode(obj_o.gameObject.name);
							if(objNode != null){
								Dictionary<string,object> attributes = new Dictionary<string, object>();
								// If a saved object element lacks _useWholeImageAsHotspot, the
								// object's current value is appended to the XML element itself.
								// That way loadNow always receives this key.
								string k = "_useWholeImageAsHotspot";
								XmlAttribute v = objNode.Attributes[k];
								
								if(v == null){
									v = IOManager.createAttribute(k);
									v.Value = obj_o._useWholeImageAsHotspot.ToString();
									objNode.Attributes.Append(v);
								}
								
								foreach(XmlAttribute attr in objNode.Attributes)
								{
									attributes.Add(attr.Name,attr.Value);	
								}
								obj_o.loadNow(attributes);
							}
						}
					}else if(t.name == "Regions"){
						XmlNode regions = room.SelectSingleNode("Regions");
						foreach( Transform t2 in t ){
							Region region = t2.GetComponent<Region>();
							XmlNode regionNode = regions.SelectSingleNode(region.gameObject.name);
							if(regionNode != null){
								region.Enabled = bool.Parse(regionNode.Attributes["Enabled"].Value);
							}
						}
					}else if(t.name == "WalkableAreas"){
						XmlNode walkableAreas = room.SelectSingleNode("WalkableAreas");
						foreach( Transform t1 in t ){
							WalkableArea walkableArea = t1.GetComponent<WalkableArea>();
							XmlNode walkableNode = walkableAreas.SelectSingleNode(walkableArea.gameObject.name);
							if(walkableNode != null){
								walkableArea.Enabled = bool.Parse(walkableNode.Attributes["Enabled"].Value);
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The room node and its four attributes written here must already exist. Child elements that
	/// are missing are created, and existing ones are updated.
	/// </summary>
	public void saveRoom()
	{
		XmlNode room = IOManager.getRoomNode(gameObject.name);
		room.Attributes["HasPlayerBeenInRoom"].Value = HasPlayerBeenInRoom.ToString();
		room.Attributes["FadeInDone"].Value = FadeInDone.ToString();
		room.Attributes["saved"].Value = true.ToString();		
		room.Attributes["ID"].Value = Number.ToString();
		foreach( Transform t in gameObject.transform )
		{
			if(t.name == "Hotspots"){
				XmlNode hotspots = room.SelectSingleNode("Hotspots");
				foreach( Transform t2 in t ){
					Hotspot ht = t2.GetComponent<Hotspot>(); 
					XmlNode hotspot = hotspots.SelectSingleNode(ht.gameObject.name);
					// A new element gets its Enabled attribute at creation; an existing element
					// has its Enabled value overwritten.
					if(hotspot == null){
						hotspot = IOManager.createElementNode(ht.gameObject.name);
						hotspots.AppendChild(hotspot);
						XmlAttribute enabled = IOManager.createAttribute("Enabled");
						enabled.Value = ht.Enabled.ToString();
						hotspot.Attributes.Append(enabled);
					}else{
						hotspot.Attributes["Enabled"].Value = ht.Enabled.ToString();
					}
					
				}
			}else if(t.name == "Objects"){
				XmlNode objects = room.SelectSingleNode("Objects");
				foreach( Transform t2 in t ){
					Object_o obj_O = t2.GetComponent<Object_o>();
					XmlNode object_o = objects.SelectSingleNode(obj_O.gameObject.name);
					if(object_o == null){
						object_o = IOManager.createElementNode(obj_O.gameObject.name);
						objects.AppendChild(object_o);
					}
					
					// Each key returned by the object's saveNow becomes an attribute of its
					// element, created on first save and overwritten afterwards.
					Dictionary<string,object> returnedAttributes = obj_O.saveNow();
					foreach(string k in returnedAttributes.Keys){
						XmlAttribute attr = object_o.Attributes[k];
						if(attr == null){
							attr = IOManager.createAttribute(k);
							object_o.Attributes.Append(attr);
						}
						attr.Value = returnedAttributes[k] as string;
					}
					
				}
			}else if(t.name == "Regions"){
				XmlNode regions = room.SelectSingleNode("Regions");
				foreach( Transform t2 in t ){
					Region r = t2.GetComponent<Region>(); 
					XmlNode region = regions.SelectSingleNode(r.gameObject.name);
					if(region == null){
						region = IOManager.createElementNode(r.gameObject.name);
						regions.AppendChild(region);
						XmlAttribute enabled = IOManager.createAttribute("Enabled");
						enabled.Value = r.Enabled.ToString();
						region.Attributes.Append(enabled);
					}else{
						region.Attributes["Enabled"].Value = r.Enabled.ToString();
					}
				}
			}else if(t.name == "WalkableAreas"){
					XmlNode walkableAreas = room.SelectSingleNode("WalkableAreas");
					foreach( Transform t2 in t ){
						WalkableArea wa = t2.GetComponent<WalkableArea>();
						XmlNode walkableArea = walkableAreas.SelectSingleNode(wa.gameObject.name);
						if(walkableArea == null){
							walkableArea = IOManager.createElementNode(wa.gameObject.name);
							walkableAreas.AppendChild(walkableArea);
							XmlAttribute enabled = IOManager.createAttribute("Enabled");
							enabled.Value = wa.Enabled.ToString();
							walkableArea.Attributes.Append(enabled);
					}else{
						walkableArea.Attributes["Enabled"].Value = wa.Enabled.ToString();
					}
				}
			}
		}
	}
}
