/*
 * Offers the current trial robot at a discount and unlocks it for gold or through a store
 * purchase. Awake subscribes the four restore handlers to static events. If "offer_sunrise" is
 * already bought, it then fires all four so each robot unlocks at zero cost, raises the VIP garage
 * event and disables the banner ad. Show fills in prices and the heading; BuyBot either charges
 * gold through buyItem or abandons the trial. buyItem keeps unlocked robots as bits of one stored
 * mask and raises BotBuyDone.
 */
using System;
using System.Linq;
using ProfileServises;
using UnityEngine;
using UnityEngine.UI;

public class SaleBot : MonoBehaviour
{
    [SerializeField] private Button InnapBuyButton;

    [SerializeField] private Button  BuyButton;
    [SerializeField] private Text HeadText;
    [SerializeField] private Button CloseButton;
    [SerializeField] private Text OldPriceText;
    private int price;
    private int newPrice;

    public static Action BotBuyDone;

    public static Action<bool> BuyDestroyerBot;

    public static Action<bool> BuyArsonistBot;
    
    public static Action<bool> BuyCaptainBot;

    public static Action<bool> BuySkyLifterBot;

    void Awake()
    {
        // Subscribing before the restore calls below lets them reach this instance; OnDestroy
        // removes the same handlers so the static events stop calling a destroyed panel.
        BuyDestroyerBot += RestoreDestroyerBot;
        BuyArsonistBot += RestoreArsonistBot;
        BuyCaptainBot += RestoreCaptainBot;
        BuySkyLifterBot += RestoreSkylifterBot;
        CloseButton.onClick.AddListener(ClosePanel);
        
        if (PELLATORStoreManager.Instance.FindItemByID("offer_sunrise").bought)
        {
            BuyDestroyerBot(true);
            BuyArsonistBot(true);
            BuyCaptainBot(true);
            BuySkyLifterBot(true);
            if (GlobalStats.VipGaragePurchase != null)
                GlobalStats.VipGaragePurchase();

            AlraTec.Ad.Banner.DisableAd();
        }
    }

    void OnDestroy()
    {
        BuyDestroyerBot -= RestoreDestroyerBot;
        BuyArsonistBot -= RestoreArsonistBot;
        BuyCaptainBot -= RestoreCaptainBot;
        BuySkyLifterBot -= RestoreSkylifterBot;
    }
    
    public void Show()
    {
        // First throws if no robot matches TrialBotId.
        var robot = BalanceJsonParser.RobotsStats.First(r => r.Id == PlayerCharacterSwitcher.TrialBotId);
        
        // Silver prices are converted to gold by the exchange course and truncated, so 500 silver
        // at a course of 10 costs 50 gold.
        price = (int)(robot.IsSilverPrice ? robot.Price / BalanceJsonParser.GoldExchangeCourse : robot.Price);

        // The discount is a percentage of the price: 250 at rate 20 gives 50 off, so 200.
        newPrice = price - (price * BalanceJsonParser.BotsDiscountRate / 100);

        OldPriceText.text = price.ToString();
        BuyButton.GetComponentInChildren<Text>().text = newPrice.ToString();
        HeadText.text = string.Format(Localizator.GetString("like_our_robot"),
            Localizator.GetString(robot.Name), "<Color=#D0FF00>", "</Color>",
            $"<Size={HeadText.fontSize * 1.3f}>", "</Size>");

        // Only robot 1 offers a real-money purchase; clearing listeners first keeps repeated Show
        // calls from stacking purchase requests on one click.
        if (PlayerCharacterSwitcher.TrialBotId == 1)
        {
            InnapBuyButton.gameObject.SetActive(true);
            var innapItem = PELLATORStoreManager.Instance.FindItemByID("destroyer_bot_1");
            InnapBuyButton.GetComponentInChildren<Text>().text = innapItem.price;
            InnapBuyButton.onClick.RemoveAllListeners();
            InnapBuyButton.onClick.AddListener(() => { PELLATORStoreManager.Instance.BuyItem(innapItem,UnityIAPShop.OnDone,UnityIAPShop.OnFail); });
        }
        else InnapBuyButton.gameObject.SetActive(false);
    }

    private void ClosePanel()
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        // Adding here and removing in OnDisable keeps a single BuyBot listener per activation.
        BuyButton.onClick.AddListener(BuyBot);
    }

    void OnDisable()
    {
        BuyButton.onClick.RemoveListener(BuyBot);
    }

    private void BuyBot()
    {
        // Short of gold, the trial is dropped: both ids reset to 0, the bot view is switched and
        // the menu moves to the in-app state; BotBuyDone fires in either branch.
        if (GlobalStats.Instance.Gold >= newPrice)
        {
            buyItem(newPrice, PlayerCharacterSwitcher.TrialBotId);
        }
        else
        {
            PlayerCharacterSwitcher.TrialBotId = 0;

            BotsShopData.SelectedItemId = 0;
            BotsShopController.switchBot();

            MainMenuController.CurrentState = MainMenuState.Inapp;
            if (BotBuyDone != null)
                BotBuyDone();

        }

        MySoundPlayer.Instance.Play("click");
    }

    private void buyItem(int price, int id)
    {
        // Each robot id owns one bit, so id 5 ORs in 32 and earlier unlocks stay set; the bit
        // comes from TrialBotId, not the id argument.
        var mask = ProfileServicesDataHandler.GetInt("OpenedBotsMaskPrefsKey", 0);
        mask |= 1 << PlayerCharacterSwitcher.TrialBotId;
        ProfileServicesDataHandler.SetInt("OpenedBotsMaskPrefsKey", mask);
        BotsShopData.SelectedItemId = PlayerCharacterSwitcher.TrialBotId;

        // Restores pass a price of 0, so only the sound has an effect for them.
        if (GlobalStats.Instance != null)
        {
            GlobalStats.Instance.GetGold(-price);
            MySoundPlayer.Instance.Play("buy", 0.7f);
        }

        // The name lookup uses SelectedItemId, which was set from TrialBotId just above.
        Voronki.Buy_bot(id, BalanceJsonParser.RobotsStats.First(robot => robot.Id == BotsShopData.SelectedItemId).Name);

        if (BotBuyDone != null)
            BotBuyDone();
    }

    /// <summary>
    /// TrialBotId is set first because buyItem reads it for the mask bit and the name; a false
    /// result does nothing.
    /// </summary>
    private void RestoreDestroyerBot(bool result)
    {
        if (result)
        {
            PlayerCharacterSwitcher.TrialBotId = 1;

            buyItem(0, 1);
        }
    }

    private void RestoreArsonistBot(bool result)
    {
        if (result)
        {
            PlayerCharacterSwitcher.TrialBotId = 2;

            buyItem(0, 2);
        }
    }

    private void RestoreCaptainBot(bool result)
    {
        if (result)
        {
            PlayerCharacterSwitcher.TrialBotId = 5;

            buyItem(0, 5);
        }
    }

    private void RestoreSkylifterBot(bool result)
    {
        if (result)
        {
            PlayerCharacterSwitcher.TrialBotId = 29;

            buyItem(0, 29);
        }
    }
}
