// The start: does the engine's and the Inspector's part for GameManager. It builds the scene that
// GameManager's public fields expect, loads it through the engine stand-in's loop, and reads typed
// lines: a GameManager handler pressed as its button would be, "key K", "shoot N", "hit N",
// "wait S". After each line a frame runs and what the screen shows is printed.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Each name must match a GameManager field named m_ plus that name, because Build sets the
	/// panels by reflection; a name with no such public field makes GetField return null and
	/// SetValue throw.
	/// </summary>
	static readonly string[] k_PanelNames = { "MainMenuPanel", "ShopPanel", "ShopRect", "OnGamePanel",
		"ConfirmQuitPanel", "PausePanel", "LogoMark", "CompleteWavePanel", "FailedPanel", "NextPanel",
		"NextPanel2", "ReplayPanel", "StoryPanel", "GameGoneInfoPanel" };
	/// <summary>
	/// Gunships per wave, in order. Its length, six, fixes the length of GameManager.Wave, so wave
	/// 1 gets 8 gunships and wave 6 gets 20.
	/// </summary>
	static readonly int[] k_WaveSizes = { 8, 11, 14, 16, 18, 20 };
	/// <summary>
	/// Build fills this on every scene load and Show reads it, so it holds the panels of the latest
	/// scene.
	/// </summary>
	public static GameObject[] Panels;
	
	static void Main()
	{
		// Load only marks the scene for loading; Build runs inside the first Frame, before Show
		// reads GameManager.instance.
		Engine.Load(Build);
		Engine.Frame();
		Show();
		string line;
		// quitting is checked before each read, so once a handler calls Application.Quit no
		// further line is taken; end of input also ends the loop.
		while (!Engine.quitting && (line = Console.ReadLine()) != null)
		{
			Enter(line);
		}
	}
	
	/// <summary>
	/// One typed line: it is done, a frame runs, and the screen is printed.
	/// </summary>
	public static void Enter(string line)
	{
		// Only parse failures are caught: an unknown key name gives ArgumentException, a missing
		// argument IndexOutOfRangeException and a bad number FormatException. Anything else passes
		// out of Enter.
		try
		{
			// Words are split on single spaces, so two spaces in a row leave an empty word that
			// the parsers reject.
			Do(line.Trim().Split(' '));
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
		{
			Console.WriteLine("cannot read: " + line);
		}
		// The frame runs even when the line could not be read, so every line advances time by one
		// frame of 0.02 s.
		Engine.Frame();
		Show();
	}
	
	static void Do(string[] words)
	{
		GameManager game = GameManager.instance;
		// Looked up on each line, because a scene load replaces GameManager and its player.
		vp_FPPlayerEventHandler player = game.Player.GetComponent<vp_FPPlayerEventHandler>();
		switch (words[0])
		{
		case "key":
			// Parsed ignoring case, so "key k" works. The key counts as down for the next frame
			// only, since Frame clears it.
			Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
			break;
		case "shoot":
			// Only gunships of active waves are found, since an inactive wave yields none. The
			// first N are taken, each costs one round of the held weapon, and the loop stops at
			// zero rounds; Destroy takes effect at the end of the next frame.
			foreach (hoMove enemy in game.Wave.SelectMany(w => w.GetComponentsInChildren<hoMove>()).Take(int.Parse(words[1])))
			{
				if (player.CurrentWeaponAmmoCount.Get() <= 0)
				{
					break;
				}
				player.CurrentWeaponAmmoCount.Set(player.CurrentWeaponAmmoCount.Get() - 1);
				UnityEngine.Object.Destroy(enemy.gameObject);
			}
			break;
		case "hit":
			// Subtracted with no floor, so "hit 150" on full health leaves -50.
			player.Health.Set(player.Health.Get() - float.Parse(words[1]));
			break;
		case "wait":
			// Runs seconds / 0.02 frames, rounded: "wait 1.5" is 75 frames, plus the one frame
			// Enter runs.
			Engine.Run(float.Parse(words[1]));
			break;
		case "On_Next":
			// Runs the NEXT button's whole onClick list, as a press would, rather than calling
			// On_Next alone.
			EventDelegate.Execute(game.m_NextButton.onClick);
			break;
		default:
			// Any other word must name a public GameManager method; EventDelegate invokes it with
			// no arguments.
			if (typeof(GameManager).GetMethod(words[0]) == null)
			{
				Console.WriteLine("no such handler: " + words[0]);
				return;
			}
			new EventDelegate(game, words[0]).Execute();
			break;
		}
	}
	
	static void Show()
	{
		GameManager game = GameManager.instance;
		Texture screen = game.m_ScreenImage.mainTexture;
		Console.WriteLine("panels: " + string.Join(", ", Panels.Where(p => p.activeInHierarchy).Select(p => p.name)));
		// Uses Object's conversion to bool, so a null or destroyed texture prints none.
		Console.WriteLine("screen: " + (screen ? screen.name : "none"));
		// Labels under inactive panels are skipped, because GetComponentsInChildren finds nothing
		// on an inactive object.
		foreach (UILabel label in Panels.SelectMany(p => p.GetComponentsInChildren<UILabel>()))
		{
			Console.WriteLine("  [" + label.gameObject.name + "] " + label.text);
		}
		Console.WriteLine("NEXT sprite: " + game.m_NextButtonSprite.spriteName + " | sound: " + game.m_SoundButton.state
			+ ", " + game.m_SoundButton2.state + " | volume " + AudioListener.volume
			+ " | health " + game.Player.GetComponent<vp_FPPlayerEventHandler>().Health.Get()
			+ " | score " + ScoreManager.instance.currentPoints);
		Console.WriteLine();
	}
	
	static GameObject Make(string name, GameObject parent)
	{
		GameObject made = new GameObject(name);
		made.transform.parent = parent == null ? null : parent.transform;
		return made;
	}
	
	static UILabel Label(string name, GameObject parent, string text)
	{
		UILabel label = Make(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}
	
	/// <summary>
	/// The scene: what the Inspector would assign to GameManager, and the objects it reaches.
	/// </summary>
	public static void Build()
	{
		GameObject root = Make("GameManager", null);
		GameManager game = root.AddComponent<GameManager>();
		root.AddComponent<ScoreManager>();
		Panels = k_PanelNames.Select(n => Make(n, null)).ToArray();
		foreach (GameObject panel in Panels)
		{
			// Every panel starts hidden; which panels show after the first frame is up to
			// GameManager.
			panel.SetActive(false);
			typeof(GameManager).GetField("m_" + panel.name).SetValue(game, panel);
		}
		
		GameObject player = Make("Player", null);
		player.tag = "Player";
		// Index 2 is the third weapon type, 3Machinegun; every type starts with 100 loaded rounds.
		player.AddComponent<vp_FPPlayerEventHandler>().CurrentWeaponIndex = 2;
		player.AddComponent<vp_SimpleInventory>().m_WeaponTypes.AddRange(new[] { "1Pistol", "2Rifle",
			"3Machinegun", "4Gatlinggun" }.Select(n => new vp_SimpleInventory.WeaponType { Name = n, LoadedAmmo = 100 }));
		game.Player = player;
		game.m_Camera = player.AddComponent<vp_FPCamera>();
		game.m_Inputer = player.AddComponent<vp_FPInput>();
		game.m_crosshair = player.AddComponent<vp_SimpleCrosshair>();
		game.m_radar = player.AddComponent<RadarSystem>();
		game.tc = player.AddComponent<TouchController>();
		game.Wave = new GameObject[k_WaveSizes.Length];
		for (int w = 0; w < k_WaveSizes.Length; w++)
		{
			game.Wave[w] = Make("Wave" + (w + 1), null);
			// Waves start hidden with their gunships as children, so hiding or showing a wave
			// covers all its gunships.
			game.Wave[w].SetActive(false);
			for (int i = 0; i < k_WaveSizes[w]; i++)
			{
				Make("Gunship", game.Wave[w]).AddComponent<hoMove>();
			}
		}
		
		game.m_ScreenImage = Make("ScreenImage", null).AddComponent<UITexture>();
		// Labels are children of panels, so each one shows only while its panel is active.
		game.m_LabelAmmo = Label("Ammo", game.m_OnGamePanel, "");
		game.TipLabel = Label("Tip", game.m_OnGamePanel, "Tip: press K to pause").gameObject;
		game.TipLabel.SetActive(false);
		game.m_Typist = Label("Briefing", game.m_StoryPanel, "").gameObject;
		game.briefLabel2 = Label("Briefing", game.m_NextPanel2, "");
		game.levels = Enumerable.Range(1, 6).Select(i => Make("Level" + i, game.m_StoryPanel).AddComponent<UIButton>()).ToArray();
		game.m_SoundButton = Make("Sound", game.m_MainMenuPanel).AddComponent<UIButton>();
		game.m_SoundButton2 = Make("Sound", game.m_PausePanel).AddComponent<UIButton>();
		game.ammoLabels = new[] { Label("Ammo", game.m_GameGoneInfoPanel, "") };
		game.scoreLabels = new[] { Label("Score", game.m_GameGoneInfoPanel, "") };
		game.killLabels = new[] { Label("Kills", game.m_GameGoneInfoPanel, "") };
		game.timeLabels = new[] { Label("Time", game.m_GameGoneInfoPanel, "") };
		game.levelLabels = new[] { Label("Level", game.m_GameGoneInfoPanel, "") };
		GameObject next = Make("Next", game.m_NextPanel);
		game.m_NextButton = next.AddComponent<UIButton>();
		// A press of NEXT calls GameManager.On_Next through this delegate.
		game.m_NextButton.onClick.Add(new EventDelegate(game, "On_Next"));
		game.m_NextButtonSprite = next.AddComponent<UISprite>();
		game.m_NextButtonSprite.spriteName = "NEXT";
		game.m_TypingSound = root.AddComponent<AudioSource>();
		game.m_NextSound = root.AddComponent<AudioSource>();
		game.m_NextSound.clip = new AudioClip { length = 1 };
	}
}
