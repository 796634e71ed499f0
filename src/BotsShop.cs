/*
 * Runs the bot carousel of the shop. Awake may drop the last bot from the list, then fills each
 * bot's price and league from RobotsStats by position, sorts the list and restores the saved
 * selection. Bot 0's league is the average of the groups of the equipped armor and weapon, and it
 * is recomputed whenever another shop raises itemEquiped. The chosen bot's id is kept in
 * PlayerPrefs through SelectedItemId. activateButtons sets which of the start, buy and upgrade
 * buttons are visible for the current bot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BotsShop : MonoBehaviour
{
    #region Constants

    private const string BOTS_SHOP = "Bots";
    private const string SELECTED_BOT = "selectedBot";
    private const string ITEM_OPENED = "ItemOpened";

    #endregion

    #region Public properties

    /// <summary>
    /// Reads and writes PlayerPrefs directly, so the selection survives restarts, and it reads 0
    /// when nothing has been saved.
    /// </summary>
    public static int SelectedItemId
    {
        get { return PlayerPrefsHelper.GetInt(SELECTED_BOT, 0); }
        set { PlayerPrefsHelper.SetInt(SELECTED_BOT, value); }
    }

    #endregion

    #region Events

    /// <summary>
    /// Starts as an empty delegate so it can be raised with no subscribers.
    /// </summary>
    public static event Action botChanged = () => { };
    #endregion

    #region Structs

    [Serializable]
    private struct t_Item
    {
        public GameObject Model;
        public string Name;
        [HideInInspector]
        public ProtectedInt Price;
        [HideInInspector]
        public bool IsSilverPrice;
        [HideInInspector]
        public int Group;
        [HideInInspector]
        public int id;

        #region Operators

        public static bool operator <(t_Item first, t_Item second)
        {
            if (first.Group < second.Group)
                return true;
            if (first.Group > second.Group)
                return false;
            if (first.IsSilverPrice && !second.IsSilverPrice)
                return true;
            if (!first.IsSilverPrice && second.IsSilverPrice)
                return false;
            if (first.Price < second.Price)
                return true;
            return false;
        }

        public static bool operator >(t_Item first, t_Item second)
        {
            return second < first;
        }
        #endregion
    }

    [Serializable]
    private struct t_AllLeauges
    {
        public string LeaugeName;
        public Sprite LeaugeIcon;
        public Color TextColor;
    }

    [Serializable]
    private struct t_Leauge
    {
        public Text LeaugeName;
        public Image LeaugeIcon;
    }

    [Serializable]
    private struct t_Price
    {
        public Text Price;
        public Image PriceIcon;
    }
    #endregion

    #region Private variables

    [Space(10)][SerializeField]private Sprite[] PriceIcons;

    [SerializeField]private t_Price Price;
    [Space(10)]
    [SerializeField]
    private t_AllLeauges[] AllLeauges;
    [SerializeField]
    private t_Leauge Leauge;

    [SerializeField]private Text BotName;

    [Space(10)]
    [SerializeField]private GameObject StartButton;
    [SerializeField] private GameObject BuyButton;
    [SerializeField] private GameObject UpgradeButton;

    [SerializeField]
    private List<t_Item> Items = new List<t_Item>();

    /// <summary>
    /// This is a position in the Items list, not a bot id.
    /// </summary>
    private int selectedItem = 0;
    #endregion



    #region MonoBehaviour
    void Awake()
    {
        // The last bot in the list is removed while the holiday event collection is below its
        // maximum and the event is not active.
        if (HolidayEvents.Event_Collection < HolidayEvents.Max_Event_collection && !HolidayEvents.EventActive())
            Items.Remove(Items[Items.Count - 1]);
        InitShop();
        SortItems();

        // On the first run bot 0 is unlocked and selected. Otherwise the saved bot is restored if
        // it is opened, and bot 0 is used if it is not.
        if (!PlayerPrefsHelper.HasKey(ITEM_OPENED + BOTS_SHOP + 0))
        {
            PlayerPrefsHelper.SetBool(ITEM_OPENED + BOTS_SHOP + 0, true);
            SelectItem(0);      
        }
        else if (PlayerPrefsHelper.GetBool(ITEM_OPENED + BOTS_SHOP + SelectedItemId))
            SelectItem(SelectedItemId);
        else
            SelectItem(0);
        activateButtons();
        // The handler is subscribed at the end of Awake and unsubscribed in OnDestroy, so the
        // static event does not call into a destroyed shop.
        BaseItemsShop.itemEquiped += InitFirstBot;

    }

    void OnDestroy()
    {
        BaseItemsShop.itemEquiped -= InitFirstBot;
    }
    #endregion

    #region Private Methods
    private void InitShop()
    {
        var temp = new t_Item();

        for (int i = 0; i < Items.Count; i++)
        {
            temp.Price = BalanceJsonParser.RobotsStats[i].Price;
            temp.IsSilverPrice = BalanceJsonParser.RobotsStats[i].IsSilverPrice;
            temp.Model = Items[i].Model;
            temp.Name = Items[i].Name;
            // Bot 0's league uses integer division. For example, armor group 2 and weapon group 3
            // give (2+3)/2 = 2.
            if (i == 0)
                temp.Group =
                    (BalanceJsonParser.RobotsStats[i].Armors[ArmorShop.selectedItemId].Group +
                     BalanceJsonParser.RobotsStats[i].Weapons[WeaponsShop.selectedItemId].Group)/2;
            else
                temp.Group = BalanceJsonParser.RobotsStats[i].Group;

            temp.id = i;
            // t_Item is a struct, so the whole entry is written back into the list.
            Items[i] = temp;
        }


    }

    /// <summary>
    /// Rebuilds bot 0 from the armor and weapon that are now selected and refreshes the league
    /// display from its group. It writes to list position 0, which SortItems never moves.
    /// </summary>
    private void InitFirstBot()
    {
        var temp = new t_Item();

        temp.Group =(BalanceJsonParser.RobotsStats[0].Armors[ArmorShop.selectedItemId].Group + BalanceJsonParser.RobotsStats[0].Weapons[WeaponsShop.selectedItemId].Group)/2;
        temp.Price = BalanceJsonParser.RobotsStats[0].Price;
        temp.IsSilverPrice = BalanceJsonParser.RobotsStats[0].IsSilverPrice;
        temp.Model = Items[0].Model;
        temp.Name = Items[0].Name;
        temp.id = 0;
        Items[0] = temp;

        Leauge.LeaugeIcon.sprite = AllLeauges[Items[0].Group].LeaugeIcon;
         Leauge.LeaugeName.text =
               Localizator.GetString(AllLeauges[Items[0].Group].LeaugeName).ToUpper
               ();
         Leauge.LeaugeName.color = AllLeauges[Items[0].Group].TextColor;
    }

    /// <summary>
    /// Position 0 is never touched, because the indices start at 1. Each pass swaps neighbours that
    /// are out of order, tracks the smallest item from i on and moves it to i, and stops early
    /// after a pass with no swaps. With 3 bots there is one pass, which compares positions 1 and 2.
    /// </summary>
    private void SortItems()
    {
        var temp = new t_Item();
        int m = 0;
        var swapped = false;
        for (byte i = 1; i < Items.Count - 1; i++)
        {
            swapped = false;
            m = i;
            for (byte j = i; j < Items.Count - i; j++)
            {
                if (Items[j] > Items[j + 1])
                {
                    temp = Items[j];
                    Items[j] = Items[j + 1];
                    Items[j + 1] = temp;
                    swapped = true;
                }
                if (Items[j] < Items[m])
                {
                    m = j;
                }
            }
            if (!swapped)
                break;
            if (m != i)
            {
                temp = Items[i];
                Items[i] = Items[m];
                Items[m] = temp;
            }
        }
    }

    /// <summary>
    /// Works like the armor shop's purchase but does not equip anything. activateButtons then shows
    /// the start button in place of the buy button once the bot is opened.
    /// </summary>
    public void BuyItem()
    {
        if (gameObject.activeSelf)
        {
            t_Item buyItem = Items[selectedItem];
            if (buyItem.IsSilverPrice && GlobalStats.Instance.Silver >= buyItem.Price)
            {
                PlayerPrefsHelper.SetBool(ITEM_OPENED + BOTS_SHOP + buyItem.id, true);
                GlobalStats.Instance.GetSilver(-buyItem.Price);
                SelectedItemId = Items[selectedItem].id;
                MySoundPlayer.Instance.Play("buy",0.7f);

                Voronki.Buy_bot(SelectedItemId, BalanceJsonParser.RobotsStats[SelectedItemId].Name);
                AchivController.GetAchiv(1, AchivData.achievement_minibot_collector.id);
            }
            else if (!buyItem.IsSilverPrice && GlobalStats.Instance.Gold >= buyItem.Price)
            {
                PlayerPrefsHelper.SetBool(ITEM_OPENED + BOTS_SHOP + buyItem.id, true);
                GlobalStats.Instance.GetGold(-buyItem.Price);
                SelectedItemId = Items[selectedItem].id;
                MySoundPlayer.Instance.Play("buy",0.7f);

                Voronki.Buy_bot(SelectedItemId, BalanceJsonParser.RobotsStats[SelectedItemId].Name);
                AchivController.GetAchiv(1, AchivData.achievement_minibot_collector.id);
            }

            else if (buyItem.IsSilverPrice && GlobalStats.Instance.Silver < buyItem.Price && GlobalStats.Instance.Gold > 0)
                MenuController.Instance.ShowSilverChangeWindow((int)(buyItem.Price - (ProtectedInt)GlobalStats.Instance.Silver));
            else
                MenuController.Instance.OnInappButtonClick();
            activateButtons();
        }
    }

    /// <summary>
    /// Hides the current model and finds the position that holds the given id. The name label shows
    /// the 1-based position and the count, for example "[3 / 7]".
    /// </summary>
    private void SelectItem(int id)
    {
        Items[selectedItem].Model.SetActive(false);
        for (int i = 0; i < Items.Count; i++)
            if (Items[i].id == id)
            {
                selectedItem = i;
                SelectedItemId = id;
                Items[i].Model.SetActive(true);
                Leauge.LeaugeIcon.sprite = AllLeauges[Items[i].Group].LeaugeIcon;
                Leauge.LeaugeName.text = Localizator.GetString(AllLeauges[Items[i].Group].LeaugeName).ToUpper();
                Leauge.LeaugeName.color = AllLeauges[Items[i].Group].TextColor;
                BotName.text = (Localizator.GetString(Items[i].Name) + " [" + (i + 1) + " / " + Items.Count + "]").ToUpper();
            }
        activateButtons();
    }

    /// <summary>
    /// Steps through the list with wraparound in both directions. The price text is updated only
    /// for bots that are not opened, and listeners of botChanged and the health menu are told about
    /// the new selection.
    /// </summary>
    public void SelectNextItem(bool isNext)
    {

        MySoundPlayer.Instance.Play("click",0.5f);
        Items[selectedItem].Model.SetActive(false);
        if (isNext)
        {
            selectedItem++;
            if (selectedItem >= Items.Count)
                selectedItem = 0;
        }
        else
        {
            selectedItem--;
            if (selectedItem < 0)
                selectedItem = Items.Count - 1;
        }
        Items[selectedItem].Model.SetActive(true);
        if (!PlayerPrefsHelper.GetBool(ITEM_OPENED + BOTS_SHOP + Items[selectedItem].id))
        {
            Price.Price.text = Items[selectedItem].Price.ToString();
            Price.PriceIcon.sprite = Items[selectedItem].IsSilverPrice ? PriceIcons[0] : PriceIcons[1];
        }
        SelectedItemId = Items[selectedItem].id;
        Leauge.LeaugeIcon.sprite = AllLeauges[Items[selectedItem].Group].LeaugeIcon;
        Leauge.LeaugeName.text = Localizator.GetString(AllLeauges[Items[selectedItem].Group].LeaugeName).ToUpper();
        Leauge.LeaugeName.color = AllLeauges[Items[selectedItem].Group].TextColor;
        BotName.text = (Localizator.GetString(Items[selectedItem].Name) + " [" + (selectedItem + 1) + "/" + Items.Count + "]").ToUpper();
        botChanged();
        HealthMenu.Instance.Refresh();
        activateButtons();

    }

    /// <summary>
    /// The start button needs the bot to be opened and the player's HP to be above 0. The upgrade
    /// button appears only for bot 0.
    /// </summary>
    private void activateButtons()
    {
        var opened = PlayerPrefsHelper.GetBool(ITEM_OPENED + BOTS_SHOP + Items[selectedItem].id);
        // For the bot whose id is 19, only the start button is shown, and its opened flag is
        // written if it is missing.
        if (SelectedItemId==19)
        {
            BuyButton.SetActive(false);
            StartButton.SetActive(true);
            UpgradeButton.SetActive(false);
            if (!opened)
            {
                SelectedItemId = Items[selectedItem].id;
                PlayerPrefsHelper.SetBool(ITEM_OPENED + BOTS_SHOP + SelectedItemId, true);
            }
            else
                SelectedItemId = Items[selectedItem].id;
        }
        else
        {
            StartButton.SetActive(opened&&GlobalStats.Instance.PlayerHp>0);
            BuyButton.SetActive(!opened);
            UpgradeButton.SetActive(SelectedItemId == 0);
        }
    }
    #endregion
}
