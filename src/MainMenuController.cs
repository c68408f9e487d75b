/*
 * Runs the game's title screen and pause menu as one MonoBehaviour that draws with immediate-mode
 * GUI inside a fixed 320x200 virtual frame scaled to the screen. Each screen is a string key in
 * menuState. ChangeMenuState records a target, Update slides the outgoing panel by moving
 * MASTER_X/MASTER_Y toward TARGET_MASTER_X/Y, and StateChanged then swaps the screen and places
 * the new panel off-screen so it eases back to zero. OnGUI draws only the active screen, hit-tests
 * each button and acts on mouse release, with mouseNotPressed debouncing every action. Settings
 * are edited in the tempOption copy and written to the IOManager settings XML only when confirmed,
 * and saveGames/saveNumbers mirror the save files by shared index. Starting or loading goes
 * through the loading screen, which spawns the game camera prefab and deactivates this object
 * until OpenPauseMenu or QuitToMenu brings it back.
 */
using System;
using System.Xml;
using System.Collections;
using UnityEngine;

public class MainMenuController : MonoBehaviour
{
    /// <summary>
    /// On-screen keyboard opened on Android when a save row is released; TextInput reads its text
    /// and its done and wasCanceled flags each frame while editingSaveName is set.
    /// </summary>
    private TouchScreenKeyboard keyboard;
    #region Inspector
    /// <summary>
    /// Overwritten in Awake: true only on iPhone or Android. It switches the Main and Options
    /// layouts, keeps the drawn cursor hidden and changes how NextTutorial pages.
    /// </summary>
    public bool isMobileDevice;
    public Texture backgroundTexture;
    public Texture blackPixel;
    public Texture whitePixel;
    public Texture publisherLogo;
    public Texture developerLogo;

    /// <summary>
    /// Atlas of button backgrounds and panels in gridSize cells. Rows are counted down from the
    /// top, so row n sits at buttons.height - gridSize * n, because texture coordinates start at
    /// the bottom edge.
    /// </summary>
    public Texture buttons;
    /// <summary>
    /// Atlas of captions and labels painted over the backgrounds; ButtonGraphics and DrawLabel
    /// choose cells from it by button or label name.
    /// </summary>
    public Texture buttonTexts;
    /// <summary>
    /// Atlas of tutorial pages, each 9 by 5 grid cells, stacked in columns that DrawTutorial
    /// indexes by tutorialState.
    /// </summary>
    public Texture tutorialTexts;
    public Texture loadingTexture;
    public Texture menuCursor;
    /// <summary>
    /// Painted by DrawBoxes over the margins outside the 320x200 frame.
    /// </summary>
    public Texture boxPixel;
    public Texture cloudTexture;
    #endregion

    #region More
    /// <summary>
    /// Offset in virtual units of the whole active panel. During a change the pair moves toward
    /// TARGET_MASTER_X/Y at 1000 units per second; after StateChanged it is set off-screen and
    /// eases back to zero. Clicks are accepted only once both offsets are zero.
    /// </summary>
    private float MASTER_X, MASTER_Y, TARGET_MASTER_X, TARGET_MASTER_Y;
    #endregion

    #region Privatize
    /// <summary>
    /// gridSize is the atlas cell size in pixels; screenWidth and screenHeight are the virtual
    /// frame every position is written in before GUI.matrix scales it, and screenWidthHalf is its
    /// horizontal centre.
    /// </summary>
    private int gridSize = 32, screenWidth = 320, screenHeight = 200;
    private float screenWidthHalf = 160f;
    /// <summary>
    /// Maps each screen name to a bool. Only one entry is true at a time, kept so by StateChanged
    /// and ForceMain, and OnGUI draws the screen whose entry is true.
    /// </summary>
    private Hashtable menuState;
    private Hashtable menuButtons;

    /// <summary>
    /// Screen now shown. It changes only when a transition finishes, so during a slide it still
    /// names the outgoing screen, which MoveEverything and StateChanged rely on.
    /// </summary>
    private string currentState;
    /// <summary>
    /// Screen left by the last completed change; GoPreviousState and the No button go back to it.
    /// </summary>
    private string previousState;

    /// <summary>
    /// Current tutorial page. NextTutorial advances it and DrawTutorial maps it to an atlas cell;
    /// tutorialAmount - 1 is the last page before the tutorial closes.
    /// </summary>
    private int tutorialState = 1;
    private int tutorialAmount = 8;
    public bool optionHidepause;
    private float timeSinceStart;
    /// <summary>
    /// Seconds accumulated while the left button is up, reset to 0 by accepted actions and by
    /// StateChanged. Actions need more than 0.05, so one press cannot fire twice; setting it to 1
    /// lets the next click through at once.
    /// </summary>
    private float mouseNotPressed = 0f;
    /// <summary>
    /// Pointer in screen pixels with y counted from the top like GUI coordinates; hit tests compare
    /// it with virtual positions multiplied by rx and ry.
    /// </summary>
    private Vector2 mouseAt;

    /// <summary>
    /// Alpha of the black overlay over the background. It moves 4 per second toward 1 when
    /// fadeDirection is true and toward 0 otherwise, so a full fade takes 0.25 seconds.
    /// </summary>
    private float fadeValue;
    private bool fadeDirection;
    /// <summary>
    /// Pixel widths of the four button background sizes in the buttons atlas; ButtonGraphics uses
    /// them for drawing, hit testing and alignment.
    /// </summary>
    private int wideButtonWidth = 113, normalButtonWidth = 97, smallButtonWidth = 55, tinyButtonWidth = 43;

    /// <summary>
    /// First save index shown in the four-row Load and Save lists. Rebuilding sets it to max(0,
    /// count - 4), so six saves start at index 2 and the last four are visible.
    /// </summary>
    private int listIndex;
    bool savedGameExists;
    public GUISkin menuSkin;
    #endregion

    #region GUIStuff
    /// <summary>
    /// Shown unchanged in the About box; the newlines split it into lines.
    /// </summary>
    private string aboutText = 
        "Fester Mudd\n"+
        "Curse of the Gold - Episode 1\n\n"+
        "Version 1.0.0\n\n"+
        "(C) 2013 Contoso Studio.\n"+
        "All rights reserved.\n"+
        "Published by Northwind Interactive.";
    #endregion

    #region Sounds
    /// <summary>
    /// Clips for a normal click, list scroll or toggle, a refused action and going back; PlaySFX
    /// plays them only when sound effects are enabled.
    /// </summary>
    public AudioClip sfxButtonNormal;
    public AudioClip sfxButtonScroll;
    public AudioClip sfxButtonError;
    public AudioClip sfxButtonBack;
    public AudioClip logoAppear;
    #endregion
    #region Sound Private
    /// <summary>
    /// True from an accepted ChangeMenuState until StateChanged; while set, Update moves the panel
    /// toward the target and canClick stays false.
    /// </summary>
    private bool changingState;
    /// <summary>
    /// Pending settings edited on the Options screen: 0 hide pause, 1 music, 2 SFX, 3 cloud, 4
    /// command line on top. StateChanged copies them into the option fields when the change was
    /// made with saveOptions, and resets them from those fields when Options is left without it.
    /// </summary>
    private bool[] tempOption = new bool[5];

    /// <summary>
    /// rx and ry scale the 320x200 virtual frame to the AspectUtility viewport each GUI pass;
    /// native_width and native_height repeat the frame size as floats.
    /// </summary>
    private float rx, ry, native_width = 320f, native_height = 200f;
    /// <summary>
    /// Screen the current or most recent transition leads to. ChangeMenuState ignores a request for
    /// it, so asking for the screen already shown does nothing.
    /// </summary>
    private string theFinalState;

    /// <summary>
    /// Save index parsed from the clicked delete button; the delete dialog shows that save's name
    /// and DeleteSaveGame removes it.
    /// </summary>
    private int deleteID;
    /// <summary>
    /// saveOptions flag of the pending change; when set, StateChanged commits tempOption and writes
    /// the settings file.
    /// </summary>
    private bool saveChanges;

    /// <summary>
    /// Set once the loading screen has called StartGame or LoadGame, so the call happens once per
    /// visit; those methods clear it again when a second pass is needed.
    /// </summary>
    private bool gameStarted;
    /// <summary>
    /// Recomputed by the list drawers on each GUI pass; they disable the scroll buttons and stop
    /// wheel scrolling at the ends of the list.
    /// </summary>
    private bool atBottom, atTop = true;
    /// <summary>
    /// True only when no change is pending and both offsets are zero; buttons, ESC and
    /// ChangeMenuState all check it.
    /// </summary>
    private bool canClick = true;
    
    /// <summary>
    /// Longest save name kept: typed text and names passed to AddNewSave are cut to 17 characters.
    /// </summary>
    int saveNameMaxLength = 17;
    /// <summary>
    /// Text of the save name being edited; the edited row shows it with a trailing underscore as a
    /// caret and GameSaved shows it in a box.
    /// </summary>
    string newSaveName = " -- NEW SAVE -- ";

    /// <summary>
    /// Set on the first frame the wheel axis is nonzero and cleared when it returns to zero, so one
    /// wheel motion scrolls one row.
    /// </summary>
    private bool wheelRegistered;
    
    private AudioListener myAudioListener;
    #endregion

    /// <summary>
    /// Set in Awake by the first instance only; later instances leave it pointing at the first.
    /// </summary>
    public static MainMenuController instance;
    #region Game Status
    bool isGameRunning;
    /// <summary>
    /// Root of the running game, spawned from the Camera prefab by StartGame or LoadGame; teardown
    /// calls MainScript.deleteEverything on it and then destroys it.
    /// </summary>
    GameObject _cam;
    public AudioSource sfxSource;
    /// <summary>
    /// When true OnGUI paints menuCursor at the pointer; the system cursor is hidden on non-mobile
    /// platforms.
    /// </summary>
    bool showMouse;

    /// <summary>
    /// Vertical offset added to most Main buttons; Awake sets it to 0.
    /// </summary>
    float mobilePushY;
    #endregion

    /// <summary>
    /// Dialogue speed factor. It is read from the settings file at start and, when settings are
    /// committed, taken from optionDialogueSpeeds at the chosen setting.
    /// </summary>
    public float textSpeed = 1;
    /// <summary>
    /// True only after a transition into Save or Load completes and false while any panel is
    /// moving; the mouse wheel scrolls the list only while it is set.
    /// </summary>
    private bool inScrollableState;
    
    /// <summary>
    /// Committed settings, loaded by loadNow and written by saveNow.
    /// </summary>
    public bool optionMusic = true, optionSFX = true, optionCloud = true, optionCommandLineAtTop = true;

    /// <summary>
    /// Dialogue speed factors indexed by setting 0 to 4, filled in Awake from 2.75 down to 0.5.
    /// </summary>
    public float[] optionDialogueSpeeds = new float[5];
    /// <summary>
    /// Committed speed setting; tempDialogueSpeedSetting is the pending value that the Options
    /// button cycles through 0 to 4.
    /// </summary>
    public int optionDialogueSpeedSetting = 4;
    private int tempDialogueSpeedSetting = 4;

    #region Dirty
    /// <summary>
    /// When true on iPhone the frame rate is capped at 30 instead of 60; Awake clears it before the
    /// check.
    /// </summary>
    public bool isCrappyDevice;
    /// <summary>
    /// Keeps the logo sound to one play during the splash sequence.
    /// </summary>
    private bool logoSoundPlayed;
    #endregion

    #region iOS


    public bool isIOS;
    /// <summary>
    /// Requests set by the Game Center and cloud buttons; the achievements request is carried out
    /// by the next Update.
    /// </summary>
    bool gonnaCheckAchievements;
    bool gonnaChangeCloudSetting;

    #endregion

    #region Logic Variables
    /// <summary>
    /// Parallel lists: saveGames holds display names and saveNumbers the file numbers as strings at
    /// the same index. Every add and remove touches both, and IOManager calls use the number, not
    /// the index.
    /// </summary>
    ArrayList saveGames, saveNumbers;

    #region LoadingScreen
    /// <summary>
    /// Frame time used by all menu animation. While Time.timeScale is zero it is fixed at 0.025, so
    /// fades and slides still move over a paused game.
    /// </summary>
    float myDeltaTime;
    bool gonnaAskForReview;
    float gonnaAskTimer;
    /// <summary>
    /// Counts down one per frame and stops at -20.
    /// </summary>
    int timeTillRoutine;
    #endregion

    bool cloudInitialized;
    /// <summary>
    /// Viewport offsets converted to virtual units; drawing adds them to positions, while hit tests
    /// compare without them.
    /// </summary>
    float AUx, AUy;
    /// <summary>
    /// Alpha of the white overlay during the splash sequence.
    /// </summary>
    float whiteValue;
    /// <summary>
    /// Seconds the loading screen waits before starting or loading; set back to 1 after each use.
    /// </summary>
    private float loadingDelay = 1f;
    /// <summary>
    /// While true the cloud image is drawn and Continue, New Game and Save are disabled on Main.
    /// </summary>
    public bool gettingDataFromCloud;
    /// <summary>
    /// Save row pressed or being edited. It equals saveGames.Count for the new-save slot, which
    /// AddNewSave treats as a new file.
    /// </summary>
    int editID;
    bool editingSaveName;
    /// <summary>
    /// Tells the loading screen whether to load save index fromLoadID or start a new game.
    /// </summary>
    bool fromLoadGame;
    int fromLoadID;
    #endregion

