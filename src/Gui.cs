/*
 * Routes each frame's cursor position and click state either into the adventure interface (verb
 * console plus inventory) or into the dialog option list. It casts one ray against a single GUI
 * layer and branches on which parent the hit collider belongs to. StartNow must run first: it
 * finds the child console, inventory and dialog manager, draws them and optionally restores saved
 * state, and UpdateCall then dispatches to checkAdventureGUIHit or checkDialogHit. Selection,
 * hover and highlight fields persist between frames and are cleared by small reset helpers.
 * Mouse-wheel input is latched in UpdateCall and consumed by whichever hit check runs. Mode flags
 * are saved to and loaded from an XML node, and on mobile a textured quad pause button is built at
 * startup.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

/// <summary>
/// Drives the verb console, inventory and dialog options each frame from UpdateCall. Only one of
/// showingAdventureGUI and showingDialogs is meant to be true; activateAdventureGUI and
/// activateDialogUI keep them opposite.
/// </summary>
public class Gui : MonoBehaviour
{
	private int[] BackgroundColour;
	private int BackgroundColourNumber;

   /// <summary>
   /// Currently selected verb; if it is null, checkAdventureGUIHit falls back to the console's
   /// default command before keyboard handling.
   /// </summary>
   public CommandItem _command;
   /// <summary>
   /// Set only by left-clicking an inventory slot while Give or Use is selected; its slot field is
   /// shifted by 4 whenever the inventory pages.
   /// </summary>
   public Item    _selectedItem;
   /// <summary>
   /// Filled when the cursor rests on a slot without clicking, and cleared whenever the ray lands
   /// anywhere outside the inventory.
   /// </summary>
   public Item    _hoverItem;
   /// <summary>
   /// Verb under the cursor while not clicking; resetHoverCommand restores its texture unless it is
   /// also the selected _command.
   /// </summary>
   public CommandItem _hoverCommand;

   /// <summary>
   /// When true and showingAdventureGUI is false, UpdateCall runs the dialog manager and
   /// checkDialogHit; it also makes canClickOnWorld return false.
   /// </summary>
   public bool showingDialogs;

    //When using and picking up. Because Use is default after pickup action
   public Item _lastSelected;

   /// <summary>
   /// Set by ini, so UpdateCall can draw the parts itself if it runs before StartNow did.
   /// </summary>
   private bool init;

   private Inventory	_inventory;
   public CommandConsole _console;
   public DialogManager _dialogManager;

   public GameObject _fontUI;
   public GameObject _mapFont;
   private GameObject _guibase;

    public Material pauseButtonMat;

   /// <summary>
   /// Objects highlighted on an earlier frame, kept so their colour or texture can be restored once
   /// the cursor moves off them.
   /// </summary>
   private GameObject lastHighlightArrow;
   private GameObject lastHighlightedInventoryArrow;
   private GameObject lastHighlightDialog;

   /// <summary>
   /// Set by UpdateCall and cleared by the hit check that consumes it; wheelResponded blocks
   /// another scroll until the wheel axis returns to zero.
   /// </summary>
   private bool wheelUsed;
   private bool wheelResponded;//Otherwise inventory will scroll twice
   /// <summary>
   /// Raw wheel axis value. The page loops step by 1000, so any magnitude below 1000 turns exactly
   /// one page: with 0.1, i=0 passes and i=1000 fails.
   /// </summary>
   private float wheelAmount;

   /// <summary>
   /// Sprite and its pixel size, used to shape and texture the pause button quad.
   /// </summary>
   private SpriteManager.Sprite_And_XY _tex;
   private GameObject pauseButton;
   /// <summary>
   /// True only after createPauseButton has run, which guards the hide call in UpdateCall.
   /// </summary>
   private bool usePauseButton;

   /// <summary>
   /// Name of the verb highlighted through highlightCommand; string.Empty means none is
   /// highlighted.
   /// </summary>
   public string highlightedCom = string.Empty;

   /// <summary>
   /// Objects passed to addGUIError are appended here in call order.
   /// </summary>
   public System.Collections.ArrayList errorList = new System.Collections.ArrayList();

   //For telling the system perhaps not to use the Adventure GUI nor the Inventory but the dialog stuff
   public bool showingAdventureGUI = true;
   //If false, will not show the GUI on the screen (for cutscenes and such)
   public bool guiEnabled = true;

   /// <summary>
   /// Static, so setting it anywhere hides the pause button on the next UpdateCall of any Gui.
   /// </summary>
   public static bool showPauseButton = true; //For hiding the pausebutton in cutscenes

   /// <summary>
   /// Turned off by DisableGui and back on by EnableGui.
   /// </summary>
   public MeshRenderer commandBackGround;

   /// <summary>
   /// Normal and highlighted text colours for dialog options; checkDialogHit writes them to both
   /// the top and bottom colour of a line's font.
   /// </summary>
   private Color optionColor = new Color(0.640625f, 0.5546875f, 0.3515625f, 0.99609375f);
   private Color optionColorHighlight = new Color(0.96484375f, 0.90234375f, 0.546875f, 0.99609375f);

	//For starting the GUI
	public void StartNow(){
      // Publishes this instance globally; CheckPauseButtonVisualization reads showingDialogs back
      // through this same reference.
      GBV._GBV._gui = this;
      // Child components are looked up under this object and started before anything in ini draws
      // them.
      _dialogManager = GetComponentInChildren<DialogManager>();
      _dialogManager.StartNow();


		_inventory = GetComponentInChildren<Inventory>();
		_inventory.StartNow();

      _console = GetComponentInChildren<CommandConsole>();
      // Only the console lookup is guarded; when it is found, the selected verb starts as its
      // default command.
      if(_console != null)
		{
			_console.StartNow();

			_command = _console.getDefaultCommand();
      }

      // Found by scene object name, so objects with exactly these names must exist when StartNow
      // runs.
      _fontUI = GameObject.Find("font_ui_font").gameObject;
      _mapFont = GameObject.Find("map_room_speech").gameObject;

      _guibase = GameObject.Find("sprite_guibase").gameObject;
      _guibase.GetComponent<Sprite>().DirtyStart();

      // Draws the parts and sets init before loadNow, so that restored state is applied to
      // components that are already drawn.
      ini();

      // Restores saved GUI state only when IOManager reports a save ready to load.
      if(IOManager.isReadyToLoad())
      {
         loadNow();
      }

      //Creating the PauseButton
      if(MainMenuController.instance.isMobileDevice)
         createPauseButton();
	}

   /// <summary>
   /// Places and draws the inventory, console and dialog manager at fixed pixel coordinates, and
   /// marks init so the lazy call in UpdateCall is skipped.
   /// </summary>
   private void ini()
   {
      init = true;


      _inventory.setDrawCoord(145,175);
      _inventory.drawInventory();

      _console.setDrawCoord(1,167);
      _console.drawConsole();

      _dialogManager.setDrawCoord(4,298, 144);//Drawcoords - the first pixel of the first letters of the fonts
   }

  	//To Update The GUI and its components
  	public void UpdateCall()
  	{
      // Covers frames where UpdateCall runs before StartNow has drawn the parts.
      if(!init)
         ini();

      // On mobile the pause button's visibility is re-evaluated every frame.
      if(MainMenuController.instance.isMobileDevice)
         CheckPauseButtonVisualization();

  		//Handling the mouse. 3 because we want the place that is actually clicked.
      //Both mobile and desktop now gets the position of the hitted button pixel
  		Vector3 guiV = Cursor.clickedButton3();

         //------- -- - - -    Getting ray for the GUI and raycasting from it
         // Construct a ray from the current mouse coordinates
         Ray ray = Camera.main.ScreenPointToRay( Camera.main.WorldToScreenPoint(Cursor.instance.transform.position) );

         
         // RaycastHit is a struct; the check methods get a copy and refill it through
         // Physics.Raycast's out parameter.
         RaycastHit hit = new RaycastHit();

      // This only hides the button; re-showing happens in CheckPauseButtonVisualization, which
      // enables both the renderer and the collider again.
      if(usePauseButton && !showPauseButton)
         hidePauseButton();

            // The wheel counts only while the cursor's y exceeds 145 (113 + 32). If the axis is
            // zero or the cursor is outside that area, both flags clear and the next wheel
            // movement can scroll again.
            if(Input.GetAxis("Wheel") != 0 && guiV.y > (113+32))
            {
               if(!wheelResponded){
                  wheelUsed = true;
                  wheelAmount = Input.GetAxis("Wheel");
               }
            }
            else
            {
               wheelUsed = false;
               wheelResponded = false;
            }


          // The adventure GUI takes precedence; if both flags are false, neither hit check runs
          // and a latched wheelUsed waits for a later frame.
          if(showingAdventureGUI)
            checkAdventureGUIHit(ray, hit, guiV);
          else if(showingDialogs)
          {
              // The dialog manager updates before the hit test, so the test sees this frame's
              // option objects.
              _dialogManager.UpdateCall();
              checkDialogHit(ray, hit, guiV);
          }
  	}

  	/// <summary>
  	/// Passes the name through to the console's lookup.
  	/// </summary>
  	public CommandItem getCommand(string com)
  	{
  		return _console.getCommand(com);
  	}
  	/// <summary>
  	/// Clears a highlight left by highlightCommand, except when it belongs to the selected verb,
  	/// which must keep its look. _command is dereferenced here whenever highlightedCom is
  	/// non-empty.
  	/// </summary>
  	public void resetHighlighting()
  	{
  		if(highlightedCom != string.Empty && highlightedCom != _command.command)
  		{
  			_console.getCommand(highlightedCom).resetTexture();
  			highlightedCom = string.Empty;
  		}
  	}
  	/// <summary>
  	/// Moves the single highlight to the given verb, restoring the previous one's texture first;
  	/// asking for the verb already highlighted does nothing. On mobile the highlight only changes
  	/// while Mouse0 is held or just pressed.
  	/// </summary>
  	public void highlightCommand(string command)
  	{
        bool highlight = true;
        //Don't want to highlight the cursor, as we click something - on mobile
        if(MainMenuController.instance.isMobileDevice && !(Input.GetButton("Mouse0") || Input.GetButtonDown("Mouse0")))
            highlight = false;

  		if(highlight && command != highlightedCom)
  		{
	  		if(highlightedCom != string.Empty)
	  		{
	  			_console.getCommand(highlightedCom).resetTexture();
	  		}
	  		_console.getCommand(command).highlightTexture();
	  		highlightedCom = command;
	  	}
  	}


    /// <summary>
    /// guiV.z &gt; 0 is handled as a click, any other value as hover. A click on an option line
    /// runs it, and a click on the Up or Down arrow pages. Hover recolours the option or arrow
    /// under the cursor, and a miss clears both highlights.
    /// </summary>
    private void checkDialogHit(Ray ray, RaycastHit hit, Vector3 guiV)
    {
        bool anyHit = false;

        // Bit mask for the single GUI layer; checkAdventureGUIHit casts against the same layer.
        int layerMask = 1 << LayerMask.NameToLayer("adventureGuiDalretia");

        if (Physics.Raycast(ray, out hit, 10000f, layerMask))
        {
            if (guiV.z > 0)
            {
                // Dialog lines and paging arrows are both children of the dialog manager, and only
                // the name containing "Arrow" tells them apart.
                if (hit.collider.transform.parent.Equals(_dialogManager.transform) && !hit.collider.gameObject.name.Contains("Arrow"))
                {
                    _dialogManager.showHideDialogOptions(false); // To hide the dialog options after doing some dialog
                    // Unity's SendMessage calls the method named by the line's command string on
                    // the dialog object.
                    hit.collider.gameObject.GetComponent<DialogLine>().dialogObject.SendMessage(hit.collider.gameObject.GetComponent<DialogLine>().command);

                }
                else if (hit.collider.transform.parent.Equals(_dialogManager.transform))
                {
                    if (hit.collider.name.Contains("Up"))
                    {
                        _dialogManager.pageUp();
                    }
                    else if (hit.collider.name.Contains("Down"))
                    {
                        _dialogManager.pageDown();
                    }
                }
            }

            else
            {
                if (hit.collider.transform.parent.Equals(_dialogManager.transform) && !hit.collider.gameObject.name.Contains("Arrow"))
                {
                    // At most one earlier highlight is cleared per frame: the arrow is reset only
                    // when no option reset happened in this pass.
                    if (lastHighlightDialog != null && lastHighlightDialog != hit.collider.gameObject)
                    {
                        //resets the lateset highlighted color
                        lastHighlightDialog.GetComponent<exSpriteFont>().topColor = optionColor;
                        lastHighlightDialog.GetComponent<exSpriteFont>().botColor = optionColor;

                        lastHighlightDialog = null;
                    }
                    else if (lastHighlightArrow != null && lastHighlightArrow != hit.collider.gameObject)
                    {
                        _dialogManager.resetHighlightOnArrow(lastHighlightArrow);
                        lastHighlightArrow = null;
                    }

                    //Highlight the current color
                    hit.collider.gameObject.GetComponent<exSpriteFont>().topColor = optionColorHighlight;
                    hit.collider.gameObject.GetComponent<exSpriteFont>().botColor = optionColorHighlight;

                    lastHighlightDialog = hit.collider.gameObject;
                }
                else if (hit.collider.transform.parent.Equals(_dialogManager.transform))
                {
                    //First reset the lateset highlighted color
                    if (lastHighlightDialog != null && lastHighlightDialog != hit.collider.gameObject)
                    {
                        //resets the lateset highlighted color
                        lastHighlightDialog.GetComponent<exSpriteFont>().topColor = optionColor;
                        lastHighlightDialog.GetComponent<exSpriteFont>().botColor = optionColor;

                        lastHighlightDialog = null;
                    }
                    else if (lastHighlightArrow != null && lastHighlightArrow != hit.collider.gameObject)
                    {
                        _dialogManager.resetHighlightOnArrow(lastHighlightArrow);
                        lastHighlightArrow = null;
                    }

                    //Highlight the arrow
                    _dialogManager.highlightArrow(hit.collider.gameObject);

                    lastHighlightArrow = hit.collider.gameObject;
                }

                // Reached only on the hover path, so a wheel turn pages the dialog while hovering
                // or when the ray misses, not on a click frame.
                anyHit = true;
            }
        }
        else
        {
            // Nothing under the cursor, so any option colour or arrow highlight from earlier
            // frames is restored.
            anyHit = true;
            if (lastHighlightDialog != null)
            {
                lastHighlightDialog.GetComponent<exSpriteFont>().topColor = optionColor;
                lastHighlightDialog.GetComponent<exSpriteFont>().botColor = optionColor;

                lastHighlightDialog = null;
            }

            if (lastHighlightArrow != null)
            {
                _dialogManager.resetHighlightOnArrow(lastHighlightArrow);
                lastHighlightArrow = null;
            }
        }

        // Consumes the latched wheel turn. A positive amount pages up and a negative one pages
        // down, once per started 1000 of magnitude.
        if (anyHit && wheelUsed)
        {
            wheelResponded = true;
            wheelUsed = false;

            if (wheelAmount > 0)
            {
                for (int i = 0; i < wheelAmount; i += 1000)
                {
                    _dialogManager.pageUp();
                }
            }
            else
            {
                // Negated in place so the loop bound is positive; the field is overwritten on the
                // next wheel read anyway.
                wheelAmount = wheelAmount * -1;
                for (int i = 0; i < wheelAmount; i += 1000)
                {
                    _dialogManager.pageDown();
                }
            }
        }

    }


    //The method for checking which GUI is hitted in the adventureGUI phase
    private void checkAdventureGUIHit(Ray ray, RaycastHit hit, Vector3 guiV)
    {
        bool anyHit = false;//For checking if we have any hit, so that we can reset all the options after the raycasts
        bool arrowHit = false;//For the highlighting of the arrows

        int layerMask = 1 << LayerMask.NameToLayer("adventureGuiDalretia");
        // Everything below depends on which parent the hit collider has: the inventory, the
        // console, or neither.
        if (Physics.Raycast(ray, out hit, 10000f, layerMask))
        {
            // Leaving the console or the inventory drops the hover state belonging to that part
            // before the branch-specific handling.
            if (!hit.collider.gameObject.transform.parent.gameObject.Equals(_console.gameObject))
                resetHoverCommand();
            if (!hit.collider.gameObject.transform.parent.gameObject.Equals(_inventory.gameObject))
                resetHoverItem();

            //If the slot is inside the inventory
            if (hit.collider.gameObject.transform.parent.gameObject.Equals(_inventory.gameObject))
            {
                //Check which slot
                if (hit.collider.gameObject.GetComponent<Slot>() != null)
                {
                    //left click
                    if (guiV.z > 0)
                    {
                        if (_command != null)
                        {
                            // Only Give and Use pick up an item. The old selection is saved first
                            // and restored when the clicked slot is empty, so clicking an empty
                            // slot keeps the current item.
                            if (_command.command == "Give" || _command.command == "Use")
                            {
                                _lastSelected = _selectedItem;
                                _selectedItem = _inventory.getItemBySlot(hit.collider.gameObject.GetComponent<Slot>().slotNumber);
                                if (_selectedItem != null)
                                {
                                    if (MainMenuController.instance.isMobileDevice)
                                    {                                       
                                        // On mobile the cursor shows the chosen item's texture.
                                        Cursor.realInstance.ForceMobileTexture(SpriteManager.getTexture(_selectedItem.image)._tex);
                                    }

                                    // Recording the slot lets the page handlers shift it so it
                                    // keeps pointing at the same item.
                                    _selectedItem.slot = hit.collider.gameObject.GetComponent<Slot>().slotNumber;
                                    _inventory.highlightSlot(hit.collider.gameObject.GetComponent<Slot>().slotNumber);
                                }
                                else
                                    _selectedItem = _lastSelected;
                            }
                        }
                        resetHoverItem();
                        resetHoverCommand();
                    }
                    //Right click
                    else
                    {
                        //In case we come here from another GUI
                        anyHit = true;

                        //Sets hover item
                        _hoverItem = _inventory.getItemBySlot(hit.collider.gameObject.GetComponent<Slot>().slotNumber);

                        //The hover item needs to know which slot it is in
                        if (_hoverItem != null && _hoverItem != _selectedItem)
                        {
                            // The selected item's slot is left alone so a hover cannot overwrite
                            // it.
                            _hoverItem.slot = hit.collider.gameObject.GetComponent<Slot>().slotNumber;
                        }
                    }
                }
                else
                {
                    //otherwise an arrow

                    //Left click
                    if (guiV.z > 0)
                    {
                        if (hit.collider.gameObject.name.Contains("Arrow"))
                        {
                            if (hit.collider.gameObject.name.Contains("Up"))
                            {
                                // pageUp and pageDown report whether a page actually turned; only
                                // then is the selected slot shifted. For example, slot 1 becomes 5
                                // after a page up.
                                if (_inventory.pageUp())
                                {
                                    //For the mouse clients when using and giving, so that you get the right item as a selectedItem too. ex2DInventory just has a variable for slotnumber

                                    if (_selectedItem)
                                        _selectedItem.slot = _selectedItem.slot + 4;
                                }
                            }
                            else if (hit.collider.gameObject.name.Contains("Down"))
                            {
                                if (_inventory.pageDown())
                                {
                                    if (_selectedItem)
                                        _selectedItem.slot = _selectedItem.slot - 4;
                                }
                            }
                        }
                    }
                    //Right click
                    else
                    {
                        // Hovering an inventory arrow highlights it and sets arrowHit, which
                        // prevents the reset after the raycast from undoing this frame's
                        // highlight.
                        anyHit = true;

                        //for resetting
                        if (lastHighlightedInventoryArrow != null && lastHighlightedInventoryArrow != hit.collider.gameObject)
                        {
                            _inventory.resetHighlightOnArrow(lastHighlightedInventoryArrow);
                        }

                        lastHighlightedInventoryArrow = hit.collider.gameObject;

                        arrowHit = true;

                        _inventory.highlightArrow(hit.collider.gameObject);
                        resetHoverItem();
                        resetHoverCommand();
                    }
                }
            }
            //If the command is in the command console
            else if (hit.collider.gameObject.transform.parent.gameObject.Equals(_console.gameObject))
            {
                //Left click
                if (guiV.z > 0)
                {
                    // Selecting another verb restores the old verb's texture, except for "Walk
                    // to". The selected item is always cleared, so a pending Use or Give target is
                    // dropped.
                    if (_command != null && _command.command != "Walk to" && _command != hit.collider.gameObject.GetComponent<CommandItem>())
                    {
                        resetHoverCommand();
                        _command.resetTexture();
                    }

                    _command = hit.collider.gameObject.GetComponent<CommandItem>();
                    _command.selectedTexture();
                    resetSelectedItem();
                    resetHoverItem();
                }
                //Right click
                else
                {
                    // Only one hovered verb is highlighted at a time. The selected verb is never
                    // re-highlighted, and the cursor only changes for a different verb.
                    if (_hoverCommand != null && _hoverCommand != hit.collider.gameObject.GetComponent<CommandItem>())
                    {
                        resetHoverCommand();
                    }
                    _hoverCommand = hit.collider.gameObject.GetComponent<CommandItem>();
                    if (_hoverCommand != null && _hoverCommand != _command) {
                        _hoverCommand.highlightTexture();
                        // The command object's ToString text is matched by substring in
                        // ChangeMouseCursor.
                        ChangeMouseCursor(_hoverCommand.ToString());
                    }

                    resetHoverItem();
                }
            }
        }
        //as we didn't hit anything at all. Reset all
        else
        {
            // A miss still counts as a hit for the wheel, so the inventory scrolls even when no
            // GUI collider is under the cursor.
            anyHit = true;
            resetHoverItem();
            resetHoverCommand();
        }

        //Resets the highlight on the arrow
        if (!arrowHit && lastHighlightedInventoryArrow != null) _inventory.resetHighlightOnArrow(lastHighlightedInventoryArrow);


        //-------  Sets the highlight commands (do:(use inventory item) or using mouse)
        if (_command == null)
            _command = _console.getDefaultCommand();

        /*Setting commands with the keyboard*/
        if (guiV.z <= 0 && showingAdventureGUI)
        {
            // When not clicking, a key-chosen verb name is matched exactly against the console's
            // commands and selected with the same rules as a mouse click.
            string com = Cursor.getInputCommand();
            if (com != null && com != string.Empty)
            {
                foreach (CommandItem c in _console._commands)
                {
                    if (com == c.command)
                    {
                        if (_command == null || _command.command != c.command)
                        {
                            if (_command != null && _command.command != "Walk to")
                            {
                                resetHoverCommand();
                                _command.resetTexture();
                            }
                            _command = c;
                            _command.selectedTexture();
                            resetSelectedItem();
                            resetHoverItem();
                        }
                        // Stops at the first command with a matching name.
                        break;
                    }
                }
            }
        }

        //For scrolling the inventory with the mouse wheel
        if (anyHit && wheelUsed)
        {
            // Same page stepping as in checkDialogHit, plus the ±4 slot shift of the selected item
            // for each page that actually turned.
            wheelResponded = true;
            wheelUsed = false;

            if (wheelAmount > 0)
            {
                for (int i = 0; i < wheelAmount; i += 1000)
                {
                    if (_inventory.pageUp())
                    {
                        if (_selectedItem)
                            _selectedItem.slot = _selectedItem.slot + 4;
                    }
                }
            }
            else
            {
                wheelAmount = wheelAmount * -1;
                for (int i = 0; i < wheelAmount; i += 1000)
                {
                    if (_inventory.pageDown())
                    {
                        if (_selectedItem)
                            _selectedItem.slot = _selectedItem.slot - 4;
                    }
                }
            }
        }
        else if (wheelUsed)
        {
            // A wheel turn arriving on a frame without anyHit is dropped, so it does not fire on
            // some later frame.
            wheelResponded = true;
            wheelUsed = false;
        }

    }


    //For changing the mouse cursor, so that we know what we are doing. Just to be sure
    private void ChangeMouseCursor(string commandName)
    {
        // The first keyword found in order wins, so "Pick up" maps to PICK_UP; a name containing
        // none of them leaves the cursor unchanged.
        if (commandName == null || commandName == string.Empty)
            return;
        //Get the clicked options name and change the mouse cursor
        if (commandName.Contains("Walk"))
        {
            Cursor.realInstance.ForceMobileAppearance(Cursor.MobileAppearance.DEFAULT_CURSOR);
        }
        else if (commandName.Contains("Close"))
        {
            Cursor.realInstance.ForceMobileAppearance(Cursor.MobileAppearance.CLOSE);
        }
        else if (commandName.Contains("Give"))
        {
            Cursor.realInstance.ForceMobileAppearance(Cursor.MobileAppearance.GIVE);
        }
        else if (commandName.Contains("Kick"))
        {
            Cursor.realInstance.ForceMobileAppearance(Cursor.MobileAppearance.KICK);
        }
        else if (commandName.Contains("Look"))
        {
            Cursor.realInstance.ForceMobileAppearance(Cursor.MobileAppearance.LOOK_AT);
        }
        else if (commandName.Contains("Move"))
        {
            Cursor.realInstance.ForceMobileAppearance(Cursor.MobileAppearance.MOVE);
        }
        else if (commandName.Contains("Open"))
        {
            Cursor.realInstance.ForceMobileAppearance(Cursor.MobileAppearance.OPEN);
        }
        else if (commandName.Contains("Pick"))
        {
            Cursor.realInstance.ForceMobileAppearance(Cursor.MobileAppearance.PICK_UP);
        }
        else if (commandName.Contains("Talk"))
        {
            Cursor.realInstance.ForceMobileAppearance(Cursor.MobileAppearance.TALK_TO);
        }
        else if (commandName.Contains("Use"))
        {
            Cursor.realInstance.ForceMobileAppearance(Cursor.MobileAppearance.USE);
        }
    }

    #region GUI handling

    /// <summary>
    /// Appends to errorList without checking for null or duplicates.
    /// </summary>
    public void addGUIError(object error)
    {
        errorList.Add(error);
    }

    //If you are in dialog or if pause button is not wanted
    private void CheckPauseButtonVisualization()
    {
        // Hidden during cutscenes, inventory close-ups, any fade phase and dialogs. Hiding turns
        // off only the renderer, while showing re-enables both the renderer and the collider. The
        // hide-pause option keeps it hidden.
        if (MainMenuController.instance.optionHidepause == false)
        {
            if (ScriptManager._sm._insideCutscene || MainScript.instance._rm.inventoryCloseUpOpen || MainScript.instance._fToB.fadeIn || MainScript.instance._fToB.wait || MainScript.instance._fToB.fadeOut || GBV._GBV._gui.showingDialogs)
                pauseButton.renderer.enabled = false;
            else
            {
                pauseButton.renderer.enabled = true;
                pauseButton.collider.enabled = true;
            }
        }
        else
        {
            if (pauseButton.renderer.enabled)
                pauseButton.renderer.enabled = false;
        }
    }
    
    /// <summary>
    /// Checks that the button exists, then turns off both drawing and clicking.
    /// </summary>
    private void hidePauseButton()
    {
        if(pauseButton){
            pauseButton.renderer.enabled = false;
            pauseButton.collider.enabled = false;
        }
    }

    #endregion

    #region Dialog

    /// <summary>
    /// The flags must be set before setupUI, because setupUI shows and hides the parts from them.
    /// </summary>
    public void activateDialog(int id)
    {
        activateDialogUI();
        setupUI();

        _dialogManager.activateDialog(id);
            
    }

    //Just stopping the dialog, but won't reset the UI because of active charachter dialog
    public void onlyStopDialog()
    {
        // Switching the flags alone makes canClickOnWorld true again and routes UpdateCall back to
        // the adventure hit checks.
        activateAdventureGUI();
        _dialogManager.closeDialogNow();
    }

    public void closeDialog()
    {
        // Switches to the adventure flags and makes the console, inventory and base visible again
        // before closing the dialog.
        activateAdventureGUI();
        setupUI();

        _dialogManager.closeDialogNow();
    }

    private void activateAdventureGUI()
    {
        showingDialogs = false;
        showingAdventureGUI = true;
    }

    private void activateDialogUI()
    {
        showingDialogs = true;
        showingAdventureGUI = false;
    }
    #endregion

    /// <summary>
    /// Drops both the selected item and the selected verb, leaving the console's default command.
    /// </summary>
    public void resetSelected()
    {
        resetSelectedItem();
        resetSelectedCommand();
    }

    private void resetHoverItem()
    {
        _hoverItem = null;
    }

    private void resetHoverCommand()
    {
        // The selected verb keeps its selected texture even after hovering it ends.
        if (_hoverCommand != null && _hoverCommand != _command)
        {
            _hoverCommand.resetTexture();
        }
        _hoverCommand = null;
    }

    //Sets _selectedItem to null
    private void resetSelectedItem()
    {
        // _lastSelected is updated before clearing, so the previous choice is still available for
        // restoring.
        _lastSelected = _selectedItem;

        _inventory.clearHighlight();
        _selectedItem = null;
    }

    //Goes back to default. Sets command to default.
    private void resetSelectedCommand()
    {
        // Restores the old verb's texture before falling back to the default command.
        if (_command != null)
        {
            _command.resetTexture();
        }
        _command = _console.getDefaultCommand();
    }


    #region XML load/save

    /// <summary>
    /// Reads two attributes with bool.Parse. A missing attribute or a value other than True or
    /// False throws. Only the flags change here: a false dialogsON never switches back to adventure
    /// mode, and setupUI is not called.
    /// </summary>
    public void loadNow()
    {
        XmlNode saveNode = IOManager.getGUINode();

        bool dialogsON = bool.Parse(saveNode.Attributes["dialogsON"].Value);
        bool guiOn = bool.Parse(saveNode.Attributes["guiON"].Value);

        if (dialogsON)
            activateDialogUI();

        if (!guiOn)
            DisableGui();

        _dialogManager.loadNow();

        _inventory.loadNow();
    }

    /// <summary>
    /// bool.ToString writes True or False, which bool.Parse in loadNow reads back. The node is also
    /// marked as saved before the inventory and the dialog manager store their own state.
    /// </summary>
    public void saveNow()
    {
        XmlNode saveNode = IOManager.getGUINode();
        saveNode.Attributes["saved"].Value = true.ToString();

        saveNode.Attributes["dialogsON"].Value = showingDialogs.ToString();
        saveNode.Attributes["guiON"].Value = guiEnabled.ToString();

        _inventory.saveNow();
        _dialogManager.saveNow();
    }

    #endregion

    /// <summary>
    /// The console, inventory, base and font all follow showingAdventureGUI, while the dialog
    /// options follow showingDialogs.
    /// </summary>
    void setupUI()
    {
        _console.showHide(showingAdventureGUI);
        _inventory.showHide(showingAdventureGUI);

        _guibase.SetActive(showingAdventureGUI);
        _fontUI.SetActive(showingAdventureGUI);
        _fontUI.GetComponent<exSpriteFont>().enabled = showingAdventureGUI;

        _dialogManager.showHideDialogOptions(showingDialogs);
    }

    /// <summary>
    /// Always hides the command background and the cursor mesh, plus only the parts of the current
    /// mode. The font object stays active, with just its sprite font turned off.
    /// </summary>
    public void DisableGui()
    {

        commandBackGround.enabled = false;
        GBV._GBV._cursor.GetComponent<MeshRenderer>().enabled = false;

        guiEnabled = false;

        if (showingAdventureGUI)
        {
            _console.showHide(false);
            _inventory.showHide(false);

            _guibase.SetActive(false);
            _fontUI.GetComponent<exSpriteFont>().enabled = false;
        }
        else
            _dialogManager.showHideDialogOptions(false);
    }

    public void EnableGui()
    {
        commandBackGround.enabled = true;
        GBV._GBV._cursor.GetComponent<MeshRenderer>().enabled = true;

        guiEnabled = true;

        if (showingAdventureGUI)
        {
            _console.showHide(true);
            _inventory.showHide(true);

            _guibase.SetActive(true);
            _fontUI.SetActive(true);
            _fontUI.GetComponent<exSpriteFont>().enabled = true;
        }
        else
            _dialogManager.showHideDialogOptions(true);
    }

    /// <summary>
    /// World clicks are refused while the GUI is disabled or a dialog is showing.
    /// </summary>
    public bool canClickOnWorld()
    {
        if (!guiEnabled || showingDialogs)
            return false;

        return true;
    }


    /// <summary>
    /// Redraws the inventory after its contents have changed.
    /// </summary>
    public void updateInventory()
    {
        _inventory.drawInventory();
    }

    /// <summary>
    /// Builds a quad the size of the pause sprite on the scene's "PauseButton" object, parented
    /// beside the inventory and turned 180 degrees about y. The button starts hidden and gets a
    /// BoxCollider for clicks.
    /// </summary>
    private void createPauseButton()
    {
        usePauseButton = true;

        pauseButton = GameObject.Find("PauseButton");
        pauseButton.transform.parent = _inventory.transform.parent;

        pauseButton.transform.Rotate(0,180,0);

        Mesh _mesh = new Mesh();
        Vector3[] vert = new Vector3[4];

        Vector2[] _uvs = new Vector2[4];
        int[] tri = new int[6];

        _tex = SpriteManager.getTexture(3012/*itemPauseButton*/);

        //Clock-wise from left-down
        vert[0] = new Vector3(0, _tex._y);
        vert[1] = new Vector3(_tex._x, _tex._y);
        vert[2] = new Vector3(_tex._x, 0);
        vert[3] = new Vector3(0, 0);

        _mesh.vertices = vert;


        // UVs crop the sprite's region out of its texture; for example, a 32×32 sprite in a 64×64
        // texture gives xW = yW = 0.5.
        float xW = (float)_tex._x / (float)_tex._tex.width;
        float yW = (float)_tex._y / (float)_tex._tex.height;

        _uvs[0] = new Vector2(0, yW);
        _uvs[1] = new Vector2(xW, yW);
        _uvs[2] = new Vector2(xW, 0);
        _uvs[3] = new Vector2(0, 0);

        _mesh.uv = _uvs;

        /*Setup Quad vertices order, with backcull*/
        tri[0] = 0;
        // Two triangles split the quad along the diagonal from vertex 0 to vertex 2, and their
        // winding decides which face renders.
        tri[1] = 2;
        tri[2] = 1;

        tri[3] = 0;
        tri[4] = 3;
        tri[5] = 2;

        _mesh.triangles = tri;

        pauseButton.AddComponent<MeshFilter>();
        pauseButton.GetComponent<MeshFilter>().mesh = _mesh;

        pauseButton.AddComponent<MeshRenderer>();
        // Starts hidden; CheckPauseButtonVisualization decides when to show it.
        pauseButton.renderer.enabled = false;

        if (pauseButtonMat)
            pauseButton.GetComponent<MeshRenderer>().material = pauseButtonMat;

        // Set after the optional material, so the sprite texture replaces whatever main texture
        // that material had.
        pauseButton.GetComponent<MeshRenderer>().material.mainTexture = _tex._tex;
        // Added after the mesh, so Unity sizes the collider to the quad's bounds.
        pauseButton.AddComponent<BoxCollider>();
        // Sits 3 pixels left of a horizontally centred spot at 330 and one sprite height down; a
        // 32-pixel-wide sprite gives x = 311.
        pauseButton.transform.localPosition = new Vector3(330 - _tex._x / 2 - 3, -1 * _tex._y, 0);
    }
}
