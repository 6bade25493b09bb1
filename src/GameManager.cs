/*
 * Runs a six-wave shooter's menus, briefings and wave loop. Start shows the main menu, or, when
 * GlobalSettingInfo.IsPlaying is set, starts the selected wave at once. While unpaused, Update
 * counts the active wave's live hoMove components and starts OneWaveClear when none remain, or
 * OnFailed when health reaches zero; both coroutines swap panels and fill the stat labels. Button
 * handlers move between panels through the null-tolerant Open and Close, freeze or restore player
 * controls through OnDisable and OnEnable, and reload scene 0 with choices carried in
 * GlobalSettingInfo's statics.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour 
{
	/// <summary>
	/// One object per wave, indexed by wave number minus one; activating an entry starts that wave,
	/// and its hoMove children are what Update counts as remaining enemies.
	/// </summary>
	public GameObject[] Wave;
	public GameObject Player;
	/// <summary>
	/// Time.time when WaveCome last ran; OneWaveClear and OnFailed subtract it to get the wave's
	/// duration.
	/// </summary>
	float currentWaveStartTime;
	float waveClearedTime;
	float bonusPoints;
	bool waveCleared;
	
	/// <summary>
	/// One-based wave number, so entry currentWave - 1 of Wave and texts is the live one; Start
	/// replaces it with GlobalSettingInfo.UserSelected when entering play.
	/// </summary>
	int currentWave=1;
	
	public Texture healthbarHat;
    public Texture healthbarBG;
	//Singleton properties
	public static GameManager instance;
	
	//Panel
	public GameObject m_MainMenuPanel = null;
	public GameObject m_ShopPanel = null;
    public GameObject m_ShopRect = null;
    public GameObject m_OnGamePanel = null;
    public GameObject m_ConfirmQuitPanel = null;
	public GameObject m_PausePanel = null;
	public GameObject[] m_QuitPanelObjects;
	
	public UILabel m_LabelAmmo;
	public UITexture m_ScreenImage;
	public GameObject m_LogoMark;
	
	public GameObject m_CompleteWavePanel = null;
	public GameObject m_FailedPanel = null;
	public GameObject m_NextPanel;
	public GameObject m_NextPanel2;
	public GameObject m_ReplayPanel;
	public GameObject m_StoryPanel;
	public GameObject m_Typist;
	/// <summary>
	/// Briefing text per wave, indexed by wave number minus one, shown by the story panel, the
	/// level buttons and the between-wave briefing label.
	/// </summary>
	string[] texts =  {
		"Ok Private Walsh, the enemy is upon us.  Use your fast reactions to protect the base. Hint: It looks like there are 8 gunships on the way!..",
		"That last wave of attack looks like it was only the start Private Walsh!..  There are 11 gunships in the horizon.  This is a helicopter air battle you might not win.  Hopefully your shooting skills are up to scratch!.. ",
		"Things are really heating up Private but you are doing well.  I will be sure that you get a promotion if we make it through this.  There is another wave of gunships on the way.  Radar says that there are 14 to destroy.  Good luck!",
		"Wow, excellent shooting Private, or should I say Sergeant Walsh.  Make sure you have enough armor and ammo available because there are 16 of these savages on their way.",
		"Well done Walsh, they must be running out of fire power by now.  Your ammo must be running low, be sure to visit the upgrade option to replenish your supplies.  Wait… there are 18 on the way, just in from radar. Take them out!",
		"Ok Walsh, they are sending the last of their resources.  This will be the biggest attack of our lives.  It has been a pleasure working with you.  See you on the other side, I am going to take cover.  Good Luck."
			};
	public GameObject m_GameGoneInfoPanel;
	
	public string m_MainMenuImageName = "mainmenuscreen";
	public string m_ShopPanelImagName = "shopscreen";
	public string url = "https://play.google.com/store/apps/developer?id=Example+Studio";
	public string urlRate ="http://";
	
	bool m_TimePassed = false;
	bool	m_removedTAScript ;
	vp_FPPlayerEventHandler m_Player;
	bool doingPlayButton = false;
	vp_SimpleInventory inventory;
	bool mute=false;
	/// <summary>
	/// True while no wave is running; Update only treats an empty wave as cleared while this is
	/// false, then sets it back to true so OneWaveClear starts once per wave.
	/// </summary>
	bool OnGoingCleard = true;
	[HideInInspector]
	public bool pause=false;
	/// <summary>
	/// Screen size relative to an 800x480 reference, set in Start; for example a 1600x960 screen
	/// gives 2.0 on both axes.
	/// </summary>
	[HideInInspector]
	public float fxscale=1.0F;
	[HideInInspector]
	public float fyscale=1.0F;
	/// <summary>
	/// Latches so OnFailed starts only once per death; WaveCome clears it for the next attempt.
	/// </summary>
	bool dead=false;
	public string InventroyName = null;
	public int AmmoIncluded = 1000;
	
	public RadarSystem m_radar=null;
	public TouchController tc=null;
	public vp_FPCamera m_Camera = null;
	public vp_FPInput m_Inputer = null;
	public vp_SimpleCrosshair m_crosshair = null;
	/// <summary>
	/// True when OnDisable ran more recently than OnEnable, letting handlers skip disabling
	/// controls that are already off.
	/// </summary>
	bool m_PlayerIsDisabled = false;
	
	public UIButton[] levels;
	public UIButton m_SoundButton;
	public UIButton m_SoundButton2;
	public UILabel[] scoreLabels;
	public UILabel[] killLabels;
	public UILabel[] ammoLabels;
	public UILabel[] timeLabels;
	public UILabel[] levelLabels;
	/// <summary>
	/// Largest enemy count Update has seen; kills are this minus the current count, so 8 seen and 0
	/// left reports 8 kills.
	/// </summary>
	int totalEnemyCount = 0;
	int enemiesCount;
	float elapsedTime = 0;
	
	public GameObject TipLabel;
	
	[HideInInspector]
	public bool m_PlayerIsDead = false;
	
	/// <summary>
	/// Besides Unity's own call when the component is disabled, the class calls this directly to
	/// freeze radar, touch, camera, gameplay input and crosshair while a menu is shown.
	/// </summary>
	private void OnDisable()
	{
		m_radar.enabled = false;
		tc.enabled = false;
		m_Camera.enabled = false;
		m_Inputer.AllowGameplayInput = false;
		m_crosshair.enabled= false;
		
		m_PlayerIsDisabled = true;
		
	}

    /// <summary>
    /// Undoes OnDisable; WaitOnGame calls it once the on-game panel is open.
    /// </summary>
    private void OnEnable()
	{	
		m_radar.enabled = true;
		tc.enabled = true;
		m_Camera.enabled = true;
		m_Inputer.AllowGameplayInput = true;
		m_crosshair.enabled = true;
		m_PlayerIsDisabled = false;
	}
	
	
	/// <summary>
	/// The parameter hides the field of the same name. A wave number of 0 or above Wave.Length
	/// throws an index error. Every hoMove object in the wave ends up with an enabled
	/// enemyHealthBar, added if missing.
	/// </summary>
	public void WaveCome(int currentWave)
	{
        Wave[currentWave - 1].SetActive(true);
		currentWaveStartTime = Time.time;
		waveCleared = false;
		dead = false;
        hoMove[] waveObjects = Wave[currentWave - 1].GetComponentsInChildren<hoMove>();
        foreach (hoMove obj in waveObjects)
        {
            GameObject currentObj = obj.gameObject;
            enemyHealthBar enemyHealthBar = currentObj.GetComponent<enemyHealthBar>();
            if (enemyHealthBar == null)
            {
                currentObj.AddComponent<enemyHealthBar>();
            }
            else
            {
                enemyHealthBar.enabled = true;
            }
        }
	}
	
	/// <summary>
	/// Time bonus by wave duration: under 120 s gives 1600, under 140 s 1400, under 180 s 1200,
	/// under 200 s 1000, otherwise nothing. A 150 s wave gets 1200. Then it waits 1 s, freezes
	/// controls, shows the complete panel for 2 s, waits 2 s more and shows the next panel with
	/// stats.
	/// </summary>
	IEnumerator OneWaveClear()
	{
		waveClearedTime = Time.time;
		
		//show complete wave panel and updat stats
		elapsedTime	= waveClearedTime - currentWaveStartTime;
		
		waveClearedTime = 0;
		
		//bonus
		if (elapsedTime < 120) 
		{
			ScoreManager.instance.AddBonusPoints(1600f);
		} else if (elapsedTime< 140) 
		{
			ScoreManager.instance.AddBonusPoints(1400f);
		} else if (elapsedTime < 180) 
		{
			ScoreManager.instance.AddBonusPoints(1200f);
		} else if (elapsedTime< 200) 
		{
			ScoreManager.instance.AddBonusPoints(1000f);
		}
		
		yield return new WaitForSeconds(1.0f);
		OnDisable();
		if(m_CompleteWavePanel!= null) 
		{
			Open(m_CompleteWavePanel);
			yield return new WaitForSeconds(2.0f);
			Close(m_CompleteWavePanel);
		}
		
		yield return new WaitForSeconds(2.0f);
		Open(m_NextPanel);
		Close(m_OnGamePanel);
		m_ScreenImage.mainTexture = Resources.Load(m_ShopPanelImagName) as Texture;
		Open(m_LogoMark);
		Open(m_GameGoneInfoPanel);
		int kills = totalEnemyCount - enemiesCount;
		inventory = Player.GetComponent<vp_SimpleInventory>();
		// Ammo shown is the loaded ammo of inventory weapon slots 2 and 3, so the inventory needs
		// at least four weapon types.
		int ammos = inventory.m_WeaponTypes[2].LoadedAmmo + inventory.m_WeaponTypes[3].LoadedAmmo;
		print("Ammo: " + ammos);
		ammoLabels[0].text = "Ammo:   "+ammos;	
		scoreLabels[0].text = "Score:  "+ScoreManager.instance.currentPoints;	
		killLabels[0].text = "Kills:      "+kills;		
		
		timeLabels[0].text = "Time:   "+(int)elapsedTime+" s";	
		levelLabels[0].text = "Level   "+currentWave;		
		
		// On_Next returns early from wave 6 on, so the click handler added here is what takes the
		// player back to the main menu after the last wave.
		if(currentWave >= 6)
		{
			//after the last wave the NEXT button leads back to the main menu
			EventDelegate ed = new EventDelegate(this, "OnPressed_BackToMainMenuFromShop");
			m_NextButton.onClick.Add(ed);
		} else
		{
			m_NextButtonSprite.spriteName = "NEXT";
		}
			
		// Only ever raises the stored level: clearing wave 3 while Level is 3 stores 4, which
		// unlocks the fourth level button; replaying an earlier wave leaves it alone.
		if(currentWave >= GlobalSettingInfo.Level)
		{
			GlobalSettingInfo.Level = currentWave + 1;
		}
	}
	
	public void OnAllWavesClear()
	{
	}
	
	 /// <summary>
	 /// Same timing as OneWaveClear, but no bonus and no unlock; it restores normal time scale,
	 /// clears the damage flash, pauses the player and hides the failed wave before showing the
	 /// replay panel.
	 /// </summary>
	 public IEnumerator OnFailed()
	{
		m_PlayerIsDead = true;
		elapsedTime	= Time.time - currentWaveStartTime;
		yield return new WaitForSeconds(1.0f);
		OnDisable();
		if(m_FailedPanel!= null) 
		{
			Open(m_FailedPanel);
			yield return new WaitForSeconds(2.0f);
			Close(m_FailedPanel);
		}
		
		yield return new WaitForSeconds(2.0f);
		 vp_TimeUtility.TimeScale =1;
        m_Player.HUDDamageFlash.Send(0.0f);
        m_Player.Pause.Set(true);
			
			Open(m_ReplayPanel);
			
			Close(m_OnGamePanel);
			
			Wave[currentWave-1].SetActive(false);
			
		m_ScreenImage.mainTexture = Resources.Load(m_ShopPanelImagName) as Texture;
		Open(m_LogoMark);
		Open(m_GameGoneInfoPanel);
		int kills = totalEnemyCount - enemiesCount;
		inventory = Player.GetComponent<vp_SimpleInventory>();
		int ammos = inventory.m_WeaponTypes[2].LoadedAmmo + inventory.m_WeaponTypes[3].LoadedAmmo;
		ammoLabels[0].text = "Ammo:   "+ammos;	
		scoreLabels[0].text = "Score:  "+ScoreManager.instance.currentPoints;	
		killLabels[0].text = "Kills:      "+kills;		
		timeLabels[0].text = "Time:   "+(int)elapsedTime+" s";	
		levelLabels[0].text = "Level   "+currentWave;	
			
			
	}
	
	/// <summary>
	/// Reloads the scene with the current wave as the selection; IsPlaying is left as is, so
	/// Start's branch decides whether the reload goes straight into the wave.
	/// </summary>
	public void On_Replay()
	{
		GlobalSettingInfo.UserSelected = currentWave;
		Application.LoadLevel(0);
		
	}
	
	/// <summary>
	/// Advances to the next wave and types out its briefing; after the increment the wave is 2 to
	/// 6, so the switch's default branch is not reached from here.
	/// </summary>
	public void On_Next()
	{
		if(currentWave >= 6)
		{
			return;
		}
		currentWave ++;
		Close(m_NextPanel);
		Close(m_GameGoneInfoPanel);
		Open(m_NextPanel2);
		switch (currentWave )
		{
			case 1:
				briefLabel2.text = texts[0];
				break;
			case 2:
				briefLabel2.text = texts[1];
				break;
			case 3:
				briefLabel2.text = texts[2];
				break;
			case 4:
				briefLabel2.text = texts[3];
				break;
			case 5:
				briefLabel2.text = texts[4];
				break;
			case 6:
				briefLabel2.text = texts[5];
				break;
			default:
				briefLabel2.text = texts[0];
				break;
		}
		StartCoroutine(Briefing());
	}
	
	/// <summary>
	/// Starts the wave chosen by On_Next: full health, upright rotation, 1000 more rounds for each
	/// weapon, then gameplay panels and controls return 0.3 s later through WaitOnGame.
	/// </summary>
	public void OnPressed_Next()
	{
		m_Player.Health.Set(100.0f);
		
		Player.transform.rotation = Quaternion.identity;
		string weaponName = "4Gatlinggun";
		AmmoIncluded = 1000;
		m_Player.AddAmmo.Try(new object[] { weaponName, AmmoIncluded });
		weaponName = "3Machinegun";
		AmmoIncluded = 1000;
		m_Player.AddAmmo.Try(new object[] { weaponName, AmmoIncluded });
		WaveCome(currentWave);
		Close(m_NextPanel2);
		OnGoingCleard = false;
		StartCoroutine(WaitOnGame(0.3f));
		if(m_Player.Pause.Get())
		{
			m_Player.Pause.Set(false);
		}
		if(m_TypingSound!= null) 
		{
			m_TypingSound.Stop();
		}
	}
	/// <summary>
	/// Closes every gameplay and menu panel, hides the tip and shows the main menu with controls
	/// left frozen. Clearing IsPlaying makes a later reload open on the menu.
	/// </summary>
	public void OnPressed_BackToMainMenuFromShop()
	{
		GlobalSettingInfo.IsPlaying = false;
		Close(m_ShopPanel);
		Close(m_ShopRect);
		Close(m_PausePanel);
		Close(m_ReplayPanel);
		OnDisable();
		Close(m_FailedPanel);
		Close(m_StoryPanel);
		Close(m_NextPanel);
		m_TypingSound.Stop();
		
		Close(m_OnGamePanel);
		Close(m_GameGoneInfoPanel);
		Eliminate();
		
		Open(m_LogoMark);
		m_ScreenImage.mainTexture = Resources.Load(m_MainMenuImageName,typeof(Texture)) as Texture;
		m_MainMenuPanel.SetActive(true);
		
		if(!m_PlayerIsDisabled)
		{
			OnDisable();
		}
		
	}
	
	/// <summary>
	/// Also reached with the K key from Update; pausing makes Update skip all wave checks.
	/// </summary>
	public void OnPressed_Pause()
	{
		m_Player.Pause.Set(true);
		
		if(!m_PlayerIsDisabled)
		{
			OnDisable();
		}
		Close(m_OnGamePanel);
		m_ScreenImage.mainTexture = Resources.Load(m_ShopPanelImagName)as Texture;
		Open(m_LogoMark);
		Open(m_PausePanel);
	}
	
	public void OnPressed_BackTo()
	{
		
	}
	
	
	public void OnPressed_Buy()
	{
		
	}
	
	
	public void OnPressed_Replenish()
	{
		
	}
	
	/// <summary>
	/// Moves from the main menu to the shop and refills health and 1000 rounds for each weapon
	/// before any wave starts.
	/// </summary>
	public void OnPressed_Play()
	{
		Close(m_MainMenuPanel);
		Open(m_LogoMark);
		if(!m_PlayerIsDisabled)
		{
			OnDisable();
		}
		m_ScreenImage.mainTexture = Resources.Load(m_ShopPanelImagName,typeof(Texture)) as Texture;
		
		Open(m_ShopPanel);
		Open(m_ShopRect);
		m_Player.Health.Set(100.0f);
		string weaponName = "3Machinegun";
		int ammoCount = 1000;
		m_Player.AddAmmo.Try(new object[] { weaponName, ammoCount });
		weaponName = "4Gatlinggun";
		ammoCount = 1000;
		m_Player.AddAmmo.Try(new object[] { weaponName, ammoCount });
		
	}
	
	/// <summary>
	/// Starts the current wave right away; panels switch and controls return 0.5 s later in
	/// WaitOnGame.
	/// </summary>
	public void OnPressed_GameStart()
	{
		WaveCome(currentWave);
		OnGoingCleard = false;
		StartCoroutine(WaitOnGame(0.5f));
		m_Player.Pause.Set(false);
	}
	
	/// <summary>
	/// Shared by the start, next, resume and scene-start paths with different delays; it clears the
	/// background image, closes every menu panel and gives control back to the player.
	/// </summary>
	IEnumerator WaitOnGame(float t)
	{
		yield return new WaitForSeconds(t);
		m_ScreenImage.mainTexture = null;
		Close(m_LogoMark);
		Close(m_ShopPanel);
		Close(m_ShopRect);
		Close(m_PausePanel);
		Close(m_NextPanel);
		Close(m_GameGoneInfoPanel);
		Close(m_MainMenuPanel);
		Open(m_OnGamePanel);
		OnEnable();
	}
	
	public void OnPressed_Shop()
	{
		
	}
	
	/// <summary>
	/// Flips the stored mute flag. Update reapplies volume and button states from
	/// GlobalSettingInfo.Mute every frame, so the button state set here lasts only until the next
	/// frame.
	/// </summary>
	public void OnPressed_Sound()
	{
		mute = GlobalSettingInfo.Mute;
		 if(mute ==  true)
		{
			mute = false;
		} else
		{
			mute = true;
		}
		GlobalSettingInfo.Mute = mute;
    	if (mute == true)
    	{
			m_SoundButton.SetState(UIButtonColor.State.Pressed, true);
			AudioListener.volume = 0;
		} else
    	{
			m_SoundButton.SetState(UIButtonColor.State.Normal, true);
			 AudioListener.volume = 1;
		}
		
		
	}
	
	public void OnPressed_More()
	{
		Application.OpenURL(url);
	}
	
	public void OnPressed_Rate()
	{
		Application.OpenURL (urlRate);
	}
	
	public void OnPressed_Quit()
	{
		Close(m_MainMenuPanel);
		Open(m_ConfirmQuitPanel);
	}
	
	public void OnPressed_ConfirmYes()
	{
		Application.Quit();
		
	}
	
	public void OnPressed_ConfirmNo()
	{
		Close(m_ConfirmQuitPanel);
		Open(m_MainMenuPanel);
	}
	
	/// <summary>
	/// A null panel is ignored, so panels left unassigned in the Inspector are skipped rather than
	/// throwing.
	/// </summary>
	void Open(GameObject windowPanel)
	{
		if(windowPanel!= null) 
		{
			windowPanel.SetActive(true);
		}
	}
	
	void Close(GameObject window)
	{
		if(window != null) 
		{
			window.SetActive(false);
		}
	}
	
	/// <summary>
	/// Clears m_TimePassed, waits the given time, then sets it, clears doingPlayButton and hides
	/// the panel if one was given.
	/// </summary>
	IEnumerator WaitAndInactive(float waitTime, GameObject windowPanel)
	{
		m_TimePassed = false;
		yield return new WaitForSeconds(waitTime);
		m_TimePassed =true;
		doingPlayButton = false;
		if(windowPanel != null)
		{
			windowPanel.SetActive(false);
		}
		
	}
	
	IEnumerator WaitAndInactive(float waitTime)
	{
		m_TimePassed = false;
		yield return new WaitForSeconds(waitTime);
		m_TimePassed =true;
		
	}
	
	IEnumerator Wait(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
	
	}
	
	
	/// <summary>
	/// Adds AmmoIncluded rounds to both weapons; that is 1000 after OnPressed_Next has run,
	/// otherwise whatever the Inspector holds.
	/// </summary>
	public void SupplyAmmo()
	{
		InventroyName = "3Machinegun";
		m_Player.AddAmmo.Try(new object[] { InventroyName, AmmoIncluded });
		InventroyName = "4Gatlinggun";
		m_Player.AddAmmo.Try(new object[] { InventroyName, AmmoIncluded });
	}
	
	public void replenishHealth()
	{
		m_Player.Health.Set(100.0f);
	}
	
	/// <summary>
	/// Buttons above the unlocked level are disabled from 6 downward until the first one that is
	/// unlocked; with Level 3, buttons 6, 5 and 4 are disabled and the loop stops at 3. If a
	/// typewriter already exists it returns early, so the typing sound is not started again.
	/// </summary>
	public void On_PlayToStory()
	{
		Close(m_MainMenuPanel);
		Open(m_StoryPanel);
		Close(m_ShopPanel);
		int level = GlobalSettingInfo.Level;
		for (int i = 6 ; i >0; i--)
		{
			if(level < i)
			{
				levels[i-1].state = UIButtonColor.State.Disabled;
			} else
			{
				break;
			}
		}
		currentWave = GlobalSettingInfo.UserSelected;
		m_Typist.GetComponent<UILabel>().text = texts[currentWave-1];
		TypewriterEffect te = m_Typist.GetComponent<TypewriterEffect>();
		if (te)
		{
			return;
		}
		m_Typist.AddComponent<TypewriterEffect>();
		m_Typist.GetComponent<TypewriterEffect>().charsPerSecond = 40;
		EventDelegate ed = new EventDelegate(this, "EliminateSound");
		m_Typist.GetComponent<TypewriterEffect>().onFinished.Add(ed);
		
		if(m_TypingSound!= null) 
		{
			m_TypingSound.Play();
		}
	}
	
	/// <summary>
	/// Callback for the typewriter's onFinished event, stopping the typing sound when the text is
	/// fully shown.
	/// </summary>
	public void EliminateSound()
	{
		m_TypingSound.Stop();
	}
	
	/// <summary>
	/// Ignored while the typewriter is still typing; removing the effect afterward leaves the label
	/// showing the full text for the current wave.
	/// </summary>
	public void On_StoryToShop()
	{
		TypewriterEffect te = m_Typist.GetComponent<TypewriterEffect>();
		if (te != null && te.isActive)
		{
			return;
		}
		Close(m_StoryPanel);
		Destroy( m_Typist.GetComponent<TypewriterEffect>());
		Open(m_ShopPanel);
		switch (currentWave )
		{
		case 1:
			m_Typist.GetComponent<UILabel>().text = texts[0];
			break;
		case 2:
			m_Typist.GetComponent<UILabel>().text = texts[1];
			break;
		case 3:
			m_Typist.GetComponent<UILabel>().text = texts[2];
			break;
		case 4:
			m_Typist.GetComponent<UILabel>().text = texts[3];
			break;
		case 5:
			m_Typist.GetComponent<UILabel>().text = texts[4];
			break;
		case 6:
			m_Typist.GetComponent<UILabel>().text = texts[5];
			break;
		default:
			m_Typist.GetComponent<UILabel>().text = texts[0];
			break;
		}
		m_ScreenImage.mainTexture = Resources.Load(m_ShopPanelImagName) as Texture;
		
	}
	
	/// <summary>
	/// Ignored while the briefing is still typing. With sound on and a start sound assigned, the
	/// reload happens in WaitForSounding; otherwise it happens at once. Either way IsPlaying is set
	/// first, so the reloaded scene's Start enters the selected wave.
	/// </summary>
	public void On_Start()
	{
		TypewriterEffect te = m_Typist.GetComponent<TypewriterEffect>();
		if (te != null && te.isActive)
		{
			return;
		}
		if (!mute && m_NextSound)
		{
			m_NextSound.Play();
			// The reload waits for the start sound to finish, as it would cut the sound off.
			StartCoroutine(WaitForSounding());
			return;
		}
		
		GlobalSettingInfo.IsPlaying = true;
		Application.LoadLevel(0);
	}
	
	/// <summary>
	/// Unpauses at once; panels and controls come back after 0.1 s through WaitOnGame.
	/// </summary>
	public void On_Resume()
	{
		m_Player.Pause.Set(false);
		StartCoroutine(WaitOnGame(0.1f));
	}
	/// <summary>
	/// Waits the start clip's full length before setting IsPlaying and reloading.
	/// </summary>
	private IEnumerator WaitForSounding()
	{
		
		yield return new WaitForSeconds(m_NextSound.clip.length);
		GlobalSettingInfo.IsPlaying = true;
		Application.LoadLevel(0);
	}
	 /// <summary>
	 /// Waits one frame because Destroy only takes effect at the end of the frame; without the
	 /// wait, GetComponent could return the component being destroyed instead of the new one.
	 /// </summary>
	 public IEnumerator WaitTypist()
	{
		
		TypewriterEffect tw = m_Typist.GetComponent<TypewriterEffect>();
		if (tw != null)
		{
			Destroy(tw);
		}
		
		yield return null;
		
		m_Typist.AddComponent<TypewriterEffect>();
		
		tw = m_Typist.GetComponent<TypewriterEffect>();
		tw.charsPerSecond = 40;
		EventDelegate ed = new EventDelegate(this, "EliminateSound");
		tw.onFinished.Add(ed);
		if(m_TypingSound!= null) 
		{
			m_TypingSound.Play();
		}
	}
	
	public UILabel briefLabel2;
	
	public AudioSource m_NextSound;
	public AudioSource m_TypingSound;
	
	public UIButton m_NextButton;
	public UISprite m_NextButtonSprite;
	
	/// <summary>
	/// Same restart pattern as WaitTypist, applied to the between-wave briefing label.
	/// </summary>
	public IEnumerator Briefing()
	{
		TypewriterEffect tw = briefLabel2.gameObject.GetComponent<TypewriterEffect>();
		if (tw != null)
		{
			Destroy(tw);
		}
		
		yield return null;
		
		briefLabel2.gameObject.AddComponent<TypewriterEffect>();
		
		tw = briefLabel2.gameObject.GetComponent<TypewriterEffect>();
		tw.charsPerSecond = 40;
		EventDelegate ed = new EventDelegate(this, "EliminateSound");
		tw.onFinished.Add(ed);
		if(m_TypingSound!= null) 
		{
			m_TypingSound.Play();
		}
	}
	
	public void PrivacyPolicy()
	{
		Application.OpenURL("http://www.studio.example/privacy-policy.php");
	}
	
	/// <summary>
	/// Level 1 needs no unlock check; like the other level buttons, choosing the level already
	/// shown does nothing.
	/// </summary>
	public void On_Level1()
	{
		
		if (currentWave == 1)
		{
			return;
		}
		currentWave = 1;
		GlobalSettingInfo.UserSelected = 1;
		m_Typist.GetComponent<UILabel>().text = texts[0];
		StartCoroutine(WaitTypist());
	}
	/// <summary>
	/// Needs the stored level to be at least 2; it records the choice so the reload started by
	/// On_Start begins this wave, then retypes its briefing.
	/// </summary>
	public void On_Level2()
	{
		if (GlobalSettingInfo.Level < 2)
		{
			return;
		}
		if (currentWave == 2)
		{
			return;
		}
		currentWave = 2;
		GlobalSettingInfo.UserSelected = 2;
		m_Typist.GetComponent<UILabel>().text = texts[1];
		StartCoroutine(WaitTypist());
	}
	
	public void On_Level3()
	{
		if (GlobalSettingInfo.Level < 3)
		{
			return;
		}
		if (currentWave == 3)
		{
			return;
		}
		currentWave = 3;
		GlobalSettingInfo.UserSelected = 3;
		m_Typist.GetComponent<UILabel>().text = texts[2];
		StartCoroutine(WaitTypist());
	}
	
	public void On_Level4()
	{
		if (GlobalSettingInfo.Level < 4)
		{
			return;
		}
		if (currentWave == 4)
		{
			return;
		}
		currentWave = 4;
		GlobalSettingInfo.UserSelected = 4;
		m_Typist.GetComponent<UILabel>().text = texts[3];
		StartCoroutine(WaitTypist());
	}
	
	public void On_Level5()
	{
		if (GlobalSettingInfo.Level < 5)
		{
			return;
		}
		if (currentWave == 5)
		{
			return;
		}
		currentWave = 5;
		GlobalSettingInfo.UserSelected = 5;
		m_Typist.GetComponent<UILabel>().text = texts[4];
		StartCoroutine(WaitTypist());
	}
	
	public void On_Level6()
	{
		if (GlobalSettingInfo.Level < 6)
		{
			return;
		}
		if (currentWave == 6)
		{
			return;
		}
		currentWave = 6;
		GlobalSettingInfo.UserSelected = 6;
		m_Typist.GetComponent<UILabel>().text = texts[5];
		StartCoroutine(WaitTypist());
	}
	/// <summary>
	/// Used as the tip fade's finish callback and when returning to the main menu.
	/// </summary>
	public void Eliminate()
	{
		Close(TipLabel);
	}
	
	/// <summary>
	/// After one frame plus t seconds it shows the gameplay panel, allows input and fades the tip
	/// label from opaque to transparent over 12 s, hiding it at the end.
	/// </summary>
	public IEnumerator GoOnGame( float t)
	{
		yield return null;
		yield return new WaitForSeconds(t);
		Open(m_OnGamePanel);
		m_Player.AllowGameplayInput.Set(true);
		Open(TipLabel);
		TipLabel.AddComponent<TweenAlpha>();
		TweenAlpha ta = TipLabel.GetComponent<TweenAlpha>();
		ta.from = 1;
		ta.to = 0;
		ta.duration = 12f;
		EventDelegate ed = new EventDelegate(this, "Eliminate");
		ta.SetOnFinished(ed);
	}
	 /// <summary>
	 /// Runs before Start, so Player has to be set in the Inspector here; the tag lookup in Start
	 /// comes too late for this line.
	 /// </summary>
	 void Awake()
    {
        instance = this;
        m_Player = instance.Player.GetComponent<vp_FPPlayerEventHandler>();
    }

    // Use this for initialization
    void Start()
    {
    	fxscale = Screen.width/800.0F;
    	fyscale = Screen.height/480.0F;
        if (Player == null)
        {
            Player = GameObject.FindGameObjectWithTag("Player");
        }
        inventory = Player.GetComponent<vp_SimpleInventory>();
		
    	// Controls start frozen; the menu path leaves them so, and the play path restores them in
    	// WaitOnGame.
    	OnDisable();
    	if (m_MainMenuPanel == null || m_OnGamePanel == null || m_ConfirmQuitPanel == null || m_ShopPanel == null || m_ShopRect == null)
    	{
    		Debug.LogError("Do not assigned the UI panels in Inspector!");
    	}
		
		if(!GlobalSettingInfo.IsPlaying)
		{
			if(!m_MainMenuPanel.activeInHierarchy)
			{
				m_MainMenuPanel.SetActive(true);
			}
			m_ScreenImage.mainTexture = Resources.Load(m_MainMenuImageName, typeof(Texture)) as Texture;
			
			Open(m_LogoMark);
			
			m_Player.Pause.Set(true);
		}
		else
		{
			
			// The assignment inside the call sets the field and starts the selected wave in one
			// step. The Loading image stays up until WaitOnGame clears it 0.5 s later.
			WaveCome(currentWave = GlobalSettingInfo.UserSelected );
			OnGoingCleard = false;
			m_Player.Pause.Set(false);
			m_ScreenImage.mainTexture = Resources.Load("Loading", typeof(Texture)) as Texture;
			StartCoroutine(WaitOnGame(0.5f));
			StartCoroutine(GoOnGame(0.5f));
		}
    }

    // Update is called once per frame
    void Update()
    {
    	// Current weapon's ammo, refreshed every frame.
    	if(m_LabelAmmo)
    	{
    		m_LabelAmmo.text = "" + m_Player.CurrentWeaponAmmoCount.Get();
    	}

		mute = GlobalSettingInfo.Mute;
    	if (mute == true)
    	{
			m_SoundButton.SetState(UIButtonColor.State.Disabled, true);
			m_SoundButton2.SetState(UIButtonColor.State.Disabled, true);
			
			AudioListener.volume = 0;
		} else
    	{
			m_SoundButton.SetState(UIButtonColor.State.Normal, true);
			m_SoundButton2.SetState(UIButtonColor.State.Normal, true);
			 AudioListener.volume = 1;
		}
    	
    	// Same downward disabling as in On_Predicate On_PlayToStory, repeated each frame so newly
    	// unlocked levels are not greyed out.
    	int level = GlobalSettingInfo.Level;
		for (int i = 6 ; i >0; i--)
		{
			if(level < i)
			{
				levels[i-1].state = UIButtonColor.State.Disabled;
			} else
			{
				break;
			}
		}
    	
		pause = m_Player.Pause.Get();
		
		
		if (Input.GetKeyDown(KeyCode.K))
		{
			OnPressed_Pause();
		}
		
		// While paused, no enemy counting, clear detection or death check runs.
		if (pause)
		{
			return;
		}
		
		// GetComponentsInChildren counts only active objects by default, so the count drops as
		// enemies are destroyed or deactivated.
		if(currentWave > 0)
   		{
	   		int index = currentWave - 1;
	   		enemiesCount = Wave[index].GetComponentsInChildren<hoMove>().Length;
	   		if(totalEnemyCount < enemiesCount)
	   		{
	   			totalEnemyCount = enemiesCount;
	   		}
   		}
   		// The player's remaining health is added as bonus points before OneWaveClear adds the time
   		// bonus; 75 health gives 75 points.
   		if (enemiesCount == 0 && currentWave > 0 && !OnGoingCleard)
   		{
   			waveCleared = true;
   			print("Wave clear");
   			float vitality = Player.GetComponent<vp_FPPlayerEventHandler >().Health.Get();
			ScoreManager.instance.SendMessage("AddBonusPoints", vitality);
			StartCoroutine(OneWaveClear());
			OnGoingCleard = true;
			
		}
		// Health at or below zero starts OnFailed once, guarded by dead.
		if(m_Player.Health.Get() <= 0.0f && !dead)
		{
			dead = true;
			
			StartCoroutine(OnFailed());
		}
		// While the next panel is up, its button reads "main menu" after the last wave and "NEXT"
		// otherwise.
		if(m_NextPanel.activeInHierarchy)
		{
			if(currentWave >= 6)
			{
				m_NextButtonSprite.spriteName = "main menu";
			} else
			{
				m_NextButtonSprite.spriteName = "NEXT";
			}
		}
    }
}

/// <summary>
/// Global Game Settings
/// Pause, UserSaveGame, etc.
/// </summary>

public static class GlobalSettingInfo
{
	// Pause
	public static bool pause;
	
	/// <summary>
	/// Holds the last value read from or written to Level; it is separate from GameManager's own
	/// currentWave.
	/// </summary>
	public static int currentWave = 0;
	
	public static float points;
	
	public static float bonusPoints;
	
	public static bool muteMusic = false;
	
	public static bool muteSounds = false;
	
	public static float duration = 0;
	
	/// <summary>
	/// Wave chosen for the next playthrough, starting at 1 and carried across scene reloads.
	/// </summary>
	public static int userWave = 1;
	
	public static bool replay = false;
	
	/// <summary>
	/// When true on scene load, Start skips the main menu and begins the selected wave.
	/// </summary>
	public  static bool isPlaying = false;
	
	public static bool mute = false;
	
    public static bool Pause
	{
		get
		{
			return pause;
		}
		set
		{
			pause = value;
		}
	}
	
	/// <summary>
	/// Highest unlocked level, read from PlayerPrefs on every get with a default of 1, so unlike
	/// the other statics it survives an app restart.
	/// </summary>
	public static int Level 
	{
		get
		{
			currentWave = PlayerPrefs.GetInt("NavalBaseLevel",1);
			return currentWave;
		}
		set
		{
			currentWave = value;
			PlayerPrefs.SetInt("NavalBaseLevel",value);
		}
		
	}
	
	public static float Points 
	{
		get
		{
			return points;
		}
		set
		{
			points = value;
		}
	}
	
	public static bool IsPlaying 
	{
		get
		{
			return isPlaying;
		}
		set
		{
			isPlaying = value;
		}
	}
	
	public static bool Mute 
	{
		get
		{
			return mute;
		}
		set
		{
			mute = value;
		}
	}
	
	public static int UserSelected 
	{
		get
		{
			return userWave;
		}
		set
		{
			userWave = value;
		}
	}
}