    #region android
    /// <summary>
    /// Loaded from the AndroidGamer settings attribute and written back by saveNow.
    /// </summary>
    public bool androidHasNotPaidIAP = true;
    #endregion

    /// <summary>
    /// Awake sets platform flags, builds the screen table, loads settings and the save list, and
    /// picks the frame rate. IOManager.startNow runs before loadNow and UpdateSaveList because both
    /// read through IOManager.
    /// </summary>
    void Awake()
    {
        if (!instance)
        {
            instance = this;
        }

        gonnaCheckAchievements = false;
        gonnaChangeCloudSetting = false;

        // Cloud use is cleared on every platform except iPhone, but loadNow below reads UseCloud
        // from the settings file and overwrites optionCloud.
        isIOS = false;
        gettingDataFromCloud = false;
        // Make sure Cloud settings are correct
        if (Application.platform != RuntimePlatform.IPhonePlayer)
            optionCloud = false;
        else
            isIOS = true;

        isMobileDevice = false;
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            isMobileDevice = true;

        // Keep the screen awake
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // The system cursor is hidden on desktop because OnGUI paints menuCursor instead; Update
        // hides it again whenever it reappears.
        if (!isMobileDevice)
            Screen.showCursor = false;

        inScrollableState = false;

        isGameRunning = false;

        // Start IO service
        IOManager.startNow();

        // Find Audio Listener
        if (!myAudioListener)
            myAudioListener = gameObject.GetComponent<AudioListener>();

        // Set Music Volume to 0 Fade In
        audio.volume = 0f;
        // Main buttons are drawn without an extra vertical push.
        mobilePushY = 0;

        #region STATE
        // Every screen OnGUI draws needs a key here. OnGUI calls Equals on the looked-up value, so
        // a missing key would return null and throw, and StateChanged switches only to names that
        // are present.
        menuState = new Hashtable();
        menuState.Add("Splash", true);
        menuState.Add("Main", false);
        menuState.Add("Options", false);
        menuState.Add("Tutorial", false);
        menuState.Add("QuitConfirm", false);
        menuState.Add("OverwriteConfirm", false);
        menuState.Add("DeleteConfirm", false);
        menuState.Add("NewGameConfirm", false);
        menuState.Add("Load", false);
        menuState.Add("Save", false);
        menuState.Add("CannotSave", false);
        menuState.Add("LoadingScreen", false);
        menuState.Add("GameSaved", false);
        menuState.Add("About", false);

        // The menu starts on the splash sequence; the other entries are false.
        currentState = "Splash";
        #endregion

        // Default speed setting; loadNow replaces it with the saved TextSpeedSetting.
        optionDialogueSpeedSetting = 2;
        loadNow();

        // The pending copy starts from the loaded values so the Options screen opens showing them.
        tempOption[0] = optionHidepause;
        tempOption[1] = optionMusic;
        tempOption[2] = optionSFX;
        tempOption[3] = optionCloud;
        tempOption[4] = optionCommandLineAtTop;

        tempDialogueSpeedSetting = optionDialogueSpeedSetting;

        // Applied after the pending copy, so on desktop tempOption[4] keeps the loaded value while
        // the committed option is false.
        if (!isMobileDevice)
            optionCommandLineAtTop = false;

        // Setting 0 is slowest and 4 fastest; the loaded optionDialogueSpeedSetting indexes this
        // table when settings are committed.
        optionDialogueSpeeds[0] = 2.75f;
        optionDialogueSpeeds[1] = 1.5f;
        optionDialogueSpeeds[2] = 1f;
        optionDialogueSpeeds[3] = 0.75f;
        optionDialogueSpeeds[4] = 0.5f;

        // Reads the save files so Continue and Load know whether any save exists.
        UpdateSaveList();

        // Music is silenced at start when disabled in settings.
        if (!optionMusic)
            audio.Stop();

        #region Crappy Device
        isCrappyDevice = false;

        // isCrappyDevice was just cleared, so iPhone gets 60 frames per second and every other
        // platform 40.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            if (isCrappyDevice)
                Application.targetFrameRate = 30;
            else
                Application.targetFrameRate = 60;
        else
            Application.targetFrameRate = 40;

        #endregion
    }

