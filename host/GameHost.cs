using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays the Unity player's part: builds the game's first scene and runs frames from text
/// commands. Screen coordinates in commands have their origin at the top left.
/// </summary>
public class GameHost
{
	public GameObject ioManager, audio, menu, theGameObjects;
	public TextWriter output = Console.Out;

	/// <summary>
	/// "--platform android" gives Android; anything else the desktop player.
	/// </summary>
	public static RuntimePlatform PlatformFromArgs(string[] args)
	{
		for (int i = 0; i + 1 < args.Length; i++)
			if (args[i] == "--platform" && args[i + 1].ToLowerInvariant() == "android")
				return RuntimePlatform.Android;
		return RuntimePlatform.WindowsPlayer;
	}

	public GameHost(RuntimePlatform platform)
	{
		Player.Reset();
		Application.platform = platform;
		// The menu's statics keep the first instance; a new scene in the same process starts over.
		MainMenuController.instance = null;
		IOManager.instance = null;
		Audio.instance = null;
		// So does the game's: no game yet, and the room a fresh process starts with.
		MainScript.instance = null;
		RoomManager.ActiveRoom = 1;
		BuildScene();
	}

	/// <summary>
	/// The first scene as the game's Unity scene holds it, in scene order. Awake and Start run in
	/// the first frame.
	/// </summary>
	void BuildScene()
	{
		ioManager = new GameObject("IOManager");
		ioManager.AddComponent<IOManager>();

		// The Audio object's first AudioSource plays the game music; the second one the sound
		// effects of the game and the menu.
		audio = new GameObject("Audio");
		audio.AddComponent<AudioSource>();
		AudioSource sfx = audio.AddComponent<AudioSource>();
		audio.AddComponent<Audio>().sfxSource = sfx;

		menu = new GameObject("MainMenu");
		menu.AddComponent<Camera>();
		AudioSource music = menu.AddComponent<AudioSource>();
		music.clip = Load<AudioClip>("music");
		music.loop = true;
		music.Play();
		menu.AddComponent<AudioListener>();
		MainMenuController m = menu.AddComponent<MainMenuController>();
		m.sfxSource = sfx;
		// Resources hold no skins: the menu gets a plain one, as GUI.skin only stores it.
		m.menuSkin = new GUISkin { name = "menuSkin" };
		m.backgroundTexture = Load<Texture>("background");
		m.blackPixel = Load<Texture>("blackPixel");
		m.whitePixel = Load<Texture>("whitePixel");
		m.publisherLogo = Load<Texture>("publisherLogo");
		m.developerLogo = Load<Texture>("developerLogo");
		m.buttons = Load<Texture>("buttons");
		m.buttonTexts = Load<Texture>("buttonTexts");
		m.tutorialTexts = Load<Texture>("tutorialTexts");
		m.loadingTexture = Load<Texture>("loading");
		m.menuCursor = Load<Texture>("cursor");
		m.boxPixel = Load<Texture>("boxPixel");
		m.cloudTexture = Load<Texture>("cloud");
		m.sfxButtonNormal = Load<AudioClip>("buttonNormal");
		m.sfxButtonScroll = Load<AudioClip>("buttonScroll");
		m.sfxButtonError = Load<AudioClip>("buttonError");
		m.sfxButtonBack = Load<AudioClip>("buttonBack");
		m.logoAppear = Load<AudioClip>("logoAppear");

		theGameObjects = new GameObject("TheGameObjects");
	}

	static T Load<T>(string name) where T : UnityEngine.Object
	{
		T res = Resources.Load("menu/" + name, typeof(T)) as T;
		if (res == null)
			throw new FileNotFoundException("missing resource menu/" + name);
		return res;
	}

	/// <summary>
	/// Runs one command line. Returns false once the program should stop (quit, or the game
	/// asked to quit).
	/// </summary>
	public bool Run(string line)
	{
		string[] w = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#"))
			return !Player.QuitRequested;
		string rest = w.Length > 1 ? w[1] : "";
		switch (w[0])
		{
			case "wait":
				Frames(int.Parse(rest, CultureInfo.InvariantCulture));
				break;
			case "move":
				Move(rest);
				Frames(1);
				break;
			case "click":
				Move(rest);
				Press("Mouse0");
				break;
			case "rclick":
				Move(rest);
				Press("Mouse1");
				break;
			case "wheel":
				// The mouse wheel turned by N (positive up) for one frame.
				Input.SetAxis("Wheel", float.Parse(rest, CultureInfo.InvariantCulture));
				Frames(1);
				break;
			case "key":
				Key(rest);
				break;
			case "type":
				// The game reads the text while the keyboard is open, then sees it done. With no
				// on-screen keyboard (desktop) the text and Return are the frame's typed characters.
				TouchScreenKeyboard.Type(rest, false);
				Input.SetInputString(rest + "\n");
				Frames(1);
				TouchScreenKeyboard.Type(rest);
				Frames(1);
				break;
			case "screen":
				foreach (string s in Player.DrawList)
					output.WriteLine(s);
				break;
			case "quit":
				return false;
			default:
				output.WriteLine("unknown command: " + line.Trim());
				break;
		}
		return !Player.QuitRequested;
	}

	void Frames(int n)
	{
		for (int i = 0; i < n && !Player.QuitRequested; i++)
			Player.Frame();
	}

	void Move(string xy)
	{
		string[] p = xy.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		float x = float.Parse(p[0], CultureInfo.InvariantCulture);
		float y = float.Parse(p[1], CultureInfo.InvariantCulture);
		Input.SetMousePosition(x, Screen.height - y);
	}

	// A button held down for one frame, then let go for one frame.
	void Press(string button)
	{
		Input.SetButton(button, true);
		Frames(1);
		Input.SetButton(button, false);
		Frames(1);
	}

	void Key(string name)
	{
		if (name.ToUpperInvariant() == "ESC")
		{
			Press("ESC");
			return;
		}
		KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
		Input.SetKey(key, true);
		Frames(1);
		Input.SetKey(key, false);
		Frames(1);
	}
}
