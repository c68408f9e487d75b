/*
 * Builds, wraps, windows and scrolls the clickable option lines for the active Dialog. StartNow
 * must run first: it applies mobile limits and collects every Dialog in the scene. activateDialog
 * finds a dialog by _id and reads its enabled options. With one option it runs that option
 * directly; with two or more it clones _DialogLineMold per option, word-wraps each via parseRow,
 * and creates scroll arrows when the rows exceed maxRows. findLines then picks which lines fit
 * starting at dialogOffset, and setupDialogs positions them and toggles the arrows. pageUp and
 * pageDown shift that offset, and UpdateCall rebuilds the dialog once optionEnded is set.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

public class DialogManager : MonoBehaviour
{
	private GameObject[] _allDialogGOs;
	
	private ArrayList _dialogOptions;

	
	public int maxCharsPerLine;
	public int maxCharsPerLineMobile;
	public int maxRows = 5;
	public int dialogLineSizeY = 10; // The height of the dialog line
	public int dialogLineSizeYsecondaryRows = 8; // The height of the secondary rows in dialog lines
	

	public int maxRowsMobile = 3;
	public float rowAreaMultiplierMobile = 1.5f;
	public int dialogLineSizeYMobile = 10; // The height of the dialog line
	public int dialogLineSizeYsecondaryRowsMobile = 8; // The height of the secondary rows in dialog lines
	
	// Arrow buttons to scroll dialog vertically
	public int rowImage = -1;
	public int imageUpArrow = -1;
	private Texture2D upArrow;
	private Texture2D downArrow;
	
	public int imageDownArrow = -1;
	
	public bool optionEnded;
	
	public Dialog _activeDialog;

	public Material _rowImageMaterial;
	
	public Material _uiFontMaterial; //this is common for all fonts
	
	public exBitmapFont _Font;
	
	public GameObject _DialogLineMold;
	
	private ArrayList _dialogOptionGOs = new ArrayList();
	private int nameCounter = 1;
	private ArrayList rowCountList = new ArrayList();
	
	public void StartNow()
	{
		// On mobile, maxRows and maxCharsPerLine are overwritten for the rest of the session, and
		// useMobileData later selects the mobile heights.
		if(MainMenuController.instance.isMobileDevice)
		{
			useMobileData = true;
			maxRows = maxRowsMobile;
			maxCharsPerLine = maxCharsPerLineMobile;
		}

		// Highlight image numbers left at zero fall back to fixed default texture numbers.
		if (upArrowHighlightImage == 0) {
			upArrowHighlightImage = 3016;
		}
		if (downArrowHighlightImage == 0) {
			downArrowHighlightImage = 3017;
		}

		// activateDialog takes the first entry in this array whose _id matches. DirtyStart is sent
		// without requiring a receiver.
		Object[] objs = UnityEngine.Object.FindSceneObjectsOfType(typeof(Dialog));
		
		_allDialogGOs = new GameObject[objs.Length];
		
		for (int i = 0; i < objs.Length; i++)
		{
			_allDialogGOs[i] = (objs[i] as Dialog).gameObject;
			_allDialogGOs[i].SendMessage("DirtyStart",SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void setDrawCoord(int x, int maxX, int y)
	{
		// y is negated so a larger y places the menu lower. maxX is the width used for line
		// colliders and the arrows' x position.
		transform.localPosition = new Vector3(x, -y , -7.9f);
		this.maxX = maxX;
	}
	
	int maxX; //This variable is used to allow starting x coord flexibility
	
	public void UpdateCall()
	{
		// Rebuilding through activateDialog closes the current lines and re-reads getOptions, so
		// options switched on or off during the option appear.
		if(this.optionEnded && this.activated)
		{
			this.optionEnded = false;
			this.activateDialog(this._activeDialog._id);
		}
	}

	public bool optionsShown = true;
	public void closeDialogNow()
	{
		// _dialogOptions is left as it is, so getOptionCount still reports the last dialog's
		// count.
		this._activeDialog = null;
		this.activated = false;
		
		if((this._dialogOptionGOs != null)&&(this._dialogOptionGOs.Count>0))
		{
			for(int i=0;i<this._dialogOptionGOs.Count;i++)
			{
				Destroy(_dialogOptionGOs[i] as GameObject);
			}
			_dialogOptionGOs.Clear();
		}

		// Destroy the arrows when Dialog is closed
		if (downArrowGO != null) {
			Destroy (downArrowGO);
		}
		if (upArrowGO != null) {
			Destroy (upArrowGO);
		}
	}
	
	private bool activated = false;
	private int rows = 0;
	private int extraRows = 0;
	
	GameObject rowImageObject;
	
	private int dialogOffset = 0;
	public void activateDialog(int id)
	{
		// Any previous menu is torn down before state is reset, so lines and arrows never
		// accumulate across activations.
		if(_activeDialog != null || activated)
		{
			closeDialogNow();
		}
		activated = true;
		this.optionsShown = true;
		dialogOffset = 0;
		rows = 0;
		extraRows = 0;
		optionEnded = false;
		
		foreach(GameObject g in _allDialogGOs)
		{
			if(g.GetComponent<Dialog>()._id==id)
			{
				this._activeDialog = g.GetComponent<Dialog>();
				break;
			}
		}
		
		// An unknown id returns here with activated still true and no lines built.
		if(this._activeDialog==null)
		{
			return;
		}
		
		this._dialogOptions = this._activeDialog.getOptions();
		// Fewer than two options means no menu. With none, nothing happens. With one, its function
		// name (for example "Option1") is sent straight to the dialog object.
		if(this._dialogOptions.Count<2)
		{
			showHideDialogOptions(false);
			
			if(this._dialogOptions.Count<=0)
			{
				return;
			}
			else
			{
				this._activeDialog.gameObject.SendMessage((this._dialogOptions[0] as Option).optionFunction);
				return;
			}
		}
		
		GBV._GBV._gui.EnableGui();
		rowCountList.Clear();
		
		// iOffset indexes the list; the foreach variable is not read. Worked example: three
		// options wrapping to 1, 3 and 2 rows end with rows 3 and extraRows 3. That total of 6
		// exceeds a maxRows of 5, so arrows are created.
		Option o;
		int iOffset = 0;
		foreach(object dialogOption in this._dialogOptions)
		{
			o = (this._dialogOptions[iOffset] as Option);
			extraRows += this.setupOptionLine(o,rows,extraRows);
			nameCounter++;
			rows++;
			iOffset++;
		}

		if (rows + extraRows > maxRows) {
			// Arrow buttons to scroll dialog vertically
			createScrollArrows();
		}

		
		nameCounter = 1;

		findLines();
		setupDialogs();

	}
	
	
	/// <summary>
	/// A negative image number or a missing texture is reported to the parent Gui instead of
	/// creating that arrow. Both arrows sit at x maxX; the up arrow is at y -23 (-28 on mobile) and
	/// the down arrow at y -53.
	/// </summary>
	private void createScrollArrows() {
		if (imageUpArrow >= 0) {
			upArrowHigh = (SpriteManager.getTexture(upArrowHighlightImage))._tex;
			upArrow = (SpriteManager.getTexture (imageUpArrow))._tex;
			if (upArrow != null) {
				upArrowGO = createArrow (upArrow);
				upArrowGO.transform.parent = this.transform;
				float arrow_correction = -23.0f;
				if(MainMenuController.instance.isMobileDevice)
				{
					arrow_correction=-28.0f;
				}
				upArrowGO.transform.localPosition = new Vector3 (maxX, arrow_correction,0);
				upArrowGO.name = "UpArrow";
			} else {
				transform.parent.GetComponent<Gui>().addGUIError("upArrow Texture nro:" + imageUpArrow + " not found");
			}
		} else {
			transform.parent.GetComponent<Gui>().addGUIError("upArrow Texture number not set");
		}
		
		if (imageDownArrow >= 0) {
			downArrowHigh = (SpriteManager.getTexture(downArrowHighlightImage))._tex;
			downArrow = (SpriteManager.getTexture (imageDownArrow))._tex;
			if (downArrow != null) {
				downArrowGO = createArrow (downArrow);
				downArrowGO.transform.parent = this.transform;
				downArrowGO.transform.localPosition = new Vector3 (maxX, -53,0);
				downArrowGO.name = "DownArrow";
			} else {
				transform.parent.GetComponent<Gui>().addGUIError("downArrow Texture nro:" + imageDownArrow + " not found");
			}
		} else {
			transform.parent.GetComponent<Gui>().addGUIError("downArrow Texture number not set");
		}
	}
	
	public Material arrowMaterial;
	public int upArrowHighlightImage = 0;
	public int downArrowHighlightImage = 0;
	private Texture2D upArrowHigh;
	private Texture2D downArrowHigh;
	
	private GameObject upArrowGO;
	private GameObject downArrowGO;
	
	// Creates a GameObject with a textured quad mesh and a BoxCollider for the Up and Down arrows
	private GameObject createArrow(Texture2D texture) {
		// Builds a quad sized in texture pixels with its origin at the bottom-left, from triangles
		// 0,2,1 and 0,3,2. A collider is then added so the arrow can be hit-tested.
		GameObject gObj = new GameObject();
		gObj.layer = LayerMask.NameToLayer("adventureGuiDalretia"); //So that it will display ok (altrough its totally behind everything
		gObj.transform.parent = this.transform;
		gObj.AddComponent<MeshFilter>();
		gObj.AddComponent<MeshRenderer>();
		
		Mesh mesh;
		Vector3[] vertices = new Vector3[4];
		Vector2[] uvs = new Vector2[4];
		int[] indices = new int[6];
		
		vertices[0]= new Vector3(0,texture.height);
		vertices[1] = new Vector3(texture.width,texture.height);
		vertices[2] = new Vector3(texture.width,0);
		vertices[3] = new Vector3(0,0);
		mesh = new Mesh();
		mesh.vertices = vertices;
		
		uvs[0] = new Vector2(0,1);
		uvs[1] = new Vector2(1,1);
		uvs[2] = new Vector2(1,0);
		uvs[3] = new Vector2(0,0);
		mesh.uv = uvs;
		
		indices[0] = 0;
		indices[1] = 2;
		indices[2] = 1;
		indices[3] = 0;
		indices[4] = 3;
		indices[5] = 2;
		
		mesh.triangles = indices;
		
		gObj.GetComponent<MeshFilter>().mesh = mesh;
		gObj.GetComponent<MeshRenderer>().material = arrowMaterial;
		gObj.GetComponent<MeshRenderer>().material.mainTexture = texture;
		
		// Adds a BoxCollider
		gObj.AddComponent<BoxCollider>();
		
		return gObj;
	}
	
	private bool useMobileData = false;
	/// <summary>
	/// Returns the number of rows beyond the first, which activateDialog sums into extraRows.
	/// </summary>
	private int setupOptionLine(Option option, int rows, int extraRows)
	{
		GameObject line = ((GameObject)Instantiate(_DialogLineMold,new Vector3(0,0,0),_DialogLineMold.transform.rotation));
		exSpriteFont spriteFont = line.GetComponent<exSpriteFont>();
		
		line.transform.parent = this.transform;
		line.transform.localPosition = new Vector3(0,0,0);
		line.GetComponent<DialogLine>().dialogObject = this._activeDialog.gameObject;
		line.GetComponent<DialogLine>().command = option.optionFunction;

		// parseRow must run before the rows value is read below, because it is what stores the row
		// count.
		spriteFont.text = this.parseRow (line, option.optionText);

		float yAreaMultiplier=1f;
		float yPosOffset=0f;

		float yAreaMultiplier_secondaryRow=0.8f;
		float yPosOffset_secondaryRow=-4f;
		
		
		int theRows = line.GetComponent<DialogLine>().rows;
		if(useMobileData)
		{
			yAreaMultiplier = rowAreaMultiplierMobile;
			yAreaMultiplier_secondaryRow = 1f;
		}
		// The collider grows with each extra row. On desktop, a 3-row line gets 1 + 2×0.8 = 2.6
		// times the half mesh height, shifted 2×-4 = -8 down. On mobile with a multiplier of 1.5,
		// the same line gets 1.5 + 2×1 = 3.5.
		if(theRows>1)
		{
			yAreaMultiplier = ((theRows-1)*yAreaMultiplier_secondaryRow)+yAreaMultiplier;
			yPosOffset = ((theRows-1)*yPosOffset_secondaryRow);
		}

		
		line.AddComponent<BoxCollider>();

		// A width of maxX centred at maxX/2 makes the collider span x from 0 to maxX.
		line.GetComponent<BoxCollider>().size = new Vector3(maxX, line.GetComponent<MeshFilter>().mesh.bounds.size.y/2*yAreaMultiplier, 1f);
		line.GetComponent<BoxCollider>().center =new Vector3((float)maxX/2, line.GetComponent<BoxCollider>().center.y+yPosOffset,line.GetComponent<BoxCollider>().center.z);

		this._dialogOptionGOs.Add(line);

		// Lines start hidden; findLines decides which ones are shown.
		line.SetActive(false);
		return line.GetComponent<DialogLine>().rows-1;
	}
	
	public void pageUp()
	{
		// Scrolling moves by one option line, not by one text row.
		if(dialogOffset>0)
		{
			dialogOffset--;
			findLines();
			setupDialogs();
		}
	}
	
	public void pageDown()
	{
		// canGoDown reflects the most recent findLines pass.
		if(canGoDown)
		{
			dialogOffset++;
			findLines();
			setupDialogs();
		}
	}
	
	ArrayList shownLines = new ArrayList();
	bool canGoDown = false;
	
	/// <summary>
	/// Skips lines before dialogOffset, then shows lines while their summed rows stay within
	/// maxRows. The first line that doesn't fit sets canGoDown, and every later line is hidden.
	/// Example with maxRows 5 and rows 1, 3, 2: offset 0 shows the first two (4 rows) and sets
	/// canGoDown; offset 1 shows 3 + 2 = 5 and clears it.
	/// </summary>
	private void findLines()
	{
		if(this._dialogOptionGOs==null||this._dialogOptionGOs.Count<=0)
		{
			return;
		}

		int currentRows = 0;
		int lastAddedRows = 0;
		shownLines.Clear();
		canGoDown = false;
		
		// A non-positive maxRows is reset to 5 so at least some lines can fit.
		if (maxRows < 1)
				maxRows = 5;
		
		foreach(GameObject go in this._dialogOptionGOs)
		{
			if(canGoDown==false)
			{
				if(this._dialogOptionGOs.IndexOf(go)<dialogOffset)
				{
					go.SetActive(false);
				}
				else
				{
					lastAddedRows = go.GetComponent<DialogLine>().rows;
					if(currentRows+lastAddedRows>maxRows)
					{
						canGoDown = true;
						go.SetActive(false);
					}
					else
					{
						go.SetActive(true);
						shownLines.Add(go);
						currentRows+=lastAddedRows;
					}
				}
				
			}
			else
			{
				go.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Each shown line's y is -(yHeight × lines before it + secondary height × extra rows before
	/// it). With 10 and 8 and rows 1, 3, 2, the lines land at 0, -10 and -(20 + 16) = -36.
	/// </summary>
	private void setupDialogs()
	{
		int currentRows = 0;
		int lineCount = 0;
		int yHeight;
		int yHeight_secondaryRows;
		
		if(useMobileData)
		{
			yHeight = dialogLineSizeYMobile;
			yHeight_secondaryRows = dialogLineSizeYsecondaryRowsMobile;
		}
		else
		{
			yHeight = dialogLineSizeY;
			yHeight_secondaryRows = dialogLineSizeYsecondaryRows;
		}
		
		foreach(GameObject go in this.shownLines)
		{
			if(shownLines.IndexOf(go)==0)
			{
				go.transform.localPosition = new Vector3(0,-1*((yHeight*lineCount)+yHeight_secondaryRows*currentRows),0);
			}
			else
			{
				go.transform.localPosition = new Vector3(0, -1*((yHeight*lineCount)+yHeight_secondaryRows*currentRows), 0);
			}
			lineCount++;
			currentRows+=go.GetComponent<DialogLine>().rows-1;
		}
		
		// Arrows are toggled only when both exist: down while more lines follow, up while scrolled
		// past the start.
		if (downArrowGO != null && upArrowGO != null) {
			if (canGoDown) {
				downArrowGO.SetActive (true);
			} else {
				downArrowGO.SetActive (false);
			}
			if (dialogOffset > 0) {
				upArrowGO.SetActive (true);
			} else {
				upArrowGO.SetActive (false);
			}
			
		}
		
	}
	

	
	//Takes the line object and text, and parses the row so that the text will fit into width of the dialog manager.
	/// Returns the wrapped text and stores the row count in the line's DialogLine
	private string parseRow(GameObject line, string text)
	{
		int rows = 1;
		string textToUse = text.Substring(0);
		int rowIndex=0;
		
		bool done = false;
		
		// Text that fits on one line is returned unchanged as a single row.
		if((text.Length <= maxCharsPerLine))
		{
			line.GetComponent<DialogLine>().rows = rows;
			return text;
		}
		while(!done)
		{
			// Each wrap boundary is maxCharsPerLine × (rowIndex + 1) in the growing string.
			if(textToUse.Length > maxCharsPerLine+maxCharsPerLine*rowIndex)
			{
				rows++;
				if(textToUse[maxCharsPerLine+maxCharsPerLine*rowIndex]!=' ')
				{
					// When the boundary falls inside a word, this scans back to the previous
					// space. There it inserts a line break and a space, and pads the broken row
					// with as many spaces as characters were moved, so the row keeps its full
					// width.
					int startPos = maxCharsPerLine+maxCharsPerLine*rowIndex;
					int moved = 0;
					while(startPos>0)
					{
						if(textToUse[startPos]!=' ')
						{
							startPos--;
							moved++;
						}
						else
						{
							textToUse = textToUse.Insert(startPos," ");
							textToUse = textToUse.Insert(startPos,System.Environment.NewLine);
							for(;moved>0;moved--)
							{
								textToUse = textToUse.Insert(startPos," ");
							}
							break;
						}
					}
				}
				else
				{
					// When the boundary is a space, the break and extra space are inserted right
					// there.
					textToUse = textToUse.Insert(maxCharsPerLine+maxCharsPerLine*rowIndex," ");
					textToUse = textToUse.Insert(maxCharsPerLine+maxCharsPerLine*rowIndex,System.Environment.NewLine);
				}
			}
			else
			{
				done = true;
			}
			rowIndex++;	
		}

		line.GetComponent<DialogLine>().rows = rows;
		return textToUse;
	}
	
	
	private void showLines(bool show)
	{
		if(show)
		{
			// Showing recomputes which lines are visible but does not reposition them; positions
			// stay from the last setupDialogs.
			this.findLines();
			if (downArrowGO != null && upArrowGO != null) {
				if (canGoDown) {
					downArrowGO.SetActive (true);
				} else {
					downArrowGO.SetActive (false);
				}
				if (dialogOffset > 0) {
					upArrowGO.SetActive (true);
				} else {
					upArrowGO.SetActive (false);
				}
				
			}
		}
		else
		{
			// Hiding deactivates every option line and both arrows.
			foreach(GameObject go in this._dialogOptionGOs)
			{
				go.SetActive(show);
			}
			if (downArrowGO != null && upArrowGO != null) {
				downArrowGO.SetActive (false);
				upArrowGO.SetActive (false);
			}
		}
	}

	
	public void saveNow()
	{
		XmlNode node = IOManager.getDialogManagerNode();	
		// Both attributes are created the first time the node has no attributes.
		if(node.Attributes.Count<=0)
		{
			XmlAttribute attribute = IOManager.createAttribute("dialogActive");
			
			node.Attributes.Append(attribute);
			
			attribute = IOManager.createAttribute("activeDialogID");
			
			node.Attributes.Append(attribute);
		}

		if(_activeDialog!=null)
		{
			// dialogActive is written as "True" or "False"; activeDialogID is -1 when no dialog is
			// open. Each Dialog then saves its own option flags.
			node.Attributes["dialogActive"].Value = true.ToString();
			node.Attributes["activeDialogID"].Value = _activeDialog._id.ToString();
		}
		else
		{
			node.Attributes["dialogActive"].Value = false.ToString();
			node.Attributes["activeDialogID"].Value = (-1).ToString();
		}
		foreach(GameObject go in _allDialogGOs)
		{
			go.GetComponent<Dialog>().saveNow();
		}
	}
	
	
	public void loadNow()
	{
		XmlNode node = IOManager.getDialogManagerNode();		
		if(node.Attributes.Count>0)
		{
			// Only dialogActiveOnStart is restored here; activeDialogID is not read.
			if(node.Attributes["dialogActive"].Value==true.ToString())
			{
				IOManager.dialogActiveOnStart=true;
			}
			else
			{
				IOManager.dialogActiveOnStart=false;
			}
		}
		foreach(GameObject go in _allDialogGOs)
		{
			go.GetComponent<Dialog>().loadNow();
		}
	}
	
	public void showHideDialogOptions(bool show)
	{
		this.optionsShown = show;
		this.showLines(show);
	}
	
	public int getOptionCount()
	{
		return this._dialogOptions.Count;
	}
	
	// Based on texture, passes in the corresponding highlight texture
	public void highlightArrow(GameObject arrow) {
		// Objects other than the two current arrows are ignored. Highlighting swaps the main
		// texture of the renderer's material.
		if (arrow==downArrowGO) {
			downArrowGO.renderer.material.mainTexture = downArrowHigh;
		} else if (arrow==upArrowGO) {
			upArrowGO.renderer.material.mainTexture = upArrowHigh;
		}
	}
	
	public void resetHighlightOnArrow(GameObject arrow) {
		if (arrow==downArrowGO) {
			downArrowGO.renderer.material.mainTexture = downArrow;
		} else if (arrow==upArrowGO) {
			upArrowGO.renderer.material.mainTexture = upArrow;
		}
	}
	
}
