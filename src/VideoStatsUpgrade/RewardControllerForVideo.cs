/*
 * Runs the garage boost window. The player watches a rewarded video to get a temporary armor,
 * weapon or health bonus that lasts a set number of battles; without the VIP garage, the main
 * button starts a store purchase of the "arsenal" item instead. Awake rolls one boost size from
 * the selected gear groups and a random roulette bonus. The tile buttons set the static
 * SelectedBonus, and ShowVideo subscribes one-shot handlers that either write the boost into
 * GlobalStats and raise UpgradeStatsDone, or count a collected video. RewardVideoStatsController
 * holds the saved video count and the VIP check, and the serializable structs group inspector
 * references.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace VideoStatsUpgrade
{
    public class RewardControllerForVideo : MonoBehaviour
    {
        [SerializeField] private ActivationButton[] mainButtons;
        [SerializeField] private AllWindows allWindows;
        [SerializeField] private WatchButtons[] AllWatchButtons;

        [SerializeField] private Text remainForBoostText;

        [SerializeField] private BoostSettings ArmorBoosts;
        [SerializeField] private BoostSettings WeaponBoosts;
        [SerializeField] private BoostSettings HealthBoosts;

        [SerializeField] private Sprite ActiveBoostButton;
        [SerializeField] private Sprite InnactiveBoostButton;

        public Text TitleText;
        public Text DiscriptionText;

        /// <summary>
        /// Static, so the choice is shared across instances; Start resets it to Weapon each time
        /// this window starts.
        /// </summary>
        public static enBonusType SelectedBonus = enBonusType.Weapon;

        /// <summary>
        /// Null when nothing subscribes, which is why it is checked before being raised.
        /// </summary>
        public static Action UpgradeStatsDone;

        public RewardAD RewardController;

        /// <summary>
        /// Rolled once in Awake and shown on all three tiles; the granted stat gets this same value
        /// whichever bonus is chosen.
        /// </summary>
        private int BoostValue;

        public MenuTutor MainMenuTutorial;

        void Awake()
        {
            // Passing any state other than Garage closes all three windows at startup.
            DisableAll(MainMenuState.Map);

            AlraTec.Ad.RewardedVideo.Ready += SwitchVideoButton;

            MainMenuController.MainMenuStateChanged += DisableAll;
            GlobalStats.VipGaragePurchase += OpenGarage;

            // Old boost values are zeroed only when no boosted battles remain. The tile click
            // listeners are also wired only in this case, so the tiles do not react to clicks
            // while a boost is running.
            if (GlobalStats.IncStatsBattlesLeft <= 0)
            {
                GlobalStats.IncArmorStats = 0;
                GlobalStats.IncHealthStats = 0;
                GlobalStats.IncWeaponStats = 0;

                ArmorBoosts.BoostImage.GetComponent<Button>().onClick.AddListener(() => { OnSwitchBoostButtonClick(enBonusType.Armor); });
                WeaponBoosts.BoostImage.GetComponent<Button>().onClick.AddListener(() => { OnSwitchBoostButtonClick(enBonusType.Weapon); });
                HealthBoosts.BoostImage.GetComponent<Button>().onClick.AddListener(() => { OnSwitchBoostButtonClick(enBonusType.Health); });
            }

            // Average of the two group indices plus one, using integer division. For example,
            // groups 2 and 3 give 5/2+1 = 3, so a rolled bonus of 4 makes BoostValue 12.
            // Random.Range with int arguments excludes the upper bound, so any index it returns is
            // valid when Bonuses is not empty.
            int TempValue = (ItemsShopViewer.SelectedArmorGroup + ItemsShopViewer.SelectedWeaponGroup) / 2 + 1;
            BoostValue = BalanceJsonParser.Roulette.Bonuses[UnityEngine.Random.Range(0, BalanceJsonParser.Roulette.Bonuses.Length)] * TempValue;
        }

        private void Start()
        {
            EnableDisableButtons();
            // Forces Weapon as the starting selection, which also draws the tile sprites and the
            // value texts.
            OnSwitchBoostButtonClick(enBonusType.Weapon);
        }

        private void OnDestroy()
        {
            AlraTec.Ad.RewardedVideo.Ready -= SwitchVideoButton;
            GlobalStats.VipGaragePurchase -= OpenGarage;
            MainMenuController.MainMenuStateChanged -= DisableAll;
        }

        void EnableDisableButtons()
        {
            // Before the tutorial is done, the main buttons are hidden. Afterwards, only the first
            // inner branch switches them on.
            if (MainMenuTutorial.IsTutorDone())
            {
                // Taken when no new boost can be offered, because the video is not loaded or a
                // boost is still running, or when the VIP garage is owned.
                if (!IsReadyEvent() || RewardVideoStatsController.CollectDone())
                {
                    int BattleCount = GlobalStats.IncStatsBattlesLeft;

                    foreach (ActivationButton button in mainButtons)
                    {
                        button.Button.gameObject.SetActive(true);
                    }

                    // While a boost runs, the buttons are locked and string.Format puts the
                    // remaining battle count into the localized "rf_123" text.
                    if (BattleCount > 0)
                    {
                        foreach (ActivationButton button in mainButtons)
                        {
                            button.Button.interactable = false;
                            button.DiscriptionText.text = string.Format(Localizator.GetString("rf_123"), BattleCount);
                        }
                    }
                    else
                    {
                        foreach (ActivationButton button in mainButtons)
                        {
                            button.DiscriptionText.text = Localizator.GetString("rf2_service");
                        }
                    }
                }
                else
                {
                    foreach (ActivationButton button in mainButtons)
                    {
                        button.DiscriptionText.text = Localizator.GetString("rf2_service");
                    }
                }
            }
            else
            {
                foreach (ActivationButton button in mainButtons)
                {
                    button.Button.gameObject.SetActive(false);
                }
            }
        }

        /////////// OPEN MAIN WINDOW

        void OpenGarage()
        {
            // Repeats the VIP branch of OnMainButtonClick and runs when GlobalStats reports a VIP
            // garage purchase.
            Voronki.OnGirlClick();

            allWindows.MainWindow.SetActive(true);
            allWindows.OfferWindow.SetActive(!RewardVideoStatsController.CollectDone());
            allWindows.ReadyWindow.SetActive(RewardVideoStatsController.CollectDone());

            // DisableAll closes the windows for any state except Garage, so this state keeps them
            // open.
            MainMenuController.CurrentState = MainMenuState.Garage;

            SwitchBoostButtons();
            LocalizeTextItems();
        }

        public void OnMainButtonClick()
        {
            // Checked once, so inside this branch the offer window is hidden and the ready window
            // is shown.
            if (RewardVideoStatsController.CollectDone())
            {
                Voronki.OnGirlClick();

                allWindows.MainWindow.SetActive(true);
                allWindows.OfferWindow.SetActive(!RewardVideoStatsController.CollectDone());
                allWindows.ReadyWindow.SetActive(RewardVideoStatsController.CollectDone());

                MainMenuController.CurrentState = MainMenuState.Garage;

                SwitchBoostButtons();
                LocalizeTextItems();
            }
            else
            {
                // Without the VIP garage, the click buys the "arsenal" store item, and
                // UnityIAPShop's callbacks handle success or failure.
                PELLATORStoreManager.Instance.BuyItem(PELLATORStoreManager.Instance.FindItemByID("arsenal"), UnityIAPShop.OnDone, UnityIAPShop.OnFail);
            }

            // The watch buttons are refreshed on both paths.
            SwitchVideoButton();
        }

        /////////// SELECTED BONUS

        public void OnSwitchBoostButtonClick(enBonusType type)
        {
            // Only stores the choice and redraws the tiles; the title and description change only
            // when LocalizeTextItems runs.
            SelectedBonus = type;

            SwitchBoostButtons();
        }

        void SwitchBoostButtons()
        {
            // Exactly one tile gets the active sprite and its SelectedBoost object, and the other
            // two get the inactive sprite and DeselectedBoost. Any other enum value only logs an
            // error and leaves the tiles as they were.
            switch (SelectedBonus)
            {
                case enBonusType.Armor:

                    ArmorBoosts.BoostImage.sprite = ActiveBoostButton;
                    WeaponBoosts.BoostImage.sprite = InnactiveBoostButton;
                    HealthBoosts.BoostImage.sprite = InnactiveBoostButton;

                    ArmorBoosts.SelectedBoost.SetActive(true);
                    WeaponBoosts.SelectedBoost.SetActive(false);
                    HealthBoosts.SelectedBoost.SetActive(false);

                    ArmorBoosts.DeselectedBoost.SetActive(false);
                    WeaponBoosts.DeselectedBoost.SetActive(true);
                    HealthBoosts.DeselectedBoost.SetActive(true);

                    break;
                case enBonusType.Health:

                    ArmorBoosts.BoostImage.sprite = InnactiveBoostButton;
                    WeaponBoosts.BoostImage.sprite = InnactiveBoostButton;
                    HealthBoosts.BoostImage.sprite = ActiveBoostButton;

                    ArmorBoosts.SelectedBoost.SetActive(false);
                    WeaponBoosts.SelectedBoost.SetActive(false);
                    HealthBoosts.SelectedBoost.SetActive(true);

                    ArmorBoosts.DeselectedBoost.SetActive(true);
                    WeaponBoosts.DeselectedBoost.SetActive(true);
                    HealthBoosts.DeselectedBoost.SetActive(false);

                    break;
                case enBonusType.Weapon:

                    ArmorBoosts.BoostImage.sprite = InnactiveBoostButton;
                    WeaponBoosts.BoostImage.sprite = ActiveBoostButton;
                    HealthBoosts.BoostImage.sprite = InnactiveBoostButton;

                    ArmorBoosts.SelectedBoost.SetActive(false);
                    WeaponBoosts.SelectedBoost.SetActive(true);
                    HealthBoosts.SelectedBoost.SetActive(false);

                    ArmorBoosts.DeselectedBoost.SetActive(true);
                    WeaponBoosts.DeselectedBoost.SetActive(false);
                    HealthBoosts.DeselectedBoost.SetActive(true);

                    break;
                default:
                    Debug.LogError("что-то пошло не так");
                    break;
            }

            // Runs after every case, so all three tiles show the same BoostValue, for example
            // "+12".
            ArmorBoosts.ValueBoost.text = "+" + BoostValue;
            WeaponBoosts.ValueBoost.text = "+" + BoostValue;
            HealthBoosts.ValueBoost.text = "+" + BoostValue;
        }

        public bool IsReadyEvent()
        {
            // True only when a video is loaded and no boosted battles remain, which is when a new
            // boost can be offered.
            return AlraTec.Ad.RewardedVideo.IsReady() && GlobalStats.IncStatsBattlesLeft <= 0;
        }

        void SwitchVideoButton()
        {
            for (int i = 0; i < AllWatchButtons.Length; i++)
            {
                // Each watch button is clickable only while a video is loaded; otherwise its
                // loading indicator replaces its label. This runs on the Ready event and after
                // each show attempt.
                AllWatchButtons[i].Button.interactable = AlraTec.Ad.RewardedVideo.IsReady();
                AllWatchButtons[i].loadingWatchButtons.SetActive(!AlraTec.Ad.RewardedVideo.IsReady());
                AllWatchButtons[i].WatchButtonText.SetActive(AlraTec.Ad.RewardedVideo.IsReady());
            }           
        }

        void LocalizeTextItems()
        {
            // Any value other than Armor or Health falls through to the weapon texts.
            if (SelectedBonus == enBonusType.Armor)
            {
                TitleText.text = Localizator.GetString("FreeBooster") + ":" + Localizator.GetString("armor");
                DiscriptionText.text = Localizator.GetString("rf2_armorboost");
            }
            else if (SelectedBonus == enBonusType.Health)
            {
                TitleText.text = Localizator.GetString("FreeBooster") + ":" + Localizator.GetString("durability");
                DiscriptionText.text = Localizator.GetString("rf2_hpboost");
            }
            else
            {
                TitleText.text = Localizator.GetString("FreeBooster") + ":" + Localizator.GetString("weapon");
                DiscriptionText.text = Localizator.GetString("rf2_weaponboost");
            }
        }

        /////////// REWARDS

        public void ShowReward_Collect()
        {
            // RewardType is read back in OnRewardSuccsess to choose between granting a boost and
            // counting a collected video.
            RewardController.RewardType = RewardAD.enRewardType.bounty_vungle;

            ShowVideo();
        }

        public void ShowReward_Boost()
        {
            RewardController.RewardType = RewardAD.enRewardType.booster;

            ShowVideo();
        }

        void ShowVideo()
        {
            // With no video loaded, nothing is subscribed or shown, and only the buttons are
            // refreshed.
            if (AlraTec.Ad.RewardedVideo.IsReady())
            {
                // Both handlers are added for each show and removed together by whichever of
                // Success or Closed fires first.
                AlraTec.Ad.RewardedVideo.Success += OnRewardSuccsess;
                AlraTec.Ad.RewardedVideo.Closed += OnRewardClosed;
                Voronki.Reward_video_show("girl_boosters");
                AlraTec.Ad.RewardedVideo.Show();
            }

            SwitchVideoButton();
        }

        void OnRewardClosed()
        {
            AlraTec.Ad.RewardedVideo.Success -= OnRewardSuccsess;
            AlraTec.Ad.RewardedVideo.Closed -= OnRewardClosed;
        }

        void OnRewardSuccsess(int reward = 0)
        {
            AlraTec.Ad.RewardedVideo.Success -= OnRewardSuccsess;
            AlraTec.Ad.RewardedVideo.Closed -= OnRewardClosed;

            Voronki.Reward_video_done("girl_boosters");

            if (RewardController.RewardType == RewardAD.enRewardType.booster)
            {
                // Only the selected stat receives BoostValue; the other two keep whatever they
                // held, which Awake zeroes only when no boosted battles remain.
                if (SelectedBonus == enBonusType.Armor)
                {
                    GlobalStats.IncArmorStats = BoostValue;
                }
                else if (SelectedBonus == enBonusType.Weapon)
                {
                    GlobalStats.IncWeaponStats = BoostValue;
                }
                else
                {
                    GlobalStats.IncHealthStats = BoostValue;
                }

                // Starts the boosted-battle countdown from the balance data; while it is above 0,
                // the buttons show it and the stat labels display the boost.
                GlobalStats.IncStatsBattlesLeft = BalanceJsonParser.Roulette.Battles;

                Voronki.OnBoostUp(SelectedBonus.ToString());

                if (UpgradeStatsDone != null)
                {
                    UpgradeStatsDone();
                }

                // Closes the windows, then redraws the watch and main buttons for the new locked
                // state.
                DisableAll(MainMenuState.Map);

                SwitchVideoButton();
                EnableDisableButtons();
            }
            else
            {


                // The setter saves the new count and invokes RewardVideoDone.
                RewardVideoStatsController.RewardsVideo_Count++;

                StartCoroutine(LateCheckCollection());
            }
        }

        IEnumerator LateCheckCollection()
        {
           
                // WaitForSecondsRealtime ignores Time.timeScale, so the delay still passes if the
                // game is paused around the ad.
                yield return new WaitForSecondsRealtime(0.5f);

                // With the VIP garage owned, the congratulation texts show for 0.1 s before the
                // bonus title and description come back.
                if (RewardVideoStatsController.CollectDone())
                {
                    TitleText.text = Localizator.GetString("congratulations");
                    DiscriptionText.text = Localizator.GetString("rf2_team");

                    SwitchBoostButtons();

                    yield return new WaitForSecondsRealtime(0.1f);

                    LocalizeTextItems();
                }


            SwitchVideoButton();
            // With VIP, this reopens the ready window; without it, it starts the arsenal purchase.
            OnMainButtonClick();


        }


        public void DisableAll(MainMenuState states)
        {
            // Garage leaves the windows as they are; every other state hides all three.
            if (states != MainMenuState.Garage)
            {
                allWindows.MainWindow.SetActive(false);
                allWindows.OfferWindow.SetActive(false);
                allWindows.ReadyWindow.SetActive(false);

            }
        }

    }

    /// <summary>
    /// Static store for the rewarded-video count and an event-done flag, both kept in
    /// PlayerPrefsHelper, plus the VIP garage check used by the window code.
    /// </summary>
    public static class RewardVideoStatsController
    {
        const string vungle_count_prefs_name = "vungle_video_show";
        const string vungle_done_prefs_name = "vungle_event_done";

        /// <summary>
        /// Starts as an empty delegate, so the setter can invoke it without a null check.
        /// </summary>
        public static Action RewardVideoDone = delegate { };

        public static int RewardsVideo_Count
        {
            get { return PlayerPrefsHelper.GetInt(vungle_count_prefs_name); }
            set
            {
                PlayerPrefsHelper.SetInt(vungle_count_prefs_name, value);

                RewardVideoDone.Invoke();
            }
        }

        /// <summary>
        /// Reports only VIP garage ownership, not the video count or MaxRewards.
        /// </summary>
        public static bool CollectDone()
        {
            return GlobalStats.HasVipGarage;
        }

        public static bool EventDone
        {
            get { return PlayerPrefsHelper.GetBool(vungle_done_prefs_name); }
            set { PlayerPrefsHelper.SetBool(vungle_done_prefs_name, value); }
        }

        public static int MaxRewards = 5;
    }

    /// <summary>
    /// Serializable, so the inspector fills the private fields, and the getters expose them
    /// read-only; copies of the struct share the same object references.
    /// </summary>
    [System.Serializable]
    public struct ActivationButton
    {
        [SerializeField]
        private Text m_DiscriptionText;

        [SerializeField]
        private Button m_button;

        public Text DiscriptionText
        {
            get
            {
                return m_DiscriptionText;
            }
        }

        public Button Button
        {
            get
            {
                return m_button;
            }
        }
    }

    /// <summary>
    /// Groups the main, offer and ready windows that OpenGarage, OnMainButtonClick and DisableAll
    /// switch together.
    /// </summary>
    [System.Serializable]
    public struct AllWindows
    {
        [SerializeField]
        private GameObject m_MainWindow;

        [SerializeField]
        private GameObject m_OfferWindow;

        [SerializeField]
        private GameObject m_ReadyWindow;


        public GameObject MainWindow
        {
            get
            {
                return m_MainWindow;
            }
        }

        public GameObject OfferWindow
        {
            get
            {
                return m_OfferWindow;
            }
        }

        public GameObject ReadyWindow
        {
            get
            {
                return m_ReadyWindow;
            }
        }
    }

    /// <summary>
    /// One boost tile: SwitchBoostButtons sets its sprite, toggles its selected and deselected
    /// objects, and writes BoostValue into its value text.
    /// </summary>
    [System.Serializable]
    public struct BoostSettings
    {
        [SerializeField]
        private Image m_BoostImage;

        [SerializeField]
        private GameObject m_SelectedBoost;

        [SerializeField]
        private GameObject m_DeselectedBoost;

        [SerializeField]
        private Text m_ValueBoost;

        public Image BoostImage
        {
            get
            {
                return m_BoostImage;
            }
        }

        public GameObject SelectedBoost
        {
            get
            {
                return m_SelectedBoost;
            }
        }

        public GameObject DeselectedBoost
        {
            get
            {
                return m_DeselectedBoost;
            }
        }

        public Text ValueBoost
        {
            get
            {
                return m_ValueBoost;
            }
        }

    }
}
