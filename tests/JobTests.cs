/*
 * Drives the example's scene line by line through Program.Enter, the same path the program's typed
 * input takes, and asserts on panels, labels, sounds, ammo and the static GlobalSettingInfo.
 * Launch resets those statics and loads a fresh scene. The helper properties read
 * GameManager.instance on each access, because every scene load, including those GameManager
 * starts itself, replaces it. Time passes only through the frame each line runs and through "wait"
 * lines, at 0.02 s a frame. Engine and GlobalSettingInfo are static and shared by all tests, so
 * each test calls Launch first.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of shared/JOBS.md, through the example's scene and the engine stand-in's loop:
/// typed lines as the program takes them, then what the scene shows.
/// </summary>
public class JobTests
{
	static GameManager Game
	{
		get { return GameManager.instance; }
	}
	
	static vp_FPPlayerEventHandler Player
	{
		get { return Game.Player.GetComponent<vp_FPPlayerEventHandler>(); }
	}
	
	static UILabel Typist
	{
		get { return Game.m_Typist.GetComponent<UILabel>(); }
	}
	
	/// <summary>
	/// Index 2 is 3Machinegun, the weapon the player holds; index 3 is 4Gatlinggun.
	/// </summary>
	static int Rounds(int weaponType)
	{
		return Game.Player.GetComponent<vp_SimpleInventory>().m_WeaponTypes[weaponType].LoadedAmmo;
	}
	
	/// <summary>
	/// Console.Out is put back in finally, so a failing run does not leave later output captured.
	/// </summary>
	static string Printed(System.Action run)
	{
		TextWriter console = System.Console.Out;
		StringWriter printed = new StringWriter();
		System.Console.SetOut(printed);
		try
		{
			run();
		}
		finally
		{
			System.Console.SetOut(console);
		}
		return printed.ToString();
	}
	
	/// <summary>
	/// A start with this level saved and the static settings as a new program has them.
	/// </summary>
	static void Launch(int level = 1)
	{
		GlobalSettingInfo.Level = level;
		GlobalSettingInfo.IsPlaying = false;
		GlobalSettingInfo.Mute = false;
		GlobalSettingInfo.UserSelected = 1;
		Engine.Load(Program.Build);
		// This frame runs Program.Build and the first Awake, Start and Update, so the menu is up
		// when Launch returns.
		Engine.Frame();
	}
	
	static void Enter(params string[] lines)
	{
		foreach (string line in lines)
		{
			Program.Enter(line);
		}
	}
	
	[Fact]
	public void Launch_ShowsMainMenuPausedWithControlsOff()
	{
		Launch();
		Assert.True(Game.m_MainMenuPanel.activeInHierarchy);
		Assert.True(Game.m_LogoMark.activeInHierarchy);
		Assert.Equal("mainmenuscreen", Game.m_ScreenImage.mainTexture.name);
		Assert.True(Player.Pause.Get());
		Assert.False(Game.m_radar.enabled || Game.tc.enabled || Game.m_Camera.enabled || Game.m_Inputer.AllowGameplayInput
			|| Game.m_crosshair.enabled);
	}
	
	[Fact]
	public void Fail_ShowsFailedThenReplayAndStats_AgainAfterReturningToTheMenu()
	{
		Launch();
		// "hit 100" takes health from 100 to 0; "wait 1.5" then gives the game time to show
		// Failed.
		Enter("OnPressed_Play", "OnPressed_GameStart", "wait 1", "hit 100", "wait 1.5");
		Assert.True(Game.m_FailedPanel.activeInHierarchy);
		Enter("wait 4");
		Assert.False(Game.m_FailedPanel.activeInHierarchy);
		Assert.True(Game.m_ReplayPanel.activeInHierarchy && Game.m_GameGoneInfoPanel.activeInHierarchy);
		// The label pads the count to a fixed width: six spaces before a single digit.
		Assert.Equal("Kills:      0", Game.killLabels[0].text);
		Assert.False(Game.Wave[0].activeInHierarchy);
		Assert.True(Player.Pause.Get());
		// A second failure after going back to the menu must still show Failed.
		Enter("OnPressed_BackToMainMenuFromShop", "OnPressed_Play", "OnPressed_GameStart", "wait 1", "hit 100", "wait 1.5");
		Assert.True(Game.m_FailedPanel.activeInHierarchy);
	}
	
	[Fact]
	public void Next_BriefsTheNextWaveThenStartsItWithTheBriefingClosed()
	{
		Launch();
		// "shoot 8" destroys all 8 gunships of wave 1, and "hit 40" leaves 60 health, which
		// starting the next wave must bring back to 100.
		Enter("OnPressed_Play", "OnPressed_GameStart", "wait 1", "shoot 8", "wait 6", "hit 40", "On_Next", "wait 1");
		Assert.False(Game.m_NextPanel.activeInHierarchy || Game.m_GameGoneInfoPanel.activeInHierarchy);
		Assert.True(Game.m_NextPanel2.activeInHierarchy);
		Assert.StartsWith("That last wave", Game.briefLabel2.text);
		// Under 60 characters one second in, so the briefing is still being typed.
		Assert.True(Game.briefLabel2.text.Length < 60);
		int rounds = Rounds(3);
		Enter("OnPressed_Next", "wait 0.5");
		Assert.Equal(100, Player.Health.Get());
		// Starting wave 2 adds 1000 rounds to 4Gatlinggun.
		Assert.Equal(rounds + 1000, Rounds(3));
		Assert.True(Game.Wave[1].activeInHierarchy);
		Assert.True(Game.m_OnGamePanel.activeInHierarchy);
		Assert.False(Game.m_NextPanel2.activeInHierarchy);
	}
	
	[Fact]
	public void Play_OpensTheShopWithFullHealthAndAmmo()
	{
		Launch();
		Enter("hit 30", "OnPressed_Play");
		Assert.False(Game.m_MainMenuPanel.activeInHierarchy);
		Assert.True(Game.m_ShopPanel.activeInHierarchy && Game.m_ShopRect.activeInHierarchy);
		Assert.Equal("shopscreen", Game.m_ScreenImage.mainTexture.name);
		Assert.Equal(100, Player.Health.Get());
		// 100 starting rounds plus 1000 for each of the two guns.
		Assert.Equal(new[] { 1100, 1100 }, new[] { Rounds(2), Rounds(3) });
	}
	
	[Fact]
	public void Briefing_TypesTheSelectedWaveAt40CharactersASecondWithTheTypingSound()
	{
		Launch(2);
		Enter("On_PlayToStory", "wait 1");
		Assert.True(Game.m_StoryPanel.activeInHierarchy);
		// With Level 2 saved, the buttons for levels 1 and 2 stay usable and levels 3 to 6 are
		// disabled.
		Assert.Equal(new[] { false, false, true, true, true, true },
			Game.levels.Select(b => b.state == UIButtonColor.State.Disabled));
		Assert.StartsWith("Ok Private Walsh", Typist.text);
		// The two lines run 52 frames, or 1.04 s, which is about 41 characters at 40 a second; the
		// range allows for the frame on which typing begins.
		Assert.InRange(Typist.text.Length, 38, 42);
		Assert.True(Game.m_TypingSound.isPlaying);
		Enter("wait 4");
		Assert.EndsWith("8 gunships on the way!..", Typist.text);
		Assert.False(Game.m_TypingSound.isPlaying);
	}
	
	[Fact]
	public void LevelSelect_BriefsAnotherUnlockedLevelAndIgnoresLockedOrSelectedOnes()
	{
		Launch(2);
		Enter("On_PlayToStory", "wait 4");
		TypewriterEffect typed = Game.m_Typist.GetComponent<TypewriterEffect>();
		// UserSelected is 1, so On_Level1 picks the level already shown and On_Level3 a locked
		// one; both must leave the briefing untouched.
		Enter("On_Level1", "On_Level3", "wait 1");
		Assert.Same(typed, Game.m_Typist.GetComponent<TypewriterEffect>());
		Assert.Equal(1, GlobalSettingInfo.UserSelected);
		Assert.StartsWith("Ok Private Walsh", Typist.text);
		Enter("On_Level2", "wait 1");
		Assert.Equal(2, GlobalSettingInfo.UserSelected);
		Assert.StartsWith("That last wave", Typist.text);
		Assert.InRange(Typist.text.Length, 30, 42);
		Assert.True(Game.m_TypingSound.isPlaying);
	}
	
	[Fact]
	public void PressesWhileABriefingTypesAreIgnored()
	{
		Launch();
		Enter("On_PlayToStory", "wait 1");
		GameManager game = Game;
		TypewriterEffect typing = Game.m_Typist.GetComponent<TypewriterEffect>();
		Enter("On_PlayToStory", "On_StoryToShop", "On_Start", "wait 0.5");
		// The same GameManager means that no scene reload happened.
		Assert.Same(game, Game);
		Assert.Same(typing, Game.m_Typist.GetComponent<TypewriterEffect>());
		Assert.True(Game.m_StoryPanel.activeInHierarchy);
		Assert.False(Game.m_ShopPanel.activeInHierarchy || GlobalSettingInfo.IsPlaying);
	}
	
	[Fact]
	public void StoryToShop_ClosesTheBriefingAndOpensTheShop()
	{
		Launch();
		Enter("On_PlayToStory", "wait 4", "On_StoryToShop");
		Assert.False(Game.m_StoryPanel.activeInHierarchy);
		Assert.True(Game.m_ShopPanel.activeInHierarchy);
		Assert.Equal("shopscreen", Game.m_ScreenImage.mainTexture.name);
	}
	
	[Fact]
	public void GameStart_StartsTheWaveAndHalfASecondLaterTheGame()
	{
		Launch();
		Enter("OnPressed_Play", "OnPressed_GameStart");
		Assert.True(Game.Wave[0].activeInHierarchy);
		// Every gunship in wave 1 must have an enabled health bar as soon as the wave starts.
		Assert.All(Game.Wave[0].GetComponentsInChildren<hoMove>(), e => Assert.True(e.GetComponent<enemyHealthBar>().enabled));
		Assert.False(Game.m_OnGamePanel.activeInHierarchy);
		Enter("wait 0.5");
		Assert.True(Game.m_OnGamePanel.activeInHierarchy);
		Assert.False(Game.m_ShopPanel.activeInHierarchy || Game.m_LogoMark.activeInHierarchy);
		Assert.Null(Game.m_ScreenImage.mainTexture);
		Assert.True(Game.m_radar.enabled && Game.tc.enabled && Game.m_Camera.enabled && Game.m_Inputer.AllowGameplayInput
			&& Game.m_crosshair.enabled);
		Assert.False(Player.Pause.Get());
	}
	
	[Fact]
	public void StartFromBriefing_ReloadsIntoTheSelectedWaveWithAFadingTip()
	{
		Launch(2);
		// "wait 7" lets the level 2 briefing finish, since presses made while it types are
		// ignored.
		Enter("On_PlayToStory", "On_Level2", "wait 7");
		GameManager before = Game;
		Enter("On_Start", "wait 1");
		// On_Start reloads the scene, so a new GameManager is in place.
		Assert.NotSame(before, Game);
		Assert.True(GlobalSettingInfo.IsPlaying);
		Assert.True(Game.Wave[1].activeInHierarchy);
		Assert.Equal("Loading", Game.m_ScreenImage.mainTexture.name);
		Enter("wait 0.6");
		Assert.True(Game.m_OnGamePanel.activeInHierarchy && Game.TipLabel.activeInHierarchy);
		// Twelve more seconds take the tip from shown to hidden.
		Enter("wait 12");
		Assert.False(Game.TipLabel.activeInHierarchy);
	}
	
	[Fact]
	public void ClearingAWave_ScoresAndShowsTheStatsAndUnlocksTheNextLevelForGood()
	{
		Launch();
		Enter("OnPressed_Play", "OnPressed_GameStart", "wait 1", "shoot 3");
		// Three shots from the 1100 rounds of 3Machinegun leave 1097.
		Assert.Equal("1097", Game.m_LabelAmmo.text);
		Enter("hit 25", "shoot 5", "wait 1.1");
		Assert.True(Game.m_CompleteWavePanel.activeInHierarchy);
		Enter("wait 4");
		Assert.False(Game.m_CompleteWavePanel.activeInHierarchy);
		Assert.True(Game.m_NextPanel.activeInHierarchy && Game.m_GameGoneInfoPanel.activeInHierarchy);
		// Ammo is 1092 + 1100: five more shots took the machinegun down to 1092, and the gatling
		// gun still holds 1100. Score 1675 matches the 75 health left after "hit 25" plus a 1600
		// time bonus, just as the theory below expects 100 + 1600 at full health.
		Assert.Equal(new[] { "Ammo:   2192", "Score:  1675", "Kills:      8", "Time:   1 s", "Level   1" },
			new[] { Game.ammoLabels, Game.scoreLabels, Game.killLabels, Game.timeLabels, Game.levelLabels }.Select(l => l[0].text));
		// A fresh scene load must keep Level at 2, which clearing wave 1 with Level 1 saved raised
		// it to.
		Engine.Load(Program.Build);
		Engine.Frame();
		Assert.Equal(2, GlobalSettingInfo.Level);
	}
	
	[Theory]
	[InlineData(119, 1600)]
	[InlineData(125, 1400)]
	[InlineData(145, 1200)]
	[InlineData(185, 1000)]
	[InlineData(205, 0)]
	public void ClearingAWave_TimeBonusFallsWithTheTimeTaken(int seconds, float bonus)
	{
		Launch();
		// Each row clears wave 1 after the given seconds, and the expected score adds that row's
		// bonus to 100: 125 s earns 1400 and 205 s earns nothing.
		Enter("OnPressed_Play", "OnPressed_GameStart", "wait " + seconds, "shoot 8", "wait 0.1");
		Assert.Equal(100 + bonus, ScoreManager.instance.currentPoints);
	}
	
	[Fact]
	public void ClearingALowerWave_UnlocksNothing()
	{
		Launch(3);
		// No "wait 1" is needed, because the wave is active right after GameStart. A saved Level
		// of 3 stays 3 after clearing wave 1.
		Enter("OnPressed_Play", "OnPressed_GameStart", "shoot 8", "wait 6");
		Assert.True(Game.m_NextPanel.activeInHierarchy);
		Assert.Equal(3, GlobalSettingInfo.Level);
	}
	
	[Fact]
	public void Replay_ReloadsTheSceneIntoTheSameWave()
	{
		Launch(2);
		// Fails in wave 2: "hit 100" at full health, then six seconds for Failed and the replay
		// screen.
		Enter("On_PlayToStory", "On_Level2", "wait 7", "On_Start", "wait 1", "hit 100", "wait 6");
		GameManager failed = Game;
		Enter("On_Replay", "wait 0.6");
		Assert.NotSame(failed, Game);
		Assert.True(Game.Wave[1].activeInHierarchy && Game.m_OnGamePanel.activeInHierarchy);
		Assert.Equal(100, Player.Health.Get());
	}
	
	[Fact]
	public void AfterWave6_TheNextButtonReadsMainMenuAndLeadsThere()
	{
		Launch(6);
		// Wave 6 has 20 gunships, so "shoot 20" clears it.
		Enter("On_PlayToStory", "On_Level6", "wait 7", "On_Start", "wait 1", "shoot 20", "wait 6");
		Assert.Equal("main menu", Game.m_NextButtonSprite.spriteName);
		Enter("On_Next");
		Assert.True(Game.m_MainMenuPanel.activeInHierarchy);
		Assert.False(Game.m_NextPanel.activeInHierarchy || Game.m_NextPanel2.activeInHierarchy);
	}
	
	[Fact]
	public void Pause_StopsTheGameAndItsChecksUntilResumed()
	{
		Launch();
		Enter("OnPressed_Play", "OnPressed_GameStart", "wait 1", "key K");
		Assert.True(Player.Pause.Get());
		Assert.False(Game.m_OnGamePanel.activeInHierarchy || Game.m_radar.enabled || Game.m_Inputer.AllowGameplayInput);
		Assert.True(Game.m_PausePanel.activeInHierarchy);
		Assert.Equal("shopscreen", Game.m_ScreenImage.mainTexture.name);
		// While the game is paused, clearing the wave and dying must show none of the end screens.
		Enter("shoot 8", "hit 100", "wait 6");
		Assert.False(Game.m_CompleteWavePanel.activeInHierarchy || Game.m_FailedPanel.activeInHierarchy
			|| Game.m_NextPanel.activeInHierarchy || Game.m_ReplayPanel.activeInHierarchy);
		Enter("On_Resume", "wait 0.1");
		Assert.True(Game.m_OnGamePanel.activeInHierarchy && Game.m_radar.enabled && Game.m_Inputer.AllowGameplayInput);
		Assert.False(Game.m_PausePanel.activeInHierarchy);
	}
	
	[Fact]
	public void BackToMainMenu_LeavesTheGameAndTheBriefing()
	{
		Launch();
		Enter("On_PlayToStory", "wait 1", "OnPressed_BackToMainMenuFromShop");
		Assert.False(Game.m_TypingSound.isPlaying || Game.m_StoryPanel.activeInHierarchy);
		Enter("On_PlayToStory", "wait 4", "On_Start", "wait 1", "OnPressed_BackToMainMenuFromShop");
		Assert.False(GlobalSettingInfo.IsPlaying);
		Assert.False(Game.m_OnGamePanel.activeInHierarchy || Game.TipLabel.activeInHierarchy);
		Assert.True(Game.m_MainMenuPanel.activeInHierarchy);
		Assert.Equal("mainmenuscreen", Game.m_ScreenImage.mainTexture.name);
	}
	
	[Fact]
	public void Sound_TogglesMute()
	{
		Launch();
		Enter("OnPressed_Sound");
		Assert.True(GlobalSettingInfo.Mute);
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal(new[] { UIButtonColor.State.Disabled, UIButtonColor.State.Disabled },
			new[] { Game.m_SoundButton.state, Game.m_SoundButton2.state });
		Enter("OnPressed_Sound");
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal(new[] { UIButtonColor.State.Normal, UIButtonColor.State.Normal },
			new[] { Game.m_SoundButton.state, Game.m_SoundButton2.state });
	}
	
	[Fact]
	public void Links_OpenTheirUrls()
	{
		Launch();
		// Each handler prints an OpenURL line, and the lines are matched in order.
		string printed = Printed(() => Enter("OnPressed_More", "OnPressed_Rate", "PrivacyPolicy"));
		Assert.Equal(new[] { Game.url, Game.urlRate, "http://www.studio.example/privacy-policy.php" },
			printed.Split('\n').Where(l => l.StartsWith("OpenURL ")).Select(l => l.Substring(8)));
	}
	
	[Fact]
	public void Quit_AsksThenGoesBackOrEndsTheProgram()
	{
		Launch();
		// After OnPressed_ConfirmYes, Main stops reading, so OnPressed_Play is never taken. The
		// five panel lines are Main's first screen plus one for each of the four handled lines,
		// and the last one still shows the quit prompt.
		System.Console.SetIn(new StringReader("OnPressed_Quit\nOnPressed_ConfirmNo\nOnPressed_Quit\nOnPressed_ConfirmYes\nOnPressed_Play\n"));
		// Main is private, so it is called by reflection.
		string printed = Printed(() => typeof(Program).GetMethod("Main", System.Reflection.BindingFlags.NonPublic
			| System.Reflection.BindingFlags.Static).Invoke(null, null));
		Assert.Equal(new[] { "MainMenuPanel, LogoMark", "ConfirmQuitPanel, LogoMark", "MainMenuPanel, LogoMark",
			"ConfirmQuitPanel, LogoMark", "ConfirmQuitPanel, LogoMark" },
			printed.Split('\n').Where(l => l.StartsWith("panels: ")).Select(l => l.Substring(8)));
	}
	
	[Fact]
	public void ShopSupplies_FillAmmoAndHealth()
	{
		Launch();
		Enter("hit 30", "SupplyAmmo");
		// Each of 3Machinegun and 4Gatlinggun goes from its starting 100 rounds to 1100.
		Assert.Equal(new[] { 1100, 1100 }, new[] { Rounds(2), Rounds(3) });
		Enter("replenishHealth");
		Assert.Equal(100, Player.Health.Get());
	}
}
