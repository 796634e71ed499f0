/*
 * Chooses at Start which offer window to queue in the side menu: the welcome offer on every third
 * battle, or otherwise a VIP offer at most once per app run. Nothing is queued while ads are
 * disabled, while the daily bonus, bonus farm or rate-us panel is active, or once both "no_ads"
 * and "luxury" are bought.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace WelcomeOffer
{
    public class AdsOfferController : MonoBehaviour
    {
        [SerializeField]
        private GameObject DailyBonus;
        [SerializeField]
        private GameObject BonusFarmPanel;
        [SerializeField]
        private GameObject RateUs;
        [SerializeField]
        private GoogleOffer GoogleOfferSettings;
        [SerializeField]
        private OtherOffer OtherOfferSettings;
        [SerializeField]
        private VipOffer VipOfferSettings;

        [Serializable]
        public class GoogleOffer
        {
            public GameObject AdsOfferWindow;
            public Text GoldReward;
            public Text SilverReward;
        }

        [Serializable]
        public class OtherOffer
        {
            public GameObject AdsOfferWindow;
        }

        [Serializable]
        public class VipOffer
        {
            public GameObject VipOfferWindow;
            /// <summary>
            /// Static, so it persists across instances and scene loads for the life of the app.
            /// </summary>
            public static bool alreadyShow;
        }

        void Awake()
        {
            GoogleOfferSettings.AdsOfferWindow.SetActive(false);
            OtherOfferSettings.AdsOfferWindow.SetActive(false);
        }

       private void Start()
        {
            Show_ADS_Offer();
        }

        private void LoadPrice()
        {
            // Reward texts are filled only when a store manager instance exists.
            if (PELLATORStoreManager.Instance != null)
            {
                GoogleOfferSettings.GoldReward.text = string.Format(Localizator.GetString("+ngold"), BalanceJsonParser.InappGold.WelcomeOffer.Gold.ToString()).ToUpper();
                GoogleOfferSettings.SilverReward.text = string.Format(Localizator.GetString("+ silver"), BalanceJsonParser.InappGold.WelcomeOffer.Silver.ToString()).ToUpper();
            }

        }

        public void Show_ADS_Offer()
        {
            if (!AlraTec.Ad.Banner.IsAdDisabled() &&
               !DailyBonus.activeSelf &&
               !BonusFarmPanel.activeSelf && !RateUs.activeSelf)
            {
                if (!PELLATORStoreManager.Instance.FindItemByID("no_ads").bought ||
                !PELLATORStoreManager.Instance.FindItemByID("luxury").bought)
                {
                    // Battles 3, 6, 9 and so on qualify for the welcome offer.
                    if (GameMenuControl.BattleNumber != 1 &&
                        GameMenuControl.BattleNumber % 3 == 0)
                    {
                        // If the store is not inited, nothing is shown, and the VIP branch is not
                        // tried either.
                        if (PELLATORStoreManager.Instance.inited)
                        {
                            LoadPrice();
                            SideMenuController.Instance.SetNextWindow(GoogleOfferSettings.AdsOfferWindow);
                        }
                    }             
                    else if(!GlobalStats.Instance.VipStatus && !VipOffer.alreadyShow)
                    {
                        VipOffer.alreadyShow = true;
                        SideMenuController.Instance.SetNextWindow(VipOfferSettings.VipOfferWindow);
                    }
                }
            }
        }

        /// <summary>
        /// Manual entry point that queues the welcome offer without any of the checks in
        /// Show_ADS_Offer.
        /// </summary>
        public void OnShoAdsOfferButtonClick()
        {
            LoadPrice();
            SideMenuController.Instance.SetNextWindow(GoogleOfferSettings.AdsOfferWindow);
        }

        public void Close_Ads_Offer()
        {
            SideMenuController.Instance.GetNextWindow();
        }
    }
}
