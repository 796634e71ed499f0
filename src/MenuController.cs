/*
 * Switches the main menu between its panels. A MenuType value selects one window (in-app shop,
 * achievements, armor, weapon, bots shop, multiplayer or first settings), and ChangeMenuType shows
 * that window, hides the others and, for most types, copies the choice into
 * MainMenuController.CurrentState. Button handlers set MenuType, play a click, sometimes notify
 * Voronki, and then call ChangeMenuType. The static Instance lets other scripts, such as the
 * shops, open the in-app window or change MenuType. The start button runs a chain of checks
 * (tutorial, debug enemy picker, repair, locked bot) before it moves to the multiplayer screen and
 * then starts a game.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MenuController : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so other scripts reach the MenuController that woke last.
	/// </summary>
	public static MenuController Instance;
	public enum enMenuType
	{
		normal, inapp, achivments, armorUpgrade, weaponUpgrade, botsShop, multiplayer, firstPlayerSettings
	}

	public enMenuType MenuType;
	public GameObject InappWindow;
	public GameObject AchivmentsWindow;
	public GameObject ArmorWindow;
	public GameObject WeaponWindow;
	public GameObject BotsShopWindow;
	public GameObject MultiplayerWindow;
	public GameObject FirstPlayerSettingsWindow;
	public GameObject TopBar;
	public GameObject NormalPanel;
	public GameObject TutorPanel;
    public GameObject NoInternet;
    public GameObject NormalInapp;
	public GameObject InappButton;
	public GameObject RewardVideoPanel;
	public GameObject DailyRewardPanel;
	public CurrencyExchange CurrencyExchanger;


	public Toggle JoystickToggle;
	public Toggle SomeToggle;

	public Text ConfigVersionText;
	public GameObject DebugEnemySelect;
	public Text StartBattleText;

	private TweenScale lockTweener;

	public GameObject StartButton;

	void Awake()
	{
		Instance = this;
		// Subscribes to the static event so the menu can react to state changes made elsewhere.
		// OnDestroy removes the handler, because a static event would otherwise keep referencing
		// this destroyed object.
		MainMenuController.MainMenuStateChanged += OnMainMenuStateChanged;
	}

	void OnDestroy()
	{
		MainMenuController.MainMenuStateChanged -= OnMainMenuStateChanged;
	}

	/// <summary>
	/// A shop that sends the player to the in-app shop sets the Inapp state; the menu opens it.
	/// </summary>
	void OnMainMenuStateChanged(MainMenuState state)
	{
		// The MenuType check skips the call when the in-app window is already the active menu.
		if (state == MainMenuState.Inapp && MenuType != enMenuType.inapp)
		{
			OnInappButtonClick();
		}
	}

	void Start()
	{
		// Restores the saved control scheme. OnControlToogleClick also plays a click and calls
		// Voronki, so both of those happen at start too.
		OnControlToogleClick (GlobalStats.Instance.JoystickState);

		ConfigVersionText.text = GCCconfigsHandler.version_congig_save;

		// Cached for OnStartButtonClick, which replays this tween when the bot lock is showing.
		lockTweener = BotSelector.Instance.LockedGO.GetComponent<TweenScale> ();
        if (MenuType == enMenuType.normal)
        {
            showDailyRewardPanel();
        }
	}
    void showDailyRewardPanel()
    {
        // The daily reward is offered only once the tutorial is complete for either control
        // scheme, and only while DailyReward.DailyRewardConfirmed is false.
        if (PlayerPrefsHelper.GetBool("GameTutorialComplete" + GlobalStats.Instance.JoystickState.ToString()) || PlayerPrefsHelper.GetBool("GameTutorialComplete" + (!GlobalStats.Instance.JoystickState).ToString()))
        {
			
            if (DailyReward.DailyRewardConfirmed == false)
            {
                DailyRewardPanel.SetActive(true);
            }
        }
    }

	/// <summary>
	/// Each branch sets its own window states. The achievements and multiplayer branches leave
	/// CurrentState unchanged; multiplayer also leaves StartButton and TopBar as they were and
	/// labels the button "automatch". Only the normal, first-settings and bots branches set
	/// FirstPlayerSettingsWindow, and only normal hides NoInternet.
	/// </summary>
	public void ChangeMenuType()
	{
		if(MenuType==enMenuType.normal)
		{
			MainMenuController.CurrentState = MainMenuState.Map;
            showDailyRewardPanel();
            StartButton.SetActive (true);
			InappWindow.SetActive (false);
			AchivmentsWindow.SetActive (false);
			ArmorWindow.SetActive (false);
			WeaponWindow.SetActive (false);
			BotsShopWindow.SetActive (false);
			MultiplayerWindow.SetActive (false);
			FirstPlayerSettingsWindow.SetActive (false);
			TopBar.SetActive (true);
			NormalPanel.SetActive (true);
			NoInternet.SetActive (false);
			DebugEnemySelect.SetActive (false);
			StartBattleText.text = Localizator.GetString ("start").ToUpper ();
		}
		else if(MenuType==enMenuType.inapp)
		{
			MainMenuController.CurrentState = MainMenuState.Inapp;
			StartButton.SetActive (false);
			InappWindow.SetActive (true);
			AchivmentsWindow.SetActive (false);
			ArmorWindow.SetActive (false);
			WeaponWindow.SetActive (false);
			BotsShopWindow.SetActive (false);
			MultiplayerWindow.SetActive (false);
			TopBar.SetActive (true);
			NormalPanel.SetActive (false);
			DebugEnemySelect.SetActive (false);
			StartBattleText.text = Localizator.GetString ("start").ToUpper ();
		}
		else if(MenuType==enMenuType.achivments)
		{
			StartButton.SetActive (false);
			InappWindow.SetActive (false);
			AchivmentsWindow.SetActive (true);
			ArmorWindow.SetActive (false);
			WeaponWindow.SetActive (false);
			BotsShopWindow.SetActive (false);
			MultiplayerWindow.SetActive (false);
			TopBar.SetActive (true);
			NormalPanel.SetActive (false);
			DebugEnemySelect.SetActive (false);
			StartBattleText.text = Localizator.GetString ("start").ToUpper ();
		}
		else if(MenuType==enMenuType.armorUpgrade)
		{
			MainMenuController.CurrentState = MainMenuState.ArmorShop;
			StartButton.SetActive (false);
			InappWindow.SetActive (false);
			AchivmentsWindow.SetActive (false);
			ArmorWindow.SetActive (true);
			WeaponWindow.SetActive (false);
			BotsShopWindow.SetActive (false);
			MultiplayerWindow.SetActive (false);
			TopBar.SetActive (true);
			NormalPanel.SetActive (false);
			DebugEnemySelect.SetActive (false);
			StartBattleText.text = Localizator.GetString ("start").ToUpper ();
		}
		else if(MenuType==enMenuType.weaponUpgrade)
		{
			MainMenuController.CurrentState = MainMenuState.WeaponShop;
			StartButton.SetActive (false);
			InappWindow.SetActive (false);
			AchivmentsWindow.SetActive (false);
			ArmorWindow.SetActive (false);
			WeaponWindow.SetActive (true);
			BotsShopWindow.SetActive (false);
			MultiplayerWindow.SetActive (false);
			TopBar.SetActive (true);
			NormalPanel.SetActive (false);
			DebugEnemySelect.SetActive (false);
			StartBattleText.text = Localizator.GetString ("start").ToUpper ();
		}
		else if(MenuType==enMenuType.multiplayer)
		{
			InappWindow.SetActive (false);
			AchivmentsWindow.SetActive (false);
			ArmorWindow.SetActive (false);
			WeaponWindow.SetActive (false);
			BotsShopWindow.SetActive (false);
			MultiplayerWindow.SetActive (true);
			NormalPanel.SetActive (false);
			DebugEnemySelect.SetActive (false);
			StartBattleText.text = Localizator.GetString ("automatch").ToUpper ();
		}
		else if(MenuType==enMenuType.firstPlayerSettings)
		{
			// First settings is the only state that hides the top bar.
			MainMenuController.CurrentState = MainMenuState.SelectName;
			StartButton.SetActive (false);
			InappWindow.SetActive (false);
			AchivmentsWindow.SetActive (false);
			ArmorWindow.SetActive (false);
			WeaponWindow.SetActive (false);
			BotsShopWindow.SetActive (false);
			MultiplayerWindow.SetActive (false);
			FirstPlayerSettingsWindow.SetActive (true);
			TopBar.SetActive (false);
			NormalPanel.SetActive (false);
			DebugEnemySelect.SetActive (false);
		}
		else if(MenuType==enMenuType.botsShop)
		{
			MainMenuController.CurrentState = MainMenuState.Garage;
			StartButton.SetActive (false);
			InappWindow.SetActive (false);
			AchivmentsWindow.SetActive (false);
			ArmorWindow.SetActive (false);
			WeaponWindow.SetActive (false);
			BotsShopWindow.SetActive (true);
			MultiplayerWindow.SetActive (false);
			FirstPlayerSettingsWindow.SetActive (false);
			TopBar.SetActive (true);
			NormalPanel.SetActive (false);
			DebugEnemySelect.SetActive (false);
		}
	}

	public void ShowRevardVideoPanel()
	{
		NormalPanel.SetActive (false);
		RewardVideoPanel.SetActive (true);
	}

	/// <summary>
	/// In offline mode this shows the no-internet panel in place of the normal panel and leaves
	/// MenuType as it is; online, it switches to the in-app window. Both paths close the reward
	/// video panel and notify Voronki.
	/// </summary>
	public void OnInappButtonClick()
	{
        if(LoginToServer.GameMode==LoginToServer.GameModes.Offline)
        {
            NoInternet.SetActive(true);
			NormalPanel.SetActive (false);
        }
        else
        {
		    MenuType=enMenuType.inapp;
		    MySoundPlayer.Instance.Play ("click");
		    ChangeMenuType ();
        }
		RewardVideoPanel.SetActive (false);
		Voronki.Instance.OnInnapsButtonClick ();
	}

	public void OnBackButtonClick()
	{
		MenuType=enMenuType.normal;
		TopBar.SetActive (true);
		MySoundPlayer.Instance.Play ("click");
		ChangeMenuType ();
	}

	public void OnAchivButtonCLick()
	{
		MenuType=enMenuType.achivments;
		MySoundPlayer.Instance.Play ("click");
		ChangeMenuType ();
	}

	public void OnWeaponUpgradeClick()
	{
		MenuType=enMenuType.weaponUpgrade;
		MySoundPlayer.Instance.Play ("click");
		Voronki.Instance.OpenWeaponsShop ();
		ChangeMenuType ();
	}

	public void OnArmorUpgradeClick()
	{
		MenuType=enMenuType.armorUpgrade;
		MySoundPlayer.Instance.Play ("click");
		Voronki.Instance.OpenArmorShop ();
		ChangeMenuType ();
	}

	public void OnNewBotsClick()
	{
		MenuType=enMenuType.botsShop;
		MySoundPlayer.Instance.Play ("click");
		Voronki.Instance.OpenBotsShop ();
		ChangeMenuType ();
	}

	public void OnMultiplayerButtonClick()
	{
		MenuType=enMenuType.multiplayer;
		MySoundPlayer.Instance.Play ("click");
		ChangeMenuType ();
	}

	public void ShowSilverChangeWindow(int silver)
	{
		CurrencyExchanger.ShowSilverChangeWindow(silver);
	}

	/// <summary>
	/// Marks the tutorial done only for the current control scheme, although showDailyRewardPanel
	/// accepts either scheme.
	/// </summary>
	public void SetTutorComplete()
	{
		PlayerPrefsHelper.SetBool("GameTutorialComplete"+GlobalStats.Instance.JoystickState.ToString(), true);
		PlayerPrefsHelper.SetBool ("GameTutorial", false);
		TutorPanel.SetActive(false);
		MenuType=enMenuType.normal;
		ChangeMenuType ();
	}

	public void OnStartButtonClick()
	{
		// The checks run in order and the first match wins; the tutorial check uses the current
		// control scheme. From the normal menu or a shop menu, an unlocked bot moves to the
		// multiplayer screen and shows an interstitial, while a locked bot replays the lock tween
		// instead. Any other MenuType, multiplayer included, calls Voronki and starts a random
		// game. So from the normal menu, with the tutorial done and the bot unlocked, two presses
		// reach the game.
		if(!PlayerPrefsHelper.GetBool("GameTutorialComplete"+GlobalStats.Instance.JoystickState.ToString()))
		{
			TutorPanel.SetActive(true);
			NormalPanel.SetActive(false);
		}
		else if (PlayerPrefsHelper.GetBool ("IS_BALANCER_DEBUG_ACTIVE")) 
		{
			DebugEnemySelect.SetActive (true);
		}
		else if (HealthMenu.Instance.needRepair) 
		{
			HealthMenu.Instance.TweenIfNeedRepair ();
		}
		else if(MenuType==enMenuType.normal||MenuType==enMenuType.armorUpgrade||MenuType==enMenuType.weaponUpgrade||MenuType==enMenuType.botsShop)
		{
			if (!BotSelector.Instance.LockedGO.activeSelf) {
				MenuType=enMenuType.multiplayer;
				ChangeMenuType();
				AlraTec.Ad.Interstitial.ShowInterstitial();
			} 
			else 
			{
				if (lockTweener != null) {
					lockTweener.ResetToBeginning ();
					lockTweener.PlayForward ();
				}
			}
			Debug.Log("vizvo");
		}
		else
		{
            Voronki.Instance.Pvp3Enemys();
			FakeMultiplayerController.Instance.StartRandomGame();
		}
		MySoundPlayer.Instance.Play ("click");
	}

	/// <summary>
	/// Keeps the two toggles opposite: turning the joystick on turns SomeToggle off, and the
	/// reverse.
	/// </summary>
	public void OnControlToogleClick(bool joystick)
	{
		GlobalStats.Instance.SetJoystickControl (joystick);
		JoystickToggle.isOn = joystick;
		SomeToggle.isOn = !joystick;
		MySoundPlayer.Instance.Play ("click");
		Voronki.Instance.OnRewardVideoCancelClick (joystick);
	}
}
