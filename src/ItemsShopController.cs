/*
 * Runs one armor or weapon shop screen for the bot at BotsShopData.PrevEquippedBotIdx.
 * ItemsShopData holds the items and what is owned, ItemsShopViewer shows them, and this class
 * wires the item buttons and turns clicks into select, buy and equip steps. Selecting an item
 * decides what the shared buy button does. Static events report selection, purchase and equipping
 * to other code.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(ItemsShopData))]
[RequireComponent(typeof(ItemsShopViewer))]
public class ItemsShopController : MonoBehaviour
{
    [SerializeField]
    private ItemsShopData Data;
    [SerializeField]
    private ItemsShopViewer Viewer;

    [Space(10)]
    [SerializeField]
    private Button[] SelectItemsButtons;

    [Space(10)]
    [SerializeField]
    private Button BuyButton;

    public static event Action itemEquipped;
    public static event Action<int> armorSelected;
    public static event Action<int> weponsSelected;
    public static event Action itemBuyed;

    /// <summary>
    /// Builds the shop data before OnEnable reads it. A FormatException, such as one from a stored
    /// value that is not valid Base64, sends the player to the menu scene.
    /// </summary>
    private void Awake()
    {
        try
        {
            Data.InitShop();
        }
        catch (FormatException)
        {
            SceneManager.LoadScene("menu");
        }

        // This subscription lasts for the object's whole lifetime, and OnDestroy removes it.
        RfLeaderBoard.UserGarageView.UserGarageInfo += ViewUserGarage;
    }

    /// <summary>
    /// Shows another user's item by finding their bot and then their armor or weapon id. If either
    /// is missing, First throws and item 0 is selected.
    /// </summary>
    private void ViewUserGarage(ProfileServises.UserGarage userInfo)
    {
        try
        {
            if (Data.ShopType == enShopType.Armor)
                Viewer.SelectUserItem(BalanceJsonParser.RobotsStats.First(b => b.Id == userInfo.Bot).Armors.First(a => a.Id == userInfo.Armor).Id);
            else
                Viewer.SelectUserItem(BalanceJsonParser.RobotsStats.First(b => b.Id == userInfo.Bot).Weapons.First(w => w.Id == userInfo.Weapon).Id);
        }
        catch (Exception)
        {
            if (Data.ShopType == enShopType.Armor)
                Viewer.SelectUserItem(0);
            else
                Viewer.SelectUserItem(0);
        }
    }

    private void OnEnable()
    {
        Viewer.InitGUI();
        var activeItems = SelectItemsButtons.Where(item => item.gameObject.activeSelf).Count();
        for (var i = 0; i < activeItems; i++)
        {
            // Each item's prevIdx picks its button and is also the value that button passes. The
            // local copy made on each pass gives each lambda its own value.
            var idx = Data.Items[BotsShopData.PrevEquippedBotIdx][i].prevIdx;
            SelectItemsButtons[Data.Items[BotsShopData.PrevEquippedBotIdx][i].prevIdx].onClick.RemoveAllListeners();
            SelectItemsButtons[Data.Items[BotsShopData.PrevEquippedBotIdx][i].prevIdx].onClick.AddListener(() => OnSelectItemButtonClick(idx));
        }

        // If bit 0 is not opened, this counts as a first visit. Otherwise the current bot's stored
        // equipped id is found in the list, and that item is selected, equipped again and marked.
        if (!Data.IsOpened(0))
            Data.OpenStartItems();
        else
        {
            for (var i = 0; i < Data.Items[BotsShopData.PrevEquippedBotIdx].Length; i++)
            {
                if (Data.Items[BotsShopData.PrevEquippedBotIdx][i].id == Data.GetEquippedItemId())
                {
                    Data.SelectItem(i);
                    Data.EquipSelectedItem();
                    Viewer.EquipItem(Data.Items[BotsShopData.PrevEquippedBotIdx][i].prevIdx);
                    break;
                }
            }
        }

        // While the shop is enabled, a silver change runs the buy again, so a purchase can
        // continue after an exchange.
        CurrencyExchange.SilverChanged += OnBuyButtonClick;
    }

    private void OnDisable()
    {
        CurrencyExchange.SilverChanged -= OnBuyButtonClick;
        if (itemEquipped != null)
            itemEquipped();
    }

    private void OnDestroy()
    {
        RfLeaderBoard.UserGarageView.UserGarageInfo -= ViewUserGarage;
    }

    /// <summary>
    /// id is the value the button passes. It is used both as the viewer index and as the index into
    /// the current bot's items.
    /// </summary>
    private void OnSelectItemButtonClick(int id)
    {
        Data.SelectItem(id);
        Viewer.SelectItem(id);
        MySoundPlayer.Instance.Play("click", 0.5f);
        // A locked item gets the buy action, an owned but unequipped item gets equip, and the
        // equipped item gets no action.
        BuyButton.onClick.RemoveAllListeners();
        if (Data.IsOpened(Data.Items[BotsShopData.PrevEquippedBotIdx][id].id))
        {
            if (!Data.isEquipped(Data.Items[BotsShopData.PrevEquippedBotIdx][id].id))
                BuyButton.onClick.AddListener(OnEquipButtonClick);
        }
        else
            BuyButton.onClick.AddListener(OnBuyButtonClick);

        if (Data.ShopType == enShopType.Armor)
        {
            if (armorSelected != null)
                armorSelected(Data.Items[BotsShopData.PrevEquippedBotIdx][id].id);
        }
        else
        {
            if (weponsSelected != null)
                weponsSelected(Data.Items[BotsShopData.PrevEquippedBotIdx][id].id);
        }
    }

    /// <summary>
    /// The viewer clears the old mark before the data swaps and saves the equipped bit.
    /// </summary>
    private void OnEquipButtonClick()
    {
        Viewer.RejectItem();
        Data.EquipSelectedItem();
        Viewer.EquipItem(Data.selectedItem);
        if (itemEquipped != null)
            itemEquipped();
    }

    /// <summary>
    /// Example with a silver price of 100: silver 120 buys and equips. Silver 50 with gold 3 opens
    /// the exchange panel. Silver 50 with gold 0, or a gold price the player cannot pay, opens the
    /// in-app shop. itemBuyed fires in every branch, even when nothing was bought.
    /// </summary>
    private void OnBuyButtonClick()
    {
        var item = Data.Items[BotsShopData.PrevEquippedBotIdx][Data.selectedItem];
        if (item.IsSilverPrice && GlobalStats.Instance.Silver >= item.Price)
        {
            buyItem(true, item.Price, item.id);
            OnEquipButtonClick();
        }
        else if (!item.IsSilverPrice && GlobalStats.Instance.Gold >= item.Price)
        {
            buyItem(false, item.Price, item.id);
            OnEquipButtonClick();
        }
        else if (item.IsSilverPrice && GlobalStats.Instance.Silver < item.Price && GlobalStats.Instance.Gold > 0)
            Viewer.ShowSilverExchangePanel(item.Price);
        else
        {
            Viewer.ShowInappShop();
        }
        if (itemBuyed != null)
            itemBuyed();
        MySoundPlayer.Instance.Play("click");
    }

    private void buyItem(bool isSilver, int price, int id)
    {
        Data.OpenSelectedItem();
        if (isSilver)
            GlobalStats.Instance.GetSilver(-price);
        else
            GlobalStats.Instance.GetGold(-price);
        var armor = Data.ShopType == enShopType.Armor;
        var wepon = Data.ShopType == enShopType.Weapon;
        MySoundPlayer.Instance.Play("buy", 0.7f);
        Voronki.BuyItem(Data.Items[BotsShopData.PrevEquippedBotIdx][Data.selectedItem].id, Data.Items[BotsShopData.PrevEquippedBotIdx][Data.selectedItem].Name, Data.ShopType.ToString().ToLower());

        // Achievements count only while BotsShopData.SelectedItemId is 0. Royal_Arsenal is granted
        // once both the armor and weapon achievements reach full progress.
        if (BotsShopData.SelectedItemId == 0)
        {
            if (armor) MainAchivController.AchivInterface.GetAchiv(AchivData.achievement_well_protected, 1);
            if (wepon) MainAchivController.AchivInterface.GetAchiv(AchivData.achievement_armeddangerous, 1);
            if (AchivData.achievement_armeddangerous.current_progress == AchivData.achievement_armeddangerous.max_progress && AchivData.achievement_well_protected.current_progress == AchivData.achievement_well_protected.max_progress)
                MainAchivController.AchivInterface.GetAchiv(AchivData.Royal_Arsenal);
        }
    }
}
