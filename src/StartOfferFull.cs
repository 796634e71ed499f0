/*
 * Runs the start offer popup. Two seconds after enable, Show decides from store ownership, a
 * stored bit mask and VIP status whether to open the offer. Opening it counts the show, logs
 * analytics, hides the banner and starts polling the price. Closing it or skipping it sets
 * UnityIAPShop.ShowStartFullOffer, which ShowAdController requires before showing ads.
 */
using UnityEngine;
using UnityEngine.UI;
using AnalytiAll;
using ProfileServises;
using System;
using CustomCode;

public class StartOfferFull : MonoBehaviour
{

    public static StartOfferFull instance;
    [SerializeField] private GameObject view;
    [SerializeField] private Text priceText;
    [SerializeField] private Text oneText;
    [SerializeField] private Text twoText;
    [SerializeField] private RectTransform circle;
    [SerializeField] private GameObject noNet;
    void OnEnable()
    {
        // The first enabled instance keeps the static reference, and any later one destroys its
        // own GameObject. The delayed Show is still scheduled in both cases.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
        Invoke("Show", 2);
    }

    void Show()
    {

        SunrizeAnalytics.ConfigVersionEnabled();

        // Example: a stored mask of 38 has the 2, 4 and 32 bits set but not 536870912, so the
        // full-ownership branch fails.
        int perf = ProfileServicesDataHandler.GetInt("OpenedBotsMaskPrefsKey", 0);
        // When every listed item is bought, every checked mask bit is set and the VIP garage is
        // owned, the offer is not shown and is marked handled.
        if (PELLATORStoreManager.Instance.FindItemByID("no_ads").bought &&
           PELLATORStoreManager.Instance.FindItemByID("luxury").bought &&
           PELLATORStoreManager.Instance.FindItemByID("destroyer_bot_1").bought && ((perf & 2) != 0) &&
           PELLATORStoreManager.Instance.FindItemByID("arson_bot_1").bought && ((perf & 4) != 0) &&
           PELLATORStoreManager.Instance.FindItemByID("captain_bot_1").bought && ((perf & 32) != 0) &&
           PELLATORStoreManager.Instance.FindItemByID("skylifter_bot_1").bought && ((perf & 536870912) != 0) &&
           PELLATORStoreManager.Instance.FindItemByID("arsenal").bought &&
           GlobalStats.HasVipGarage)
        {
            view.SetActive(false);
            UnityIAPShop.ShowStartFullOffer = true;
        }
        else
        {
            // The offer opens only if it has not been bought and has not already been marked
            // handled in this run; otherwise it is just marked handled.
            if (!PELLATORStoreManager.Instance.FindItemByID("offer_sunrise").bought && !UnityIAPShop.ShowStartFullOffer)
            {
                SnowOf();
            }
            else
            {
                view.SetActive(false);
                UnityIAPShop.ShowStartFullOffer = true;
            }
        }

        // If either the default or the debug language is English, both fixed words are shown;
        // otherwise a single localized word is shown and the second text is hidden.
        if (Localizator.defaultLanguage == SystemLanguage.English || Localizator.DebugLanguage == SystemLanguage.English)
        {
            oneText.text = "Sale".ToUpper();
            twoText.text = "off".ToUpper();
        }
        else
        {
            oneText.text = Localizator.GetString("Discounts").ToUpper();
            twoText.gameObject.SetActive(false);
        }
    }

    public void ClosePanel()
    {
        SunrizeAnalytics.OfferClose("start_sunrise_offer");

        view.SetActive(false);
        // Records when the offer was closed, brings the banner back, and marks the offer handled
        // so ads may follow.
        UnityIAPShop.dateOffer = DateTime.Now;
        AlraTec.Ad.Banner.SetBannerVisible(true);

        UnityIAPShop.ShowStartFullOffer = true;
    }

    /// <summary>
    /// Called once right away and then every second from SnowOf. An empty price shows the spinner
    /// circle and hides the price text.
    /// </summary>
    void checkPrice()
    {
        if (PELLATORStoreManager.Instance != null)
        {
            if (PELLATORStoreManager.Instance.inited)
            {
                if (string.IsNullOrEmpty(PELLATORStoreManager.Instance.FindItemByID("offer_sunrise").price))
                {
                    circle.gameObject.SetActive(true);
                    priceText.enabled = false;
                }
                else
                {
                    circle.gameObject.SetActive(false);
                    priceText.text = PELLATORStoreManager.Instance.FindItemByID("offer_sunrise").price;
                }
            }

        }
    }

    /// <summary>
    /// Each frame the price text is shown only when the store exists, has finished initializing and
    /// returns a non-empty price for offer_sunrise; in every other case the spinner circle is shown
    /// instead.
    /// </summary>
    void Update()
    {
        if (PELLATORStoreManager.Instance != null)
        {

            if (PELLATORStoreManager.Instance.inited)
            {
                if (!string.IsNullOrEmpty(PELLATORStoreManager.Instance.FindItemByID("offer_sunrise").price))
                {
                    priceText.gameObject.SetActive(true);
                    circle.gameObject.SetActive(false);
                    priceText.text = PELLATORStoreManager.Instance.FindItemByID("offer_sunrise").price;
                }
                else
                {
                    circle.gameObject.SetActive(true);
                    priceText.gameObject.SetActive(false);
                }
            }
            else
            {
                circle.gameObject.SetActive(true);
                priceText.gameObject.SetActive(false);
            }
        }
        else
        {
            circle.gameObject.SetActive(true);
            priceText.gameObject.SetActive(false);
        }
    }

    public void BuyInapItem(string innapAppId)
    {
        // If the store has not initialized, the purchase is not attempted; an IAP error is logged
        // and the no-network object is shown.
        if (PELLATORStoreManager.Instance.inited)
        {
            // Only the sunrise offer logs the offer purchase event; other ids go straight to the
            // store.
            if (innapAppId == "offer_sunrise")
            {
                SunrizeAnalytics.IapBuyOffer("start_sunrise_offer", innapAppId);
            }
            PELLATORItemBase item = PELLATORStoreManager.Instance.FindItemByID(innapAppId);
            PELLATORStoreManager.Instance.BuyItem(item, UnityIAPShop.OnDone, UnityIAPShop.OnFail);
            Voronki.Innap_start(item.id);
        }
        else
        {
            SunrizeAnalytics.ErrorIAP("start_sunrise_offer");
            noNet.SetActive(true);
        }
    }
    void SnowOf()
    {
        circle.gameObject.SetActive(false);
        view.SetActive(true);
        // The show count is kept per product name in player prefs across sessions, and
        // CountInSession counts shows in this run. Both are passed to OfferShow.
        int ses = PlayerPrefsHelper.GetInt(Application.productName + "ses", 0);
        ses++;
        PlayerPrefsHelper.SetInt(Application.productName + "ses", ses);
        UnityIAPShop.CountInSession++;

        SunrizeAnalytics.OfferShow("start_sunrise_offer", ses, UnityIAPShop.CountInSession);


        checkPrice();
        InvokeRepeating("checkPrice", 1, 1);

        AlraTec.Ad.Banner.SetBannerVisible(false);
    }
}
