/*
 * Drives the game's pointer each frame. It places a world-space cursor from screen input, writes
 * an action line naming what is under it, and turns clicks into BroadcastMessage calls that room
 * and game scripts receive. DirtyStart must run first: it sets the static instance, the sprite and
 * renderer references, and the x border that clickedButton3 uses. UpdateCall then moves the
 * pointer and routes to one of four near-identical handlers chosen by room number and close-up
 * state; the pointer is clamped on desktop, and on mobile devices it is touch-driven with a sprite
 * that grows and fades. Each handler calls handleSay, which uses checkHotspots and the Gui's
 * selected item, hovered item and current command to build the text and return an eight-element
 * int array describing the command and target, or null. The handler then sends ActionType,
 * ObjectType and a verb message, in that order, and finally calls resetSelected.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds two kinds of cursor state: a desktop sprite cursor driven by animation loops, and a mobile
/// touch cursor driven by textures. Click flags, coordinates and typed input are static, so other
/// scripts read them through the static methods at the end of the class without needing the
/// instance.
/// </summary>
public class Cursor : BaseObjectClass 
{
    float _mouseYscale ;
    float _mouseXscale ;
    /// <summary>
    /// SetAppearance casts these values to int and passes them to SetAnimationLoopID. The
    /// declaration order is therefore the index order of the cursor sprite's animation loops, and
    /// reordering the values would change which loop plays.
    /// </summary>
    public enum Appearance
	{
		ARROW_DOWN,
		ARROW_LEFT,
		ARROW_RIGHT,
		ARROW_UP,
		ARROW_DOWNRIGHT,
		ARROW_UPRIGHT,
		ARROW_DOWNLEFT,
		ARROW_UPLEFT,
		GET_INSIDE,
		DEFAULT_CURSOR
	}
    /// <summary>
    /// SetMobileAppearance casts these values to int and uses them as an index into
    /// mobileCursorTextures. That array needs an entry at every index that can be requested, up to
    /// EMPTY_CURSOR. The first ten names follow the same order as Appearance.
    /// </summary>
    public enum MobileAppearance
    {
        ARROW_DOWN,
        ARROW_LEFT,
        ARROW_RIGHT,
        ARROW_UP,
        ARROW_DOWNRIGHT,
        ARROW_UPRIGHT,
        ARROW_DOWNLEFT,
        ARROW_UPLEFT,
        GET_INSIDE,
        DEFAULT_CURSOR,
        GIVE,
        OPEN,
        CLOSE,
        PICK_UP,
        LOOK_AT,
        TALK_TO,
        USE,
        MOVE,
        KICK,
        EMPTY_CURSOR
    }
	/// <summary>
	/// Only handleSay reads and writes this field. It keeps its value between frames so a click
	/// highlight can last for several frames; the value meanings are described in handleSay.
	/// </summary>
	private float highlightTimer = -1f;
	/// <summary>
	/// Set to true when the Gui allows world clicks or shows dialogs, and to false while the cursor
	/// timer or a cutscene blocks input. When neither condition holds the field keeps its previous
	/// value, so the cursor stays in whatever state the last deciding frame left it.
	/// </summary>
	private bool cursorEnabled = false;
    /// <summary>
    /// Set by DirtyStart. Other scripts can use it to reach the instance methods, such as
    /// ForceMobileAppearance, from static context.
    /// </summary>
    public static Cursor realInstance;
    public static bool onlyCursor;
    /// <summary>
    /// World position of the pointer with y negated after ScreenToWorldPoint, so y grows downward.
    /// clicked() and clickedButton3() overwrite its z with 1 or 0 as a hit flag, and getMousePos
    /// returns that z unchanged.
    /// </summary>
    private static Vector3 _realMouseCoords;
    private static Vector3 screenCoords;
	/// <summary>
	/// Primary world click for this frame: release on mobile, press on desktop. It is refreshed
	/// only while the Gui allows world clicks, and EmptyClicked clears it early so that later
	/// clicked() calls in the same frame return z 0.
	/// </summary>
	private static bool _clicked = false;
    /// <summary>
    /// Secondary ("Mouse1") press on desktop; always false on mobile. A true value makes dispatch
    /// use the secondary command (o[7]) instead of the current command, and it always resets the
    /// selection.
    /// </summary>
    private static bool _clickedButton2 = false;
    /// <summary>
    /// Primary button state that is read even when the Gui blocks world clicks. clickedButton3()
    /// consumes it, so only the first call in a frame can report a hit.
    /// </summary>
    private static bool _clickedButton3 = false;
    /// <summary>
    /// Public primary-click flag: release on mobile, press on desktop. Unlike the other flags it is
    /// set before the cursor-enabled check, so it is fresh on every handled frame.
    /// </summary>
    public static bool _clickedButton4 = false;
    //Font
    private string saying;
    /// <summary>
    /// The action-line font, fetched from the Gui the first time handleSay runs. handleSay switches
    /// its top and bottom colours between actionColor and actionColorHighlight.
    /// </summary>
    private exSpriteFont _font;
    private exSpriteFont uiFont;
    private exSpriteFont festerFont;

    //Type
    private string secondarySay = string.Empty;

    //Script
    private static string inputCommand;
    /// <summary>
    /// Set when the InputManager reports input during polling. getInputCommand returns inputCommand
    /// only while this is true and clears it, so each command is handed out once.
    /// </summary>
    private static bool inputGained;
    /// <summary>
    /// The GameObject this component sits on, published by DirtyStart for lookups from static code.
    /// </summary>
    public static GameObject instance = null;
    /// <summary>
    /// Looked up by name ("Gui") the first time it is needed. Every update path returns early until
    /// the lookup succeeds, so nothing is dispatched before the Gui exists.
    /// </summary>
    private Gui _gui;
    /// <summary>
    /// Taken from this same GameObject, and StartNow is called once at the moment it is first
    /// fetched. The handlers poll it for typed commands.
    /// </summary>
    private InputManager _input;
    /// <summary>
    /// Remembers that handleSay highlighted a secondary command, so that when the pointer moves to
    /// something with no secondary command the Gui highlighting is reset once.
    /// </summary>
    private bool lastCommandHighlighted = false;

    //Command saying
    private Color actionColor = new Color(0.44921875f, 0.34765625f, 0.16015625f, 0.99609375f);
    /// <summary>
    /// Colour used while a click highlight timer runs and while scripts are queued, which signals
    /// that the line is busy.
    /// </summary>
    private Color actionColorHighlight = new Color(0.640625f, 0.5546875f, 0.3515625f, 0.99609375f);

    //Border
    private static float _roomBorderX;
    /// <summary>
    /// Set by clearSay(). Only MapRoomUpdateCall reads it: it empties the saying text once and
    /// lowers the flag.
    /// </summary>
    private static bool clearSayNow = false;

    //Appearance and sprites
    private Object_Cursor mySprite;
    /// <summary>
    /// Desktop cursor renderer. On mobile it is switched off at start and again at the end of every
    /// UpdateCall, so only myMobileCursor is visible there.
    /// </summary>
    public MeshRenderer myRenderer;

    //Mobile Appearance and sprites
    public Renderer myMobileCursor;
    /// <summary>
    /// Indexed by the int value of MobileAppearance in SetMobileAppearance.
    /// </summary>
    public Texture[] mobileCursorTextures;
    /// <summary>
    /// Last applied mobile appearance; SetMobileAppearance skips a request equal to it. It starts
    /// at the enum's zero value, so the first DEFAULT_CURSOR request in DirtyStart is applied.
    /// </summary>
    private MobileAppearance currentMobileAppearance;
    /// <summary>
    /// Last applied desktop appearance; SetAppearance skips a request equal to it. Like the mobile
    /// field, it starts at the enum's zero value.
    /// </summary>
    private Appearance currentAppearance;
    /// <summary>
    /// Starts at -10, then holds the int value of the last mobile appearance. ForceMobileTexture
    /// sets it to -1, and MobileMousePositioner then halves the y and z scale of the sprite.
    /// </summary>
    private int currentMobileSprite = -10;
    /// <summary>
    /// True while the mobile appearance is DEFAULT_CURSOR. It switches the sprite from a cosine
    /// pulse to a linear growth with an alpha fade.
    /// </summary>
    private bool fadingMobileCursor;
    /// <summary>
    /// Screen-space pointer position fed to ScreenToWorldPoint. On desktop it is clamped into the
    /// play area. On mobile it follows the touch, and it is moved to -1000,-1000 when the cursor
    /// hides so that later hit tests find nothing.
    /// </summary>
    public Vector3 myMousePosition;
    /// <summary>
    /// Phase of the mobile scale animation in radians for the cosine pulse, or a growing value for
    /// the fade. It is reset on every touch frame.
    /// </summary>
    private float mobileSinStart;
    /// <summary>
    /// Seconds left before the mobile cursor hides. It is set to visibilityLength on each touch
    /// frame and counts down by Time.deltaTime afterwards.
    /// </summary>
    private float visibilityCounter;
    /// <summary>
    /// Mobile cursor lifetime after a touch, in seconds.
    /// </summary>
    private float visibilityLength = 1f;

    /// <summary>
    /// Number of whole UpdateCall frames to skip. The pause-button press sets it to 4, so input on
    /// those frames is not read at all.
    /// </summary>
    public int cursorAwakeDelay;
    /// <summary>
    /// While true, SetMobileAppearance ignores requests, so a forced appearance or texture stays in
    /// place. ForceMobileAppearance and ForceMobileTexture set it; the dispatch code and the
    /// visibility code clear it.
    /// </summary>
    private bool forceMobileCursor = false;

	/// <summary>
	/// Must run before the first UpdateCall, since UpdateCall relies on mySprite and myRenderer.
	/// width becomes the right x border used by clickedButton3. On mobile the mobile cursor
	/// inherits the desktop renderer's enabled state, after which the desktop renderer and
	/// cursorEnabled are switched off.
	/// </summary>
	public void DirtyStart(int width, int height)
	{
        // Published first so other scripts can reach this cursor even if a later step here throws.
        realInstance = this;
        instance = this.gameObject;
		// Uses Unity's overloaded bool conversion, so a destroyed component also counts as
		// missing.
		if(!mySprite)
		{
            mySprite = gameObject.GetComponent<Object_Cursor>();
		}
        if(!myRenderer)
        {
            // When mySprite was fetched above, this renderer comes from the same GameObject.
            myRenderer = mySprite.GetComponent<MeshRenderer>();
        }
        mySprite.DirtyStart();
        
        // clickedButton3 accepts x in [0, width). For example, with width 320 a click at x 320 is
        // outside.
        _roomBorderX = width;

        // Both current appearances start at their enum's zero value, so these calls pass the
        // equality guard. SetAppearance still returns at once on mobile, and SetMobileAppearance
        // here turns fadingMobileCursor on.
        SetAppearance(Appearance.DEFAULT_CURSOR);
        SetMobileAppearance(MobileAppearance.DEFAULT_CURSOR);

        // On desktop the mobile renderer is always hidden. On mobile it takes over the desktop
        // renderer's visibility.
        if(!MainMenuController.instance.isMobileDevice)
        {
            myMobileCursor.enabled = false;
        }
        else
        {
            myMobileCursor.enabled = myRenderer.enabled;
            myRenderer.enabled = false;
            cursorEnabled = myRenderer.enabled;
        }
	}

    /// <summary>
    /// Desktop only. Copies Input.mousePosition into myMousePosition and clamps it inside the
    /// letterboxed game area, inset by a small margin. Input.mousePosition itself is not changed.
    /// </summary>
    private void MakeMouseInsideBoundaries()
    {
        //set new mouse position
        myMousePosition = Input.mousePosition;                          //get mouse position
        // The margins scale with AspectUtility's game-area size rather than Screen.width. Example:
        // screenWidth 1000 gives an x margin of 2 pixels, and screenHeight 500 gives a y margin of
        // 2 pixels.
        float margin = AspectUtility.screenWidth * 0.002f;              //calculate x margin
        float marginY = AspectUtility.screenHeight * 0.004f;            //calculate y margin
        // Example: Screen.width 1200, xOffset 100 and margin 2 give x clamped to [102, 1098].
        float clampXLeft = AspectUtility.xOffset + margin;              //clamp left
        float clampXRight = Screen.width - AspectUtility.xOffset - margin;      //clamp right
        float clampYUp = AspectUtility.yOffset + marginY;                     //clamp up
        float clampYDown = Screen.height - AspectUtility.yOffset - marginY;  //clamp down

        //x
        if (myMousePosition.x < (clampXLeft))
        {
            // x and y are clamped independently, so a pointer in a corner is pulled onto the
            // corner of the inset area.
            myMousePosition.x = clampXLeft;
        }
        else if (myMousePosition.x > clampXRight)
        {
            myMousePosition.x = clampXRight;
        }
        
        //y
        if (myMousePosition.y > clampYDown)
	    {
            // Unity screen y grows upward, so clampYDown is the larger bound even though its name
            // says down.
            myMousePosition.y = clampYDown;
        }
        else if (myMousePosition.y < clampYUp)
        {
            myMousePosition.y = clampYUp;
        }
    }

    /// <summary>
    /// Mobile only. It handles the pause-button touch, then animates the touch cursor. While a
    /// cutscene or the cursor timer blocks input, touches are ignored, but the visibility countdown
    /// below still runs, so a visible cursor keeps fading. While the world is clickable, in
    /// dialogs, or in room 11, a touch hides the sprite, stores the touch point and restarts the
    /// animation. After release the sprite shows, grows or pulses for visibilityLength seconds, and
    /// then it is parked off screen.
    /// </summary>
    private void MobileMousePositioner()
    {
        //check if the pause button was pressed
        if (Input.GetButtonDown("Mouse0") || Input.GetButton("Mouse0"))
        {
            // Checked before anything else so that the pause touch never reaches the world. The
            // 4-frame cursorAwakeDelay then also skips the release frame.
            if (CheckForPausePress())
            {
                MainScript.instance.TryToPause();
                cursorAwakeDelay = 4;
                return;
            }
        }

        //private mobile cursor values
        float fadeGrowthFactor = 3f;
        // Peak scale of the pulse: cos(0) * 30 = 30.
        float cursorSize = 30f;
        float cursorMobileMultiplier = 1f;

        // -1 comes only from ForceMobileTexture. With multiplier 0.5 the pulse output is halved,
        // but x is divided back by the multiplier, so x keeps full size while y and z are halved.
        if(currentMobileSprite == -1)
        {
            cursorMobileMultiplier = 0.5f;
        }


        //check if cursor sprite should be visible or not
        if (MainScript.instance._cursorTimerEnabled && !ScriptManager._sm._halfBlocking || ScriptManager._sm._insideCutscene)
        {
            //do nothing, the cursor is not allowed to be enabled right now
        }
        else if ((GBV._GBV._gui.showingDialogs || GBV._GBV._gui.canClickOnWorld()) || RoomManager.ActiveRoom == 11)
        {
            //check if the player touched the world - if so, show cursor and disable sprite
            if (Input.GetButtonDown("Mouse0") || Input.GetButton("Mouse0") || Input.GetButtonUp("Mouse0"))
            {
                //set the mobile cursor active
                myMobileCursor.enabled = false;

                //set new mouse position
                if (Input.GetButtonDown("Mouse0") || Input.GetButton("Mouse0"))
                {
                    // The position is taken on press and hold but not on the release frame, so the
                    // cursor appears where the finger last rested.
                    myMousePosition = Input.mousePosition;      //get mouse position
                }

                //update when EMPTY_CURSOR is used
                float forceMobileCursorOff = 1f - Time.deltaTime * 2f;
                // forceMobileCursorOff is 1 - 2 * deltaTime, for example 0.968 at 60 fps. A
                // continuous hold keeps visibilityCounter at 1, so a forced appearance survives
                // the touch that set it. A new touch after more than about two frames of countdown
                // releases it.
                if(forceMobileCursor && visibilityCounter < forceMobileCursorOff)
                {
                    forceMobileCursor = false;
                }

                // Restarting the countdown on every touch frame keeps the cursor's lifetime
                // measured from the last contact.
                visibilityCounter = visibilityLength;

                // Starting phases. For the pulse, cos(-1) * 30 is about 16.2, so the sprite starts
                // mid-size, grows to 30 at phase 0 and shrinks to 0 at pi/2 (about 1.571). At 4
                // per second that takes (1.571 + 1) / 4, about 0.64 s, after which Mathf.Max keeps
                // it at 0.
                if (fadingMobileCursor)
                {
                    mobileSinStart = 0.5f;
                }
                else
                {
                    mobileSinStart = -1f;
                }



                //set the correct alpha
                Color newAlpha = new Color(myMobileCursor.material.color.r, myMobileCursor.material.color.g, myMobileCursor.material.color.b, 1f);
                // Alpha returns to fully opaque on every touch frame, undoing any fade that had
                // started.
                myMobileCursor.material.color = newAlpha;

                //create a default delay - stop counter
                float sinusOutput;
                // The fade starts at 0.5 * 3 = 1.5 scale and grows by 5 * 3 = 15 per second.
                if (fadingMobileCursor)
                {
                    sinusOutput = mobileSinStart * fadeGrowthFactor;
                }
                else
                {
                    sinusOutput = Mathf.Max(0f, Mathf.Cos(mobileSinStart) * cursorSize) * cursorMobileMultiplier;
                }

                //set the new scale
                myMobileCursor.transform.localScale = new Vector3(sinusOutput / cursorMobileMultiplier, sinusOutput, sinusOutput);
                // Returning here keeps the countdown and the fade below from running while a
                // finger is down.
                return;
            }
        }

        //check if mouse is inside or outside inventory area
        if(IsCursorInsideGui() && !GBV._GBV._gui.showingDialogs)
        {
            // Over the GUI bar (and with no dialog) the counter is pinned at 1. The branch below
            // then parks the cursor off screen instead of animating it, so the cursor does not
            // show over the bar.
            visibilityCounter = 1f;
        }

        //update visibility
        if (visibilityCounter > 0f)
        {
            // Animates only outside the GUI bar and only when no dialog is open.
            if (!IsCursorInsideGui() && !GBV._GBV._gui.showingDialogs)
            {
                //update counter for sinus graph
                if (fadingMobileCursor)
                {
                    // The fade phase advances faster than the pulse phase (5 per second against 4
                    // per second).
                    mobileSinStart += Time.deltaTime * 5f;
                }
                else
                {
                    mobileSinStart += Time.deltaTime * 4f;
                }

                //if the cursor is not inside inventory, enable the mobile cursor
                if (!IsCursorInsideGui())
                {
                    // The sprite becomes visible only after release, because the touch branch
                    // above hides it and returns on every touch frame.
                    myMobileCursor.enabled = true;
                }

                //handle visibilityCounter
                visibilityCounter -= Time.deltaTime;

                //update color - fade
                if (fadingMobileCursor)
                {
                    // Alpha drops 1.5 per second, so a fading cursor starting at alpha 1 is
                    // invisible after about 0.67 s, before the 1 s counter ends.
                    Color newAlpha = new Color(myMobileCursor.material.color.r, myMobileCursor.material.color.g, myMobileCursor.material.color.b, Mathf.Max(0f, myMobileCursor.material.color.a - Time.deltaTime * 1.5f));
                    myMobileCursor.material.color = newAlpha;
                }



                //create a default delay - stop counter
                float sinusOutput;
                // Recomputes the scale with the same formulas as the touch branch, using the phase
                // advanced above.
                if (fadingMobileCursor)
                {
                    sinusOutput = mobileSinStart * fadeGrowthFactor;
                }
                else
                {
                    sinusOutput = Mathf.Max(0f, Mathf.Cos(mobileSinStart) * cursorSize) * cursorMobileMultiplier;
                }


                //set the new scale
                myMobileCursor.transform.localScale = new Vector3(sinusOutput / cursorMobileMultiplier, sinusOutput, sinusOutput);
            }
            else
            {
                //disable cursor
                if (!Input.GetButtonDown("Mouse0") && !Input.GetButton("Mouse0") && !Input.GetButtonUp("Mouse0"))
                {
                    // Moving the transform off screen stops checkHotspots from finding anything
                    // under the cursor. It happens only when no touch is in progress, so a tap on
                    // the bar still positions the cursor normally.
                    transform.position = new Vector3(-1000f, -1000f, transform.position.z);
                }
            }
        }
        else
        {
            //disable cursor sprite
            if (!Input.GetButtonDown("Mouse0") && !Input.GetButton("Mouse0") && myMobileCursor.enabled)
            {
                // The myMobileCursor.enabled guard makes this cleanup run on one frame only,
                // because it disables the renderer.
                if(!IsCursorInsideGui())
                {
                    // A forced appearance set while the pointer is over the GUI bar is kept after
                    // the timeout.
                    forceMobileCursor = false;
                }

                // Keeps the previous z and moves the pointer far outside the screen, so the next
                // ScreenToWorldPoint and every hit test find nothing until the next touch.
                myMousePosition = new Vector3(-1000f, -1000f, Input.mousePosition.z);
                transform.position = new Vector3(-1000f, -1000f, transform.position.z);
                myMobileCursor.enabled = false;
            } 
        }
    }

    /// <summary>
    /// Reports whether the pointer is in the command and inventory bar at the bottom of the game
    /// area. It divides the game height by the pointer's height above the bottom offset: a result
    /// above barSize means the pointer is in the lowest 1/barSize of the area. Room 11 always
    /// returns false.
    /// </summary>
    private bool IsCursorInsideGui()
    {
        // Example: screenHeight 720 and yOffset 0. y 150 gives 4.8, which is inside; y 300 gives
        // 2.4, which is outside. A pointer exactly at yOffset gives +infinity, which counts as
        // inside. A pointer below yOffset gives a negative value, which counts as outside.
        float divider = AspectUtility.screenHeight / (myMousePosition.y - AspectUtility.yOffset);
        float barSize = 3.5f;
        // With the mobile command line at the top the bar threshold becomes 4, that is the lowest
        // 25% instead of the lowest 28.6%.
        if(MainMenuController.instance.isMobileDevice && MainMenuController.instance.optionCommandLineAtTop)
        {
            barSize = 4f;
        }
        if (divider > barSize && RoomManager.ActiveRoom != 11)
	    {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses AspectUtility.mousePosition rather than myMousePosition. It is true only when x is
    /// beyond 94% of the game width and y beyond 90% of the game height.
    /// </summary>
    private bool CheckForPausePress()
    {
        if (AspectUtility.mousePosition.x > AspectUtility.screenWidth * 0.94f)
        {
            if (AspectUtility.mousePosition.y > AspectUtility.screenHeight * 0.9f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Per-frame entry point. It first applies the cursorAwakeDelay skip, then updates the pointer
    /// position for the platform, then refreshes the sprite view, then routes. Normal rooms use the
    /// main handler below, or HiccupNotPassedOutUpdateCall in room 13 while
    /// GBV._GBV.isHiccupPassedOut is false. Room 11 uses MapRoomUpdateCall, and an open inventory
    /// close-up uses CloseUpUpdateCall.
    /// </summary>
    public void UpdateCall()
    {
        // Skipped frames do not read input at all, and the final mobile renderer hide is skipped
        // with them.
        if(cursorAwakeDelay > 0)
        {
            cursorAwakeDelay--;
            return;
        }

	    //update mouse position
        if (MainMenuController.instance.isMobileDevice)
        {
            // On mobile, positioning and visibility come from touches. On desktop the pointer is
            // simply clamped.
            MobileMousePositioner();
        }
        else
        {
            MakeMouseInsideBoundaries();
        }

        //update cursor drawing position
        mySprite.UpdateView();

		if(RoomManager.ActiveRoom != 11 && !GBV._GBV._rm.inventoryCloseUpOpen)
		{
			// Room 13 has its own handler while this flag is false; it returns straight away, so
			// none of the code below runs on those frames.
			if(!GBV._GBV.isHiccupPassedOut && RoomManager.ActiveRoom == 13)
			{
				HiccupNotPassedOutUpdateCall();
				return;
			}
			
            //CLICKS
            if (MainMenuController.instance.isMobileDevice)
            {
                // Mobile acts on release and desktop on press. The same split is used for every
                // click flag and for the highlight timer in handleSay.
                _clickedButton4 = Input.GetButtonUp("Mouse0");
            }
            else
            {
                _clickedButton4 = Input.GetButtonDown("Mouse0");
            }

			// C# precedence groups this as (cursor timer && not half-blocking) || in cutscene, so
			// a cutscene hides the cursor even during a half-blocking script.
			if(MainScript.instance._cursorTimerEnabled && !ScriptManager._sm._halfBlocking || ScriptManager._sm._insideCutscene)
			{
                myRenderer.enabled = false;
                cursorEnabled = false;
            }
            else if(GBV._GBV._gui.canClickOnWorld() || GBV._GBV._gui.showingDialogs)
            {
                // The Gui allows world clicks or is showing dialogs. On mobile the desktop sprite
                // and renderer stay off and only myMobileCursor is used.
                if (!MainMenuController.instance.isMobileDevice)
                {
                    mySprite.enabled = true;
                }
                else
                {
                    mySprite.enabled = false;
                    myRenderer.enabled = false;
                }
                // Neither this branch nor the blocked branch runs when the Gui is neither
                // clickable nor in dialogs, so cursorEnabled keeps last frame's value.
                cursorEnabled = true;
            }

            // The whole world-interaction block needs the cursor to be enabled. The keyboard
            // polling after the block also checks this flag.
            if (cursorEnabled)
            {
                // GameObject.Find runs every frame until a "Gui" object is found.
                if (_gui == null)
                {
                    GameObject tmp = GameObject.Find("Gui");
                    if (tmp != null)
                        _gui = tmp.GetComponent<Gui>();

                    if (_gui == null)
                    {
                        // Returns from UpdateCall itself, so the mobile renderer hide at the end
                        // is skipped too on these frames.
                        return;
                    }
                }


                // Lazily initialised once. The InputManager is expected on this same GameObject.
                if (_input == null)
                {
                    _input = gameObject.GetComponent<InputManager>();
                    _input.StartNow();
                }


                // ScreenToWorldPoint uses the clamped or touch-updated myMousePosition, not the
                // raw mouse position.
                _realMouseCoords = Camera.main.ScreenToWorldPoint(myMousePosition);

                if (MainMenuController.instance.isMobileDevice)
                {
                    // On mobile the transform follows only while touching. After release it stays
                    // at the last touch point, which checkHotspots then tests.
                    if (Input.GetButtonDown("Mouse0") || Input.GetButton("Mouse0"))
                    {
                        transform.position = new Vector3(_realMouseCoords.x, _realMouseCoords.y, transform.position.z);
                    }	
                }
                else
                {
                    transform.position = new Vector3(_realMouseCoords.x, _realMouseCoords.y, transform.position.z);
                }
                // Flipping y makes world coordinates grow downward. clicked() expects y in [0,
                // 144) and clickedButton3() expects y in [133, 220) in this flipped space, and
                // Walk receives flipped coordinates.
                _realMouseCoords.y *= -1;

                // While the Gui blocks world clicks, these two flags are not refreshed here and
                // keep whatever they held.
                if (GBV._GBV._gui.canClickOnWorld())
                {
                    if (MainMenuController.instance.isMobileDevice)
                    {
                        // Mobile has no secondary button, so _clickedButton2 is forced to false.
                        _clicked = Input.GetButtonUp("Mouse0");
                        _clickedButton2 = false;
                    }
                    else
                    {
                        _clicked = Input.GetButtonDown("Mouse0");
                        _clickedButton2 = Input.GetButtonDown("Mouse1");
                    }
                }

                if (MainMenuController.instance.isMobileDevice)
                {
                    // Refreshed whatever the Gui state, unlike _clicked, so clickedButton3() can
                    // see presses on the bar.
                    _clickedButton3 = Input.GetButtonUp("Mouse0");
                }
                else
                {
                    _clickedButton3 = Input.GetButtonDown("Mouse0");
                }
                
                // During a half-blocking script any world click cancels the queued scripts first.
                // The same click then continues into normal dispatch.
                if (ScriptManager._sm._halfBlocking)
                {
                    if (_clicked || _clickedButton2)
                    {
                        ScriptManager._sm.CancelScripts();
                    } 
                }
                
                // handleSay also writes the action-line text and the secondary text, and it
                // updates the cursor appearance. It returns null when nothing is targeted or while
                // scripts are queued. Otherwise it returns [0] command mode (-1 when a selected
                // item is being applied), [1] selected item ID, [2] hovered inventory item ID, [3]
                // world target ID, [4] hotspot flag, [5] object flag, [6] character flag and [7]
                // secondary command mode. Every unused entry is -1.
                int[] o = handleSay();
                if (MainMenuController.instance.isMobileDevice)
                {
                    // On mobile the secondary text is shown only while the touch cursor is hidden,
                    // that is during a touch. On desktop the full saying is always shown.
                    if (!myMobileCursor.enabled)
                    {
                        MainScript.Say(secondarySay);
                    }
                }
                else
                {
                    MainScript.Say(saying);
                }

                // o is non-null only when handleSay found something to act on. A click with
                // nothing under it goes to the empty-click walk handling further down instead.
                if (o != null)
                {
                    if (_clicked || _clickedButton2)
                    {
                        // Any click on a target marks the player character's _notJustEnteredRoom.
                        GBV.cEgo._notJustEnteredRoom = true;
                        // A secondary click, or a tap on mobile while Walk to is the command,
                        // replaces the command with the secondary one. For example, right-clicking
                        // a character while Walk to is selected dispatches the mode of Talk to,
                        // which handleSay chose.
                        if (_clickedButton2 || (MainMenuController.instance.isMobileDevice && _gui._command.command == "Walk to"))
                        {
                            // When a selected item is applied, o[7] is 0, so a secondary click
                            // turns "use item on target" into the walk-to branch.
                            o[0] = o[7];
                            MainScript.Say(secondarySay);
                            // Updates both the displayed line and saying, so the line shows the
                            // command that is actually dispatched.
                            saying = secondarySay;
                        }

                        // Mobile rules for releasing a forced cursor appearance. Commands 8 and 9
                        // release it only when both a selected item and a hovered item are
                        // involved. Other commands release it when any inventory item is hovered.
                        // Command 8 on hovered items 15, 16, 27 or 29 also releases it.
                        if (MainMenuController.instance.isMobileDevice)
                        {
                            if (o[0] == 8 || o[0] == 9)
                            {
                                if (o[2] != -1 && o[1] != -1)
                                {
                                    forceMobileCursor = false;
                                }
                            }

                            if (o[0] != 8 && o[0] != 9 && o[2] != -1)
                            {
                                forceMobileCursor = false;
                            }

                            if (o[0] == 8)
                            {
                                if (o[2] == 15 || o[2] == 27 || o[2] == 29 || o[2] == 16)
                                {
                                    forceMobileCursor = false;
                                }
                            }
                        }

                        // Any command other than walk clears _clicked now, so the empty-click
                        // check below and later clicked() calls this frame see no click. A walk
                        // keeps _clicked, but that check also needs o to be null.
                        if (o[0] != 0)
                        {
                            EmptyClicked();
                        }

                        // Every branch below follows one pattern. It sends ActionType with the
                        // command mode, then ObjectType (1 hotspot, 2 character, 3 object, 4
                        // inventory item), then a verb message, so receivers must store the first
                        // two before the verb arrives. The branches test the inventory item first,
                        // then object, hotspot and character.
                        if (o[0] == 0) //walk to
                        {
                            if (o[2] != -1) //item in inventory was targeted
                            {
                                // Inventory items get the message on GBV._GBV.gameObject, named
                                // "<item name>_Look". Room targets get a fixed message name with
                                // the target ID as argument, sent to GBV._GBV._rm.
                                int objectType = 4;
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                // getItem searches the "Items" children by ID each time it is
                                // called.
                                GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Look");
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[5] == 1) //object targeted
                            {
                                int objectType = 3;
                                GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                                // DontRequireReceiver lets the message go unhandled silently. The
                                // other broadcasts use Unity's default RequireReceiver, which logs
                                // an error when no component handles them.
                                GBV._GBV._rm.BroadcastMessage("Mode9O", o[3], SendMessageOptions.DontRequireReceiver);
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                            {
                                int objectType = 1;
                                GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV._rm.BroadcastMessage("Mode9H", o[3], SendMessageOptions.DontRequireReceiver);
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[6] == 1) //character targeted
                            {
                                // Characters are addressed by a name-built message such as
                                // "<character name>_Mode9", sent to GBV._GBV.gameObject, so each
                                // character's handler method must follow that naming.
                                int objectType = 2;
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Mode9");
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[2] != -1) //item and target
                            {
                                resetSelected();
                            }
                            else
                            {
                                resetSelected();
                            }
                        }
                        else if (o[0] == 1) //look at
                        {
                            // Look at sends LookO and LookH for room targets and "<name>_Look" for
                            // items and characters.
                            if (o[2] != -1) //item in inventory was targeted
                            {
                                int objectType = 4;
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Look");
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[5] == 1) //object targeted
                            {
                                int objectType = 3;
                                GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV._rm.BroadcastMessage("LookO", o[3]);
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                            {
                                int objectType = 1;
                                GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV._rm.BroadcastMessage("LookH", o[3]);
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[6] == 1) //character targeted
                            {
                                int objectType = 2;
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Look");
                                resetSelected();
                            }
                            else
                            {
                                resetSelected();
                            }
                        }
                        else if (o[0] == 2) //talk to
                        {
                            if (o[2] != -1) //item in inventory was targeted
                            {
                                // Talk to uses TalkO, TalkH and "<name>_Talk", with the same
                                // target order as Look at.
                                int objectType = 4;
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Talk");
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[5] == 1) //object targeted
                            {
                                int objectType = 3;
                                GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV._rm.BroadcastMessage("TalkO", o[3]);
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                            {
                                int objectType = 1;
                                GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV._rm.BroadcastMessage("TalkH", o[3]);
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[6] == 1) //character targeted
                            {
                                int objectType = 2;
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Talk");
                                resetSelected();
                            }
                            else
                            {
                                resetSelected();
                            }
                        }
                        else if (o[0] == 3) //pick up
                        {
                            // Pick up on an inventory item sends nothing here; it only clears the
                            // selection.
                            if (o[2] != -1) //item in inventory was targeted
                            {
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[5] == 1) //object targeted
                            {
                                int objectType = 3;
                                GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV._rm.BroadcastMessage("PickUpO", o[3]);
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                            {
                                int objectType = 1;
                                GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV._rm.BroadcastMessage("PickUpH", o[3]);
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[6] == 1) //character targeted
                            {
                                int objectType = 2;
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_PickUp");
                                resetSelected();
                            }
                            else
                            {
                                resetSelected();
                            }
                        }
                        else if (o[0] == 4) //give
                        {
                            // Give, open, close and kick (modes 4 to 7) all send Mode8O, Mode8H
                            // and "<name>_Mode8". Receivers can tell the four apart only by the
                            // ActionType sent just before.
                            if (o[2] != -1) //item in inventory was targeted
                            {
                                int objectType = 4;
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Mode8");
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[5] == 1) //object targeted
                            {
                                int objectType = 3;
                                GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV._rm.BroadcastMessage("Mode8O", o[3]);
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                            {
                                int objectType = 1;
                                GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV._rm.BroadcastMessage("Mode8H", o[3]);
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[6] == 1) //character targeted
                            {
                                int objectType = 2;
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Mode8");
                                resetSelected();
                            }
                            else
                            {
                                resetSelected();
                            }
                        }
                        else if (o[0] == 5) //open
                        {
                            // Open: same messages as give, told apart by ActionType 5.
                            if (o[2] != -1) //item in inventory was targeted
                            {
                                int objectType = 4;
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Mode8");
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[5] == 1) //object targeted
                            {
                                int objectType = 3;
                                GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV._rm.BroadcastMessage("Mode8O", o[3]);
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                            {
                                int objectType = 1;
                                GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV._rm.BroadcastMessage("Mode8H", o[3]);
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[6] == 1) //character targeted
                            {
                                int objectType = 2;
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Mode8");
                                resetSelected();
                            }
                            else
                            {
                                resetSelected();
                            }
                        }
                        else if (o[0] == 6) //close
                        {
                            // Close: same messages as give, told apart by ActionType 6.
                            if (o[2] != -1) //item in inventory was targeted
                            {
                                int objectType = 4;
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Mode8");
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[5] == 1) //object targeted
                            {
                                int objectType = 3;
                                GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV._rm.BroadcastMessage("Mode8O", o[3]);
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                            {
                                int objectType = 1;
                                GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV._rm.BroadcastMessage("Mode8H", o[3]);
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[6] == 1) //character targeted
                            {
                                int objectType = 2;
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Mode8");
                                resetSelected();
                            }
                            else
                            {
                                resetSelected();
                            }
                        }
                        else if (o[0] == 7) //kick
                        {
                            // Kick: same messages as give, told apart by ActionType 7.
                            if (o[2] != -1) //item in inventory was targeted
                            {
                                int objectType = 4;
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Mode8");
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[5] == 1) //object targeted
                            {
                                int objectType = 3;
                                GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV._rm.BroadcastMessage("Mode8O", o[3]);
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                            {
                                int objectType = 1;
                                GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV._rm.BroadcastMessage("Mode8H", o[3]);
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[6] == 1) //character targeted
                            {
                                int objectType = 2;
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Mode8");
                                resetSelected();
                            }
                            else
                            {
                                resetSelected();
                            }
                        }
                        else if (o[0] == 8) //interact with
                        {
                            // Interact with (mode 8) has no leading inventory-item branch. Room
                            // targets and characters are tested first, then inventory items.
                            if (o[3] != -1 && o[5] == 1) //object targeted
                            {
                                int objectType = 3;
                                GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV._rm.BroadcastMessage("InteractO", o[3]);
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                            {
                                int objectType = 1;
                                GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV._rm.BroadcastMessage("InteractH", o[3]);
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[6] == 1) //character targeted
                            {
                                int objectType = 2;
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Interact");
                                resetSelected();
                            }
                            else if (o[2] != -1 && o[1] == -1) //inventory item without command
                            {
                                // Only hovered item IDs 15, 16, 21, 27 and 29 are dispatched here,
                                // each as "<item name>_Interact". Any other ID sends nothing and
                                // also keeps the current selection.
                                int objectType = 4;
                                if (o[2] == 15)
                                {
                                    GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                    GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                    GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Interact");
                                    resetSelected();
                                }
                                else if (o[2] == 16)
                                {
                                    GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                    GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                    GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Interact");
                                    resetSelected();
                                }
                                else if (o[2] == 21)
                                {
                                    GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                    GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                    GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Interact");
                                    resetSelected();
                                }
                                else if (o[2] == 27)
                                {
                                    GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                    GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                    GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Interact");
                                    resetSelected();
                                }
                                else if (o[2] == 29)
                                {
                                    GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                    GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                    GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Interact");
                                    resetSelected();
                                }
                            }
                            else if (o[1] != -1 && o[2] != -1) //custom command with item
                            {
                                // Both a selected item and a hovered item are present, so the
                                // hovered item receives "<item name>_UseInv".
                                int objectType = 4;
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_UseInv");
                                resetSelected();
                            }
                            else
                            {
                                resetSelected();
                            }
                        }
                        else if (o[0] == 9) //use
                        {
                            // Use on a hovered inventory item with nothing selected sends nothing
                            // and keeps the selection and the command.
                            if (o[2] != -1 && o[1] == -1) //inventory item without command
                            {
                                //nothing happens here
                            }
                            else if (o[2] != -1) //item in inventory was targeted
                            {
                                int objectType = 4;
                                // The use branches send "Unhandled" with no target ID to
                                // GBV._GBV._rm. A hotspot target sends nothing at all and only
                                // clears the selection.
                                GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV._rm.BroadcastMessage("Unhandled");
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[5] == 1) //object targeted
                            {
                                int objectType = 3;
                                GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV._rm.BroadcastMessage("Unhandled");
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                            {
                                resetSelected();
                            }
                            else if (o[3] != -1 && o[6] == 1) //character targeted
                            {
                                int objectType = 2;
                                GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV._rm.BroadcastMessage("Unhandled");
                                resetSelected();
                            }
                            else
                            {
                                resetSelected();
                            }
                        }
                        else if (o[0] == -1 && o[1] != -1 && o[2] == -1 && o[5] == 1) //custom command on object
                        {
                            // Mode -1 comes from handleSay when a selected item hovers a world
                            // target. Each such branch sends ActionType RoomScriptBase.USE, with
                            // UseInvO or UseInvH taking the target ID, or "<character
                            // name>_UseInv" for characters. The object branch tests o[2] and o[5],
                            // while the hotspot and character branches test o[3].
                            int objectType = 3;
                            int theAction = RoomScriptBase.USE;
                            GBV._GBV._rm.BroadcastMessage("ActionType", theAction);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("UseInvO", o[3]);
                            resetSelected();
                        }
                        else if (o[0] == -1 && o[1] != -1 && o[3] != -1 && o[4] == 1) //custom command on hotspot
                        {
                            int objectType = 1;
                            int theAction = RoomScriptBase.USE;
                            GBV._GBV._rm.BroadcastMessage("ActionType", theAction);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("UseInvH", o[3]);
                            resetSelected();
                        }
                        else if (o[0] == -1 && o[1] != -1 && o[3] != -1 && o[6] == 1) //custom command in character
                        {
                            int objectType = 2;
                            int theAction = RoomScriptBase.USE;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", theAction);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_UseInv");
                            resetSelected();
                        }
                        else
                        {
                            // Any remaining combination only clears the selection.
                            resetSelected();
                        }
                    }
                }

                // A secondary click always ends with the selection cleared, even when nothing was
                // targeted.
                if (_clickedButton2)
                    resetSelected();

                // An empty click: clicked() returns z 1 only when _clicked is still set and the
                // flipped coordinates lie inside the 320 by 144 world view around the camera.
                if (clicked().z > 0 && o == null)
                {
                    // Empty clicks move the player only when Walk to is the current command. With
                    // any other command they only clear the selection.
                    if (_gui._command.command == "Walk to")
                    {
                        // The walk is skipped while GBV._GBV.room21_festerOnLadder is nonzero, but
                        // the ActionType 0 broadcast below still happens.
                        if (GBV._GBV.room21_festerOnLadder == 0)
                        {
                            // Stops the current walk before a new Walk is issued.
                            if (GBV.cEgo.Moving)
                            {
                                GBV.cEgo.StopMoving();
                            }

                            // Coordinates are truncated toward zero to whole world units, still in
                            // the flipped y space.
                            GBV.cEgo.Walk((int)_realMouseCoords.x, (int)_realMouseCoords.y);
                        }

                        //Let this character/hotspot/item/object know that it wasn't clicked
                        int theAction = 0;
                        // Sent to both GBV._GBV.gameObject and the current room so character and
                        // room scripts both receive the reset.
                        GBV._GBV.gameObject.BroadcastMessage("ActionType", theAction);
                        GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", theAction);

                        // Cleared by any empty walk-to click, whether or not the walk itself was
                        // allowed.
                        if (MainScript.instance.festerStartedInside == true)
                        {
                            MainScript.instance.festerStartedInside = false;
                        }
                    }
                    // Runs for every empty click inside the view, whatever the command.
                    resetSelected();
                }
            }

			// Keyboard or text input is only polled while the cursor is shown and on frames with no
			// click, so a click and a typed command are never handled in the same frame.
			if(cursorEnabled && !_clicked && !_clickedButton2 && !_clickedButton3)
			{
				// Runs only on frames without any click, so a typed command is never handled on
				// the same frame as a click. inputGained stays true until getInputCommand consumes
				// it or the next poll overwrites it.
				inputGained = _input.checkInput();
				if(inputGained) {_input.handleInput();}
			}
            else
			inputGained = false;
		}
        else if(RoomManager.ActiveRoom == 11)
        { MapRoomUpdateCall(); }
		else if(GBV._GBV._rm.inventoryCloseUpOpen)
		{ CloseUpUpdateCall(); }
        else if(!GBV._GBV.isHiccupPassedOut)
        { HiccupNotPassedOutUpdateCall(); }

        // A final guard: whatever the handler turned on, the desktop renderer ends every mobile
        // frame disabled.
        if (MainMenuController.instance.isMobileDevice && myRenderer.enabled)
        {
            myRenderer.enabled = false;
        }
    }

	/// <summary>
	/// Handler for room 13 while GBV._GBV.isHiccupPassedOut is false. Its structure matches the
	/// main handler, with these differences: it always shows saying, it does not set
	/// _notJustEnteredRoom, and it applies only the mode 8 and 9 forced-cursor rule. Walk to on any
	/// room target sends noNeedToGetUp instead of the Mode9 messages. An empty click never walks;
	/// it sends noNeedToGetUp instead.
	/// </summary>
	private void HiccupNotPassedOutUpdateCall()
	{
        //CLICKS
        if (MainMenuController.instance.isMobileDevice)
        {
            // Uses the same release-or-press split as the main handler.
            _clickedButton4 = Input.GetButtonUp("Mouse0");
        }
        else
        {
            _clickedButton4 = Input.GetButtonDown("Mouse0");
        }

		// Uses the same blocking test as the main handler, including its precedence.
		if(MainScript.instance._cursorTimerEnabled && !ScriptManager._sm._halfBlocking || ScriptManager._sm._insideCutscene)
		{
            myRenderer.enabled = false;
            cursorEnabled = false;
        }
        else if(GBV._GBV._gui.canClickOnWorld() || GBV._GBV._gui.showingDialogs)
        {
            if (!MainMenuController.instance.isMobileDevice)
            {
                mySprite.enabled = true;
            }
            else
            {
                myRenderer.enabled = false;
                mySprite.enabled = false;
            }
            cursorEnabled = true;
        }
		
        // Everything from here on, including the keyboard polling at the end, needs the cursor to
        // be enabled.
        if (cursorEnabled)
        {
            if (_gui == null)
            {
                GameObject tmp = GameObject.Find("Gui");
                if (tmp != null)
                    _gui = tmp.GetComponent<Gui>();

                if (_gui == null)
                {
                    return;
                }
            }

            if (_input == null)
            {
                _input = gameObject.GetComponent<InputManager>();
                _input.StartNow();
            }

            _realMouseCoords = Camera.main.ScreenToWorldPoint(myMousePosition);

            if (MainMenuController.instance.isMobileDevice)
            {
                if (Input.GetButtonDown("Mouse0") || Input.GetButton("Mouse0"))
                {
                    transform.position = new Vector3(_realMouseCoords.x, _realMouseCoords.y, transform.position.z);
                }
            }
            else
            {
                transform.position = new Vector3(_realMouseCoords.x, _realMouseCoords.y, transform.position.z);
            }
            _realMouseCoords.y *= -1;

            if (GBV._GBV._gui.canClickOnWorld())
            {
                if (MainMenuController.instance.isMobileDevice)
                {
                    _clicked = Input.GetButtonUp("Mouse0");
                    _clickedButton2 = false;
                }
                else
                {
                    _clicked = Input.GetButtonDown("Mouse0");
                    _clickedButton2 = Input.GetButtonDown("Mouse1");
                }
            }

            if (MainMenuController.instance.isMobileDevice)
            {
                _clickedButton3 = Input.GetButtonUp("Mouse0");
            }
            else
            {
                _clickedButton3 = Input.GetButtonDown("Mouse0");
            }

            // Unlike the main handler, saying is shown immediately, before any half-blocking
            // script is cancelled, and the mobile secondary text is never used.
            int[] o = handleSay();
            MainScript.Say(saying);

            if (ScriptManager._sm._halfBlocking)
            {
                if (_clicked || _clickedButton2)
                {
                    ScriptManager._sm.CancelScripts();
                } 
            }

            if (o != null)
            {
                if (_clicked || _clickedButton2)
                {
                    // The secondary command replaces o[0] as in the main handler, but the action
                    // line text is not switched to the secondary text here.
                    if (_clickedButton2 || (MainMenuController.instance.isMobileDevice && _gui._command.command == "Walk to"))
                    {
                        o[0] = o[7];
                    }

                    // Only the mode 8 and 9 rule is applied here, and it is applied on desktop as
                    // well as mobile.
                    if (o[0] == 8 || o[0] == 9)
                    {
                        if (o[2] != -1 && o[1] != -1)
                        {
                            forceMobileCursor = false;
                        }
                    }

                    if (o[0] != 0)
                    {
                        EmptyClicked();
                    }

                    if (o[0] == 0) //walk to
                    {
                        if (o[2] != -1) //item in inventory was targeted
                        {
                            int objectType = 4;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Look");
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[5] == 1) //object targeted
                        {
                            int objectType = 3;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            // Walk to on an object, hotspot or character sends noNeedToGetUp with
                            // no target ID. Every receiver may ignore it, thanks to
                            // DontRequireReceiver.
                            GBV._GBV._rm.BroadcastMessage("noNeedToGetUp", SendMessageOptions.DontRequireReceiver);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                        {
                            int objectType = 1;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("noNeedToGetUp", SendMessageOptions.DontRequireReceiver);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[6] == 1) //character targeted
                        {
                            // Here characters are addressed through GBV._GBV._rm rather than
                            // GBV._GBV.gameObject.
                            int objectType = 2;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("noNeedToGetUp", SendMessageOptions.DontRequireReceiver);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[2] != -1) //item and target
                        {
                            resetSelected();
                        }
                        else
                        {
                            resetSelected();
                        }
                    }
                    else if (o[0] == 1) //look at
                    {
                        if (o[2] != -1) //item in inventory was targeted
                        {
                            int objectType = 4;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Look");
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[5] == 1) //object targeted
                        {
                            int objectType = 3;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("LookO", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                        {
                            int objectType = 1;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("LookH", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[6] == 1) //character targeted
                        {
                            int objectType = 2;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Look");
                            resetSelected();
                        }
                        else
                        {
                            resetSelected();
                        }
                    }
                    else if (o[0] == 2) //talk to
                    {
                        if (o[2] != -1) //item in inventory was targeted
                        {
                            int objectType = 4;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Talk");
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[5] == 1) //object targeted
                        {
                            int objectType = 3;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("TalkO", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                        {
                            int objectType = 1;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("TalkH", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[6] == 1) //character targeted
                        {
                            int objectType = 2;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Talk");
                            resetSelected();
                        }
                        else
                        {
                            resetSelected();
                        }
                    }
                    else if (o[0] == 3) //pick up
                    {
                        // Unlike the main handler, pick up on an inventory item sends "<item
                        // name>_PickUp" here.
                        if (o[2] != -1) //item in inventory was targeted
                        {
                            int objectType = 4;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_PickUp");
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[5] == 1) //object targeted
                        {
                            int objectType = 3;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("PickUpO", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                        {
                            int objectType = 1;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("PickUpH", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[6] == 1) //character targeted
                        {
                            int objectType = 2;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_PickUp");
                            resetSelected();
                        }
                        else
                        {
                            resetSelected();
                        }
                    }
                    else if (o[0] == 4) //give
                    {
                        if (o[2] != -1) //item in inventory was targeted
                        {
                            int objectType = 4;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Mode8");
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[5] == 1) //object targeted
                        {
                            int objectType = 3;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("Mode8O", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                        {
                            int objectType = 1;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("Mode8H", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[6] == 1) //character targeted
                        {
                            int objectType = 2;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Mode8");
                            resetSelected();
                        }
                        else
                        {
                            resetSelected();
                        }
                    }
                    else if (o[0] == 5) //open
                    {
                        if (o[2] != -1) //item in inventory was targeted
                        {
                            int objectType = 4;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Mode8");
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[5] == 1) //object targeted
                        {
                            int objectType = 3;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("Mode8O", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                        {
                            int objectType = 1;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("Mode8H", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[6] == 1) //character targeted
                        {
                            int objectType = 2;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Mode8");
                            resetSelected();
                        }
                        else
                        {
                            resetSelected();
                        }
                    }
                    else if (o[0] == 6) //close
                    {
                        if (o[2] != -1) //item in inventory was targeted
                        {
                            int objectType = 4;
                            // Close on an inventory item broadcasts to GBV._GBV._rm here, not to
                            // GBV._GBV.gameObject as in the other handlers.
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage(getItem(o[2]).name + "_Mode8");
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[5] == 1) //object targeted
                        {
                            int objectType = 3;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("Mode8O", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                        {
                            int objectType = 1;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("Mode8H", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[6] == 1) //character targeted
                        {
                            int objectType = 2;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Mode8");
                            resetSelected();
                        }
                        else
                        {
                            resetSelected();
                        }
                    }
                    else if (o[0] == 7) //kick
                    {
                        if (o[2] != -1) //item in inventory was targeted
                        {
                            int objectType = 4;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Mode8");
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[5] == 1) //object targeted
                        {
                            int objectType = 3;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("Mode8O", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                        {
                            int objectType = 1;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("Mode8H", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[6] == 1) //character targeted
                        {
                            int objectType = 2;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Mode8");
                            resetSelected();
                        }
                        else
                        {
                            resetSelected();
                        }
                    }
                    else if (o[0] == 8) //interact with
                    {
                        if (o[3] != -1 && o[5] == 1) //object targeted
                        {
                            int objectType = 3;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("InteractO", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                        {
                            int objectType = 1;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("InteractH", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[6] == 1) //character targeted
                        {
                            int objectType = 2;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Interact");
                            resetSelected();
                        }
                        else if (o[2] != -1 && o[1] == -1) //inventory item without command
                        {
                            int objectType = 4;
                            if (o[2] == 15)
                            {
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Interact");
                                resetSelected();
                            }
                            else if (o[2] == 16)
                            {
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Interact");
                                resetSelected();
                            }
                            else if (o[2] == 21)
                            {
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Interact");
                                resetSelected();
                            }
                            else if (o[2] == 27)
                            {
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Interact");
                                resetSelected();
                            }
                            else if (o[2] == 29)
                            {
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Interact");
                                resetSelected();
                            }
                        }
                        else if (o[1] != -1 && o[2] != -1) //custom command with item
                        {
                            int objectType = 4;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_UseInv");
                            resetSelected();
                        }
                        else
                        {
                            resetSelected();
                        }
                    }
                    else if (o[0] == 9) //use
                    {
                        if (o[2] != -1 && o[1] == -1) //inventory item without command
                        {
                            //nothing happens here
                        }
                        else if (o[2] != -1) //item in inventory was targeted
                        {
                            int objectType = 4;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("Unhandled");
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[5] == 1) //object targeted
                        {
                            int objectType = 3;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("Unhandled");
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                        {
                            // Here use on a hotspot also sends "Unhandled", where the main handler
                            // only clears the selection.
                            int objectType = 1;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("Unhandled");
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[6] == 1) //character targeted
                        {
                            int objectType = 2;
                            GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.BroadcastMessage("Unhandled");
                            resetSelected();
                        }
                        else
                        {
                            resetSelected();
                        }
                    }
                    else if (o[0] == -1 && o[1] != -1 && o[2] == -1 && o[5] == 1) //custom command on object
                    {
                        int objectType = 3;
                        int theAction = RoomScriptBase.USE;
                        GBV._GBV._rm.BroadcastMessage("ActionType", theAction);
                        GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                        GBV._GBV._rm.BroadcastMessage("UseInvO", o[3]);
                        resetSelected();
                    }
                    else if (o[0] == -1 && o[1] != -1 && o[3] != -1 && o[4] == 1) //custom command on hotspot
                    {
                        int objectType = 1;
                        int theAction = RoomScriptBase.USE;
                        GBV._GBV._rm.BroadcastMessage("ActionType", theAction);
                        GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                        GBV._GBV._rm.BroadcastMessage("UseInvH", o[3]);
                        resetSelected();
                    }
                    else if (o[0] == -1 && o[1] != -1 && o[3] != -1 && o[6] == 1) //custom command in character
                    {
                        int objectType = 2;
                        int theAction = RoomScriptBase.USE;
                        GBV._GBV.gameObject.BroadcastMessage("ActionType", theAction);
                        GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                        GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_UseInv");
                        resetSelected();
                    }
                    else
                    {
                        resetSelected();
                    }
                }
            }
            if (_clickedButton2)
            {
                resetSelected();
            }

            // An empty click inside the view clears the selection and sends noNeedToGetUp. The
            // player never walks from this handler.
            if (clicked().z > 0 && o == null)
            {
                resetSelected();
                // Sent with no arguments and with DontRequireReceiver, so rooms without a handler
                // are unaffected.
                GBV._GBV._rm.BroadcastMessage("noNeedToGetUp", SendMessageOptions.DontRequireReceiver);
                if (MainScript.instance.festerStartedInside)
                {
                    MainScript.instance.festerStartedInside = false;
                }
            }

            // Already inside the cursorEnabled block, so only the click flags gate the polling
            // here.
            if (!_clicked && !_clickedButton2 && !_clickedButton3)
            {
                inputGained = _input.checkInput();
                if (inputGained) {_input.handleInput();}
            }
            else
                inputGained = false;
        }
	}

	/// <summary>
	/// Handler for room 11. The cursor is shown whenever input is not blocked, without checking
	/// whether the Gui allows world clicks. The click flags are refreshed every frame. The action
	/// text, with any "Walk to" removed, is drawn in the Gui's map font next to the pointer,
	/// clamped inside the view. Only walk-to commands are dispatched; other modes only clear
	/// _clicked.
	/// </summary>
	private void MapRoomUpdateCall()
	{
        // Same blocking test and precedence as the other handlers, but any other state enables the
        // cursor.
        if (MainScript.instance._cursorTimerEnabled && !ScriptManager._sm._halfBlocking || ScriptManager._sm._insideCutscene)
        {
            myRenderer.enabled = false;
            cursorEnabled = false;
        }
        else
        {
            if (!MainMenuController.instance.isMobileDevice)
            {
                // On desktop the renderer is enabled directly, unlike the other handlers, which
                // enable mySprite.
                myRenderer.enabled = true;
            }
            else
            {
                myRenderer.enabled = false;
                mySprite.enabled = false;
            }
            cursorEnabled = true;

        }

        // The same lazy Gui lookup and early return as the other handlers. Here it is not gated by
        // cursorEnabled.
        if (_gui == null)
        {
            GameObject tmp = GameObject.Find("Gui");
            if (tmp != null)
                _gui = tmp.GetComponent<Gui>();

            if (_gui == null)
            {
                return;
            }
        }

        if (_input == null)
        {
            _input = gameObject.GetComponent<InputManager>();
            _input.StartNow();
        }

        // The transform follows the pointer on every frame, on mobile as well, with no touch
        // check.
        _realMouseCoords = Camera.main.ScreenToWorldPoint(myMousePosition);
        
        transform.position = new Vector3(_realMouseCoords.x, _realMouseCoords.y, transform.position.z);
        _realMouseCoords.y *= -1;

        // Every click flag is refreshed each frame whatever the Gui state, using the
        // release-or-press split.
        if (MainMenuController.instance.isMobileDevice)
        {
            _clicked = Input.GetButtonUp("Mouse0");
            _clickedButton2 = false;
            _clickedButton3 = Input.GetButtonUp("Mouse0");
        }
        else
        {
            _clicked = Input.GetButtonDown("Mouse0");
            _clickedButton2 = Input.GetButtonDown("Mouse1");
            _clickedButton3 = Input.GetButtonDown("Mouse0");
        }

        // A pending clearSay request empties the text before handleSay runs.
        if (clearSayNow)
        {
            clearSayNow = false;
            saying = string.Empty;
        }
        // saying can still be null here if it was never assigned, and Replace below needs a
        // non-null string.
        int[] o = handleSay();
        // Removing "Walk to " first keeps the target name without a leading space, and the second
        // call removes a bare "Walk to". Example: "Walk to Door" becomes "Door", and "Walk to"
        // becomes an empty string.
        saying = saying.Replace("Walk to ", string.Empty);
        saying = saying.Replace("Walk to", string.Empty);

        // The label is a separate font object taken from the Gui each frame, and it is always made
        // visible, even with empty text.
        exSpriteFont uiText = GBV._GBV._gui._mapFont.GetComponent<exSpriteFont>();
        uiText.text = saying;
        uiText.renderer.enabled = true;


        // width
        float xPos;
        // Horizontal clamp with a view width of 320. Example: label width 60 and x 10: 10 < 30, so
        // xPos is 30 and the left edge is at 0. At x 300: 300 + 30 + 10 = 340 > 320, so xPos is
        // 320 - 40 = 280.
        if (_realMouseCoords.x < uiText.renderer.bounds.size.x * 0.5f)
        {
            xPos = uiText.renderer.bounds.size.x * 0.5f;
        }
        else if (_realMouseCoords.x + uiText.renderer.bounds.size.x * 0.5f + 10f > 320f)
        {
            xPos = 320 - (0.5f * uiText.renderer.bounds.size.x + 10f);
        }
        else
        {
            xPos = _realMouseCoords.x;
        }

       

        //height
        float yPos;
        // y is flipped back and scaled by 0.9, then clamped so the label stays between world y 0
        // and -200. Example: label height 10 and flipped y 5: -4.5 + 5 = 0.5 > 0, so yPos is -5
        // and the top edge sits at 0.
        if (_realMouseCoords.y * -0.9f + (uiText.renderer.bounds.size.y * 0.5f) > 0f)
        {
            yPos = uiText.renderer.bounds.size.y * -0.5f;
        }
        else if (_realMouseCoords.y * -0.9f + (-1f * (uiText.renderer.bounds.size.y * 0.5f)) < -200f)
        {
            yPos = -200f + uiText.renderer.bounds.size.y * 0.5f;
        }
        else
        {
            yPos = _realMouseCoords.y * -0.9f;
        }

        
        // Keeps the label's own z so its draw order is unchanged.
        uiText.transform.position = new Vector3(xPos, yPos, uiText.transform.position.z);

        if (o != null)
        {
            if (_clicked || _clickedButton2)
            {
                // Same secondary-command substitution as the other handlers.
                if (_clickedButton2 || (MainMenuController.instance.isMobileDevice && _gui._command.command == "Walk to"))
                {
                    o[0] = o[7];
                }

                GBV.cEgo._notJustEnteredRoom = true;

                // In this handler, non-walk commands only clear _clicked; none of them is
                // dispatched.
                if (o[0] != 0)
                {
                    EmptyClicked();
                }

                // Walk to on targets sends the same Mode9O, Mode9H and "<name>_Mode9" messages as
                // the main handler. This chain has no final else, so a walk with no target flag
                // keeps the selection.
                if (o[0] == 0) //walk to
                {
                    if (o[2] != -1) //item in inventory was targeted
                    {
                        int objectType = 4;
                        GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                        GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                        GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Look");
                        resetSelected();
                    }
                    else if (o[3] != -1 && o[5] == 1) //object targeted
                    {
                        int objectType = 3;
                        GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                        GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                        GBV._GBV._rm.BroadcastMessage("Mode9O", o[3], SendMessageOptions.DontRequireReceiver);
                        resetSelected();
                    }
                    else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                    {
                        int objectType = 1;
                        GBV._GBV._rm.BroadcastMessage("ActionType", o[0]);
                        GBV._GBV._rm.BroadcastMessage("ObjectType", objectType);
                        GBV._GBV._rm.BroadcastMessage("Mode9H", o[3], SendMessageOptions.DontRequireReceiver);
                        resetSelected();
                    }
                    else if (o[3] != -1 && o[6] == 1) //character targeted
                    {
                        int objectType = 2;
                        GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                        GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                        GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Mode9");
                        resetSelected();
                    }
                    else if (o[3] != -1 && o[2] != -1) //item and target
                    {
                        // This branch clears the selection without broadcasting anything.
                        resetSelected();
                    }
                }
            }
        }

        // Polled whenever no click happened this frame, with no cursorEnabled check.
        if (!_clicked && !_clickedButton2 && !_clickedButton3)
        {
            inputGained = _input.checkInput();
            if (inputGained) {_input.handleInput();}
        }
        else
            inputGained = false;
	}

    /// <summary>
    /// _gui must already be set. Every caller reaches here only after the Gui lookup has succeeded.
    /// </summary>
    private void resetSelected()
    {
        _gui.resetSelected();
    }

    /// <summary>
    /// Handler for an open inventory close-up. The action line shows "Look at" wherever it would
    /// say "Walk to", and walk-to on targets is dispatched as a look, with ActionType 1 and the
    /// Look messages. An empty click inside the view closes the close-up and returns before
    /// dispatch. Room targets receive their messages through getCurrentRoom() rather than
    /// GBV._GBV._rm.
    /// </summary>
    private void CloseUpUpdateCall()
    {
        // Same blocking test as the other handlers. When neither branch applies, cursorEnabled
        // keeps its last value.
        if (MainScript.instance._cursorTimerEnabled && !ScriptManager._sm._halfBlocking || ScriptManager._sm._insideCutscene)
        {
            myRenderer.enabled = false;
            cursorEnabled = false;
        }
        else if (GBV._GBV._gui.canClickOnWorld() || GBV._GBV._gui.showingDialogs)
        {
            if (!MainMenuController.instance.isMobileDevice)
            {
                mySprite.enabled = true;
            }
            else
            {
                myRenderer.enabled = false;
                mySprite.enabled = false;
            }
            cursorEnabled = true;

        }

        //CLICKS
        if (MainMenuController.instance.isMobileDevice)
        {
            // Refreshed before the cursorEnabled check, as in the other handlers.
            _clickedButton4 = Input.GetButtonUp("Mouse0");
        }
        else
        {
            _clickedButton4 = Input.GetButtonDown("Mouse0");
        }

        if (cursorEnabled)
        {
            if (_gui == null)
            {
                GameObject tmp = GameObject.Find("Gui");
                if (tmp != null)
                    _gui = tmp.GetComponent<Gui>();

                if (_gui == null)
                {
                    return;
                }
            }

            if (_input == null)
            {
                _input = gameObject.GetComponent<InputManager>();
                _input.StartNow();
            }

            _realMouseCoords = Camera.main.ScreenToWorldPoint(myMousePosition);

            if (MainMenuController.instance.isMobileDevice)
            {
                if (Input.GetButtonDown("Mouse0") || Input.GetButton("Mouse0"))
                {
                    transform.position = new Vector3(_realMouseCoords.x, _realMouseCoords.y, transform.position.z);
                }
            }
            else
            {
                transform.position = new Vector3(_realMouseCoords.x, _realMouseCoords.y, transform.position.z);
            }

            _realMouseCoords.y *= -1;

            // All three click flags are refreshed every frame here, whatever the Gui state.
            if (MainMenuController.instance.isMobileDevice)
            {
                _clicked = Input.GetButtonUp("Mouse0");
                _clickedButton2 = false;
                _clickedButton3 = Input.GetButtonUp("Mouse0");
            }
            else
            {
                _clicked = Input.GetButtonDown("Mouse0");
                _clickedButton2 = Input.GetButtonDown("Mouse1");
                _clickedButton3 = Input.GetButtonDown("Mouse0");
            }

            // handleSay sees the close-up as open, so checkHotspots tests the close-up's objects
            // through Room22CheckHotSpot.
            int[] o = handleSay();
            // Example: "Walk to Key" becomes "Look at Key". Every occurrence of "Walk to" is
            // replaced.
            saying = saying.Replace("Walk to", "Look at");
            MainScript.Say(saying);

            // With nothing targeted, a click inside the view closes the close-up, clears _clicked
            // and ends the frame; keyboard polling is skipped on that frame.
            if (clicked().z > 0 && o == null)
            {
                RoomManager.CloseInventoryCloseUp();
                EmptyClicked();
                return;
            }

            // From here on, dispatch follows the main handler apart from the differences noted
            // above.
            if (o != null)
            {
                if (_clicked || _clickedButton2)
                {
                    if (_clickedButton2 || (MainMenuController.instance.isMobileDevice && _gui._command.command == "Walk to"))
                    {
                        o[0] = o[7];
                    }
  
                    if (o[0] == 8 || o[0] == 9)
                    {
                        if (o[2] != -1 && o[1] != -1)
                        {
                            forceMobileCursor = false;
                        }
                    }

                    if (o[0] == 0) //walk to
                    {
                        if (o[2] != -1) //item in inventory was targeted
                        {
                            int objectType = 4;
                            // Walk to is sent as ActionType 1, the same value the look-at branch
                            // sends, so receivers treat it as a look.
                            int theAction = 1;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", theAction);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Look");
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[5] == 1) //object targeted
                        {
                            int objectType = 3;
                            int theAction = 1;
                            // getCurrentRoom() narrows the broadcast to the active room's
                            // hierarchy.
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", theAction);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("LookO", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                        {
                            int objectType = 1;
                            int theAction = 1;
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", theAction);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("LookH", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[6] == 1) //character targeted
                        {
                            int objectType = 2;
                            int theAction = 1;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", theAction);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Look");
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[2] != -1) //item and target
                        {
                            resetSelected();
                        }
                        else
                        {
                            resetSelected();
                        }
                    }
                    else if (o[0] == 1) //look at
                    {
                        if (o[2] != -1) //item in inventory was targeted
                        {
                            int objectType = 4;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Look");
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[5] == 1) //object targeted
                        {
                            int objectType = 3;
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("LookO", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                        {
                            int objectType = 1;
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("LookH", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[6] == 1) //character targeted
                        {
                            int objectType = 2;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Look");
                            resetSelected();
                        }
                        else
                        {
                            resetSelected();
                        }
                    }
                    else if (o[0] == 2) //talk to
                    {
                        if (o[2] != -1) //item in inventory was targeted
                        {
                            int objectType = 4;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Talk");
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[5] == 1) //object targeted
                        {
                            int objectType = 3;
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("TalkO", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                        {
                            int objectType = 1;
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("TalkH", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[6] == 1) //character targeted
                        {
                            int objectType = 2;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Talk");
                            resetSelected();
                        }
                        else
                        {
                            resetSelected();
                        }
                    }
                    else if (o[0] == 3) //pick up
                    {
                        // Pick up on an inventory item sends nothing here, as in the main handler.
                        if (o[2] != -1) //item in inventory was targeted
                        {
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[5] == 1) //object targeted
                        {
                            int objectType = 3;
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("PickUpO", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                        {
                            int objectType = 1;
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("PickUpH", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[6] == 1) //character targeted
                        {
                            int objectType = 2;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_PickUp");
                            resetSelected();
                        }
                        else
                        {
                            resetSelected();
                        }
                    }
                    else if (o[0] == 4) //give
                    {
                        if (o[2] != -1) //item in inventory was targeted
                        {
                            int objectType = 4;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Mode8");
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[5] == 1) //object targeted
                        {
                            int objectType = 3;
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("Mode8O", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                        {
                            int objectType = 1;
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("Mode8H", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[6] == 1) //character targeted
                        {
                            int objectType = 2;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Mode8");
                            resetSelected();
                        }
                        else
                        {
                            resetSelected();
                        }
                    }
                    else if (o[0] == 5) //open
                    {
                        if (o[2] != -1) //item in inventory was targeted
                        {
                            int objectType = 4;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Mode8");
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[5] == 1) //object targeted
                        {
                            int objectType = 3;
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("Mode8O", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                        {
                            int objectType = 1;
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("Mode8H", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[6] == 1) //character targeted
                        {
                            int objectType = 2;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Mode8");
                            resetSelected();
                        }
                        else
                        {
                            resetSelected();
                        }
                    }
                    else if (o[0] == 6) //close
                    {
                        if (o[2] != -1) //item in inventory was targeted
                        {
                            int objectType = 4;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Mode8");
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[5] == 1) //object targeted
                        {
                            int objectType = 3;
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("Mode8O", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                        {
                            int objectType = 1;
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("Mode8H", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[6] == 1) //character targeted
                        {
                            int objectType = 2;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Mode8");
                            resetSelected();
                        }
                        else
                        {
                            resetSelected();
                        }
                    }
                    else if (o[0] == 7) //kick
                    {
                        if (o[2] != -1) //item in inventory was targeted
                        {
                            int objectType = 4;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Mode8");
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[5] == 1) //object targeted
                        {
                            int objectType = 3;
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("Mode8O", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                        {
                            int objectType = 1;
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("Mode8H", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[6] == 1) //character targeted
                        {
                            int objectType = 2;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Mode8");
                            resetSelected();
                        }
                        else
                        {
                            resetSelected();
                        }
                    }
                    else if (o[0] == 8) //interact with
                    {
                        // Interact with uses the same ordering and the same five special item IDs
                        // as the main handler.
                        if (o[3] != -1 && o[5] == 1) //object targeted
                        {
                            int objectType = 3;
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("InteractO", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                        {
                            int objectType = 1;
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("InteractH", o[3]);
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[6] == 1) //character targeted
                        {
                            int objectType = 2;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_Interact");
                            resetSelected();
                        }
                        else if (o[2] != -1 && o[1] == -1) //inventory item without command
                        {
                            int objectType = 4;
                            if (o[2] == 15)
                            {
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Interact");
                                resetSelected();
                            }
                            else if (o[2] == 16)
                            {
                                if (o[0] == 8)
                                {
                                    GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                    GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                    GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Interact");
                                    resetSelected();
                                }
                            }
                            else if (o[2] == 21)
                            {
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Interact");
                                resetSelected();
                            }
                            else if (o[2] == 27)
                            {
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Interact");
                                resetSelected();
                            }
                            else if (o[2] == 29)
                            {
                                GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                                GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                                GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_Interact");
                                resetSelected();
                            }
                        }
                        else if (o[1] != -1 && o[2] != -1) //custom command with item
                        {
                            int objectType = 4;
                            GBV._GBV.gameObject.BroadcastMessage("ActionType", o[0]);
                            GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                            GBV._GBV.gameObject.BroadcastMessage(getItem(o[2]).name + "_UseInv");
                            resetSelected();
                        }
                        else
                        {
                            resetSelected();
                        }
                    }
                    else if (o[0] == 9) //use
                    {
                        // Use with a hovered item and no selection sends nothing and keeps the
                        // selection, as in the main handler.
                        if (o[2] != -1 && o[1] == -1) //inventory item without command
                        {
                            //nothing happens here
                        }
                        else if (o[2] != -1) //item in inventory was targeted
                        {
                            int objectType = 4;
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("Unhandled");
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[5] == 1) //object targeted
                        {
                            int objectType = 3;
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("Unhandled");
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[4] == 1) //hotspot targeted
                        {
                            resetSelected();
                        }
                        else if (o[3] != -1 && o[6] == 1) //character targeted
                        {
                            int objectType = 2;
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", o[0]);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                            GBV._GBV._rm.getCurrentRoom().BroadcastMessage("Unhandled");
                            resetSelected();
                        }
                        else
                        {
                            resetSelected();
                        }
                    }
                    else if (o[0] == -1 && o[1] != -1 && o[2] == -1 && o[5] == 1) //custom command on object
                    {
                        int objectType = 3;
                        int theAction = RoomScriptBase.USE;
                        GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", theAction);
                        GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                        GBV._GBV._rm.getCurrentRoom().BroadcastMessage("UseInvO", o[3]);
                        resetSelected();
                    }
                    else if (o[0] == -1 && o[1] != -1 && o[3] != -1 && o[4] == 1) //custom command on hotspot
                    {
                        int objectType = 1;
                        int theAction = RoomScriptBase.USE;
                        GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ActionType", theAction);
                        GBV._GBV._rm.getCurrentRoom().BroadcastMessage("ObjectType", objectType);
                        GBV._GBV._rm.getCurrentRoom().BroadcastMessage("UseInvH", o[3]);
                        resetSelected();
                    }
                    else if (o[0] == -1 && o[1] != -1 && o[3] != -1 && o[6] == 1) //custom command in character
                    {
                        int objectType = 2;
                        int theAction = RoomScriptBase.USE;
                        GBV._GBV.gameObject.BroadcastMessage("ActionType", theAction);
                        GBV._GBV.gameObject.BroadcastMessage("ObjectType", objectType);
                        GBV._GBV.gameObject.BroadcastMessage(getCharacter(o[3]).name + "_UseInv");
                        resetSelected();
                    }
                    else
                    {
                        resetSelected();
                    }
                }
            }

            // Clears a click that dispatch left set (only walk-to keeps it), so clicked() reads z
            // 0 afterwards.
            if (clicked().z > 0)
            {
                EmptyClicked();
            }

            // Polled on frames with no click; this is still inside the cursorEnabled block.
            if (!_clicked && !_clickedButton2 && !_clickedButton3)
            {
                inputGained = _input.checkInput();
                if (inputGained) {_input.handleInput();}
            }
            else
                inputGained = false;
        }
    }

	/// <summary>
	/// Returns the flipped world coordinates. z holds whatever the last clicked() or
	/// clickedButton3() call wrote, 1 for a hit and 0 otherwise.
	/// </summary>
	public static Vector3 getMousePos()
	{
		// Returns the struct value, so callers cannot change the stored position through it.
		return _realMouseCoords;
	}
	
	/// <summary>
	/// One-shot read: it returns the last command set through setInputCommand only while
	/// inputGained is true, and clears the flag. A second call, or a call on a frame with no input,
	/// gets an empty string.
	/// </summary>
	public static string getInputCommand()
	{
		// inputGained is also overwritten by every poll in the handlers, so an unread command is
		// dropped on the next polled frame that has no input.
		if(inputGained)
		{
			inputGained = false;
			return inputCommand;
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Stores the text that getInputCommand will hand out. The command is only delivered while
	/// inputGained is set.
	/// </summary>
	public static void setInputCommand(string com)
	{
		inputCommand = com;
	}
	
	/// <summary>
	/// Tests the latest primary world click against the world view: x within 160 on either side of
	/// the camera, and flipped y in [0, 144). Example: camera x 480 accepts x in [320, 640). The
	/// result is written into the static z, so getMousePos sees it too. _clicked is not cleared, so
	/// repeated calls in a frame agree.
	/// </summary>
	public static Vector3 clicked()
	{
		// Both bounds are half-open, so x at camera + 160 or y at 144 counts as outside.
		if(_clicked && _realMouseCoords.x >= Camera.main.transform.position.x - 160 && _realMouseCoords.x < (Camera.main.transform.position.x + 160) && _realMouseCoords.y >= 0 && _realMouseCoords.y < 144)
		{
			_realMouseCoords = new Vector3(_realMouseCoords.x, _realMouseCoords.y, 1);
		}
		else
		{
			_realMouseCoords = new Vector3(_realMouseCoords.x, _realMouseCoords.y, 0);
		}
		
        return _realMouseCoords;
    }

    /// <summary>
    /// Tests the latest primary press against the strip x in [0, _roomBorderX) and flipped y in
    /// [133, 220). This strip overlaps the world view for y 133 to 143. The flag is consumed, so
    /// only the first call in a frame can return z 1.
    /// </summary>
    public static Vector3 clickedButton3()
    {
        if (_clickedButton3 && _realMouseCoords.x >= 0 && _realMouseCoords.x < _roomBorderX && _realMouseCoords.y >= 133 && _realMouseCoords.y < (133 + 87))
        {
            _realMouseCoords = new Vector3(_realMouseCoords.x, _realMouseCoords.y, 1);
        }
        else
        {
            _realMouseCoords = new Vector3(_realMouseCoords.x, _realMouseCoords.y, 0);
        }

        // Consuming the flag means that a second reader in the same frame gets z 0.
        _clickedButton3 = false;

        return _realMouseCoords;
    }

    //handles the "walk to" text when hovering over things
    private int[] handleSay()
    {
        // Builds the action line in saying, plus the shorter secondary line used on mobile and for
        // secondary clicks, and returns the eight-element target array or null. It first runs the
        // click-highlight timer, then returns null while scripts are queued. Otherwise it
        // describes a selected item with its target, a hovered inventory item, a hovered command,
        // or a world target found by checkHotspots, in that priority.
        int act = -1;
        int target = -1;
        int hoveredItemId = -1;
        int pHotspot = -1;
        int pObject = -1;
        int selectedItemId = -1;
        int pCharacter = -1;
        int pAction = -1;
        bool highlight = false;
        bool sayDefault = false;
        bool highlightTimerRunning = false;

        // Saved so that the line can be frozen at the clicked text while the highlight timer runs.
        string saved = saying;

        // Fetched once from the Gui's UI font object.
        if (_font == null)
        {
            _font = GBV._GBV._gui._fontUI.GetComponent<exSpriteFont>();
        }

        //handle command highlight
        if (MainMenuController.instance.isMobileDevice)
        {
            // highlightTimer: -1 means idle, -2 means armed by a click, and a positive value is
            // the remaining highlight time in seconds. Mobile arms on release and desktop on
            // press, matching the click handling.
            if (Input.GetButtonUp("Mouse0") || Input.GetButtonUp("Mouse1"))
            {
                // Mobile arms the highlight on release, matching its click handling. Arming always
                // shows the normal colour first.
                highlightTimer = -2;
                _font.topColor = actionColor;
                _font.botColor = actionColor;
            }
        }
        else
        {
            // Desktop arms the highlight on press of either button.
            if (Input.GetButtonDown("Mouse0") || Input.GetButtonDown("Mouse1"))
            {
                highlightTimer = -2;
                _font.topColor = actionColor;
                _font.botColor = actionColor;
            }
        }
        // An armed click (-2) becomes a 0.15 s highlight once the player character is moving. This
        // covers clicks on empty ground, which never reach the array return below.
        if (GBV.cEgo.Moving) //if fester is walking
        {
            if (highlightTimer < -1)
            {
                highlightTimer = 0.15f;
                _font.topColor = actionColorHighlight;
                _font.botColor = actionColorHighlight;
            }
        }
        // Counts the highlight down. Example at 60 fps: 0.15 s lasts about 9 frames, after which
        // the timer idles at -1 with the normal colour.
        if (highlightTimer >= 0)
        {
            highlightTimer -= Time.deltaTime;
            if (highlightTimer <= 0)
            {
                highlightTimer = -1;
                _font.topColor = actionColor;
                _font.botColor = actionColor;
            }
            else
            {
                _font.topColor = actionColorHighlight;
                _font.botColor = actionColorHighlight;
                // Later this frame, saying is restored to the saved text, so the line keeps
                // showing the clicked command during the highlight.
                highlightTimerRunning = true;
            }
        }
        // A release of either button skips this check, so the release frame builds normal text and
        // can dispatch even while scripts are queued.
        if (!Input.GetButtonUp("Mouse0") && !Input.GetButtonUp("Mouse1")) //if player is not set to walk to
            if (ScriptManager._sm.scriptQueue.Count != 0) //if a script is running or if the action line is hidden
            {
                _font.topColor = actionColorHighlight;
                _font.botColor = actionColorHighlight;
                // While scripts are queued, only the cursor shape follows the pointer. No text is
                // built and null is returned, so no click is dispatched.
                object[] hoveredTarget = checkHotspots();
                if (hoveredTarget != null)
                {
                    if (!MainMenuController.instance.isMobileDevice)
                    {
                        // checkHotspots entry 3 holds the desktop appearance and entry 4 the
                        // mobile appearance.
                        SetAppearance((Appearance)hoveredTarget[3]);
                    }
                    else
                    {
                        SetMobileAppearance((MobileAppearance)hoveredTarget[4]);
                    }
                }
                else
                {
                    if (!MainMenuController.instance.isMobileDevice)
                    {
                        SetAppearance(Appearance.DEFAULT_CURSOR);
                    }
                    else
                    {
                        SetMobileAppearance(MobileAppearance.DEFAULT_CURSOR);
                    }
                }
                // Returning null makes every handler skip target dispatch for this frame.
                return null;
            }
        // highlightTimer stays at -1 while walking, so that one click gives only one highlight.
        if (highlightTimer < 0)
        {
            // Re-arms only while the player character is standing still. The existing comment
            // above gives the reason.
            if (!GBV.cEgo.Moving)
            {
                highlightTimer = -2;
            }

            // Any frame without a running highlight shows the normal colour.
            _font.topColor = actionColor;
            _font.botColor = actionColor;
        }
        //end

		if(_gui._selectedItem != null) //command + selected
		{
			// The Gui has a selected item, so the line reads "<command> <selected item> <join
			// word> <target>". The secondary mode is set to 0, which is why a secondary click on
			// such a line dispatches a walk.
			selectedItemId = _gui._selectedItem.ID;
			pAction = 0;
			// Only Give and Use have a join word. Other commands leave it empty, which gives two
			// spaces in a row, as in "Look at Key  Door".
			string joinWord = string.Empty;
			if(_gui._command.name == "Give")
			{
				joinWord = "to";
			}
			else if(_gui._command.name == "Use")
			{
				joinWord = "with";
			}
			if(_gui._hoverItem != null)
			{
				// Items are compared by description, not ID. Hovering the selected item itself
				// gives no target and no highlight, and that line uses the command's name rather
				// than its command text.
				if(_gui._selectedItem.description != _gui._hoverItem.description)
				{
					// Example: Use with the Key selected over the Rope gives "Use Key with Rope".
					// act is the command mode, and both item IDs go into the array.
					saying = _gui._command.command + " " + _gui._selectedItem.description + " " + joinWord + " " + _gui._hoverItem.description;
					hoveredItemId = _gui._hoverItem.ID; // ID
					act = _gui._command.mode;
					highlight = true;
				}
				else
				{
					saying = _gui._command.name + " " + _gui._selectedItem.description + " " + joinWord;
				}
				sayDefault = true;
			}
			else if(_gui._hoverCommand != null)
			{
				// Hovering a command button shows the partial phrase only; nothing is targeted.
				saying = _gui._command.command + " " + _gui._selectedItem.description + " " + joinWord;
				sayDefault = true;
			}
			else
			{
				object[] inSpot = checkHotspots();
				if(inSpot != null)
				{
					string saySomething = (string)inSpot[0];
					// Any suffix after '>' is dropped from the description; secondary commands are
					// not decoded in this branch.
					if(saySomething.Contains(">"))
					{
						saySomething = saySomething.Remove(saySomething.IndexOf('>'));
					}
					saying = _gui._command.command + " " + _gui._selectedItem.description + " " + joinWord + " " + saySomething;

					// At most one of the three target flags is set, because the type string
					// matches only one of them.
					if(((string)inSpot[2]).Equals("hotspot"))
					{
						pHotspot = 1;
					}
					else if(((string)inSpot[2]).Equals("character"))
					{
						pCharacter = 1;
					}
					else if(((string)inSpot[2]).Equals("object"))
					{
						pObject = 1;
					}
					
					// act stays -1 here. The mode -1 "custom command" branches in the handlers
					// rely on that value to recognise a selected item applied to a world target.
					target = (int)inSpot[1];
					highlight = true;
					sayDefault = false;
				}
				else
				{
					sayDefault = true;
					saying = _gui._command.command + " " + _gui._selectedItem.description + " " + joinWord;
				}
			}
		}
		else
		{
			if(_gui._hoverItem != null)  //command + item
			{
                // A hovered inventory item with no selection. Walk to is turned into a look at the
                // item, which is highlighted as the secondary command. In room 11 nothing is set,
                // so no array is returned.
                if (_gui._command.command == "Walk to")
                {
                    if (RoomManager.ActiveRoom != 11)
                    {
                        saying = UnityEngine.GameObject.Find("LookAt").GetComponent<CommandItem>().command + " " + _gui._hoverItem.description;     //Look at + item (the look at thing is to get "look at item" instad of "walk to item" because it is so fast
                        hoveredItemId = _gui._hoverItem.ID;
                        highlight = true;
                        // act and pAction are both 1 here, and 1 is the mode the handlers dispatch
                        // as look at.
                        act = 1;
                        pAction = 1;
                        // Mobile shows and dispatches this secondary line.
                        secondarySay = "Look at " + _gui._hoverItem.description;
                        lastCommandHighlighted = true;
                        // Highlights the Look at button so the player sees which command a click
                        // will run.
                        _gui.highlightCommand("Look at");
                    }
                }
                else if (_gui._command.command == "Pick up")
                {
                    // Pick up leaves saying unchanged but still targets the item, so the line
                    // keeps showing the previous text.
                    hoveredItemId = _gui._hoverItem.ID;
                    highlight = true;
                    act = _gui._command.mode;
                    lastCommandHighlighted = true;
                }
                else
                {
                    // Any other command reads "<command> <item>" and targets the item with that
                    // command's mode.
                    saying = _gui._command.command + " " + _gui._hoverItem.description;
                    highlight = true;
                    act = _gui._command.mode;
                    hoveredItemId = _gui._hoverItem.ID;
                    lastCommandHighlighted = true;
                    sayDefault = true;
                }
			}
			else if(_gui._hoverCommand != null)  //command
			{
				// Hovering a command button shows just that command's text.
				saying = _gui._command.command;
				sayDefault = true;
			}
			else
			{
				// No Gui element is hovered, so the world under the pointer is tested. A hit sets
				// the target type flag, updates the cursor shape and builds the line, together
				// with a secondary command.
				object[] inSpot = checkHotspots();
				if(inSpot != null)
				{
					if(((string)inSpot[2]).Equals("hotspot"))
					{
						pHotspot = 1;
					}
					else if(((string)inSpot[2]).Equals("character"))
					{
						pCharacter = 1;
					}
					else if(((string)inSpot[2]).Equals("object"))
					{
						pObject = 1;
					}

                    // Desktop uses the sprite animation appearance and mobile uses the texture
                    // appearance.
                    if (!MainMenuController.instance.isMobileDevice)
					{
						SetAppearance((Appearance)inSpot[3]);
					}
                    else
                    {
                        SetMobileAppearance((MobileAppearance)inSpot[4]);
                    }
					
					// Descriptions may carry a suffix after '>' that names the secondary command.
					// At least one character must follow '>', because the character at index + 1
					// is read.
					string saySomething = (string)inSpot[0];
					string secondaryCommand = string.Empty;
					//check if the inner text has a or for example text "look>close"
					if(saySomething.Contains(">"))
					{
						int index = saySomething.IndexOf('>');
						
						// Suffix letters: 'o' gives Open, 'l' Look at and 't' Talk to. 'c' gives
						// Close on desktop and Walk to on mobile. 'w' gives Walk to on mobile, and
						// on desktop a choice by target type. Any other letter gives no secondary
						// command.
						if(saySomething[index+1] == 'o')
						{
							secondaryCommand = "Open";   
						}
						else if(saySomething[index+1] == 'l')
						{
							secondaryCommand = "Look at";  
						}
						else if(saySomething[index+1] == 'c')
						{
                            // On mobile Close is replaced by Walk to, which takes the walk path
                            // below.
                            if (MainMenuController.instance.isMobileDevice)
                            {
                                secondaryCommand = "Walk to";
                            }
                            else
                            {
                                secondaryCommand = "Close";
                            }
						}
						else if(saySomething[index+1] == 't')
						{
							secondaryCommand = "Talk to";  
                        }
                        else if (saySomething[index + 1] == 'w')
						{
                            // On desktop 'w' chooses by target type: Look at for hotspots and
                            // objects, Talk to for characters.
                            if (MainMenuController.instance.isMobileDevice)
                            {
                                secondaryCommand = "Walk to";
                            }
                            else
                            {
                                if (pHotspot == 1)
                                {
                                    secondaryCommand = "Look at";
                                }
                                else if (pCharacter == 1)
                                {
                                    secondaryCommand = "Talk to";
                                }
                                else if (pObject == 1)
                                {
                                    secondaryCommand = "Look at";
                                }
                            }
						}
						//modify text to not getting ">"
						saySomething = saySomething.Remove(index);
						// Marks that a secondary command may be highlighted, so the highlight can
						// be reset once when the pointer leaves.
						lastCommandHighlighted = true;
					}
					//If the command is "Walk to" and no command was highlighted then the action line will say "Look at" or another highlighted command
					else if(_gui._command.command == "Walk to")
					{
						// With no suffix and Walk to selected, the secondary command depends on
						// the target type, the same as the 'w' suffix on desktop.
						if(pHotspot == 1)
						{
							secondaryCommand = "Look at";
						}
						else if(pCharacter == 1)
						{
							secondaryCommand = "Talk to";
						}
						else if(pObject == 1)
						{
							secondaryCommand = "Look at";
						}
					}
					//this just resets the command if another command was highlighted last frame
					if(lastCommandHighlighted == true && secondaryCommand == string.Empty)
					{
						// With no secondary command this frame but one highlighted before, the Gui
						// highlighting is reset exactly once.
						lastCommandHighlighted = false;
						_gui.resetHighlighting();
					}
					
					//writing the action line now
					saying = _gui._command.command + " " + saySomething;
					// The primary command is always the Gui's current command, whatever the
					// secondary one is.
					act = _gui._command.mode;
					// A secondary command other than Walk to is highlighted, and its mode and text
					// become the secondary ones. Example: a character with Walk to selected gives
					// pAction equal to Talk to's mode and the text "Talk to <name>".
					if(secondaryCommand != string.Empty && secondaryCommand != "Walk to")
					{
						_gui.highlightCommand(secondaryCommand);
						pAction = _gui.getCommand(secondaryCommand).mode;
						secondarySay = _gui.getCommand(secondaryCommand).command + " " + saySomething;
					}
					else
					{
						// Otherwise the secondary action is a walk (mode 0) to the target.
						pAction = 0;
						secondarySay = "Walk to " + saySomething;
					}
					// The target ID comes from checkHotspots: a character Id, an object Id or a
					// HotspotID.
					target = (int)inSpot[1];
					highlight = true;
					sayDefault = false;
				}
				else
				{
					// Nothing is under the pointer. With no close-up the cursor shape resets. With
					// a close-up open, the shape resets only over the GUI bar; elsewhere
					// Room22CheckHotSpot has already set it, and the line says "Exit".
					bool insideArea = false;
					if(!GBV._GBV._rm.inventoryCloseUpOpen)
					{
                        if (!MainMenuController.instance.isMobileDevice)
                        {
                            SetAppearance(Appearance.DEFAULT_CURSOR);
                        }
                        else
                        {
                            SetMobileAppearance(MobileAppearance.DEFAULT_CURSOR);
                        }
					}
					//since there are no hotspots here, we do not need default appearance - as it was handled when checking input (this is for inventory)
					//this is because this script handled the default cursor when no hotspot is presented here
					else if(IsCursorInsideGui())
					{
						// Over the GUI bar in a close-up the normal cursor shape returns.
						if(!MainMenuController.instance.isMobileDevice)
						{
							SetAppearance(Appearance.DEFAULT_CURSOR);
						}
						else
						{
							SetMobileAppearance(MobileAppearance.DEFAULT_CURSOR);
						}
					}
					else
					{
						// Outside the close-up's objects and outside the bar, a click closes the
						// close-up, so the line reads Exit.
						insideArea = true;
					}
					// Guards the null case that GameObject.Find can leave behind, although callers
					// only run this after _gui was found.
					if(_gui != null && _gui._command != null)
					{
						if(!insideArea)
                        {
                            saying = _gui._command.command;
                        }
                        else
                        {
                            // Forcing EMPTY_CURSOR locks the mobile cursor against later
                            // appearance changes until a touch or the dispatch code releases the
                            // lock.
                            saying = "Exit";
                            ForceMobileAppearance(MobileAppearance.EMPTY_CURSOR);
                        }
					}
					
					sayDefault = true;
				}
			}
			// Lines without a target clear any command highlighting.
			if(sayDefault == true)
			{
				// This runs only in the no-selection path; the selected-item path never resets
				// highlighting here.
				_gui.resetHighlighting();
			}	
		}
		
		//force the old saying if script is running
		if(highlightTimerRunning)
		{
			// While the click highlight runs, the text built above is discarded in favour of last
			// frame's text.
			saying = saved;
		}

		if(highlight)
		{
			// Array layout as described where the handlers call handleSay. Entries that were never
			// set stay -1.
			int[] returnInt = new int[8];
			returnInt[0] = act;
			returnInt[1] = selectedItemId;
			returnInt[2] = hoveredItemId;
			returnInt[3] = target;
			returnInt[4] = pHotspot;
			returnInt[5] = pObject;
			returnInt[6] = pCharacter;
			returnInt[7] = pAction;

            //check if the command line highlightTimer is set
            if (MainMenuController.instance.isMobileDevice)
            {
                // On a click with a target, the 0.15 s highlight starts on the same frame, without
                // waiting for the player character to move.
                if (Input.GetButtonUp("Mouse0") || Input.GetButtonUp("Mouse1"))
                {
                    // Positive values count down in the timer block at the top on later frames.
                    highlightTimer = 0.15f;
                    _font.topColor = actionColorHighlight;
                    _font.botColor = actionColorHighlight;
                }
            }
            else
            {
                if (Input.GetButtonDown("Mouse0") || Input.GetButtonDown("Mouse1"))
                {
                    highlightTimer = 0.15f;
                    _font.topColor = actionColorHighlight;
                    _font.botColor = actionColorHighlight;
                }
            }

            if (MainMenuController.instance.isMobileDevice)
            {
                // On mobile the secondary line copies saying unless saying is a walk with a
                // target. Example: "Walk to Door" keeps the secondary text chosen above, while
                // "Look at Door" or a bare "Walk to" replaces it.
                if (!saying.Contains("Walk") || saying == "Walk to")
                {
                    secondarySay = saying;
                }
            }

			return returnInt;
		}

        //UPDATERS
        if (MainMenuController.instance.isMobileDevice)
        {
            // The same mobile copy rule applies when nothing is targeted.
            if (!saying.Contains("Walk") || saying == "Walk to")
            {
                secondarySay = saying;
            }
        }
		// null means that no click is dispatched this frame.
		return null;
	}
	
	/// <summary>
	/// Finds what is under the cursor's world transform and returns a five-element array:
	/// description, ID, type string ("character", "object" or "hotspot"), desktop Appearance and
	/// MobileAppearance. Characters are tested first, then objects, then the current room's
	/// hotspots. While the close-up is open only its objects are tested, through
	/// Room22CheckHotSpot.
	/// </summary>
	private object[] checkHotspots()
	{
		// Tag searches return active objects only. They run again on every call, which means
		// several times per frame.
		GameObject[] chars = GameObject.FindGameObjectsWithTag("character");
		GameObject[] objs = GameObject.FindGameObjectsWithTag("object");
		// GetComponentsInChildren without arguments skips inactive children.
		Hotspot[] hotSpots = GBV._GBV._rm.getCurrentRoom().GetComponentsInChildren<Hotspot>();
		// The same array is filled by whichever kind of target matches first.
		object[] things = new object[5];
		
		// Uses the transform rather than _realMouseCoords. On mobile the transform stays at the
		// last touch point after release, and the Vector3 z is dropped.
		Vector2 realCoords = transform.position;
		// Truncation toward zero, so -0.5 becomes 0 and 3.9 becomes 3.
		realCoords.x = (int)realCoords.x;
		realCoords.y = (int)realCoords.y;
		
		// The close-up case is handled separately below.
		if(!GBV._GBV._rm.inventoryCloseUpOpen)
		{
			for(int i = 0; i<chars.Length; i++)
			{
				// The first character in search order that is under the pointer and on the
				// CHARACTER render layer wins.
				if(chars[i].activeInHierarchy && chars[i].GetComponent<Character>().mouseOver(realCoords) && chars[i].GetComponent<Character>()._renderLayer == RenderLayer.CHARACTER)
				{
					things[0] = chars[i].GetComponent<Character>().RealName;
					things[1] = chars[i].GetComponent<Character>().Id;  
					things[2] = "character"; //ObjectType
                    // Characters always use the default desktop cursor; only the mobile appearance
                    // comes from the character.
                    things[3] = Appearance.DEFAULT_CURSOR; //Cursor Appearance
                    things[4] = chars[i].GetComponent<Character>().mobileCursorAppearance; //Mobile Cursor Appearance
					return things; //character signal
				}
			}

            ////////////////////////////////////////////////////////////////////////////
            /////////////////////////OBJECT SELECTION///////////////////////////////////
            ////////////////////////////////////////////////////////////////////////////
            int outputBaseLine = 0;
            // Objects are picked by depth rather than order: the highest Baseline under the
            // pointer wins.
            int objectID = -1;
            for (int i = 0; i < objs.Length; i++)
		    {
                // Because of >=, the later object in the array wins a tie, and an object with a
                // negative Baseline is never chosen, since the comparison starts at 0.
                if (objs[i].activeInHierarchy && objs[i].GetComponent<Object_o>().mouseOver(realCoords) && objs[i].GetComponent<Object_o>()._renderLayer == RenderLayer.OBJECT && objs[i].GetComponent<Object_o>().Baseline >= outputBaseLine)
			    {
                    objectID = i;
                    outputBaseLine = objs[i].GetComponent<Object_o>().Baseline;
                }
            }

            // An object hit returns before hotspots are tested, so objects take priority over
            // hotspots.
            if (objectID != -1)
            {
                things[0] = objs[objectID].GetComponent<Object_o>().Description;
                things[1] = objs[objectID].GetComponent<Object_o>().Id;
                things[2] = "object";
                things[3] = objs[objectID].GetComponent<Object_o>().cursorAppearance; //Cursor Appearance
                things[4] = objs[objectID].GetComponent<Object_o>().mobileCursorAppearance; //Mobile Cursor Appearance

                //right arrow default if viaMeye is overlapping
                if (RoomManager.ActiveRoom == 13 || RoomManager.ActiveRoom == 14)
                {
                    // In rooms 13 and 14, visible object 1 over hotspot 1 shows right arrows in
                    // place of the object's own cursor.
                    if (((int)things[1]) == 1 && objs[objectID].GetComponent<Object_o>().Visible) // check for viaMeye doorbell
                    {
                        for (int i = 0; i < hotSpots.Length; i++)
                        {
                            // Loops over every hotspot; a hit only changes the appearance entries,
                            // and the object is still returned.
                            if (hotSpots[i].HotspotID == 1 && hotSpots[i].mouseOver(realCoords))
                            {
                                things[3] = Appearance.ARROW_RIGHT; //Cursor Appearance
                                things[4] = MobileAppearance.ARROW_RIGHT; //Mobile Cursor Appearance
                            }
                        }
                    }
                }

                // The object's description and ID are kept even when the arrows are substituted.
                return things;
            }

            // Hotspots are tested last, and the first one in component order under the pointer
            // wins.
            for (int i = 0; i < hotSpots.Length; i++)
            {
                if (hotSpots[i].mouseOver(realCoords))
                {
                    things[0] = hotSpots[i].Description;
                    things[1] = hotSpots[i].HotspotID;
                    things[2] = "hotspot"; //ObjectType
                    things[3] = hotSpots[i].cursorAppearance; //Cursor Appearance
                    things[4] = hotSpots[i].mobileCursorAppearance; //Mobile Cursor Appearance
                    return things; //hotspot signal
                }
            }
		}
		else
		{
            // The close-up replaces the whole world search.
            return Room22CheckHotSpot();
		}
		// Nothing under the pointer; handleSay then treats the line as untargeted.
		return null;
	}

    /// <summary>
    /// Hit test for the open inventory close-up. Among clickable close-up objects on the OBJECT
    /// layer under the pointer, the one with the highest Baseline is returned. On desktop a miss
    /// shows the GET_INSIDE cursor and returns null.
    /// </summary>
    private object[] Room22CheckHotSpot()
    {
        // Searches only under the close-up object, so room characters and hotspots are ignored
        // while it is open.
        Object_o[] closeUpObjects = GBV._GBV._rm._inventoryCloseUp.GetComponentsInChildren<Object_o>();
        object[] things = new object[5];
        int baseline, objectIndex;
        // Starting at int.MinValue lets any Baseline, including a negative one, be chosen.
        baseline = int.MinValue;
        objectIndex = 0;

        bool objectFound = false;
        for (int i = 0; i < closeUpObjects.Length; i++)
        {
            // Uses mouseOver22 with the untruncated transform position, unlike checkHotspots.
            if (closeUpObjects[i].Clickable && closeUpObjects[i].mouseOver22(transform.position) && closeUpObjects[i]._renderLayer == RenderLayer.OBJECT)
            {
                objectFound = true;
                // Strictly greater, so the earliest object wins a tie, unlike the object search in
                // checkHotspots.
                if (baseline < closeUpObjects[i].Baseline)
                {
                    baseline = closeUpObjects[i].Baseline;
                    objectIndex = i;
                }
            }
        }

        if (objectFound)
        {
            things[0] = closeUpObjects[objectIndex].Description;
            things[1] = closeUpObjects[objectIndex].Id;
            things[2] = "object";
            // Close-up objects always use the default desktop cursor.
            things[3] = Appearance.DEFAULT_CURSOR;
            things[4] = closeUpObjects[objectIndex].mobileCursorAppearance;
            return things;
        }

        // On a miss, the desktop cursor changes shape here. handleSay resets it to default only
        // over the GUI bar.
        if (!MainMenuController.instance.isMobileDevice)
        {
            SetAppearance(Appearance.GET_INSIDE);
        }
        // A null return makes handleSay show "Exit" outside the bar.
        return null;
    }

    /// <summary>
    /// Requests that the action line be emptied. Only MapRoomUpdateCall consumes the request, so
    /// elsewhere it stays pending until room 11 runs.
    /// </summary>
    public static void clearSay()
    {
        clearSayNow = true;
    }
	
	/// <summary>
	/// Searches the "Characters" object's active children on every call and returns the first one
	/// with a matching Id, or null when none matches.
	/// </summary>
	public static Character getCharacter(int i) // get the character by ID
	{
		// GameObject.Find is run on every lookup.
		Character[] chars = GameObject.Find("Characters").GetComponentsInChildren<Character>();
		
		foreach(Character c in chars)
		{
			if(c.Id == i)
				return c;
		}
		
		return null;
	}
	
	/// <summary>
	/// Searches the "Items" object's active children on every call and returns the first Item with
	/// a matching ID, or null when none matches.
	/// </summary>
	public static Item getItem(int i) // get the item by ID
	{
		Item[] items = GameObject.Find("Items").GetComponentsInChildren<Item>();
		
		foreach(Item item in items)
		{
			if(item.ID == i)
				return item;
		}
		return null;
	}
	
	/// <summary>
	/// Clears the primary world click, so clicked() reports z 0 for the rest of the frame.
	/// </summary>
	public static void EmptyClicked()
	{
		_clicked = false;
	}

    //SET MOBILE CURSOR APPEARANCE
    public void SetMobileAppearance(MobileAppearance newMobileAppearance)
    {
        // Ignores ARROW_UPRIGHT, repeats of the current appearance, and every request while
        // forceMobileCursor is set. DEFAULT_CURSOR switches the sprite into fade mode; every other
        // appearance uses the pulse.
        if (newMobileAppearance == MobileAppearance.ARROW_UPRIGHT || newMobileAppearance == currentMobileAppearance || forceMobileCursor)
        {
            return;
        }

        // Fade mode changes both the growth formula and the alpha decay in MobileMousePositioner.
        if (newMobileAppearance == MobileAppearance.DEFAULT_CURSOR)
        {
            fadingMobileCursor = true;
        }
        else
        {
            fadingMobileCursor = false;
        }

        // The enum value is also stored as currentMobileSprite, which clears the -1 half-height
        // mode set by ForceMobileTexture.
        int newAppearance = (int)newMobileAppearance;
        currentMobileAppearance = newMobileAppearance;
        currentMobileSprite = newAppearance;

        // Sets the texture offset to (1, 1), replacing the (-0.2, -0.2) offset that
        // ForceMobileTexture uses.
        myMobileCursor.material.SetTextureOffset("_MainTex", new Vector2(1f, 1f));
        // The array must contain the enum's index; otherwise the lookup throws.
        myMobileCursor.material.mainTexture = mobileCursorTextures[newAppearance];
    }

    //FORCE MOBILE CURSOR APPEARANCE
    public void ForceMobileAppearance(MobileAppearance newMobileAppearance)
    {
        // Unlocks, applies the appearance through the normal guards, then locks. If the appearance
        // is already current, nothing visible changes, but the lock still takes effect.
        forceMobileCursor = false;
        SetMobileAppearance(newMobileAppearance);
        // The lock stays until the visibility and dispatch rules in this class clear it, or
        // another force call replaces it.
        forceMobileCursor = true;
    }

    //SET NEW TEXTURE TO MY MOBILE CURSOR
    public void ForceMobileTexture(Texture newTexture)
    {
        // Shows an arbitrary texture on the mobile cursor and locks it there. The texture is not
        // one of mobileCursorTextures, so currentMobileAppearance is left unchanged.
        forceMobileCursor = false;
        fadingMobileCursor = false;
        // -1 makes MobileMousePositioner halve the sprite's y and z scale, and fade mode is
        // switched off so the pulse formula is used.
        currentMobileSprite = -1;

        // A (-0.2, -0.2) offset, where SetMobileAppearance uses (1, 1).
        myMobileCursor.material.SetTextureOffset("_MainTex", new Vector2(-0.2f, -0.2f));
        myMobileCursor.material.mainTexture = newTexture;

        // Locked last, so no appearance request can replace this texture until the lock is
        // cleared.
        forceMobileCursor = true;
    }

    //SET CURSOR APPEARANCE
    public void SetAppearance(Appearance newAppearance)
    {
        // Desktop only. It ignores ARROW_UPRIGHT and repeats of the current appearance.
        if (newAppearance == Appearance.ARROW_UPRIGHT || newAppearance == currentAppearance || MainMenuController.instance.isMobileDevice)
        {
            return;
        }

        int theAnimUsed;

        // While dialogs are shown, every request is turned into the default cursor and recorded as
        // such. A later DEFAULT_CURSOR request is then skipped as a repeat.
        if (GBV._GBV._gui != null && GBV._GBV._gui.showingDialogs)
        {
            theAnimUsed = (int)Appearance.DEFAULT_CURSOR;
            currentAppearance = Appearance.DEFAULT_CURSOR;
        }
        else
        {
            theAnimUsed = (int)newAppearance;
            currentAppearance = newAppearance;
        }

        // The int value of the enum selects the animation loop on the cursor sprite.
        mySprite.SetAnimationLoopID(theAnimUsed);
    }
}