    /// <summary>
    /// Runs after Awake. It refreshes the mutes, then on iPhone starts the analytics session and
    /// Game Center sign-in and turns cloud off in both the pending and committed copies. On Android
    /// it sets up in-app billing for the single full-version product and routes purchase success,
    /// cancel and failure to MainScript.
    /// </summary>
    void Start()
    {
        if (Audio.instance)
            Audio.instance.UpdateMutes();
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            FlurryBinding.startSession("YOUR_FLURRY_API_KEY");
            FlurryBinding.setSessionReportsOnPauseEnabled(true);
            if (GameCenterBinding.isGameCenterAvailable())
            {
                GameCenterBinding.authenticateLocalPlayer();
                GameCenterBinding.showCompletionBannerForAchievements();
            }
            tempOption[3] = false;
            optionCloud = false;
            isIOS = true;
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
            GoogleIAB.setAutoVerifySignatures(true);
            string[] skus = new string[] { "unlock_full_version" };
            GoogleIAB.queryInventory(skus);
            GoogleIABManager.purchaseSucceededEvent = () => MainScript.instance.FullVersionUnlocked();
            GoogleIABManager.purchaseCancelledEvent = () => MainScript.instance.FullVersionCancelled();
            GoogleIABManager.purchaseFailedEvent = () => MainScript.instance.FullVersionFailed();
        }
    }


    /// <summary>
    /// Rebuilds saveGames and saveNumbers from IOManager.getSaveFileNames, where each row holds the
    /// file number in column 0 and the name in column 1. With no files the lists stay empty,
    /// savedGameExists stays false and listIndex keeps its old value; otherwise the list scrolls to
    /// its last four entries.
    /// </summary>
    void UpdateSaveList()
    {

        //Reset the save list
        savedGameExists = false;
        saveGames = new ArrayList();
        saveNumbers = new ArrayList();

        // Get saved game file names and add to list
        string[,] fileNames = IOManager.instance.getSaveFileNames();
        if (fileNames != null && fileNames.GetLength(0) > 0)
        {
            // Name and number are added in the same iteration so both lists keep the same index
            // for each save.
            for (int i = 0; i < fileNames.GetLength(0); i++)
            {
                saveGames.Add(fileNames[i, 1]);
                saveNumbers.Add(fileNames[i, 0]);
            }
        }

        // See if a game has been saved
        if (saveGames != null && saveGames.Count > 0)
        {
            savedGameExists = true;
            listIndex = Mathf.Max(0, (saveGames.Count) - 4);
        }



    }

    #region Enabling this Object
    /// <summary>
    /// Reactivates the menu over a running game. It hands AspectUtility this camera, marks the game
    /// as running so Continue resumes and Save is enabled, and sets mouseNotPressed to 1 so the
    /// first click is accepted. The save list is reread from disk at the end.
    /// </summary>
    public void OpenPauseMenu()
    {
        gameObject.SetActive(true);
        if (!isMobileDevice)
            showMouse = true;

        AspectUtility.ChangeCamera(camera);
        isGameRunning = true;
        mouseNotPressed = 1f;
        // Music returns to full volume after the loading-screen fade, and stays stopped when
        // disabled.
        audio.volume = 1f;
        if (!optionMusic)
            audio.Stop();
        if (saveGames != null && saveGames.Count > 0)
        {
            savedGameExists = true;
            listIndex = Mathf.Max(0, (saveGames.Count) - 4);
        }
        UpdateSaveList();
    }

    /// <summary>
    /// Returns to the menu from a game. The game root is cleared and destroyed only when a game is
    /// running and _cam still exists; then both running flags are cleared so Continue and Save
    /// follow the saved-game rules. On Android an analytics event is logged.
    /// </summary>
    public void QuitToMenu()
    {
        gameObject.SetActive(true);
        AspectUtility.ChangeCamera(camera);

        if (isGameRunning && _cam)
        {
            _cam.GetComponent<MainScript>().deleteEverything();
            Destroy(_cam);
        }

        if (!isMobileDevice)
            showMouse = true;
        isGameRunning = false;
        gameStarted = false;

        if (Application.platform == RuntimePlatform.Android)
            FlurryAndroid.logEvent("Game completed");

        audio.volume = 1f;
        if (!optionMusic)
            audio.Stop();
    }
    #endregion

    #region Update Stuff
    /// <summary>
    /// Per-frame logic: timers, fades, the splash white flashes, ESC and save-name typing, the
    /// panel offsets for transitions and the mouse wheel. Drawing and clicks are handled in OnGUI.
    /// </summary>
    void Update()
    {
        if (timeTillRoutine > -20)
            timeTillRoutine--;

        if (Screen.showCursor && !isMobileDevice)
            Screen.showCursor = false;

        if (Time.timeScale != 0f)
            myDeltaTime = Time.deltaTime;
        else
            myDeltaTime = 0.025f;

        // iOS Only! Check Achievements
        if (gonnaCheckAchievements)
        {
            gonnaCheckAchievements = false;
            PlaySFX(sfxButtonNormal);
            if (GameCenterBinding.isPlayerAuthenticated())
                GameCenterBinding.showAchievements();
        }

        #region android showreview
        // Once the review flag is set it is cleared after gonnaAskTimer passes 10 seconds. The
        // timer runs whether or not the flag is set, is reset only when the flag clears, and uses
        // scaled Time.deltaTime, so it stops while the game is paused.
        if (gonnaAskForReview)
        {
            if (gonnaAskTimer > 10f)
            {
                gonnaAskForReview = false;
                gonnaAskTimer = 0f;
            }
        }
        gonnaAskTimer += Time.deltaTime;
        #endregion

        // Add to mouseNotPressed;
        if (!Input.GetButton("Mouse0"))
            mouseNotPressed += myDeltaTime;


        // FadeSomething!
        if (fadeDirection)
            fadeValue = Mathf.Min(fadeValue + myDeltaTime * 4f, 1f);
        else
            fadeValue = Mathf.Max(fadeValue - myDeltaTime * 4f, 0f);

        // White overlay timeline: clears during the first second, rises to white between 2 and 3
        // seconds, clears again by 4, then repeats between 5 and 7, so the flashes cover the logo
        // switches at 3 and 6 seconds in ShowSplashScreens. In the gaps whiteValue keeps its last
        // value. Example: at 2.5 s and at 3.5 s it is 0.5.
        if (menuState["Splash"].Equals(true))
        {
            if (timeSinceStart < 1f)
                whiteValue = Mathf.Max(1f - timeSinceStart, 0f);
            else if (timeSinceStart > 2f && timeSinceStart < 3f)
                whiteValue = Mathf.Min(-2f + timeSinceStart, 1f);
            else if (timeSinceStart > 3f && timeSinceStart < 4f)
                whiteValue = Mathf.Max(4f - timeSinceStart, 0f);
            else if (timeSinceStart > 5f && timeSinceStart < 6f)
                whiteValue = Mathf.Min(-5f + timeSinceStart, 1f);
            else if (timeSinceStart > 6f && timeSinceStart < 7f)
                whiteValue = Mathf.Max(7f - timeSinceStart, 0f);
            
            timeSinceStart += myDeltaTime;
        }

        // While a name is edited, any mouse button or ESC cancels the edit instead of navigating;
        // otherwise ESC goes back, except on the loading screen or during a transition.
        if (editingSaveName)
        {
            TextInput();
            if (Input.GetButton("Mouse0") || Input.GetButton("Mouse1") || Input.GetButtonDown("ESC"))
                CancelTextInput();
        }
        else if (Input.GetButtonDown("ESC"))
        {
            if (menuState["LoadingScreen"].Equals(false) && canClick)
                GoPreviousState();

        }
        #region Update Transition Stuff.
        // With no change pending the offsets ease back to zero at 1000 units per second, which is
        // how a newly placed screen slides in. At 60 fps each step is about 16.7 units, so a
        // 320-unit slide takes about 20 frames, and canClick turns true only when both reach zero.
        if (!changingState)
        {
            if (MASTER_X > 0f)
                MASTER_X = Mathf.Max(0f, MASTER_X - myDeltaTime * 1000f);
            else if (MASTER_X < 0f)
                MASTER_X = Mathf.Min(0f, MASTER_X + myDeltaTime * 1000f);

            if (MASTER_Y > 0f)
                MASTER_Y = Mathf.Max(0f, MASTER_Y - myDeltaTime * 1000f);
            else if (MASTER_Y < 0f)
                MASTER_Y = Mathf.Min(0f, MASTER_Y + myDeltaTime * 1000f);

            if (MASTER_X == 0f && MASTER_Y == 0f)
                canClick = true;
            else
                canClick = false;
        }
        else
        {
            // The outgoing screen moves toward the target, clamped so it never overshoots; an axis
            // whose target is zero is left as it is. When both axes match, StateChanged switches
            // the screen. The instant direction sets all four values to zero, so that case matches
            // on the first frame.
            canClick = false;

            if (TARGET_MASTER_X < 0f)
            {
                if (MASTER_X > TARGET_MASTER_X)
                    MASTER_X = Mathf.Max(TARGET_MASTER_X, MASTER_X - myDeltaTime * 1000f);
            }
            else if (TARGET_MASTER_X > 0f && MASTER_X < TARGET_MASTER_X)
                MASTER_X = Mathf.Min(TARGET_MASTER_X, MASTER_X + myDeltaTime * 1000f);
            if (TARGET_MASTER_Y < 0f)
            {
                if (MASTER_Y > TARGET_MASTER_Y)
                    MASTER_Y = Mathf.Max(TARGET_MASTER_Y, MASTER_Y - myDeltaTime * 1000f);
            }
            else if (TARGET_MASTER_Y > 0f && MASTER_Y < TARGET_MASTER_Y)
                MASTER_Y = Mathf.Min(TARGET_MASTER_Y, MASTER_Y + myDeltaTime * 1000f);

            if (MASTER_X == TARGET_MASTER_X && MASTER_Y == TARGET_MASTER_Y)
                StateChanged();
            else
                inScrollableState = false;

        }
        #endregion

        // One row per wheel motion: a positive axis scrolls up unless atTop, a negative one down
        // unless atBottom. An edit in progress is cancelled because the rows shift under the fixed
        // editID. ScrollTheList also applies the 0.05 second debounce.
        if (Input.GetAxis("Wheel") != 0f && canClick && inScrollableState)
        {
            if (!wheelRegistered)
            {
                wheelRegistered = true;
                if (Input.GetAxis("Wheel") > 0f)
                {
                    if (!atTop)
                    {
                        ScrollTheList("up");
                        if (editingSaveName)
                            CancelTextInput();
                    }
                }
                else
                {
                    if (!atBottom)
                    {
                        ScrollTheList("down");
                        if (editingSaveName)
                            CancelTextInput();
                    }
                }
            }
        }
        else
        {
            wheelRegistered = false;
        }
    }
    #endregion

    /* Make MainMenu the only state next time */
    private void ForceMain()
    {
        // Switches the table straight to Main without a transition and clears the black fade; the
        // offsets and theFinalState are left as they are.
        menuState[currentState] = false;
        currentState = "Main";
        menuState[currentState] = true;
        fadeDirection = false;
    }

    #region Change State
    // Called when "___ " transission completes and state is changed to "____"
    void StateChanged()
    {
        // Runs when the outgoing screen reaches its target. It clears changingState, sets the fade
        // and scroll mode for the arriving screen, and calls MoveEverything with comingIn true
        // while currentState still names the old screen, because the entry side depends on where
        // it came from. The table, previousState and currentState are updated only at the end.
        changingState = false;

        if (theFinalState == "Main")
        {
            fadeDirection = false;
            audio.volume = 1f;
        }
        else if (theFinalState == "Save" || theFinalState == "Load")
        {
            inScrollableState = true;
        }
        else
        {
            inScrollableState = false;
            fadeDirection = true;
        }
        // Reset so a button under the pointer on the new screen needs 0.05 seconds of released
        // mouse before it reacts.
        mouseNotPressed = 0f;
        MoveEverything(theFinalState, true);
        // Confirmed settings: copy the pending values, derive textSpeed from the table (setting 2
        // gives 1.0), push the command-line position to a running game on mobile, write the
        // settings file and refresh the mutes.
        if (saveChanges)
        {
            optionHidepause = tempOption[0];
            optionMusic = tempOption[1];
            optionSFX = tempOption[2];
            optionCloud = tempOption[3];
            optionCommandLineAtTop = tempOption[4];
            optionDialogueSpeedSetting = tempDialogueSpeedSetting;
            
            textSpeed = optionDialogueSpeeds[optionDialogueSpeedSetting];

            if (isMobileDevice && isGameRunning)
                MainScript.instance.PutCommandLineOnTop(optionCommandLineAtTop);
            
            saveNow();

            if (Audio.instance)
                Audio.instance.UpdateMutes();
        }
        else
        {
            // Leaving Options without saving; currentState is still Options here. If the music
            // preview differs from the committed setting, playback is restored to match it, then
            // the pending copy is reset from the committed values so the next visit starts clean.
            if (currentState == "Options" && theFinalState == "Main")
            {
                if (optionMusic != tempOption[1])
                    MuteMusic(!optionMusic);

                
                tempOption[0] = optionHidepause;
                tempOption[1] = optionMusic;
                tempOption[2] = optionSFX;
                tempOption[3] = optionCloud;
                tempOption[4] = optionCommandLineAtTop;
                tempDialogueSpeedSetting = optionDialogueSpeedSetting;
            }
        }

        // Only names in the table become the current screen, and this switch comes last so every
        // check above still sees the old currentState.
        if (menuState.ContainsKey(theFinalState))
        {
            menuState[currentState] = false;
            menuState[theFinalState] = true;
            previousState = currentState;
            currentState = theFinalState;
        }
    }
    #endregion

    #region Move Things Around
    /// <summary>
    /// Chooses a direction word from the new screen and, for some screens, the one being left, then
    /// turns it into offsets. With comingIn false it sets TARGET_MASTER_X/Y for the outgoing slide;
    /// with comingIn true it places MASTER_X/Y off-screen on the side the new screen enters from.
    /// Example: Main to Options picks left, so Main slides to +320 on x and Options starts at -320.
    /// </summary>
    private void MoveEverything(string newState, bool comingIn)
    {
        string targetDirection = "right";
        // Returning to Main enters from a side that depends on the screen being left; leaving the
        // loading screen, or the tutorial on mobile, is instant.
        if (newState == "Main")
        {
            targetDirection = "up";
            if (currentState == "Options")
                targetDirection = "right";
            else if (currentState == "Save")
                targetDirection = "upleft";
            else if (currentState == "Load")
                targetDirection = "upright";
            else if (currentState == "QuitConfirm")
                targetDirection = "down";
            else if (currentState == "LoadingScreen")
                targetDirection = "";
            else if (currentState == "CannotSave")
                targetDirection = "left";

            if (isMobileDevice && currentState == "Tutorial")
                targetDirection = "";
        }
        else if (newState == "Options")
        {
            targetDirection = "left";

            // The tutorial opens and closes without a slide, and coming back from About reverses
            // the About slide.
            if (currentState == "Tutorial")
                targetDirection = "";
            
            if (currentState == "About")
                targetDirection = "right";
        }
        else if (newState == "About")
        {
            targetDirection = "left";
        }
        else if (newState == "Load")
        {
            targetDirection = "leftdown";
            // Coming back from the delete or overwrite dialog uses the vertical slide those
            // dialogs entered with.
            if (currentState.Contains("Confirm"))
                targetDirection = "up";
        }
        else if (newState == "Save")
        {
            targetDirection = "rightdown";
            if (currentState.Contains("Confirm"))
                targetDirection = "up";
        }
        else if (newState.Contains("Confirm"))
        {
            // Every confirm dialog slides vertically, the quit dialog the opposite way from the
            // others.
            targetDirection = "down";
            if (newState == "QuitConfirm")
                targetDirection = "up";
        }
        else if (newState == "Tutorial")
        {
            targetDirection = "";
        }
        else if (newState == "LoadingScreen" || newState == "CannotSave")
        {
            targetDirection = "right";
        }
        if (comingIn)
        {
            // Entry offsets place the new screen off-frame by 320 units. Example: for right
            // MASTER_X becomes +320 and eases down to 0; for up MASTER_Y becomes +320, below the
            // frame in GUI coordinates, and eases up to 0. The diagonal cases offset both axes.
            switch (targetDirection)
            {
                case "left":
                    MASTER_X = 0f - screenWidth;
                    MASTER_Y = 0f;
                    break;
                case "upleft":
                    MASTER_X = 0f + screenWidth;
                    MASTER_Y = 0f + screenWidth;
                    break;
                case "upright":
                    MASTER_X = 0f - screenWidth;
                    MASTER_Y = 0f + screenWidth;
                    break;
                case "right":
                    MASTER_X = 0f + screenWidth;
                    MASTER_Y = 0f;
                    break;
                case "up":
                    MASTER_Y = 0f + screenWidth;
                    MASTER_X = 0f;
                    break;
                case "down":
                    MASTER_Y = 0f - screenWidth;
                    MASTER_X = 0f;
                    break;
                case "leftdown":
                    MASTER_Y = 0f - screenWidth;
                    MASTER_X = 0f + screenWidth;
                    break;
                case "rightdown":
                    MASTER_Y = 0f - screenWidth;
                    MASTER_X = 0f - screenWidth;
                    break;
                case "":
                    MASTER_Y = 0f;
                    MASTER_X = 0f;
                    TARGET_MASTER_Y = 0f;
                    TARGET_MASTER_X = 0f;
                    break;
            }
        }
        else
        {
            // Exit targets send the old screen the opposite way from where the new one enters.
            // Example: for right the target x is -320 while the new screen later starts at +320;
            // for up the target y is -320 while the new one starts at +320.
            switch (targetDirection)
            {
                case "right":
                    TARGET_MASTER_X = 0f - screenWidth;
                    TARGET_MASTER_Y = 0f;
                    break;
                case "left":
                    TARGET_MASTER_X = 0f + screenWidth;
                    TARGET_MASTER_Y = 0f;
                    break;
                case "down":
                    TARGET_MASTER_Y = 0f + screenWidth;
                    TARGET_MASTER_X = 0f;
                    break;
                case "up":
                    TARGET_MASTER_Y = 0f - screenWidth;
                    TARGET_MASTER_X = 0f;
                    break;
                case "upleft":
                    TARGET_MASTER_X = 0f - screenWidth;
                    TARGET_MASTER_Y = 0f - screenHeight;
                    break;
                case "upright":
                    TARGET_MASTER_X = 0f + screenWidth;
                    TARGET_MASTER_Y = 0f - screenHeight;
                    break;
                case "leftdown":
                    TARGET_MASTER_Y = 0f + screenWidth;
                    TARGET_MASTER_X = 0f - screenWidth;
                    break;
                case "rightdown":
                    TARGET_MASTER_Y = 0f + screenWidth;
                    TARGET_MASTER_X = 0f + screenWidth;
                    break;
                case "":
                    MASTER_Y = 0f;
                    MASTER_X = 0f;
                    TARGET_MASTER_Y = 0f;
                    TARGET_MASTER_X = 0f;
                    break;
            }
        }
    }
    #endregion
    /// <summary>
    /// ESC handler that picks a target from the current screen, defaulting to previousState. Main
    /// opens the quit dialog, or resumes a running game except on Android; Splash and GameSaved
    /// ignore ESC here; Tutorial resets to page 1 and returns to where it was opened from; Options,
    /// Load, Save and the loading screen go to Main. The change still goes through ChangeMenuState
    /// and its checks.
    /// </summary>
    private void GoPreviousState()
    {
        string targetState = previousState;
        switch (currentState)
        {
            case "Main":
                targetState = "QuitConfirm";
                break;
            case "Tutorial":
                tutorialState = 1;
                break;
            case "Splash":
                targetState = "";
                break;
            case "GameSaved":
                targetState = "";
                break;
            case "LoadingScreen":
                targetState = "Main";
                break;
            case "Options":
                targetState = "Main";
                break;
            case "Load":
                targetState = "Main";
                break;
            case "Save":
                targetState = "Main";
                break;
        }
        
        if (currentState == "Main" && isGameRunning
            && Application.platform != RuntimePlatform.Android)
            ContinueGame();
        else if (targetState != "")
            ChangeMenuState(targetState, false,true);
        
    }

    /// <summary>
    /// Plays a clip once on sfxSource when sound effects are on. On Options and Tutorial it checks
    /// the pending tempOption[2], so toggling the checkbox is heard before it is saved; elsewhere
    /// it checks the committed optionSFX.
    /// </summary>
    private void PlaySFX(AudioClip theClip)
    {
        if ((currentState == "Options" || currentState == "Tutorial") && tempOption[2]
            || (currentState != "Options" && currentState != "Tutorial") && optionSFX)
                sfxSource.PlayOneShot(theClip);
    }
    #region Text Input
    /// <summary>
    /// Only Android uses the on-screen keyboard. On other platforms the typed characters edit
    /// the name, and Return saves it.
    /// </summary>
    void TextInput()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Each frame the keyboard text replaces newSaveName, cut to saveNameMaxLength, so a
            // 20-character entry keeps its first 17; once the keyboard reports done without a
            // cancel, a non-empty name is committed.
            if (keyboard.done && !keyboard.wasCanceled)
            {
                if (newSaveName.Length > 0)
                    AddNewSave(newSaveName);
            }
            else
            {
                if(keyboard.text.Length < saveNameMaxLength)
                    newSaveName = keyboard.text;
                else
                    newSaveName = keyboard.text.Substring(0,saveNameMaxLength); 
                    
            }

            // A tap or a cancelled keyboard ends the edit and closes the keyboard if it is still
            // open.
            if (Input.GetMouseButton(0) || keyboard.wasCanceled)
            {
                CancelTextInput();

                if (keyboard.active)
                    keyboard.active = false;
                
            }
        }
        else
        {
            // Handles the characters typed since the last frame: backspace removes the last
            // character and does nothing on an empty name, and other characters are appended only
            // while the name is shorter than 17.
            foreach (char c in Input.inputString)
            {
                if (c == '\b')
                {
                    if (newSaveName.Length > 0)
                        newSaveName = newSaveName.Substring(0, newSaveName.Length - 1);
                }
                else if (c == '\n' || c == '\r')
                {
                    if (newSaveName.Length > 0)
                        AddNewSave(newSaveName);
                }
                else if (newSaveName.Length < saveNameMaxLength)
                    newSaveName += c;
            }
        }
    }


    /// <summary>
    /// Ends the edit with the error sound and resets the edit text; the row shows its stored name
    /// again because the caret text is used only while editingSaveName is true.
    /// </summary>
    void CancelTextInput()
    {
        PlaySFX(sfxButtonError);
        newSaveName = "-- NEW SAVE --";
        editingSaveName = false;
    }

    /// <summary>
    /// Commits an edited name. An editID at or past the end of the list means the new-save slot:
    /// the name is appended, IOManager writes a new file and returns its number, which goes into
    /// saveNumbers at the same index, and GameSaved is shown. Any other editID is an existing save,
    /// so the overwrite dialog opens and SaveGame writes it on Yes.
    /// </summary>
    void AddNewSave(string saveName)
    {
        if (saveName.Length > saveNameMaxLength)
            saveName = saveName.Substring(0, saveNameMaxLength);

        if (editID >= saveGames.Count)
        {
            saveGames.Add(saveName);
            string newFileNumber = IOManager.writeSaveFile(saveName, null);
            saveNumbers.Add(newFileNumber);

            ChangeMenuState("GameSaved", false, true);
        }
        else
        {
            ChangeMenuState("OverwriteConfirm", false, true);
        }


        // Editing ends whichever path was taken, so TextInput stops reading input.
        editingSaveName = false;

        // See if a game has been saved
        if (saveGames != null && saveGames.Count > 0)
        {
            savedGameExists = true;
            listIndex = Mathf.Max(0, (saveGames.Count) - 4);
        }

    }
	#endregion
    
    /// <summary>
    /// Runs when the menu is deactivated on entering a game; resetting to Main makes the menu
    /// reopen there without a slide.
    /// </summary>
    void OnDisable()
    {
        ForceMain();

    }

    #region GUI
    /// <summary>
    /// Immediate-mode drawing and input. OnGUI runs several times per frame for different events;
    /// the paint helpers act only on Repaint, while hit tests run on every call. Input.GetButtonUp
    /// stays true for the whole frame, which is why actions check and reset mouseNotPressed before
    /// acting.
    /// </summary>
    void OnGUI()
    {
        if (!gameObject.activeInHierarchy) return;

        // Input y counts up from the bottom, so it is flipped to match GUI coordinates.
        mouseAt = new Vector2(AspectUtility.mousePosition.x, AspectUtility.screenHeight - AspectUtility.mousePosition.y);

        // Example: a 960x600 viewport gives rx = ry = 3, and an x offset of 60 pixels becomes AUx
        // = 20 virtual units.
        rx = (float)AspectUtility.screenWidth / native_width;
        ry = (float)AspectUtility.screenHeight / native_height;

        AUx = (float)AspectUtility.xOffset / rx;
        AUy = (float)AspectUtility.yOffset / ry;

        GUI.skin = menuSkin;

        GUILayout.BeginArea(new Rect(0f,0f,(float)AspectUtility.screenWidth,(float)AspectUtility.screenHeight));
        // From here every position is in 320x200 virtual units; the matrix scales them to the
        // viewport.
        GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(rx,ry,1));

        /* Draw the Main Background Image */
        if (menuState["Splash"].Equals(true))
        {
            ShowSplashScreens();
        }
        else
        {
            // The black fade is painted right over the background, so the screen's buttons drawn
            // after it stay visible.
            GUI.DrawTexture(new Rect(AUx, AUy, screenWidth, screenHeight), backgroundTexture);
            FadeTheBlack();
        }

        if (gettingDataFromCloud && Event.current.type.Equals(EventType.Repaint))
            GUI.DrawTexture(new Rect(AUx, AUy, cloudTexture.width, cloudTexture.height), cloudTexture);

        #region Main
        // Continue needs a saved or running game, Save a running game, Load a saved game, and all
        // of these plus New Game are off while cloud data loads. Desktop shows Settings and Quit;
        // mobile shows Settings, How to Play and, on iOS, the cloud and Game Center icons.
        if (menuState["Main"].Equals(true))
        {
            bool contButtonActive = false;
            if (!gettingDataFromCloud)
            {
                if (savedGameExists || isGameRunning)
                    contButtonActive = true;
            }
            DrawButton("continue", screenWidthHalf, 15.0f + mobilePushY, "center", contButtonActive);

            bool saveActive = false;
            if (!gettingDataFromCloud && isGameRunning)
            {
                    saveActive = true;
            }

            bool newGameActive = false;
            if (!gettingDataFromCloud)
            {
                newGameActive = true;
            }
            DrawButton("newGame", screenWidthHalf, 50.0f + mobilePushY, "center", newGameActive);
            
            DrawButton("save", screenWidthHalf - 1.0f, 85.0f + mobilePushY, "right", saveActive);
            DrawButton("load", screenWidthHalf + 2.0f, 85.0f + mobilePushY, "left", savedGameExists);

            if (!isMobileDevice)
            {
                DrawButton("settings", screenWidthHalf, 120.0f + mobilePushY, "center", true);
                DrawButton("quit", screenWidthHalf, 155.0f, "center", true);
            }
            else
            {
                DrawButton("settings", screenWidthHalf, 155.0f + mobilePushY, "center", true);
                DrawButton("howToPlay", screenWidthHalf, 120.0f, "center", true);
                if(isIOS)
                {
                    DrawButton("cloudButton", 8f, 123.0f, "left", true);
                    DrawButton("gameCenter", 8f, 163.0f, "left", true);
                }
            }
        }
        #endregion
        #region Options
        else if (menuState["Options"].Equals(true))
        {

            // Panel background, the 296 by 192 top-left region of the buttons atlas, moved with
            // the panel offsets.
            PaintPart(buttons, AUx + screenWidthHalf - 148.0f + MASTER_X, AUy + 16f + MASTER_Y, 0.0f, 0.0f, 296.0f, (float)(gridSize * 6));

            DrawLabel("settingsTitle", screenWidthHalf, 12f, "center");

            // Mobile shows one Audio checkbox, bound to tempOption[2], whose toggle also flips the
            // music flag, plus the command-line switch; desktop shows separate music and SFX
            // checkboxes.
            if (isMobileDevice)
            {
                DrawLabel("settingsPause", screenWidthHalf - 92f, 101f, "left");
                DrawLabel("settingsAudio", screenWidthHalf - 92f, 132f, "left");
                DrawLabel("settingsDialogueSpeed", screenWidthHalf - 92f, 38f, "left");
                DrawLabel("settingsCommandLine", screenWidthHalf - 92f, 70f, "left");
                
            }
            else
            {
                DrawLabel("settingsDialogueSpeed", screenWidthHalf - 92f, 70f, "left");
                DrawLabel("settingsMusic", screenWidthHalf - 92f, 101f, "left");
                DrawLabel("settingsSFX", screenWidthHalf - 92f, 132f, "left");

            }

            if (isMobileDevice)
            {
                DrawButton("optionHidepause", screenWidthHalf + 50f, 101f, "left", tempOption[0]);
                DrawButton("optionSFX", screenWidthHalf + 50f, 132f, "left", tempOption[2]);

                DrawButton("optionDialogueSpeed", screenWidthHalf + 93f, 38f, "right", true);
                DrawButton("optionCommandLine", screenWidthHalf + 93f, 70f, "right", true);
            }
            else
            {
                DrawButton("optionDialogueSpeed", screenWidthHalf + 93f, 70f, "right", true);
                DrawButton("optionMusic", screenWidthHalf + 50f, 101f, "left", tempOption[1]);
                DrawButton("optionSFX", screenWidthHalf + 50f, 132f, "left", tempOption[2]);

            }
            if (isMobileDevice)
            {
                DrawButton("infoButton", 5f, 5f, "left", true);
            }
            else
            {
                DrawButton("infoButton", 65, 38f, "left", true);
                DrawButton("howToPlay", (float)(screenWidth - 67), 38f, "right", true);
            }
            // Ok commits the pending settings on the way back to Main, Cancel discards them.
            DrawButton("Ok", screenWidthHalf - 10f, 165f, "right", true);
            DrawButton("Cancel", screenWidthHalf + 10f, 165f, "left", true);
        }
        #endregion
        #region Tutorial 
        else if (menuState["Tutorial"].Equals(true))
        {
            DrawTutorial();
        }
        #endregion
        #region Quit Confirm
        else if(menuState["QuitConfirm"].Equals(true))
        {
            DrawLabel("quitConfirmLabel", screenWidthHalf, 80f, "center");
            DrawButton("Yes", screenWidthHalf - 10f, 165f, "right", true);
            DrawButton("No", screenWidthHalf + 10f, 165f, "left", true);
        }
		#endregion
        #region Cannot Save
        else if(menuState["CannotSave"].Equals(true))
        {
            DrawLabel("cannotSaveLabel", screenWidthHalf, 80f, "center");
            DrawButton("Back", screenWidthHalf , 165f, "center", true);
        }
        #endregion
        #region New Game Confirm
        else if (menuState["NewGameConfirm"].Equals(true))
        {
            DrawLabel("newConfirmLabel", screenWidthHalf, 80f, "center");
            DrawButton("Yes", screenWidthHalf - 10f, 165f, "right", true);
            DrawButton("No", screenWidthHalf + 10f, 165f, "left", true);
        }
        #endregion
        #region Delete Game
        else if (menuState["DeleteConfirm"].Equals(true))
        {
            DrawLabel("deleteConfirmLabel", screenWidthHalf, 80f, "center");
            if (!changingState)
            {
                // deleteID must be a valid index into saveGames while this dialog is open.
                GUI.Box(new Rect(AUx + screenWidthHalf - 150f + MASTER_X, AUy + 120 + MASTER_Y, 300, 32), "\"" + saveGames[deleteID] + "\"");
            }
            DrawButton("Yes", screenWidthHalf - 10f, 165f, "right", true);
            DrawButton("No", screenWidthHalf + 10f, 165f, "left", true);
        }
        #endregion
        #region Load
        else if (menuState["Load"].Equals(true))
        {
            PaintPart(buttons, AUx + screenWidthHalf - 148.0f + MASTER_X, AUy + 16f + MASTER_Y, 0.0f, 0.0f, 296.0f, (float)(gridSize * 6));

            DrawLabel("loadTitle", screenWidthHalf, 12f, "center");
            DrawButton("Back", screenWidthHalf, 165f, "center", true);
            DrawLoadList();
        }
        #endregion
        #region Save
        else if (menuState["Save"].Equals(true))
        {
            PaintPart(buttons, AUx + screenWidthHalf - 148.0f + MASTER_X, AUy + 16f + MASTER_Y, 0.0f, 0.0f, 296.0f, (float)(gridSize * 6));

            DrawLabel("saveTitle", screenWidthHalf, 12f, "center");
            DrawButton("Back", screenWidthHalf, 165f, "center", true);
            DrawSaveList();
        }
        #endregion
        #region Overwrite Game
        else if(menuState["OverwriteConfirm"].Equals(true))
        {
            DrawLabel("overwriteConfirmLabel", screenWidthHalf, 80f, "center");
            DrawButton("Yes", screenWidthHalf - 10f, 165f, "right", true);
            DrawButton("No", screenWidthHalf + 10f, 165f, "left", true);
        }
        #endregion
        #region Game Saved
        else if (menuState["GameSaved"].Equals(true))
        {
            DrawLabel("gamesavedLabel", screenWidthHalf, 80f, "center");
            if (!changingState)
            {
                GUI.Box(new Rect(AUx + screenWidthHalf - 150f + MASTER_X, AUy + 120 + MASTER_Y, 300, 32), "\"" + newSaveName + "\"");
            }
            DrawButton("OkSave", screenWidthHalf, 165f, "center", true);
        }
        #endregion
        #region About
        else if (menuState["About"].Equals(true))
        {
            GUI.Box(new Rect(AUx + screenWidthHalf - 150f + MASTER_X, AUy + 20 + MASTER_Y, 300, 160), aboutText);
            DrawButton("BackInfo", screenWidthHalf, 165f, "center", true);
        }
        #endregion
        #region Loading Screen
        else if (menuState["LoadingScreen"].Equals(true))
        {
            // Music fades out at 1 per second. After loadingDelay the game is started or loaded
            // once; gameStarted keeps later passes from repeating it. When that call only tears
            // down a running game, it clears gameStarted again, so after another second the next
            // pass builds the new game.
            showMouse = false;
            audio.volume = Mathf.Max(0f, audio.volume - myDeltaTime);

            GUI.DrawTexture(new Rect(AUx, AUy,screenWidth,screenHeight), loadingTexture);
            if (!gameStarted)
            {
                if (loadingDelay > 0f)
                {
                    loadingDelay -= myDeltaTime;
                }
                else
                {
                    loadingDelay = 1f;
                    gameStarted = true;
                    if (fromLoadGame)
                        LoadGame(fromLoadID);
                    else
                        StartGame();
                }
            }
        }
	#endregion

        GUILayout.EndArea();

        // The cursor is painted after the area so it sits above every screen; dividing by rx and
        // ry turns screen pixels into virtual units.
        if (showMouse && Event.current.type.Equals(EventType.Repaint))
            GUI.DrawTexture(new Rect(mouseAt.x / rx + AUx, mouseAt.y / ry + AUy, (float)menuCursor.width, (float)menuCursor.height), menuCursor);

        // Margin boxes go last so nothing drawn earlier shows outside the frame.
        if(Event.current.type.Equals(EventType.Repaint))
            DrawBoxes();

    }

    /// <summary>
    /// Covers the four margins around the 320x200 frame with boxPixel, each bar AUx wide or AUy
    /// tall plus a 5-unit overlap, hiding panels that slide outside the frame.
    /// </summary>
    void DrawBoxes()
    {
        GUI.DrawTexture(new Rect(-5, -5, AUx + 5, native_height + 10), boxPixel);
        GUI.DrawTexture(new Rect(native_width + AUx, -5, AUx + 5, native_height + 10), boxPixel);
        GUI.DrawTexture(new Rect(-5, -5, native_width + 10, AUy + 5), boxPixel);
        GUI.DrawTexture(new Rect(-5, native_height + AUy, native_width + 10, AUy + 5), boxPixel);

    }

    /// <summary>
    /// Moves listIndex by one row after the usual debounce. There is no bounds check here: callers
    /// scroll only when atTop or atBottom allows it.
    /// </summary>
    void ScrollTheList(string direction)
    {
        if (direction == "")
            return;
        if (mouseNotPressed < 0.05f)
            return;
        
        PlaySFX(sfxButtonScroll);
        mouseNotPressed = 0f;
        if (direction == "up")
        {
            listIndex--;
        }
        else
        {
            listIndex++;
        }
    }

    /// <summary>
    /// Draws up to four save rows plus the new-save slot and starts editing on release. Row i, from
    /// 1 to maxButtons, shows index i + listIndex; an index below Count is an existing save and an
    /// index equal to Count is the new-save slot, which sets atBottom. Example: three saves with
    /// listIndex 0 show indices 1 and 2 and the slot at 3.
    /// </summary>
    void DrawSaveList()
    {
        // An empty list gets a placeholder AutoSave entry with file number 0 in both lists, so the
        // Save screen has a row to show.
        if (saveGames.Count <= 0)
        {
            saveGames.Add("AutoSave");
            saveNumbers.Add("0");
        }
            

        // Row background: a 224 by 32 cell at column 7, four rows from the top of the buttons
        // atlas.
        int buttonWidth = gridSize * 7;
        int buttonHeight = gridSize;
        int texAX = gridSize * 7;
        int texAY = buttons.height - gridSize * 4;

        int maxButtons = Mathf.Min(4, saveGames.Count);

        int buttonBaseY = 3;

        atBottom = false;
        atTop = true;
        if (listIndex != 0)
            atTop = false;

        if (saveGames.Count > 0)
        {
            for (int i = 1; i <= maxButtons; i++)
            {
                float buttonX = screenWidthHalf - 130f;
                float buttonY = buttonBaseY + i * gridSize;
                texAY = buttons.height - gridSize * 4;
               
                int currentIndex = i + listIndex;

                buttonX = AUx + buttonX + MASTER_X;
                buttonY = AUy + buttonY + MASTER_Y;

                float labelX = buttonX + 12f;
                float labelY = buttonY + 4f;

                // Hit test in screen pixels, with AUx/AUy removed from the row position before
                // scaling by rx and ry. The row being edited also takes this branch so it stays
                // drawn pressed.
                if ((mouseAt.x >= (buttonX - AUx) * rx && mouseAt.x <= (buttonX - AUx) * rx + buttonWidth * rx && mouseAt.y >= (buttonY - AUy) * ry && mouseAt.y <= (buttonY - AUy) * ry + buttonHeight * ry) ||
                    (editingSaveName && editID == currentIndex))
                {
                    // A held button picks the pressed art one row lower and shifts the label by 2;
                    // editID is recorded on press so the release and AddNewSave know which row was
                    // used.
                    if (Input.GetButton("Mouse0") || (editingSaveName && editID == currentIndex))
                    {
                        texAY -= gridSize;
                        labelX += 2f;
                        labelY += 2f;
                        editID = currentIndex;
                    }
                    else if (Input.GetButtonUp("Mouse0") && !editingSaveName && mouseNotPressed > 0.05f)
                    {
                        // The new-save slot starts with an empty name and an existing row with its
                        // stored name; on Android the keyboard opens with that text.
                        // mouseNotPressed is reset so the same release does not fire again in
                        // later GUI passes.
                        if (i + listIndex == saveGames.Count)
                        {
                            newSaveName = "";
                        }
                        else
                        {
                            newSaveName = saveGames[i + listIndex].ToString();
                        }

                        if (Application.platform == RuntimePlatform.Android)
                        {
                            keyboard = TouchScreenKeyboard.Open(newSaveName);
                        }    
                        editingSaveName = true;
                        mouseNotPressed = 0f;

                    }
                }

                if ((i + listIndex) < saveGames.Count)
                {
                    PaintPart(buttons, buttonX, buttonY, texAX, texAY, buttonWidth, buttonHeight);
                    string nameOfSave = "" + currentIndex.ToString() + ": " + saveGames[i + listIndex].ToString();
                    // The edited row shows the typed text with an underscore caret instead of its
                    // stored label.
                    if (editingSaveName && editID == currentIndex)
                        nameOfSave = newSaveName + "_";


                    // Index 0 is labelled by its name alone, without a number.
                    if (currentIndex <= 0)
                        nameOfSave = "" + saveGames[i + listIndex].ToString();

                    GUI.Label(new Rect(labelX, labelY, 250f, 20f), "" + nameOfSave);
                }
                else
                {
                    // The empty slot is not drawn while the change to GameSaved is pending, when
                    // the list already holds the new name.
                    if(theFinalState != "GameSaved")
                    {
                        string nameOfSave = "-- NEW SAVE --";
                        if (editingSaveName && editID == currentIndex)
                            nameOfSave = newSaveName + "_";
                        PaintPart(buttons, buttonX, buttonY, texAX, texAY, buttonWidth, buttonHeight);
                            GUI.Label(new Rect(labelX, labelY, 250f, 20f), nameOfSave);
                        atBottom = true;
                    }
                }
            }
        }
        DrawButton("scrollUp", screenWidthHalf + 93f, 35f, "left", !atTop);
        DrawButton("scrollDown", screenWidthHalf + 93f, 100f, "left", !atBottom);
    }

    /// <summary>
    /// Draws up to four saves from listIndex; releasing on a row goes to the loading screen with
    /// fromLoadID set to that index. Each row except index 0 gets a delete button. atBottom is set
    /// when the last save is on screen or a row runs past the end. Example: six saves with
    /// listIndex 2 show indices 2 to 5, and index 5 sets atBottom.
    /// </summary>
    void DrawLoadList()
    {
        int buttonHeight = gridSize;
        int texAX = (gridSize * 7);

        int maxButtons = Mathf.Min(4, saveGames.Count);

        int heightOfFirst = 35;

        atBottom = false;
        atTop = true;
        if (listIndex != 0)
            atTop = false;

        if (saveGames.Count > 0)
        {
            for (int i = 0; i < maxButtons; i++)
            {
                if ((i + listIndex) < saveGames.Count)
                {
                    int currentIndex = i + listIndex;
                    float buttonX = screenWidthHalf - 130f;
                    float buttonY = heightOfFirst + i * gridSize;

                    buttonX = AUx + buttonX + MASTER_X;
                    buttonY = AUy + buttonY + MASTER_Y;

                    // Load rows use a 176-wide cell six rows from the top of the buttons atlas,
                    // narrower than save rows to leave room for the delete button.
                    int texAY = buttons.height - gridSize * 6;
                    int buttonWidth = gridSize * 6 - 16;
                    if (currentIndex != 0)
                        // delete button
                        DrawButton("deleteSave" + currentIndex.ToString(), screenWidthHalf + 46f, buttonY - AUy, "left", true);
                    
                    

                    float labelX = buttonX + 12f;
                    float labelY = buttonY + 4f;

                    if (mouseAt.x >= (buttonX - AUx) * rx && mouseAt.x <= (buttonX - AUx) * rx + buttonWidth * rx && mouseAt.y >= (buttonY - AUy) * ry && mouseAt.y <= (buttonY - AUy) * ry + buttonHeight * ry)
                    {
                        if (Input.GetButton("Mouse0"))
                        {
                            texAY -= gridSize;
                            labelX += 2f;
                            labelY += 2f;
                        }
                        else if (Input.GetButtonUp("Mouse0"))
                        {
                            // Debounced so the release cannot fire again in later GUI passes of
                            // the same frame.
                            if (mouseNotPressed > 0.05f)
                            {
                                ChangeMenuState("LoadingScreen");
                                gameStarted = false;
                                fromLoadGame = true;
                                fromLoadID = currentIndex;
                            }
                        }
                    }
                    PaintPart(buttons, buttonX, buttonY, texAX, texAY, buttonWidth, buttonHeight);
                    string nameOfSave = "" + currentIndex.ToString() + ": " + saveGames[currentIndex].ToString();
                    if (currentIndex <= 0)
                        nameOfSave = "" + saveGames[currentIndex].ToString();

                    GUI.Label(new Rect(labelX, labelY, 250f, 20f), "" + nameOfSave);

                    if ((currentIndex) == (saveGames.Count - 1))
                    {
                        atBottom = true;
                    }
                }
                else
                    atBottom = true;
            }
        }

        DrawButton("scrollUp", screenWidthHalf + 93f, 35f, "left", !atTop);
        DrawButton("scrollDown", screenWidthHalf + 93f, 100f, "left", !atBottom);
    }
    /// <summary>
    /// Splash timeline by timeSinceStart: the publisher image before 3 s, the developer image until
    /// 6 s, then the background and game logo. The logo sound plays once after 5.75 s. Music is
    /// held at zero until 7 s and then rises 0.2 per second, reaching 0.6 by 10 s, when the switch
    /// to Main, or an earlier ESC, sets it to 1.
    /// </summary>
    void ShowSplashScreens()
    {
        if (timeSinceStart < 3f)
        {

            GUI.DrawTexture(new Rect(AUx + screenWidthHalf - 160f, AUy, screenWidth, screenHeight), publisherLogo);
                
        }
        else if (timeSinceStart < 6f)
        {
            GUI.DrawTexture(new Rect(AUx + screenWidthHalf - 160f, AUy, screenWidth, screenHeight), developerLogo);
        }
        else
        {

            GUI.DrawTexture(new Rect(AUx, AUy, screenWidth, screenHeight), backgroundTexture);
            DrawLabel("gameLogo", screenWidthHalf, 20f, "center");
        }
        if (timeSinceStart > 5.75f && !logoSoundPlayed)
        {
            PlaySFX(logoAppear);
            logoSoundPlayed = true;
        }
        if (timeSinceStart > 7f)
        {
            audio.volume = Mathf.Min(1f, audio.volume + myDeltaTime * 0.2f);
        }
        else
            audio.volume = 0f;
        // The white overlay is painted over whichever image is showing.
        FadeTheWhite();

        /* 10 sec at splash screen */
        if (timeSinceStart > 10f || Input.GetButtonDown("ESC"))
        {
            audio.volume = 1f;
            if (!isMobileDevice)
                showMouse = true;
            ChangeMenuState("Main");
        }
    }
        /// <summary>
        /// Paints blackPixel over the frame at alpha fadeValue, then sets the GUI alpha back to 1
        /// so later drawing is opaque.
        /// </summary>
        private void FadeTheBlack()
        {
            Color fader = GUI.color;
            fader.a = fadeValue;
            GUI.color = fader;
            GUI.DrawTexture(new Rect(AUx, AUy, screenWidth, screenHeight), blackPixel);
            fader.a = 1f;
            GUI.color = fader;
        }

        /// <summary>
        /// Same as FadeTheBlack with whitePixel and whiteValue, used only by the splash sequence.
        /// </summary>
        private void FadeTheWhite()
        {
            Color fader = GUI.color;
            fader.a = whiteValue;
            GUI.color = fader;
            GUI.DrawTexture(new Rect(AUx, AUy, screenWidth, screenHeight), whitePixel);
            fader.a = 1f;
            GUI.color = fader;
        }
        public void ChangeMenuState(string newState)
        {
            ChangeMenuState(newState, false, false);
        }

        public void ChangeMenuState(string newState, bool saveOptions)
        {
            ChangeMenuState(newState,saveOptions, false);
        }
        /// <summary>
        /// Starts a transition to newState. Nothing happens during a transition, for an empty name,
        /// for the state already reached or pending, or within 0.05 s of the last click. Otherwise
        /// the target and saveOptions are recorded, the exit offsets are set and a click sound
        /// plays; the screen itself switches later in StateChanged.
        /// </summary>
        public void ChangeMenuState(string newState, bool saveOptions, bool fromESC)
        {
            if (!canClick)
                return;
            if (newState == "")
                return;
            if (newState == theFinalState)
                return;
            if (mouseNotPressed < 0.05f)
                return;

            changingState = true;
            theFinalState = newState;
            saveChanges = saveOptions;

            /* Set TARGET_MASTER_X and TARGET_MASTER_Y for the new state */
            MoveEverything(theFinalState, false);
            // Returning to Main plays the back sound from the quit dialog, cancelled Options,
            // Load, Save or the new-game dialog, the normal sound from other screens, and nothing
            // from the splash. Other changes play back for the quit dialog, for Save or Load
            // reached from somewhere other than Main, and for leaving the new-game dialog.
            if (newState == "Main")
            {
                if ((currentState == "QuitConfirm") || (currentState == "Options" && !saveChanges) || (currentState == "Load" || currentState == "Save" || currentState == "NewGameConfirm"))
                    PlaySFX(sfxButtonBack);
                else if (currentState != "Splash")
                    PlaySFX(sfxButtonNormal);
            }
            else if (newState == "QuitConfirm" || (newState == "Save" && currentState != "Main") || (newState == "Load" && currentState != "Main") || currentState == "NewGameConfirm")
                PlaySFX(sfxButtonBack);
            else
                PlaySFX(sfxButtonNormal);
        }

        /// <summary>
        /// Toggles one pending setting after the debounce and plays the scroll sound. Music toggles
        /// start or stop playback at once as a preview. On mobile the SFX checkbox also flips the
        /// music flag, so the single Audio box drives both. Command line on top can only be turned
        /// on on mobile. ChangeDialogueSpeed cycles 0 to 4 and wraps from 4 back to 0.
        /// </summary>
        private void ChangeSetting(string newOption)
        {
            if (newOption == "")
                return;

            if (mouseNotPressed < 0.05f)
                return;
            mouseNotPressed = 0f;
            PlaySFX(sfxButtonScroll);
            switch (newOption)
            {
                case "hidePause":
                    tempOption[0] = !tempOption[0];
                    break;
                case "hideMusic":
                    tempOption[1] = !tempOption[1];
                    MuteMusic(!tempOption[1]);
                    break;
                case "hideSFX":
                    tempOption[2] = !tempOption[2];
                    if(isMobileDevice)
                    {
                        tempOption[1] = !tempOption[1];
                        MuteMusic(!tempOption[1]);
                    }
                    break;
                case "changeCommandLine":
                    if (isMobileDevice)
                        tempOption[4] = !tempOption[4];
                    else
                        tempOption[4] = false;
                    break;
                case "useCloud":
                   break;
            }
            if (newOption == "ChangeDialogueSpeed")
            {
                if (tempDialogueSpeedSetting < 4)
                    tempDialogueSpeedSetting++;
                else
                    tempDialogueSpeedSetting = 0;
            }
        }

        /// <summary>
        /// Stops or restarts this object's music source; StateChanged also uses it to undo a
        /// preview.
        /// </summary>
        void MuteMusic(bool mute)
        {
            if (mute)
                audio.Stop();
            else
                audio.Play();
        }

        /// <summary>
        /// Advances one page after the debounce. Desktop jumps from page 3 to 5 and every platform
        /// from 5 to 7, so desktop shows 1, 2, 3, 5, 7 and mobile 1, 2, 3, 4, 5, 7. From page 7 it
        /// leaves: desktop returns to Options, mobile to Main, and the page resets to 0.
        /// </summary>
        void NextTutorial()
        {
            if (mouseNotPressed < 0.05f)
                return;
            mouseNotPressed = 0f;
            if (tutorialState < tutorialAmount - 1)
            {
                if ((!isMobileDevice && tutorialState == 3) || tutorialState == 5)
                    tutorialState += 2;
                else
                    tutorialState++;

                if (tutorialState < tutorialAmount)
                    PlaySFX(sfxButtonNormal);
            }
            else
            {
                // mouseNotPressed was reset just above, so it is raised here or ChangeMenuState
                // would reject the change.
                mouseNotPressed = 1f;
                if (!isMobileDevice)
                    ChangeMenuState("Options");
                else
                    ChangeMenuState("Main");
                tutorialState = 0;
            }
        }

        /// <summary>
        /// Draws the panel, the page for tutorialState and a Next button that calls NextTutorial on
        /// release. Pages are 9 by 5 cell blocks: pages 0 to 4 fill column 0 at rows 1 to 5 from
        /// the top, 5 to 8 use column 1 and 9 column 2. Example: page 6 takes x 288 and y
        /// tutorialTexts.height - 320.
        /// </summary>
        void DrawTutorial()
        {
            PaintPart(buttons, AUx + screenWidthHalf - 148.0f, AUy + 16f, 0.0f, 0.0f, 296.0f, (float)(gridSize * 6));
            
            //NextButton
            int width = wideButtonWidth;
            int height = gridSize;
            float NextX = screenWidthHalf - ((float)width * 0.5f);
            float NextY = 165f;
            
            int texAX = 0;
            int texAY = buttons.height - gridSize;

            int texTutWidth = gridSize * 9;
            int texTutHeight = gridSize * 5; 
            int texOffset = 0;
            int texTutY = tutorialTexts.height;


            float texTutX = screenWidthHalf - ((float)texTutWidth * 0.5f);
            
            float texTutStart = 22f;
            
            switch(tutorialState)
            {
                case 0:
                    texTutY -= texTutHeight;
                    break;
                case 1:
                    texTutY -= texTutHeight * 2;
                    break;
                case 2:
                    texTutY -= texTutHeight * 3;
                    break;
                case 3:
                    texTutY -= texTutHeight * 4;
                    break;
                case 4:
                    texTutY -= texTutHeight * 5;
                    break;
                case 5:
                    texOffset += texTutWidth;
                    texTutY -= texTutHeight;
                    break;
                case 6:
                    texOffset += texTutWidth;
                    texTutY -= texTutHeight * 2;
                    break;
                case 7:
                    texOffset += texTutWidth;
                    texTutY -= texTutHeight * 4;
                    break;
                case 8:
                    texOffset += texTutWidth;
                    texTutY -= texTutHeight * 5;
                    break;
                case 9:
                    texOffset += texTutWidth * 2;
                    texTutY -= texTutHeight;
                    break;
            }
            // On mobile page 7 uses the third block of column 1 instead of the fourth.
            if (isMobileDevice && tutorialState == 7)
            {
                texOffset = texTutWidth;
                texTutY = tutorialTexts.height - (texTutHeight * 3);
            }
            // The Next button is not moved by the panel offsets, since the tutorial opens and
            // closes without a slide.
            if (mouseAt.x >= NextX * rx && mouseAt.x <= NextX * rx + width * rx && mouseAt.y >= NextY * ry && mouseAt.y <= NextY * ry + height * ry)
            {
                if (Input.GetButton("Mouse0"))
                {
                    NextX += 2f;
                    NextY += 2f;
                }
                else
                {
                  
                    if (Input.GetButtonUp("Mouse0"))
                    {
                        NextTutorial();
                    }
                }
            }

            PaintPart(tutorialTexts, AUx + texTutX, AUy + texTutStart, (float) texOffset, (float) texTutY, (float) texTutWidth, (float) texTutHeight);
            
            PaintPart(buttons, AUx + NextX, AUy + NextY, (float) texAX, (float) texAY, (float) width,(float) height);
            // The Next caption comes from buttonTexts row 7 + tutorialState, so each page can
            // label it differently.
            PaintPart(buttonTexts, AUx + NextX, AUy + NextY, (float) gridSize * 6, (float) (buttonTexts.height - gridSize * (7+tutorialState)), (float) gridSize * 3, (float) gridSize);
        }
        /// <summary>
        /// Overload with direction true; the four-argument overload below also defaults alignment
        /// to left.
        /// </summary>
        void DrawButton(string name, float x, float y, string alignment, bool isActive)
        {
            DrawButton(name, x, y, alignment, isActive, true);
        }
        void DrawButton(string name, float x, float y, bool isActive)
        {
            DrawButton(name, x, y, "left", isActive,true);
        }

        /// <summary>
        /// Picks the background size from the button name, wide unless listed, with any name
        /// containing deleteSave using tiny, then hands everything to ButtonGraphics.
        /// </summary>
        void DrawButton(string name, float x, float y, string alignment, bool isActive, bool direction)
        {
            string type = "wide";

            switch (name)
            {
                case "save":
                    type = "small";
                    break;
                case "load":
                    type = "small";
                    break;
                case "Ok":
                    type = "normal";
                    break;
                case "infoButton":
                    type = "small";
                    break;
                case "OkSave":
                    type = "normal";
                    break;
                case "Cancel":
                    type = "normal";
                    break;
                case "Yes":
                    type = "normal";
                    break;
                case "No":
                    type = "normal";
                    break;
                case "optionHidepause":
                    type = "checker";
                    break;
                case "optionMusic":
                    type = "checker";
                    break;
                case "optionCloud":
                    type = "checker";
                    break;
                case "optionCommandLine":
                    type = "normal";
                    break;
                case "optionSFX":
                    type = "checker";
                    break;
                case "scrollUp":
                    type = "up";
                    break;
                case "scrollDown":
                    type = "down";
                    break;
                case "optionDialogueSpeed":
                    type = "normal";
                    break;
                case "gameCenter":
                    type = "gc";
                    break;
                case "cloudButton":
                    type = "iCloud";
                    break;

            }
            if (name.Contains("deleteSave"))
                type = "tiny";
            ButtonGraphics(x,y,type,name,alignment,isActive,direction);
        }
        
        /// <summary>
        /// Paints a caption cell from buttonTexts, by default 133 by 32 at column 160, with row,
        /// column and width overridden per name. Alignment shifts x by the width and the panel
        /// offsets are added so labels slide with their screen. Example: settingsTitle centred at
        /// 160 starts at 160 - 66.5 = 93.5.
        /// </summary>
        void DrawLabel(string name, float x, float y, string alignment)
        {
            int labelTX = gridSize * 5;
            int labelTAY = 0;

            int labelWidth = gridSize * 4 + 5;
            int labelHeight = gridSize;

            switch (name)
            {
                case "loadTitle":
                    labelTAY = buttonTexts.height - (gridSize * 2);
                    break;
                case "settingsTitle":
                    labelTAY = buttonTexts.height - (gridSize * 3);
                    break;
                case "saveTitle":
                    labelTAY = buttonTexts.height - (gridSize * 4);
                    break;
                case "settingsDialogueSpeed":
                    labelTAY = buttonTexts.height - (gridSize * 7);
                    labelTX = (gridSize * 3) + 13;
                    labelWidth = gridSize * 3;
                    break;
                case "settingsPause":
                    labelTAY = buttonTexts.height - (gridSize * 3);
                    labelTX = gridSize * 10;
                    break;
                case "settingsMusic":
                    labelTAY = buttonTexts.height - (gridSize * 4);
                    labelTX = gridSize * 10;
                    labelWidth = gridSize * 2;
                    break;
                case "settingsSFX":
                    labelTAY = buttonTexts.height - (gridSize * 5);
                    labelTX = gridSize * 10;
                    break;
                case "settingsAudio":
                    labelTAY = buttonTexts.height - (gridSize * 1);
                    labelTX = gridSize * 10;
                    break;
                case "settingsCloud":
                    labelTAY = buttonTexts.height - (gridSize * 2);
                    labelTX = gridSize * 13;
                    break;
                case "settingsCommandLine":
                    labelTAY = buttonTexts.height - (gridSize * 4);
                    labelTX = gridSize * 12;
                    break;
                case "gamesavedLabel":
                    labelTAY = buttonTexts.height - (gridSize * 8);
                    labelTX = gridSize * 10;
                    labelWidth = gridSize * 5 + 5;
                    break;
                case "quitConfirmLabel":
                    labelTAY = buttonTexts.height - (gridSize * 9);
                    labelTX = gridSize * 10;
                    labelWidth = gridSize * 5 + 5;
                    break;
                case "cannotSaveLabel":
                    labelTAY = 0;
                    labelTX = gridSize * 9;
                    labelWidth = gridSize * 7;
                    break;
                case "newConfirmLabel":
                    labelTAY = buttonTexts.height - (gridSize * 11);
                    labelTX = gridSize * 10;
                    labelWidth = gridSize * 5 + 5;
                    break;
                case "overwriteConfirmLabel":
                    labelTAY = buttonTexts.height - (gridSize * 13);
                    labelTX = gridSize * 10;
                    labelWidth = gridSize * 5 + 15;
                    break;
                case "deleteConfirmLabel":
                    labelTAY = buttonTexts.height - (gridSize * 15);
                    labelTX = gridSize * 10;
                    labelWidth = gridSize * 5 + 10;
                    break;
                // The game logo is a 152 by 166 block at the top-left of buttonTexts.
                case "gameLogo":
                    
                    labelWidth = 152;

                    labelHeight = 166;
                    labelTAY = buttonTexts.height-labelHeight;
                    labelTX = 0;

                    break;
            }

            if (alignment == "center")
                x -= (float)labelWidth * 0.5f;
            else if (alignment == "right")
                x -= (float)labelWidth;

            x += MASTER_X;
            y += MASTER_Y;

            PaintPart(buttonTexts, AUx + x, AUy + y, (float) labelTX, (float) labelTAY, (float) labelWidth,(float) labelHeight);
        }

        /// <summary>
        /// Draws one button and runs its action. The type picks the background cell and size; the
        /// name picks the caption cell and what a release does: textFunction names a screen or
        /// special action, textOption a setting, scrollDirection a list scroll. Hit testing uses
        /// the virtual position before AUx and the panel offset are added; drawing adds them at the
        /// end.
        /// </summary>
        void ButtonGraphics(float x, float y, string type, string name, string alignment, bool isActive, bool direction)
        {
            int width = gridSize;
            int height = gridSize;
            int texAX = 0;
            int texAY = 0;

            // Background rows counted from the top of the buttons atlas; the checker shares the
            // tiny button's cell, and the Game Center and cloud icons sit in column 10.
            switch (type)
            {
                case "wide":
                    width = wideButtonWidth;
                    texAY = buttons.height - gridSize;
                    break;
                case "normal":
                    width = normalButtonWidth;
                    texAY = buttons.height - gridSize * 2;
                    break;
                case "small":
                    width = smallButtonWidth;
                    texAY = buttons.height - gridSize * 3;
                    break;
                case "tiny":
                    width = tinyButtonWidth;
                    texAY = buttons.height - gridSize * 4;
                    break;
                case "up":
                    width = (gridSize+6);
                    height = (gridSize * 2);
                    texAY = buttons.height - gridSize * 6;
                    break;
                case "down":
                    width = (gridSize+6);
                    height = (gridSize * 2);
                    texAY = buttons.height - gridSize * 8;
                    break;
                case "checker":
                    width = tinyButtonWidth;
                    texAY = buttons.height - gridSize * 4;
                    break;
                case "gc":
                    width = gridSize;
                    height = gridSize;
                    texAX = gridSize * 10;
                    texAY = gridSize * 5;
                    break;
                case "iCloud":
                    width = gridSize;
                    height = gridSize;
                    texAX = gridSize * 10;
                    texAY = gridSize * 3;
                    break;

            }

            // Caption defaults: a 128 by 32 cell at column 0, replaced per name below.
            int texX = 0;
            int texY = 0;
            int texWidth = gridSize * 4;
            int texHeight = gridSize;

            string textFunction = "";
            string textOption = "";
            string scrollDirection = "";

            bool saveOptions = false;
            bool isScrollButton = false;

            switch (name)
            {
                case "newGame":
                    {
                        texY = buttonTexts.height - (gridSize * 7);
                        texWidth = gridSize * 3;
                        textFunction = "StartGame";
                        break;
                    } 
                case "save":
                    {
                        texY = buttonTexts.height - (gridSize * 12);
                        texWidth = gridSize * 2;
                        textFunction = "Save";
                        break;
                    }
                case "load":
                    {
                        texY = buttonTexts.height - (gridSize * 13);
                        texWidth = gridSize * 2;
                        textFunction = "Load";
                        break;
                    }
                case "continue":
                    {
                        texY = buttonTexts.height - (gridSize * 8);
                        textFunction = "ContinueGame";
                        break;
                    }
                case "settings":
                    {
                        texY = buttonTexts.height - (gridSize * 10);
                        textFunction = "Options";
                        break;
                    }
                case "quit":
                    {
                        texY = buttonTexts.height - (gridSize * 11);
                        textFunction = "QuitConfirm";
                        break;
                    }
                case "optionHidepause":
                    {
                        texY = buttonTexts.height - (gridSize * 14);
                        texWidth = (gridSize + 5);
                        textOption = "hidePause";
                        break;
                    }
                case "optionDialogueSpeed":
                    {
                        // The caption row follows the pending setting: setting 4 uses row 8 from
                        // the top and setting 0 row 12.
                        texY = buttonTexts.height - (gridSize * (12 - tempDialogueSpeedSetting));
                        texX = (gridSize * 3) + 17;
                        texWidth = (gridSize * 2) + 25;
                        textOption = "ChangeDialogueSpeed";
                        break;
                    }
                case "optionMusic":
                    {
                        texY = buttonTexts.height - (gridSize * 14);
                        texWidth = (gridSize + 5);
                        textOption = "hideMusic";
                        break;
                    }
                case "optionCloud":
                    {
                        texY = buttonTexts.height - (gridSize * 14);
                        texWidth = (gridSize + 5);
                        textOption = "useCloud";
                        break;
                    }
                case "optionCommandLine":
                    {
                        // The command-line caption shows the pending state, one row per value.
                        if (!tempOption[4])
                            texY = buttonTexts.height - (gridSize * 5);
                        else
                            texY = buttonTexts.height - (gridSize * 6);
                        texWidth = (gridSize * 2) + 15;
                        texX = buttonTexts.width - (gridSize * 2) - 15;
                        textOption = "changeCommandLine";
                        break;
                    }
                case "optionSFX":
                    {
                        texY = buttonTexts.height - (gridSize * 14);
                        texWidth = (gridSize + 5);
                        textOption = "hideSFX";
                        break;
                    }
                case "howToPlay":
                    {
                        texY = buttonTexts.height - (gridSize * 6);
                        texX = gridSize * 10;
                        textFunction = "Tutorial";
                        break;
                    }
                case "gameCenter":
                    {
                      
                       // A zero-size caption leaves only the icon background visible.
                       texY = 0;
                       texX = 0;
                       texWidth = 0;
                       texHeight = 0;
                       textFunction = "OpenGameCenter";
                        break;
                    }
                case "cloudButton":
                    {
                        // While cloud is off an extra mark is painted over the cloud icon; when
                        // on, the caption is empty.
                        if (!optionCloud)
                        {
                            texY = gridSize*2;
                            texX = gridSize*2+6; 
                       
                            texWidth = gridSize;
                            texHeight = gridSize;
                        }
                        else
                        {
                            texY = 0;
                            texX = 0;

                            texWidth = 0;
                            texHeight = 0;
                        }
                        textFunction = "ChangeCloudSetting";
                        break;
                    }
                case "Ok":
                    {
                        
                        texY = gridSize;
                        texX = gridSize * 3;
                        
                        texWidth = gridSize * 3;
                        
                        saveOptions = true;
                        textFunction = "Main";
                        break;
                    } 
                case "OkSave":
                    {

                        texY = gridSize;
                        texX = gridSize * 3;
                        
                        texWidth = gridSize * 3;
                        textFunction = "ContinueGame";
                        break;
                    }
                case "Cancel":
                    {
                        texY = 0;
                        texX = gridSize * 3;
                        
                        texWidth = gridSize * 3;
                        textFunction = "Main";
                        break;
                    }
                case "Yes":
                    {
                        texY = gridSize;
                        texX = 0;
                        
                        texWidth = gridSize * 3;
                        break;
                    }
                case "No":
                    {
                        texY = 0;
                        texX = 0;
                        
                        texWidth = gridSize * 3;
                        break;
                    }
                case "Back":
                    {
                        texY = buttonTexts.height - (gridSize * 5);
                        texX = gridSize * 6;
                        texWidth = gridSize * 3;
                        textFunction = "Main";
                        break;
                    }
                case "BackInfo":
                    {
                        texY = buttonTexts.height - (gridSize * 5);
                        texX = gridSize * 6;
                        texWidth = gridSize * 3;
                        textFunction = "Options";
                        break;
                    }
                case "infoButton":
                    {
                        texY = buttonTexts.height - (gridSize * 2);
                        texX = gridSize * 10;
                        texWidth = gridSize * 2;
                        textFunction = "About";
                        break;
                    }
                case "scrollUp":
                    {
                        isScrollButton = true;
                        scrollDirection = "up";
                        break;
                    }
                case "scrollDown":
                    {
                        isScrollButton = true;
                        scrollDirection = "down";
                        break;
                    }
            }

            // Delete buttons use a one-cell caption and open the delete dialog.
            if (name.Contains("deleteSave"))
            {
                texY = buttonTexts.height - (gridSize * 14);
                texX = gridSize * 4;
                texWidth = gridSize;
                textFunction = "DeleteConfirm";
            }
           
            // Inactive captions move to greyed cells: two cells right by default, one row lower
            // for Continue, one row higher and three cells right for New Game. Checkboxes show the
            // unchecked glyph at column 2 on their own background; other buttons switch to the
            // greyed background at column 4.
            if (!isActive)
            {
                if (name == "continue")
                    texY -= gridSize;
                else if (name == "newGame")
                {
                    texY += gridSize;
                    texX += gridSize * 3;
                }
                else 
                    texX += gridSize * 2;

                if (type == "checker")
                    texX = gridSize * 2;
                else
                    texAX = gridSize * 4;
            }

            // Yes acts according to the open dialog; No returns to previousState.
            if (name == "Yes")
            {
                if (currentState == "QuitConfirm")
                    textFunction = "ExitTheGame";
                else if (currentState == "DeleteConfirm")
                    textFunction = "DeleteGame";
                else if (currentState == "OverwriteConfirm")
                    textFunction = "OverwriteGame";
                else if (currentState == "NewGameConfirm")
                    textFunction = "NewGameOnTheFly";
            }
            else if (name == "No")
            {
                textFunction = previousState;
            }
           
            

            // Alignment moves x by the background width, so x names the centre or right edge.
            if (alignment == "center")
            {
                x -= ((float)width * 0.5f);
            }
            else if (alignment == "right")
            {
                x -= (float)width;
            }

            
            /* Mouse hovering X and Y */
            if (mouseAt.x >= x * rx && mouseAt.x <= x * rx + width * rx && mouseAt.y >= y * ry && mouseAt.y <= y * ry + height * ry)
            {
                // A held button draws 2 units down-right as pressed. Inactive buttons do not
                // press, except checkboxes, whose isActive only means unchecked.
                if (Input.GetButton("Mouse0") && (isActive||type == "checker"))
                {
                    x += 2f;
                    y += 2f;
                }
                else
                {
                   // Button Released
                   if(Input.GetButtonUp("Mouse0"))
                   {
                        // Releases count only when no transition runs; an inactive button plays
                        // the debounced error sound instead of acting.
                        if (canClick)
                        {
                            if (!isActive && type != "checker")
                            {
                                PlayCancelSound();
                            }
                            else
                            {
                                if (textFunction != "")
                                {
                                    // New Game goes straight to the loading screen when no game
                                    // runs, otherwise through the confirm dialog.
                                    if (textFunction == "StartGame")
                                    {
                                        if (!isGameRunning)
                                            ChangeMenuState("LoadingScreen");
                                        else
                                            ChangeMenuState("NewGameConfirm");
                                    }
                                    else if (textFunction == "ContinueGame")
                                        ContinueGame();
                                    else if (textFunction == "ExitTheGame")
                                        Application.Quit();
                                        
                                    else if (textFunction == "OverwriteGame")
                                        SaveGame();
                                    else if (textFunction == "NewGameOnTheFly")
                                    {
                                        // The flags are set so the loading screen starts a fresh
                                        // game rather than loading.
                                        gameStarted = false;
                                        fromLoadGame = false;
                                        ChangeMenuState("LoadingScreen");
                                    }
                                    else if (textFunction == "DeleteGame")
                                    {
                                        // The save is removed first, then the Load list is shown
                                        // again.
                                        DeleteSaveGame(deleteID);
                                        ChangeMenuState("Load");
                                    }
                                     else if (textFunction == "OpenGameCenter")
                                    {
                                        // The Game Center and cloud buttons only set a flag, with
                                        // a 0.1 second debounce.
                                        if (mouseNotPressed > 0.1f)
                                        {
                                           
                                            gonnaCheckAchievements = true;
                                            mouseNotPressed = 0f;
                                        }
                                    }
                                    else if (textFunction == "ChangeCloudSetting")
                                    {
                                        if (mouseNotPressed > 0.1f)
                                        {
                                            gonnaChangeCloudSetting = true;
                                            mouseNotPressed = 0f;
                                        }
                                    }
                                    else if (textFunction == "DeleteConfirm")
                                    {
                                        // deleteSave is 10 characters long, so deleteSave3 parses
                                        // to 3.
                                        deleteID = int.Parse(name.Substring(10, name.Length - 10));
                                        ChangeMenuState(textFunction);
                                    }
                                    else if (textFunction == "Save")
                                    {
                                        // Saving is refused during a cutscene, an inventory
                                        // close-up, any fade phase or an open dialog, and
                                        // CannotSave is shown instead.
                                        if (ScriptManager._sm._insideCutscene || MainScript.instance._rm.inventoryCloseUpOpen || MainScript.instance._fToB.fadeIn || MainScript.instance._fToB.wait || MainScript.instance._fToB.fadeOut || GBV._GBV._gui.showingDialogs)
                                        {
                                            ChangeMenuState("CannotSave", saveOptions);
                                        }
                                        else
                                        {
                                            ChangeMenuState("Save", saveOptions);
                                        }
                                            
                                    }
                                    else
                                    {
                                        // Any other textFunction is taken as a screen name;
                                        // saveOptions is true only for Ok.
                                        ChangeMenuState(textFunction, saveOptions);
                                    }
                                }
                                else if (textOption != "")
                                {
                                    ChangeSetting(textOption);
                                }
                                else if (scrollDirection != "")
                                {
                                    if(isActive)
                                        ScrollTheList(scrollDirection);
                                }
                            }
                        }
                   }
                } // isMouseUp
            }// Mouse on over
            // Only now are the viewport and panel offsets added, so painting happens at the
            // sliding position.
            x = AUx + x + MASTER_X;
            y = AUy + y + MASTER_Y;

            PaintPart(buttons, x, y, (float)texAX, (float)texAY, (float)width, (float)height);

            // Scroll arrows have no caption layer.
            if(!isScrollButton)
                PaintPart(buttonTexts, x, y, (float)texX, (float)texY, (float)texWidth, (float)texHeight);
            
        }
        #region Logic

        /// <summary>
        /// Overwrites the save at editID: writes newSaveName to that row's file number, updates the
        /// listed name and shows GameSaved. Skipped within 0.05 s of the last click.
        /// </summary>
        private void SaveGame()
        {
            if (mouseNotPressed < 0.05f)
                return;

            IOManager.writeSaveFile(newSaveName,saveNumbers[editID].ToString());
            editingSaveName = false;
            saveGames[editID] = newSaveName;
            ChangeMenuState("GameSaved");
        }
        /// <summary>
        /// Called by the loading screen. With no game running it loads the file for loadID, spawns
        /// the Camera prefab under TheGameObjects, runs MainScript.DirtyAwake, unpauses and hands
        /// AspectUtility the main camera. With a game running it only tears that game down and
        /// clears gameStarted, so the loading screen calls again after another delay and the first
        /// branch loads.
        /// </summary>
        private void LoadGame(int loadID)
        {
            if (!isGameRunning)
            {
                isGameRunning = true;
                gameStarted = true;
                IOManager.loadSaveFile(saveNumbers[loadID].ToString());

                _cam = (GameObject)Instantiate(Resources.Load("prefabs/Camera", typeof(GameObject)));
                _cam.name = "Camera";
                _cam.transform.parent = GameObject.Find("TheGameObjects").transform;

                _cam.SetActive(true);

                _cam.GetComponent<MainScript>().DirtyAwake();

                audio.volume = 1f;
                loadingDelay = 1f;
                MainScript.instance.PauseGame(false);

                AspectUtility.ChangeCamera(Camera.main);
                // Deactivating the menu runs OnDisable, which resets the menu to Main.
                gameObject.SetActive(false);
            }
            else
            {
                if (_cam)
                {
                    _cam.GetComponent<MainScript>().deleteEverything();
                    Destroy(_cam);
                }
                isGameRunning = false;
                fromLoadGame = true;
                gameStarted = false;
            }
        }
        /// <summary>
        /// Same two-pass pattern as LoadGame, with createNewSave run on each pass. A running game
        /// is torn down first and gameStarted cleared; the next pass spawns the camera, sets
        /// mouseNotPressed to 1, unpauses and deactivates the menu.
        /// </summary>
        private void StartGame()
        {
            loadingDelay = 1f;
            IOManager.createNewSave();

            if (isGameRunning && _cam)
            {
                _cam.GetComponent<MainScript>().deleteEverything();
                Destroy(_cam);
                isGameRunning = false;
                gameStarted = false;
            }
            else
            {
                _cam = (GameObject)Instantiate(Resources.Load("prefabs/Camera", typeof(GameObject)));
                _cam.name = "Camera";
                _cam.transform.parent = GameObject.Find("TheGameObjects").transform;

                _cam.SetActive(true);

                _cam.GetComponent<MainScript>().DirtyAwake();

                audio.volume = 1f;
                mouseNotPressed = 1f;
                isGameRunning = true;

                if(isGameRunning)
                    MainScript.instance.PauseGame(false);


                AspectUtility.ChangeCamera(Camera.main);
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Resumes a running game directly; otherwise loads save index 0 through the loading
        /// screen.
        /// </summary>
        private void ContinueGame()
        {
            loadingDelay = 1f;
            if (isGameRunning)
            {
                MainScript.instance.PauseGame(false);
                AspectUtility.ChangeCamera(Camera.main);
                gameObject.SetActive(false);
            }
            else
            {
                ChangeMenuState("LoadingScreen");
                gameStarted = false;
                fromLoadGame = true;
                fromLoadID = 0;
            }
        }

        /// <summary>
        /// Error sound with the same 0.05 second debounce, resetting it so a held release does not
        /// repeat the sound.
        /// </summary>
        private void PlayCancelSound()
        {
            if (mouseNotPressed > 0.05f)
            {
                mouseNotPressed = 0f;
                PlaySFX(sfxButtonError);
            }
        }

        /// <summary>
        /// Removes the save at saveID from disk by its file number and from both lists. Skipped
        /// within 0.05 s of the last click or during a transition; afterwards listIndex shows the
        /// last four saves.
        /// </summary>
        private void DeleteSaveGame(int saveID)
        {
            if (mouseNotPressed < 0.05f)
                return;
            if (!changingState)
            {
                IOManager.removeSaveGame(saveNumbers[saveID].ToString());
                saveGames.RemoveAt(saveID);
                saveNumbers.RemoveAt(saveID);
                // See if a game has been saved
                if (saveGames != null && saveGames.Count > 0)
                {
                    savedGameExists = true;
                    listIndex = Mathf.Max(0, (saveGames.Count) - 4);
                }
            }
        }
        
        #endregion
        /// <summary>
        /// Null, so Graphics.DrawTexture uses its default material.
        /// </summary>
        private static Material currentMaterial = null;
        /// <summary>
        /// Converts an atlas rectangle in pixels to 0 to 1 texture coordinates by dividing every
        /// value by size. Example: size 512 turns a 97 by 32 cell at (0, 448) into (0, 0.875,
        /// 0.189, 0.0625).
        /// </summary>
        public Rect NormalizedRect(float x, float y, float width, float height, float size)
        {
            float div = 1f / size;
            return new Rect(x * div, y * div, width * div, height * div);
        }

        /// <summary>
        /// Draws part of a texture at a virtual position, only on Repaint. The texture width is the
        /// divisor for both axes, and y counts up from the bottom, which is why callers pass
        /// tex.height minus row offsets.
        /// </summary>
        public void PaintPart(Texture tex, float x, float y, float tx, float ty, float width, float height)
        {
            if (!Event.current.type.Equals(EventType.Repaint))
                return;
            Rect uvRect = NormalizedRect(tx, ty, width, height,(float) tex.width);
            Graphics.DrawTexture(new Rect(x,y,width,height),tex,uvRect,0,0,0,0,currentMaterial);
        }

        /// <summary>
        /// Same as PaintPart but scales the drawn size; the source cell is unchanged.
        /// </summary>
        private void PaintPartScaled(Texture tex, float x, float y, float tx, float ty, float width, float height, float scale)
        {
            if (!Event.current.type.Equals(EventType.Repaint))
                return;

            Rect uvRect = NormalizedRect(tx, ty, width, height,(float) tex.width);
            Graphics.DrawTexture(new Rect(x,y,width * scale,height * scale),tex,uvRect,0,0,0,0,currentMaterial);

        }

        /// <summary>
        /// Same as PaintPart with a tint colour.
        /// </summary>
        private void PaintPartColored(Texture tex, float x, float y, float tx, float ty, float width, float height, Color texColor)
        {
            if (!Event.current.type.Equals(EventType.Repaint))
                return;
            Rect uvRect = NormalizedRect(tx, ty, width, height,(float) tex.width);
            Graphics.DrawTexture(new Rect(x,y,width,height),tex,uvRect,0,0,0,0,texColor,currentMaterial);
        }

        /// <summary>
        /// Same as PaintPart with both a size scale and a tint colour.
        /// </summary>
        private void PaintPartColoredScaled(Texture tex, float x, float y, float tx, float ty, float width, float height, float scale, Color texColor)
        {
            if (!Event.current.type.Equals(EventType.Repaint))
                return;

            Rect uvRect = NormalizedRect(tx, ty, width, height, (float)tex.width);
            Graphics.DrawTexture(new Rect(x, y, width * scale, height * scale), tex,uvRect,0,0,0,0,texColor,currentMaterial);

        }
    #endregion


    #region XmlStuff


        /// <summary>
        /// Reads settings from the IOManager settings XML root, creating defaults when none exist.
        /// TextSpeed, Music, Sfx and TextSpeedSetting are read directly, so a missing one returns
        /// null and the read throws. The other four are appended with defaults when missing, which
        /// saveNow relies on when it writes them.
        /// </summary>
        void loadNow()
        { //read options

            #region GameSettings
            XmlAttribute attr;
            string aName;
            XmlNode root = IOManager.getGameSettings();
            if (root == null)
            {
                IOManager.createNewSettings();
                root = IOManager.getGameSettings();
            }
            textSpeed = float.Parse(root.Attributes["TextSpeed"].Value);
            optionMusic = bool.Parse(root.Attributes["Music"].Value);
            optionSFX = bool.Parse(root.Attributes["Sfx"].Value);
            optionDialogueSpeedSetting = int.Parse(root.Attributes["TextSpeedSetting"].Value);
            // Search now for the other attributes that might've been added :           
            aName = "HidePauseButton";
            attr = root.Attributes[aName];
            if (attr == null)
            {
                attr = IOManager.createSettingsAttribute(aName);
                // Defaults are written as bool.ToString text, the same form bool.Parse reads back.
                attr.Value = true.ToString();
                root.Attributes.Append(attr);
            }
            optionHidepause = bool.Parse(attr.Value);

            aName = "UseCloud";
            attr = root.Attributes[aName];
            if (attr == null)
            {
                attr = IOManager.createSettingsAttribute(aName);
                attr.Value = false.ToString();
                root.Attributes.Append(attr);
            }
            optionCloud = bool.Parse(attr.Value);

            aName = "CommandLineAtTop";
            attr = root.Attributes[aName];
            if (attr == null)
            {
                attr = IOManager.createSettingsAttribute(aName);
                attr.Value = false.ToString();
                root.Attributes.Append(attr);
            }
            optionCommandLineAtTop = bool.Parse(attr.Value);

            aName = "AndroidGamer";
            attr = root.Attributes[aName];
            if (attr == null)
            {
                attr = IOManager.createSettingsAttribute(aName);
                attr.Value = false.ToString();
                root.Attributes.Append(attr);
            }
            // A missing AndroidGamer attribute defaults to false, replacing the field's initial
            // true.
            androidHasNotPaidIAP = bool.Parse(attr.Value);
            
			#endregion


        }
        /// <summary>
        /// Writes all eight settings into the root and saves the file; it needs loadNow to have
        /// added the optional attributes first, or the lookups return null and throw.
        /// </summary>
        public void saveNow()
        {
            XmlNode root = IOManager.getGameSettings();
            root.Attributes["TextSpeed"].Value = textSpeed.ToString();
            root.Attributes["Music"].Value = optionMusic.ToString();
            root.Attributes["Sfx"].Value = optionSFX.ToString();
            root.Attributes["TextSpeedSetting"].Value = optionDialogueSpeedSetting.ToString();
            root.Attributes["HidePauseButton"].Value = optionHidepause.ToString();
            root.Attributes["UseCloud"].Value = optionCloud.ToString();
            root.Attributes["CommandLineAtTop"].Value = optionCommandLineAtTop.ToString();
            root.Attributes["AndroidGamer"].Value = androidHasNotPaidIAP.ToString();
            
            IOManager.saveSettings();
        }
    #endregion
}
