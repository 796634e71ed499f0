/*
 * Drives the shop's row of item slots for one ItemsShopData. InitGUI fills each slot from the item
 * row of the bot at BotsShopData.PrevEquippedBotIdx. SelectItem then highlights one slot and sets
 * up the buy button for an equipped, owned or buyable item, after RejectItem has reset every slot
 * to its unselected look. The static SelectedWeaponGroup and SelectedArmorGroup are shared by all
 * viewers, so the league label combines both shop types. ReselectItem runs on the bot-changed
 * event and toggles the 3D models so each bot row shows its equipped items, while enabling and
 * disabling the component restore the slot held in equippedItem.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

[RequireComponent(typeof(ItemsShopData))]
public class ItemsShopViewer : MonoBehaviour
{
    /// <summary>
    /// Item rows indexed as [bot][slot]; SelectItem, RejectItem and InitGUI all read the row at
    /// BotsShopData.PrevEquippedBotIdx.
    /// </summary>
    [SerializeField]
    ItemsShopData Data;

    [Space(10)]
    #region gui only
    [SerializeField]
    RectTransform SelectedItemImage;

    [Space(10)]
    [SerializeField]
    Sprite[] PriceSprites;
    [SerializeField]
    t_Item[] ItemsGUI;
    /// <summary>
    /// Offset of the highlight, cached in InitGUI; SelectItem reapplies it after reparenting the
    /// highlight so it sits at the same spot in every slot.
    /// </summary>
    Vector2 SelectedItemPosition;
    #region 'buy' button
    [Space(10)]
    [SerializeField]
    Vector3 ItemImageSelectedScale;
    [SerializeField]
    Vector3 ItemImageNormalScale;

    [Space(10)]
    [SerializeField]
    Color SelectedItemAvaliableColor;
    [SerializeField]
    Color SelectedItemNotAvaliableColor;

    [Space(10)]
    [SerializeField]
    Image BuyButtonImage;
    [SerializeField]
    t_Price BuyButtonPrice;
    [SerializeField]
    Sprite[] BuyButtonSprites;
    [SerializeField]
    Shadow BuyButtonTextShadow;
    /// <summary>
    /// Slot index restored by OnEnable and OnDisable; EquipItem sets it from Data.selectedItem, and
    /// it starts at 0.
    /// </summary>
    int equippedItem;
    [SerializeField]
    Color[] BuyButtonTextShadowColors;

    [Space(10)]
    [SerializeField]
    Text Leauge;

    [Space(10)]
    [SerializeField]
    CurrencyExchange CurrencyExchanger;

    [HeaderAttribute("For Tablets")]
    [SerializeField]
    Sprite[] TabletBuyButtonSprites;
    [SerializeField]
    RectTransform TabletBuyButtonTransform;
    [SerializeField]
    RectTransform TabletPriceTransform;

    #endregion
    #endregion
    [SerializeField]
    Button BuyButton;

    /// <summary>
    /// True only on tablets where banner ads are not disabled; it switches the buy button to the
    /// tablet sprites, size and single-line price.
    /// </summary>
    bool isTablet;

    /// <summary>
    /// Per-slot UI references. Because this is a struct, assigning one of its own fields (such as
    /// ItemModel) on a copy is lost unless the copy is written back into ItemsGUI, as InitGUI does;
    /// changes made through its component references take effect directly.
    /// </summary>
    [System.Serializable]
    struct t_Item
    {
        [HideInInspector]
        public string Name;
        [HideInInspector]
        public GameObject ItemModel;
        public Image MainImage;

        [Space(10)]
        #region GUI
        public Text ItemNameUp;
        public Text ItemNameDown;
        [Space(10)]
        public t_Price Price;
        #endregion
        [Space(10)]
        public RectTransform ItemGUITransform;
        public RectTransform MainImageTransform;
    }
    [System.Serializable]
    struct t_Price
    {
        public Image PriceImg;
        public Text Price;
    }

    void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so models keep tracking bot changes even
        // while this component is disabled.
        BotsShopController.botChanged += ReselectItem; 
        isTablet = DeviceInfo.IsTablet && !AlraTec.Ad.Banner.IsAdDisabled();
    }

    void OnDestroy()
    {
        BotsShopController.botChanged -= ReselectItem;
    }

    /// <summary>
    /// For every bot row, shows the model of each equipped item and hides the rest; for the row at
    /// PrevSelectedBotIdx it also stores that item's group for this shop type. The argument is only
    /// passed along on recursion.
    /// </summary>
    void ReselectItem(int obj)
    {
        for (int i = 0; i < Data.Items.Length; i++)
        {
            for (int j = 0; j < Data.Items[i].Length; j++)
            {
                if (Data.isEquipped(Data.Items[i][j].id))
                {
                    Data.Items[i][j].Model.SetActive(true);
                    if (i == BotsShopData.PrevSelectedBotIdx)
                    {
                        var item = Data.Items[BotsShopData.PrevSelectedBotIdx][j];
                        if (Data.ShopType == enShopType.Armor)
                            SelectedArmorGroup = item.Group;
                        else
                            SelectedWeaponGroup = item.Group;
                    }
                }
                else
                    Data.Items[i][j].Model.SetActive(false);
            }
            // If no model in this row ended up active, the start items are opened and the whole
            // pass repeats, so the row shows a model afterwards.
            bool act = false;
            for (int k = 0; k < Data.Items[i].Length; k++)
            {
                if (Data.Items[i][k].Model.activeSelf)
                    act = true;
            }
            if (!act)
            {
                Data.OpenStartItems();
                ReselectItem(obj);
            }
           
        }

    }

    void OnEnable()
    {
        // Weapon shops scroll the row to the start when the selected item id is 0 and to the
        // middle otherwise.
        if (Data.ShopType == enShopType.Weapon)
        {
            var s = GetComponentInChildren<ScrollRect>();
            if (BotsShopData.SelectedItemId == 0)
                s.horizontalNormalizedPosition = 0;
            else
                s.horizontalNormalizedPosition = 0.5f;
        }
        // Selection waits until the end of the current frame through the coroutine instead of
        // running inside OnEnable.
        StartCoroutine(SelectEquippedItem());
    }
    IEnumerator SelectEquippedItem()
    {
        yield return new WaitForEndOfFrame();
        SelectItem(equippedItem);
    }
    /// <summary>
    /// Stores Data.selectedItem as the slot that OnEnable and OnDisable restore, then highlights
    /// slot num.
    /// </summary>
    public void EquipItem(int num)
    {
        equippedItem = Data.selectedItem;
        SelectItem(num);
    }
    /// <summary>
    /// Last selected group for each shop type, shared by every viewer; SelectItem averages the two
    /// for the rank label.
    /// </summary>
    public static int SelectedWeaponGroup;
    public static int SelectedArmorGroup;
    /// <summary>
    /// Hides every model in all bot rows, then in each row turns on the item whose id matches; a
    /// row with no match stays hidden.
    /// </summary>
    public void SelectUserItem(int id)
    {
        for (int i = 0; i < Data.Items.Length; i++)
        {
            for (int j = 0; j < Data.Items[i].Length; j++)
            {
                Data.Items[i][j].Model.SetActive(false);
            }
        }
        for (int i = 0; i < Data.Items.Length; i++)
        {
            ItemsShopData.t_Item item = new ItemsShopData.t_Item();
            try
            {
                // First throws InvalidOperationException when nothing matches, and the catch skips
                // that row.
                item = Data.Items[i].First(itm => itm.id == id);
            }
            catch (System.InvalidOperationException)
            {
                continue;
            }
            item.Model.SetActive(true);
        }
    }
    /// <summary>
    /// num indexes both ItemsGUI and the current bot's data row, so it must be in range for both.
    /// It also needs InitGUI to have run first, since that is where itemGui.ItemModel and
    /// SelectedItemPosition are set.
    /// </summary>
    public void SelectItem(int num)
    {
        t_Item itemGui = ItemsGUI[num];
        ItemsShopData.t_Item item = Data.Items[BotsShopData.PrevEquippedBotIdx][num];
        if (Data.ShopType == enShopType.Armor)
            SelectedArmorGroup = item.Group;
        else
            SelectedWeaponGroup = item.Group;

        // The rank is the integer average of both groups plus one: armor 3 and weapon 4 give 7/2+1
        // = 4.
        Leauge.text = Localizator.GetString("rank_rf2") + " " + ((SelectedArmorGroup + SelectedWeaponGroup) / 2 + 1);

        // Resetting every slot first leaves only this slot with the selected scale, its name and a
        // visible model.
        RejectItem();
        itemGui.ItemNameUp.enabled = false;
        itemGui.ItemNameDown.text = Localizator.GetString(item.Name).ToUpper();
        itemGui.ItemNameDown.enabled = true;
        itemGui.Price.Price.gameObject.SetActive(false);

        itemGui.ItemModel.SetActive(true);

        itemGui.MainImageTransform.localScale = ItemImageSelectedScale;

        // Moves the highlight into the chosen slot as the first sibling, so it draws behind the
        // slot's content, then restores the cached offset.
        SelectedItemImage.SetParent(itemGui.ItemGUITransform);
        SelectedItemImage.SetAsFirstSibling();
        SelectedItemImage.anchoredPosition = SelectedItemPosition;

        // For an owned item, sprite index 2 is used and the price icon is hidden; the shadow color
        // and whether the button is clickable then depend on whether the item is equipped.
        if (Data.IsOpened(item.id))
        {
            SelectedItemImage.GetComponent<Image>().color = SelectedItemAvaliableColor;

            if (isTablet)
            {
                BuyButtonImage.sprite = TabletBuyButtonSprites[2];
                BuyButton.GetComponent<RectTransform>().anchoredPosition = TabletBuyButtonTransform.anchoredPosition;
                BuyButton.GetComponent<RectTransform>().sizeDelta = TabletBuyButtonTransform.sizeDelta;
            }
            else
                BuyButtonImage.sprite = BuyButtonSprites[2];

            BuyButtonPrice.PriceImg.enabled = false;

            // An equipped item gets shadow index 2 and a disabled button; an owned but unequipped
            // one gets index 0 and an "equip" label.
            if (Data.isEquipped(Data.Items[BotsShopData.PrevEquippedBotIdx][num].id))
            {
                BuyButtonTextShadow.effectColor = BuyButtonTextShadowColors[2];
                if (isTablet)
                    BuyButtonPrice.Price.enabled = false;
                else
                    BuyButtonPrice.Price.text = Localizator.GetString(item.Name);
                BuyButton.interactable = false;
            }
            else
            {
                BuyButtonTextShadow.effectColor = BuyButtonTextShadowColors[0];
                if (isTablet)
                    BuyButtonPrice.Price.enabled = false;
                else
                    BuyButtonPrice.Price.text = Localizator.GetString("equip");
                BuyButton.interactable = true;
            }
        }
        else
        {
            // For an item that is not owned, index 0 is used for silver prices and 1 otherwise,
            // applied alike to the shadow color, price icon and button sprite.
            if (item.IsSilverPrice)
            {
                BuyButtonTextShadow.effectColor = BuyButtonTextShadowColors[0];
                BuyButtonPrice.PriceImg.sprite = PriceSprites[0];

                if (isTablet)
                {
                    BuyButtonImage.sprite = TabletBuyButtonSprites[0];
                    BuyButton.GetComponent<RectTransform>().anchoredPosition = TabletBuyButtonTransform.anchoredPosition;
                    BuyButton.GetComponent<RectTransform>().sizeDelta = TabletBuyButtonTransform.sizeDelta;
                }
                else
                    BuyButtonImage.sprite = BuyButtonSprites[0];
            }
            else
            {
                BuyButtonTextShadow.effectColor = BuyButtonTextShadowColors[1];
                BuyButtonPrice.PriceImg.sprite = PriceSprites[1];

                if (isTablet)
                {
                    BuyButtonImage.sprite = TabletBuyButtonSprites[1];
                    BuyButton.GetComponent<RectTransform>().anchoredPosition = TabletBuyButtonTransform.anchoredPosition;
                    BuyButton.GetComponent<RectTransform>().sizeDelta = TabletBuyButtonTransform.sizeDelta;
                }
                else
                    BuyButtonImage.sprite = BuyButtonSprites[1];
            }

            BuyButtonPrice.PriceImg.enabled = true;
            // On tablets the price text moves under TabletPriceTransform, centered at half its
            // width and height, drawn white with no shadow; elsewhere the price goes on a second
            // line.
            if (isTablet)
            {
                BuyButtonPrice.Price.GetComponent<RectTransform>().SetParent(TabletPriceTransform);
                BuyButtonPrice.Price.GetComponent<RectTransform>().anchoredPosition = new Vector2(TabletPriceTransform.rect.width / 2, TabletPriceTransform.rect.height / 2);
                BuyButtonPrice.Price.color = Color.white;
                BuyButtonTextShadow.enabled = false;
                BuyButtonPrice.Price.text = Localizator.GetString("buy") + " " + item.Price;
                // Turned back on because the owned branch hides this text on tablets.
                BuyButtonPrice.Price.enabled = true;
            }
            else
                BuyButtonPrice.Price.text = Localizator.GetString("buy") + "\n" + item.Price;

            BuyButton.interactable = true;
            SelectedItemImage.GetComponent<Image>().color = SelectedItemNotAvaliableColor;
        }
    }

    /// <summary>
    /// Closing the panel reverts the highlight and buy button to equippedItem.
    /// </summary>
    void OnDisable()
    {
        SelectItem(equippedItem);
    }
    /// <summary>
    /// Returns each slot of the current bot row to its unselected state. The label shows "in use"
    /// or "available", a locked item shows its price instead, the model is hidden, the top name is
    /// shown and the scale is set back to normal.
    /// </summary>
    internal void RejectItem()
    {
        for (int i = 0; i < Data.Items[BotsShopData.PrevEquippedBotIdx].Length; i++)
        {
            int id = Data.Items[BotsShopData.PrevEquippedBotIdx][i].id;
            t_Item itm = ItemsGUI[i];

            if (Data.isEquipped(id))
            {
                itm.ItemNameDown.text = Localizator.GetString("inuse").ToUpper();
            }
            else
                if (Data.IsOpened(id))
            {
                itm.ItemNameDown.text = Localizator.GetString("available").ToUpper();
            }
            else
            {
                itm.ItemNameDown.enabled = false;
                itm.Price.Price.gameObject.SetActive(true);
            }
            itm.ItemModel.SetActive(false);
            itm.ItemNameUp.enabled = true;

            itm.MainImageTransform.localScale = ItemImageNormalScale;
        }
    }
    internal void InitGUI()
    {
        // Shows one slot per item in the current bot row and hides any extra slots.
        for (int i = 0; i < ItemsGUI.Length; i++)
        {
            if (i < Data.Items[BotsShopData.PrevEquippedBotIdx].Length)
            {
                ItemsGUI[i].MainImage.sprite = Data.Items[BotsShopData.PrevEquippedBotIdx][i].sprite;
                ItemsGUI[i].ItemGUITransform.gameObject.SetActive(true);
            }
            else
                ItemsGUI[i].ItemGUITransform.gameObject.SetActive(false);
        }
        // Cached before SelectItem first moves the highlight.
        SelectedItemPosition = SelectedItemImage.anchoredPosition;

        BuyButton = BuyButtonImage.GetComponent<Button>();
        // After the loop above, this equals the smaller of the slot count and the row length: 6
        // slots with 4 items give 4.
        int itemGUIListCount = ItemsGUI.Where(itm => itm.ItemGUITransform.gameObject.activeSelf).Count();
        for (int i = 0; i < itemGUIListCount; i++)
        {
            int id = Data.Items[BotsShopData.PrevEquippedBotIdx][i].id;
            t_Item itm = ItemsGUI[i];

            itm.ItemNameUp.text = Localizator.GetString(Data.Items[BotsShopData.PrevEquippedBotIdx][i].Name).ToUpper();
            // Owners of the VIP garage see item names in UberItemColor.
            if (GlobalStats.HasVipGarage)
                itm.ItemNameUp.color = UberItemColor;
            itm.ItemModel = Data.Items[BotsShopData.PrevEquippedBotIdx][i].Model;
            if (Data.IsOpened(id))
            {
                itm.Price.Price.gameObject.SetActive(false);
                itm.ItemNameDown.enabled = true;

                itm.ItemNameDown.text = id == Data.GetEquippedItemId() ? Localizator.GetString("inuse").ToUpper() : Localizator.GetString("available").ToUpper();
            }
            else
            {
                var item = Data.Items[BotsShopData.PrevEquippedBotIdx][i];

                itm.ItemNameDown.enabled = false;
                itm.Price.Price.text = item.Price.ToString();
                itm.Price.PriceImg.sprite = item.IsSilverPrice ? PriceSprites[0] : PriceSprites[1];
            }
            // Writes the modified copy back so the assigned ItemModel is kept.
            ItemsGUI[i] = itm;

        }
    }
    #region currency exchanger


    internal void ShowSilverExchangePanel(int price)
    {
        // Opens the exchange window for the shortfall: a price of 500 with 320 silver asks for
        // 180.
        CurrencyExchanger.ShowSilverChangeWindow(price - GlobalStats.Instance.Silver);
    }
    #endregion
    /// <summary>
    /// Moves the main menu into its in-app purchase state.
    /// </summary>
    internal void ShowInappShop()
    {
        MainMenuController.CurrentState = MainMenuState.Inapp;
    }
    #region Buy Button Functions

    public Color32 UberItemColor;
    #endregion
}
