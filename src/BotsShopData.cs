/*
 * Holds the shop's bot list and remembers which bots are opened and which one is equipped.
 * InitShop copies price, currency, id and group from the balance data into the serialized items by
 * position, then sorts them. A static flag limits this to once per object life, so later calls
 * only reload the opened mask. Opened bots are bits of one int saved in the profile, the equipped
 * bot id is saved separately, and selectedItem is just a list index.
 */
using System.Collections.Generic;
using ProfileServises;
using System.Linq;
using UnityEngine;

public class BotsShopData : MonoBehaviour
{
    private const string SELECTED_BOT = "selectedBot";
    /// <summary>
    /// Profile key of the int bit mask, where bit n set means bot id n is opened.
    /// </summary>
    public const string OPENED_BOTS_PREFS_KEY = "OpenedBotsMaskPrefsKey";

    /// <summary>
    /// Set once the items are filled and sorted. TestDriveController waits on it before starting an
    /// automatic trial.
    /// </summary>
    public static bool Init = false;
    int openedBots;

    [System.Serializable]
    public class t_Item
    {
        public string Name;
        public GameObject Model;
        public GameObject UiModel;
        [HideInInspector]
        public int Group;
        [HideInInspector]
        public ProtectedInt Price;
        [HideInInspector]
        public bool IsSilverPrice;
        [HideInInspector]
        public int id;
        [HideInInspector]
        public int prevIdx;

     
       
        /// <summary>
        /// Orders by group, then silver-priced before gold-priced, then lower price first. For
        /// example, with two group-1 bots, one at silver 300 and one at gold 100, the silver one
        /// comes first even though it costs more.
        /// </summary>
        public static bool operator <(t_Item first, t_Item second)
        {
            if (first.Group < second.Group)
            {
                return true;
            }
            else if (first.Group > second.Group)
            {
                return false;
            }
            else if (first.IsSilverPrice && !second.IsSilverPrice)
            {
                return true;
            }
            else if (!first.IsSilverPrice && second.IsSilverPrice)
            {
                return false;
            }
            else if (first.Price < second.Price)
            {
                return true;
            }
            return false;
        }
        public static bool operator >(t_Item first, t_Item second)
        {
            return (second < first);
        }
    }
    private class ItemComparer : IComparer<t_Item>
    {
        /// <summary>
        /// Items that are neither less nor greater compare as 0 and keep their order, since OrderBy
        /// is a stable sort.
        /// </summary>
        public int Compare(t_Item first, t_Item second)
        {
            if (first < second)
            {
                return -1;
            }
            else if (first > second)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

    public List<t_Item> Items
    {
        get { return m_Items; }
    }

    [SerializeField]
    List<t_Item> m_Items;

    public static int SelectedItemId
    {
        get
        {
            return ProfileServicesDataHandler.GetInt(SELECTED_BOT, 0);
        }
        set
        {
            ProfileServicesDataHandler.SetInt(SELECTED_BOT, value);
        }
    }

    [HideInInspector] 
    public int selectedItem;

    public static int PrevEquippedBotIdx = 0;
    public static int PrevSelectedBotIdx = 0;

    internal void OpenStartItems()
    {
        // Sets bit 0, which opens bot id 0.
        openedBots |= 1 << 0;
        ProfileServicesDataHandler.SetInt(OPENED_BOTS_PREFS_KEY, openedBots);
    }

    /// <summary>
    /// Browsing moves the selection, but only an opened bot becomes the saved, equipped bot.
    /// </summary>
    internal void SelectItem(int num)
    {
        selectedItem = num;
        PrevSelectedBotIdx = m_Items[selectedItem].prevIdx;
        if (IsOpened(Items[num].id))
        {
            EquipSelectedItem();
        }
    }

    void EquipSelectedItem()
    {
        SelectedItemId = m_Items[selectedItem].id;
        PrevEquippedBotIdx = m_Items[selectedItem].prevIdx;
    }

    internal void OpenSelectedItem()
    {
        // For example, id 3 sets the bit with value 8.
        openedBots |= 1 << Items[selectedItem].id;
        ProfileServicesDataHandler.SetInt(OPENED_BOTS_PREFS_KEY, openedBots);
        EquipSelectedItem();
    }

    internal bool IsOpened(int id)
    {
        // Owning the store item with id luxury counts every bot as opened.
        return PELLATORStoreManager.Instance.FindItemByID("luxury").bought || ((openedBots) & (1 << id)) != 0;
    }

    internal void InitShop()
    {
        t_Item item = new t_Item();
        int count = m_Items.Count;

        // Balance entries with group -1 are skipped, and the rest must line up by position with
        // the serialized items.
        BalanceJsonParser.RobotStats[] robots = BalanceJsonParser.RobotsStats.Where((robot) => (robot.Group != -1)).ToArray();      
        BalanceJsonParser.RobotStats shopBot = robots[0];
        
        openedBots = ProfileServicesDataHandler.GetInt(OPENED_BOTS_PREFS_KEY, 0);

        if (!Init)
        {
            for (int i = 0; i < count; i++)
            {
                shopBot = robots[i];
                item = m_Items[i];
                item.Price = shopBot.Price;
                item.IsSilverPrice = shopBot.IsSilverPrice;
                item.id = shopBot.Id;
                item.prevIdx = i;
                item.Group = shopBot.Group;
                m_Items[i]=item;
            }
            m_Items = m_Items.OrderBy(bot => bot, new ItemComparer()).ToList();

        }

        Init = true;
    }

    private void OnDestroy()
    {
        // Clearing the flag lets a reloaded scene fill and sort its list again.
        Init = false;
    }
}
