/*
 * Holds the item list and ownership state of one armor or weapon shop. InitShop builds an item
 * list for each bot whose Group is not -1, sorted by group, currency and price. It also builds a
 * static 64-bit mask of the item ids that bot can use, and loads two 64-bit sets from profile
 * storage: opened items and equipped items. Both sets are stored as ByteArray JSON, and every read
 * falls back to Base64-decoded JSON when the plain parse throws. The equipped set covers all bots,
 * so the static equipped lookups mask it with one bot's ids. Instance calls that touch the item
 * lists need InitShop to have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemsShopData : MonoBehaviour
{
    /// <summary>
    /// Indexed as [bot row][position after sorting]. The rows follow the bots whose Group is not
    /// -1, in balance-data order.
    /// </summary>
    public t_Item[][] Items;
    public enShopType ShopType;

    [SerializeField]
    private t_ItemsAsset[] ItemsAssets;

    private bool isArmorShop;
    /// <summary>
    /// Storage key prefix. The shop type name is appended, and because enShopType.Armor and Weapon
    /// print as the ARMOR_SHOP and WEAPONS_SHOP values, instance code and static code read the same
    /// keys.
    /// </summary>
    private const string ITEM_EQUIPPED_ARRAY = "ITEM_EQUIPPED_ARRAY";
    /// <summary>
    /// Bit n set means item id n is owned. After InitShop this set is at least MAX_ITEMS_COUNT bits
    /// long.
    /// </summary>
    private BitArray OpenedItems;
    public const string ARMOR_SHOP = "Armor";
    public const string WEAPONS_SHOP = "Weapon";
    public const string OPENED_ARMORS_ARRAY_PREFS_KEY = "OPENED_ARMORS_ARRAY_PREFS_KEY";
    public const string OPENED_WEAPONS_ARRAY_PREFS_KEY = "OPENED_WEAPONS_ARRAY_PREFS_KEY";
    /// <summary>
    /// Item ids must lie in 0..63, because every set has 64 bits and the equipped lookups copy them
    /// into two ints.
    /// </summary>
    public const int MAX_ITEMS_COUNT = 64;

    /// <summary>
    /// Index into the current bot's row of Items, set by SelectItem and OpenStartItems.
    /// </summary>
    [HideInInspector]
    public int selectedItem;

    /// <summary>
    /// One mask per bot row, with bit n set when that bot offers armor id n. It stays null until an
    /// armor shop's InitShop has run.
    /// </summary>
    private static BitArray[] m_AvaliableArmors;

    public static BitArray[] AvaliableArmors
    {
        get { return m_AvaliableArmors; }
    }

    /// <summary>
    /// Weapon counterpart of the armor masks, filled only by a weapon shop's InitShop.
    /// </summary>
    private static BitArray[] m_AvaliableWeapons;

    public static BitArray[] AvaliableWeapons
    {
        get { return m_AvaliableWeapons; }
    }

    /// <summary>
    /// Equipped bits for every bot of this shop type. It stays all zero when nothing is stored yet.
    /// </summary>
    private BitArray allEquippedItems = new BitArray(MAX_ITEMS_COUNT);

    /// <summary>
    /// Reads the stored armor set, not the instance field. It pads the set to 64 bits so And with
    /// the mask gets matching lengths, then keeps only ids the current bot can use. It returns the
    /// highest set bit of the lowest non-zero 32-bit word. Example: if only id 5 is left, value[0]
    /// = 32 and log2 32 = 5, so the result is 5. If only id 40 is left, value[1] = 256 and log2 =
    /// 8, so the result is 8 + 32 = 40. No stored value or no match returns 0.
    /// </summary>
    public static int EquippedArmor
    {
        get
        {
            int[] value = new int[2];
            var serialized = ProfileServises.ProfileServicesDataHandler.GetString(ITEM_EQUIPPED_ARRAY + ARMOR_SHOP, string.Empty);
            if (string.IsNullOrEmpty(serialized))
                return 0;
            ByteArray arr;
            try
            {
                arr = JsonUtility.FromJson<ByteArray>(serialized);
            }
            catch (Exception)
            {
                // Fallback for values stored as Base64 of the JSON text.
                arr = JsonUtility.FromJson<ByteArray>(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(serialized)));
            }

            System.Collections.BitArray allEquippedItems = new System.Collections.BitArray(arr.m_array);
            if (allEquippedItems.Length < MAX_ITEMS_COUNT)
                allEquippedItems.Length = MAX_ITEMS_COUNT;

            var availableArmors = m_AvaliableArmors[BotsShopData.PrevEquippedBotIdx];

            // And changes allEquippedItems in place and returns it, leaving the mask untouched.
            allEquippedItems = allEquippedItems.And(availableArmors);

            allEquippedItems.CopyTo(value, 0);
            if (value[0] == 0 && value[1] == 0)
                return 0;
            if (value[0] == 0)
            {
                // The uint cast keeps a word with bit 31 set positive, so the logarithm is
                // defined.
                double f = Mathf.Log((uint)value[1], 2);
                return (int)f + 32;
            }
            else
            {
                double f = Mathf.Log((uint)value[0], 2);
                return (int)f;
            }
        }
    }

    /// <summary>
    /// Same lookup as EquippedArmor, but masked with the given bot row instead of the current one.
    /// </summary>
    public static int equippedArmor(int botId)
    {
        int[] value = new int[2];
        var serialized = ProfileServises.ProfileServicesDataHandler.GetString(ITEM_EQUIPPED_ARRAY + ARMOR_SHOP, string.Empty);
        if (string.IsNullOrEmpty(serialized))
            return 0;
        ByteArray arr;
        try
        {
            arr = JsonUtility.FromJson<ByteArray>(serialized);
        }
        catch (Exception)
        {
            arr = JsonUtility.FromJson<ByteArray>(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(serialized)));
        }

        System.Collections.BitArray allEquippedItems = new System.Collections.BitArray(arr.m_array);
        if (allEquippedItems.Length < MAX_ITEMS_COUNT)
            allEquippedItems.Length = MAX_ITEMS_COUNT;

        var availableArmors = m_AvaliableArmors[botId];

        allEquippedItems = allEquippedItems.And(availableArmors);

        allEquippedItems.CopyTo(value, 0);
        if (value[0] == 0 && value[1] == 0)
            return 0;
        if (value[0] == 0)
        {
            double f = Mathf.Log((uint)value[1], 2);
            return (int)f + 32;
        }
        else
        {
            double f = Mathf.Log((uint)value[0], 2);
            return (int)f;
        }
    }

    /// <summary>
    /// Weapon version of EquippedArmor, with the same storage format and bit arithmetic but using
    /// the weapon key and the weapon masks.
    /// </summary>
    public static int EquippedWeapon
    {
        get
        {
            int[] value = new int[2];
            var serialized = ProfileServises.ProfileServicesDataHandler.GetString(ITEM_EQUIPPED_ARRAY + WEAPONS_SHOP, string.Empty);
            if (string.IsNullOrEmpty(serialized))
                return 0;
            ByteArray arr;
            try
            {
                arr = JsonUtility.FromJson<ByteArray>(serialized);
            }
            catch (Exception)
            {
                arr = JsonUtility.FromJson<ByteArray>(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(serialized)));
            }

            System.Collections.BitArray allEquippedItems = new System.Collections.BitArray(arr.m_array);
            if (allEquippedItems.Length < MAX_ITEMS_COUNT)
                allEquippedItems.Length = MAX_ITEMS_COUNT;

            var availableArmors = m_AvaliableWeapons[BotsShopData.PrevEquippedBotIdx];

            allEquippedItems = allEquippedItems.And(availableArmors);

            allEquippedItems.CopyTo(value, 0);
            if (value[0] == 0 && value[1] == 0)
                return 0;
            if (value[0] == 0)
            {
                double f = Mathf.Log((uint)value[1], 2);
                return (int)f + 32;
            }
            else
            {
                double f = Mathf.Log((uint)value[0], 2);
                return (int)f;
            }
        }
    }

    /// <summary>
    /// Weapon lookup for an explicitly given bot row.
    /// </summary>
    public static int equippedWeapon(int botId)
    {
        int[] value = new int[2];
        var serialized = ProfileServises.ProfileServicesDataHandler.GetString(ITEM_EQUIPPED_ARRAY + WEAPONS_SHOP, string.Empty);
        if (string.IsNullOrEmpty(serialized))
            return 0;
        ByteArray arr;
        try
        {
            arr = JsonUtility.FromJson<ByteArray>(serialized);
        }
        catch (Exception)
        {
            arr = JsonUtility.FromJson<ByteArray>(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(serialized)));
        }

        System.Collections.BitArray allEquippedItems = new System.Collections.BitArray(arr.m_array);
        if (allEquippedItems.Length < MAX_ITEMS_COUNT)
            allEquippedItems.Length = MAX_ITEMS_COUNT;

        var availableArmors = m_AvaliableWeapons[botId];

        allEquippedItems = allEquippedItems.And(availableArmors);

        allEquippedItems.CopyTo(value, 0);
        if (value[0] == 0 && value[1] == 0)
            return 0;
        if (value[0] == 0)
        {
            double f = Mathf.Log((uint)value[1], 2);
            return (int)f + 32;
        }
        else
        {
            double f = Mathf.Log((uint)value[0], 2);
            return (int)f;
        }
    }

    /// <summary>
    /// Art for one item, matched to the balance data by position: ItemsAssets[bot row].asset[item
    /// index].
    /// </summary>
    [Serializable]
    private struct t_ItemAsset
    {
        public string name;
        public Sprite sprite;
        public GameObject itemsModel;
    }

    [Serializable]
    private struct t_ItemsAsset
    {
        public t_ItemAsset[] asset;
    }

    /// <summary>
    /// Bot rows here are positions among bots whose Group is not -1. The static mask arrays are
    /// sized for all bots, so only their first rows are filled.
    /// </summary>
    internal void InitShop()
    {
        isArmorShop = ShopType == enShopType.Armor;
        var Robots = (from robot in BalanceJsonParser.RobotsStats where robot.Group != -1 select robot).ToArray();
        // With no stored opened key, nothing is owned yet and the set starts as 64 clear bits.
        if (ProfileServises.ProfileServicesDataHandler.HasKey(isArmorShop ? OPENED_ARMORS_ARRAY_PREFS_KEY : OPENED_WEAPONS_ARRAY_PREFS_KEY))
        {
            var val = ProfileServises.ProfileServicesDataHandler.GetString(
                isArmorShop ? OPENED_ARMORS_ARRAY_PREFS_KEY : OPENED_WEAPONS_ARRAY_PREFS_KEY, string.Empty);
            byte[] arr;
            try
            {
                arr = JsonUtility.FromJson<ByteArray>(val).m_array;
            }
            catch (Exception)
            {
                arr = JsonUtility.FromJson<ByteArray>(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(val))).m_array;
            }
            OpenedItems = new BitArray(arr);
            // Short stored data is padded to 64 bits so later Set calls and And with the masks
            // stay in range.
            if (OpenedItems.Length < MAX_ITEMS_COUNT)
                OpenedItems.Length = MAX_ITEMS_COUNT;
        }
        else
            OpenedItems = new BitArray(MAX_ITEMS_COUNT);

        if (ProfileServises.ProfileServicesDataHandler.HasKey(ITEM_EQUIPPED_ARRAY + ShopType))
        {
            var ser = ProfileServises.ProfileServicesDataHandler.GetString(ITEM_EQUIPPED_ARRAY + ShopType, string.Empty);
            try
            {
                allEquippedItems = new BitArray(JsonUtility.FromJson<ByteArray>(ser).m_array);
            }
            catch (Exception)
            {
                allEquippedItems = new BitArray(JsonUtility.FromJson<ByteArray>(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(ser))).m_array);
            }
            if (allEquippedItems.Length < MAX_ITEMS_COUNT)
                allEquippedItems.Length = MAX_ITEMS_COUNT;
        }

        Items = new t_Item[Robots.Length][];
        if (ShopType == enShopType.Armor)
        {
            m_AvaliableArmors = new BitArray[BalanceJsonParser.RobotsStats.Length];
            for (var i = 0; i < Items.Length; i++)
            {
                // ItemsAssets needs an entry for every bot row and item index, or the lookups
                // below throw.
                var armors = Robots[i].Armors;
                Items[i] = new t_Item[armors.Length];
                m_AvaliableArmors[i] = new BitArray(MAX_ITEMS_COUNT);
                for (var j = 0; j < armors.Length; j++)
                {
                    var item = new t_Item();
                    var a = armors[j];
                    item.Group = a.Group;
                    // Armor strength is HP truncated to an int.
                    item.Stat = (int)a.Hp;
                    item.prevIdx = j;
                    item.id = a.Id;
                    item.Price = a.Price;
                    item.IsSilverPrice = a.IsSilverPrice;
                    // Armors tolerate missing art: no sprite, the index j as the name, and a cube
                    // primitive created in the scene as the model.
                    if (ItemsAssets[i].asset[j].sprite)
                    {
                        item.sprite = ItemsAssets[i].asset[j].sprite;
                    }
                    else
                        item.sprite = null;

                    if (String.IsNullOrEmpty(ItemsAssets[i].asset[j].name))
                        item.Name = j.ToString();
                    else
                        item.Name = ItemsAssets[i].asset[j].name;

                    if (ItemsAssets[i].asset[j].itemsModel != null)
                        item.Model = ItemsAssets[i].asset[j].itemsModel;
                    else
                        item.Model = GameObject.CreatePrimitive(PrimitiveType.Cube);
                    // Marks the id as usable by this bot. An id outside 0..63 makes Set throw.
                    m_AvaliableArmors[i].Set(a.Id, true);
                    Items[i][j] = item;
                }
                // Sorting runs after all items exist. prevIdx keeps each item's position in the
                // balance data and the asset arrays. OrderBy is stable, so items the comparer ties
                // keep that order.
                Items[i] = Items[i].OrderBy(item=>item, new ItemComparer()).ToArray();
            }
        }
        else if (ShopType == enShopType.Weapon)
        {
            m_AvaliableWeapons = new BitArray[BalanceJsonParser.RobotsStats.Length];
            for (var i = 0; i < Items.Length; i++)
            {
                var weapons = Robots[i].Weapons;
                Items[i] = new t_Item[weapons.Length];
                m_AvaliableWeapons[i] = new BitArray(MAX_ITEMS_COUNT);
                for (var j = 0; j < weapons.Length; j++)
                {
                    var item = new t_Item();
                    var w = weapons[j];
                    item.Group = w.Group;
                    // Weapon strength is damage per unit of speed, truncated: damage 30 at speed 4
                    // gives 7.
                    item.Stat = (int)(w.Damage / w.Speed);
                    item.id = w.Id;
                    item.prevIdx = j;
                    item.Price = w.Price;
                    item.IsSilverPrice = w.IsSilverPrice;
                    // Unlike armors, weapon sprites and models are copied as they are, even when
                    // empty.
                    item.sprite = ItemsAssets[i].asset[j].sprite;

                    if (string.IsNullOrEmpty(ItemsAssets[i].asset[j].name))
                        item.Name = j.ToString();
                    else
                        item.Name = ItemsAssets[i].asset[j].name;
                    item.Model = ItemsAssets[i].asset[j].itemsModel;
                    m_AvaliableWeapons[i].Set(w.Id, true);
                    Items[i][j] = item;
                }
                Items[i] = Items[i].OrderBy(item=>item, new ItemComparer()).ToArray();
            }
        }
    }

    /// <summary>
    /// First-visit setup. It opens and equips position 0 of every bot row, which is the item sorted
    /// first (lowest group, silver before gold, then lowest price). It then saves both sets.
    /// </summary>
    internal void OpenStartItems()
    {
        selectedItem = 0;
        for (var i = 0; i < Items.Length; i++)
        {
            allEquippedItems.Set(Items[i][0].id, true);
            OpenedItems.Set(Items[i][0].id, true);
        }
        // The byte count rounds up: 64 bits give (64 - 1) / 8 + 1 = 8 bytes.
        var array = new byte[(OpenedItems.Length - 1) / 8 + 1];
        OpenedItems.CopyTo(array, 0);
        var byteArray = new ByteArray { m_array = array };
        ProfileServises.ProfileServicesDataHandler.SetString(isArmorShop ? OPENED_ARMORS_ARRAY_PREFS_KEY : OPENED_WEAPONS_ARRAY_PREFS_KEY, JsonUtility.ToJson(byteArray));

        // The buffer is reused for the equipped set. The opened set has already been turned into a
        // JSON string, so overwriting the buffer changes nothing that was saved.
        allEquippedItems.CopyTo(array, 0);
        byteArray.m_array = array;
        ProfileServises.ProfileServicesDataHandler.SetString(ITEM_EQUIPPED_ARRAY + ShopType, JsonUtility.ToJson(byteArray));
    }

    /// <summary>
    /// Owning the store item "luxury" makes every item count as opened.
    /// </summary>
    internal bool IsOpened(int id)
    {
        return PELLATORStoreManager.Instance.FindItemByID("luxury").bought || OpenedItems.Get(id);
    }

    /// <summary>
    /// Saves the whole opened set at once, writing only the opened key.
    /// </summary>
    internal void OpenSelectedItem()
    {
        OpenedItems.Set(Items[BotsShopData.PrevEquippedBotIdx][selectedItem].id, true);
        var array = new byte[(OpenedItems.Length - 1) / 8 + 1];
        OpenedItems.CopyTo(array, 0);
        var byteArray = new ByteArray { m_array = array };
        ProfileServises.ProfileServicesDataHandler.SetString(isArmorShop ? OPENED_ARMORS_ARRAY_PREFS_KEY : OPENED_WEAPONS_ARRAY_PREFS_KEY, JsonUtility.ToJson(byteArray));
    }

    /// <summary>
    /// Clears the bit of the item the current bot has equipped, as read from storage, then sets the
    /// selected item's bit and saves. Bits of other bots stay unchanged. Clearing first means
    /// equipping the same item again leaves its bit set. With nothing stored, the lookup returns 0
    /// and bit 0 is cleared.
    /// </summary>
    internal void EquipSelectedItem()
    {
        allEquippedItems.Set((int)ShopType == (int)enShopType.Armor ? EquippedArmor : EquippedWeapon, false);
        allEquippedItems.Set(Items[BotsShopData.PrevEquippedBotIdx][selectedItem].id, true);
        var array = new byte[(allEquippedItems.Length - 1) / 8 + 1];
        allEquippedItems.CopyTo(array, 0);
        var byteArray = new ByteArray { m_array = array };
        ProfileServises.ProfileServicesDataHandler.SetString(ITEM_EQUIPPED_ARRAY + ShopType, JsonUtility.ToJson(byteArray));
    }

    /// <summary>
    /// Checks the in-memory set, which holds the equipped items of all bots.
    /// </summary>
    internal bool isEquipped(int id)
    {
        return allEquippedItems.Get(id);
    }

    internal void SelectItem(int num)
    {
        selectedItem = num;
    }

    /// <summary>
    /// Reads storage rather than the in-memory set and returns the current bot's equipped id, or 0.
    /// </summary>
    internal int GetEquippedItemId()
    {
        return (int)ShopType == (int)enShopType.Armor ? EquippedArmor : EquippedWeapon;
    }

    /// <summary>
    /// Turns the item operators into a sort order: lower group first, then silver prices before
    /// gold, then lower price.
    /// </summary>
    private class ItemComparer : IComparer<t_Item>
    {
        public int Compare(t_Item first, t_Item second)
        {
            if (first < second) return -1;
            if (first > second) return 1;
            return 0;
        }
    }

    public class t_Item
    {
        public int Group;
        public int Stat;
        public int id;
        public int prevIdx;
        public Sprite sprite;
        public string Name;
        public ProtectedInt Price;
        public bool IsSilverPrice;
        public GameObject Model;

        /// <summary>
        /// Example: of two group 2 items, one costing 50 gold and one costing 200 silver, the
        /// silver one sorts first. Price is compared only when the group and the currency match.
        /// </summary>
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
            // Defined through < with the arguments swapped, so both operators share one ordering.
            return second < first;
        }
    }
}
