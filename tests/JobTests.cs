using System.IO;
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
	
	/// <summary>
	/// A first start: nothing saved, static settings as a new program has them.
	/// </summary>
	static void Launch()
	{
		File.Delete(Path.Combine(System.AppContext.BaseDirectory, "PlayerPrefs.txt"));
		GlobalSettingInfo.IsPlaying = false;
		GlobalSettingInfo.Mute = false;
		GlobalSettingInfo.UserSelected = 1;
		Engine.Load(Program.Build);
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
		Enter("OnPressed_Play", "OnPressed_GameStart", "wait 1", "hit 100", "wait 1.5");
		Assert.True(Game.m_FailedPanel.activeInHierarchy);
		Enter("wait 4");
		Assert.False(Game.m_FailedPanel.activeInHierarchy);
		Assert.True(Game.m_ReplayPanel.activeInHierarchy && Game.m_GameGoneInfoPanel.activeInHierarchy);
		Assert.Equal("Kills:      0", Game.killLabels[0].text);
		Assert.False(Game.Wave[0].activeInHierarchy);
		Assert.True(Player.Pause.Get());
		Enter("OnPressed_BackToMainMenuFromShop", "OnPressed_Play", "OnPressed_GameStart", "wait 1", "hit 100", "wait 1.5");
		Assert.True(Game.m_FailedPanel.activeInHierarchy);
	}
	
	[Fact]
	public void Next_BriefsTheNextWaveThenStartsItWithTheBriefingClosed()
	{
		Launch();
		Enter("OnPressed_Play", "OnPressed_GameStart", "wait 1", "shoot 8", "wait 6", "hit 40", "On_Next", "wait 1");
		Assert.False(Game.m_NextPanel.activeInHierarchy || Game.m_GameGoneInfoPanel.activeInHierarchy);
		Assert.True(Game.m_NextPanel2.activeInHierarchy);
		Assert.StartsWith("That last wave", Game.briefLabel2.text);
		Assert.True(Game.briefLabel2.text.Length < 60);
		int rounds = Game.Player.GetComponent<vp_SimpleInventory>().m_WeaponTypes[3].LoadedAmmo;
		Enter("OnPressed_Next", "wait 0.5");
		Assert.Equal(100, Player.Health.Get());
		Assert.Equal(rounds + 1000, Game.Player.GetComponent<vp_SimpleInventory>().m_WeaponTypes[3].LoadedAmmo);
		Assert.True(Game.Wave[1].activeInHierarchy);
		Assert.True(Game.m_OnGamePanel.activeInHierarchy);
		Assert.False(Game.m_NextPanel2.activeInHierarchy);
	}
}
