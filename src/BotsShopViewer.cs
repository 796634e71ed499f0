/*
 * Draws the chosen bot in the shop: it toggles the 3D and UI models and sets the price and
 * currency icon, the league label, and the name with its position. It also decides which action
 * buttons appear. It reads the item list from BotsShopData and is driven by BotsShopController. It
 * also forwards shortfalls to the currency exchanger and opens the in-app shop.
 */
using UnityEngine.SceneManagement;
using System.Text;
using System;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Класс отображения магазина ботов
/// </summary>
[RequireComponent(typeof(BotsShopData))]
public class BotsShopViewer : MonoBehaviour {
    [Serializable]
    struct t_Price
    {
        public Text Price;
        public Image PriceIcon;
    }


    [SerializeField] BotsShopData Data;
    [Space(10)]
    [SerializeField] Sprite[] PriceIcons;
    [SerializeField] t_Price Price;
    [Space(10)]
    [SerializeField] Text Leauge;
    [SerializeField] Text BotName;
    [Space(10)]
    [SerializeField] GameObject BuyButton;
    [SerializeField] GameObject UpgradeButton;
    [SerializeField] GameObject PumpButton;
    [Space(10)]
    [SerializeField] CurrencyExchange CurrencyExchanger;
    [SerializeField] GameObject TrialButton;

    /// <summary>
    /// Отображает выбранного бота(в заданной позиции) в окне магазина
    /// </summary>
    /// <param name="num">Позиция для показа</param>
    internal void ViewBot(int num, bool isSilverPrice = true, int prevBot = 0)
    {
        BotsShopData.t_Item item = Data.Items[num];

        // Every model is hidden first, so only the chosen one stays visible.
        for (int i = 0; i < Data.Items.Count; i++)
        {
            Data.Items[i].Model.SetActive(false);
            Data.Items[i].UiModel.SetActive(false);
        }

        item.Model.SetActive(true);
        item.UiModel.SetActive(true);

        // Outside a trial battle, the browsed bot becomes the trial candidate used by a test drive
        // started by button.
        if (!PlayerCharacterSwitcher.TrialBattle)
        {
            PlayerCharacterSwitcher.TrialBotId = item.id;
        }

        Price.Price.text = item.Price.ToString();
        // PriceIcons[0] is used for silver prices and PriceIcons[1] for gold.
        Price.PriceIcon.sprite = item.IsSilverPrice ? PriceIcons[0] : PriceIcons[1];

        // Shows the integer average of the two group numbers plus one, so groups 3 and 4 give 7/2
        // = 3, shown as 4.
        Leauge.text = Localizator.GetString("rank_rf2") + " " + ((ItemsShopViewer.SelectedArmorGroup + ItemsShopViewer.SelectedWeaponGroup)/2+1);

        // For example, the third of ten bots reads NAME [3/10].
        BotName.text = Localizator.GetString(item.Name).ToUpper()+" ["+ (num+1) + "/"+Data.Items.Count+"]";
        // Locked bots get the buy and trial buttons, and opened ones get the upgrade button.
        BuyButton.SetActive(!Data.IsOpened(item.id));
        UpgradeButton.SetActive(Data.IsOpened(item.id));

        TrialButton.SetActive(!Data.IsOpened(item.id));
    }

    public void ViewLeauge()
    {
        Leauge.text = Localizator.GetString("rank_rf2") + " " + ((ItemsShopViewer.SelectedArmorGroup + ItemsShopViewer.SelectedWeaponGroup) / 2 + 1);

    }

    /// <summary>
    /// Скрывает текущего выбранного бота
    /// </summary>
    internal void HideSelectedBot()
    {
        Data.Items[Data.selectedItem].Model.SetActive(false);
    }

    /// <summary>
    /// Скрывает кнопку покупки бота
    /// </summary>
    internal void HideBuyButton()
    {
        BuyButton.SetActive(false);
        UpgradeButton.SetActive(true);
    }

    internal void ShowSilverExchangePanel(ProtectedInt price)
    {
        // Passes only the shortfall, so a price of 500 with 320 silver asks for 180.
        CurrencyExchanger.ShowSilverChangeWindow(price - (ProtectedInt)GlobalStats.Instance.Silver);
    }

    internal void ShowInappShop()
    {
        MainMenuController.CurrentState = MainMenuState.Inapp;
    }
}
