/*
 * Provides the shared base for item shop pages. It holds the serialized item list and the UI
 * references. Awake runs the subclass's InitShop, which must set each item's data and id, and then
 * SortItems, which orders the items and wires their select buttons. Ownership is kept in
 * PlayerPrefs under keys built from ITEM_OPENED or ITEM_EQUIPPED, then the shop name, then the
 * item id. EquipItem raises the static itemEquiped event for other screens.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class BaseItemsShop : MonoBehaviour
{
    #region Constants

    public const string ITEM_OPENED = "ItemOpened";
    public const string ITEM_EQUIPPED = "ItemEquiped";

    #endregion

    #region Structs
    [Serializable]
    protected struct t_BuyButton
    {
        public Button Btn;
        public Image Img;
        public Text Text;
    }

    [Serializable]
    protected struct t_SelectedItem
    {
        public t_BuyButton BuyButton;
        public Text Stat;
        public RectTransform SelectedItemTransform;
    }

    [Serializable]
    protected struct t_ItemInShop
    {
        public GameObject ItemModel;
        public RectTransform ItemTransform;
        public Text ItemName;
        public Image PriceImg;
        public Text Price;
        public Image LeaugeImage;
        public Image Point;
        public Button SelectButton;
    }

    [Serializable]
    protected struct t_Item
    {
        public string ItemName;
        public t_ItemInShop ItemInShop;
        [HideInInspector]
        public int Group;
        [HideInInspector]
        public bool IsSilverPrice;
        [HideInInspector]
        public ProtectedInt Price;
        [HideInInspector]
        public int Stat;
        [HideInInspector]
        public int id;

        #region Operators

        /// <summary>
        /// Orders items by group in ascending order, then silver before gold, then price in
        /// ascending order. For example, a gold item at 100 and a silver item at 300 in the same
        /// group compare with the silver one first.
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
            return second < first;
        }
        #endregion
    };
    #endregion

    #region Protected variables

    [SerializeField] protected t_Item[] Items;
    [SerializeField] protected t_SelectedItem SelectedItemGUI;
    [SerializeField] protected Sprite[] PointSprites;
    [SerializeField] protected Sprite[] LeaugesSprites;
    [SerializeField] protected Sprite[] PriceSprites;
    [SerializeField] protected Color[] BuyButtonColors;
    [SerializeField]
    protected NewInShop NewItemsCounter;


    /// <summary>
    /// selectedItem is a position in the sorted Items array, while eqippedItem holds an item id.
    /// </summary>
    protected int selectedItem;
    protected int eqippedItem;

    #endregion
    #region Events

    /// <summary>
    /// Starts as an empty delegate so it can be raised without any subscribers and without a null
    /// check.
    /// </summary>
    public static event Action itemEquiped = () => { };
    #endregion

    #region Abstract
    protected abstract void InitShop();
    public abstract void BuyItem();
    public abstract void SelectItem(int num);
    #endregion

    #region Virtual Methods
    public virtual void EquipItem(int id)
    {
        itemEquiped();
    }

    #endregion

    #region MonoBehaviour

    protected virtual void Awake()
    {
        InitShop();
        SortItems();
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Selection sort. Each pass finds the smallest remaining item using the &lt; operator and
    /// swaps it into position i.
    /// </summary>
    private void SortItems()
    {
        var temp = new t_Item();
        int m = 0;
        for (int i = 0; i < Items.Length - 1; i++)
        {
            m = i;
            for (int j = i + 1; j < Items.Length; j++)
                if (Items[j] < Items[m])
                {
                    m = j;
                }

            //when it comes out from the 2nd loop swap the numbers/elements in original positions
            temp = Items[i];
            Items[i] = Items[m];
            Items[m] = temp;
        }

        // Each position's id is used both as an array index and as the sibling index. The lambda
        // captures idx, a copy made for each pass, and reads Items[idx].id when the click happens.
        for (int i = 0; i < Items.Length; i++)
        {
            var idx = i;
            Items[Items[i].id].ItemInShop.ItemTransform.SetSiblingIndex(Items[i].id);
            Items[Items[i].id].ItemInShop.SelectButton.onClick.AddListener(() => SelectItem(Items[idx].id));
            Items[Items[i].id].ItemInShop.SelectButton.onClick.AddListener(() => MySoundPlayer.Instance.Play("click",0.5f));
        }
    }

    #endregion
}
