/*
 * Runs the armor page of the shop. The base Awake calls InitShop, which fills each armor's group,
 * HP stat and price from robot 0's balance data, and then sorts the items. This Awake then either
 * gives the player armor 0 on the first run or restores the equipped armor from the saved flags.
 * Selecting an item moves the highlight frame onto that item and rebinds the single buy button to
 * either buy or equip it. The static selectedItemId is read by BotsShop to work out the first
 * bot's league.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class ArmorShop : BaseItemsShop
{
    #region Constants

    public const string ARMORS_SHOP = "Armor";

    #endregion

    #region Public variables

    /// <summary>
    /// Holds the id of the selected armor, not its array position, and is shared through the class.
    /// </summary>
    public static int selectedItemId = 0;

    #endregion

    #region MonoBehaviour

    protected override void Awake()
    {
        base.Awake();
        // The opened flag of armor 0 is missing only on the first run. In that case armor 0 is
        // marked opened and equipped, its price is hidden and it gets selected.
        if (!PlayerPrefsHelper.HasKey(ITEM_OPENED + ARMORS_SHOP + 0))
        {
            PlayerPrefsHelper.SetBool(ITEM_OPENED + ARMORS_SHOP + 0, true);
            PlayerPrefsHelper.SetBool(ITEM_EQUIPPED + ARMORS_SHOP + 0, true);
            disablePrice(0);
            SelectItem(0);
            Items[0].ItemInShop.Point.enabled = true;
            EquipItem(0);
        }
        else
            for (int i = 0; i < Items.Length; i++)
                if (PlayerPrefsHelper.GetBool(ITEM_EQUIPPED + ARMORS_SHOP + i))
                {
                    // The items are sorted by this point, so the array position whose id is i has
                    // to be found before it can be selected. EquipItem then takes the id itself.
                    for (int j = 0; j < Items.Length; j++)
                        if (Items[j].id == i)
                        {
                            SelectItem(j);
                            break;
                        }
                    EquipItem(i);
                    // Only the first equipped flag found is used.
                    break;
                }
    }

    #endregion

    #region BaseItemsShop

    /// <summary>
    /// This runs before SortItems, so position i still matches balance entry i, and that index is
    /// also saved as the item's id.
    /// </summary>
    protected override void InitShop()
    {
        for (int i = 0; i < Items.Length; i++)
        {
            Items[i].Group = BalanceJsonParser.RobotsStats[0].Armors[i].Group;
            Items[i].ItemInShop.LeaugeImage.sprite = LeaugesSprites[BalanceJsonParser.RobotsStats[0].Armors[i].Group];

            Items[i].Stat = (int)BalanceJsonParser.RobotsStats[0].Armors[i].Hp;

            Items[i].ItemInShop.ItemName.text = Localizator.GetString(Items[i].ItemName).ToUpper();

            Items[i].id = i;
            Items[i].Price = BalanceJsonParser.RobotsStats[0].Armors[i].Price;
            Items[i].IsSilverPrice = BalanceJsonParser.RobotsStats[0].Armors[i].IsSilverPrice;
            // Owned armors hide their price and show the point marker. Armors not yet owned show
            // their price with the silver sprite (PriceSprites[0]) or the gold sprite
            // (PriceSprites[1]).
            if (PlayerPrefsHelper.GetBool(ITEM_OPENED + ARMORS_SHOP + i))
            {
                Items[i].ItemInShop.Price.enabled = false;
                Items[i].ItemInShop.PriceImg.enabled = false;
                Items[i].ItemInShop.Point.enabled = true;
            }
            else
            {
                Items[i].ItemInShop.Price.text = Items[i].Price.ToString();
                Items[i].ItemInShop.PriceImg.sprite = Items[i].IsSilverPrice ? PriceSprites[0] : PriceSprites[1];
                Items[i].ItemInShop.Point.enabled = false;
            }
        }
    }

    #endregion

    #region MonoBehaviour

    private void Start()
    {
        NewItemsCounter.CountItems(true);
    }

    #endregion

    #region BaseItemsShop

    /// <summary>
    /// Does nothing while the shop object is inactive. The two buy branches differ only in which
    /// currency they check and take.
    /// </summary>
    public override void BuyItem()
    {
        if (gameObject.activeSelf)
        {
            t_Item buyItem = Items[selectedItem];
            if (buyItem.IsSilverPrice && GlobalStats.Instance.Silver >= buyItem.Price)
            {
                PlayerPrefsHelper.SetBool(ITEM_OPENED + ARMORS_SHOP + buyItem.id, true);
                GlobalStats.Instance.GetSilver(-buyItem.Price);
                selectedItemId = Items[selectedItem].id;
                SelectItem(selectedItem);
                // EquipItem takes the id while SelectItem takes the array position.
                // NewItemsCounter is refreshed last, once the opened flag has been written.
                EquipItem(selectedItemId);
                disablePrice(selectedItem);
                MySoundPlayer.Instance.Play("buy",0.7f);

                Voronki.BuyItem(selectedItemId, BalanceJsonParser.RobotsStats[0].Armors[selectedItemId].Name,"armor");
                AchivController.GetAchiv(1, AchivData.achievement_well_protected.id);
                Items[selectedItem].ItemInShop.Point.enabled = true;
                NewItemsCounter.CountItems(true);
            }
            else if (!buyItem.IsSilverPrice && GlobalStats.Instance.Gold >= buyItem.Price)
            {
                PlayerPrefsHelper.SetBool(ITEM_OPENED + ARMORS_SHOP + buyItem.id, true);
                GlobalStats.Instance.GetGold(-buyItem.Price);
                selectedItemId = Items[selectedItem].id;
                SelectItem(selectedItem);
                EquipItem(selectedItemId);
                disablePrice(selectedItem);
				MySoundPlayer.Instance.Play("buy",0.7f);

                Voronki.BuyItem(selectedItemId, BalanceJsonParser.RobotsStats[0].Armors[selectedItemId].Name, "armor");
                AchivController.GetAchiv(1, AchivData.achievement_well_protected.id);
                Items[selectedItem].ItemInShop.Point.enabled = true;
                NewItemsCounter.CountItems(true);
            }
            else if (buyItem.IsSilverPrice&&GlobalStats.Instance.Silver<buyItem.Price&&GlobalStats.Instance.Gold>0)
                 MenuController.Instance.ShowSilverChangeWindow((int)(buyItem.Price-GlobalStats.Instance.Silver));
            else
                MenuController.Instance.OnInappButtonClick();
        }
    }

    /// <summary>
    /// Hides every model, clears every equipped flag and resets each marker to PointSprites[0]. It
    /// then turns on the model and marker at the selected position and writes the equipped flag for
    /// id.
    /// </summary>
    public override void EquipItem(int id)
    {
        for (int i = 0; i < Items.Length; i++)
            {
                Items[i].ItemInShop.ItemModel.SetActive(false);
                PlayerPrefsHelper.SetBool(ITEM_EQUIPPED + ARMORS_SHOP + i, false);
                Items[i].ItemInShop.Point.sprite = PointSprites[0];
        }
        eqippedItem = id;
        Items[selectedItem].ItemInShop.ItemModel.SetActive(true);
        PlayerPrefsHelper.SetBool(ITEM_EQUIPPED + ARMORS_SHOP + id, true);
        Items[selectedItem].ItemInShop.Point.sprite = PointSprites[1];
        // The base call raises itemEquiped, which BotsShop uses to recompute bot 0's league.
        base.EquipItem(id);
        SelectedItemGUI.BuyButton.Img.color = Color.white;
        SelectedItemGUI.BuyButton.Text.text = Localizator.GetString(Items[selectedItem].ItemName).ToUpper();
    }

    public override void SelectItem(int num)
    {
        // The highlight's offset is saved before reparenting and then put back, so the frame sits
        // at the same spot inside the new item.
        var deltaPos = (Vector2)SelectedItemGUI.SelectedItemTransform.anchoredPosition;

        selectedItem = num;
        SelectedItemGUI.SelectedItemTransform.SetParent(Items[num].ItemInShop.ItemTransform);
        SelectedItemGUI.SelectedItemTransform.anchoredPosition = deltaPos;
        selectedItemId = Items[num].id;

        SelectedItemGUI.Stat.text = Items[selectedItem].Stat.ToString();

        var itemOpened=PlayerPrefsHelper.GetBool(ITEM_OPENED + ARMORS_SHOP + selectedItemId);
        var itemEquipped = PlayerPrefsHelper.GetBool(ITEM_EQUIPPED + ARMORS_SHOP + selectedItemId);
        if (itemOpened)
        {
            SelectedItemGUI.BuyButton.Img.color = itemEquipped ? Color.white : BuyButtonColors[1];
            SelectedItemGUI.BuyButton.Text.text = itemEquipped ? Localizator.GetString(Items[selectedItem].ItemName).ToUpper()
                : Localizator.GetString("equip").ToUpper();
            // The old listeners are removed first, so a click runs only the current action. The
            // lambda reads the selectedItemId field when the click happens.
            SelectedItemGUI.BuyButton.Btn.onClick.RemoveAllListeners();
            SelectedItemGUI.BuyButton.Btn.onClick.AddListener(() => EquipItem(selectedItemId));
        }
        else
        {
            SelectedItemGUI.BuyButton.Img.color = BuyButtonColors[0];
            SelectedItemGUI.BuyButton.Text.text = Localizator.GetString("buy").ToUpper();
            SelectedItemGUI.BuyButton.Btn.onClick.RemoveAllListeners();
            SelectedItemGUI.BuyButton.Btn.onClick.AddListener(() => BuyItem());
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Makes the item free and silver-priced, so later sorting and buy checks treat it as costing
    /// 0, and hides its price display.
    /// </summary>
    private void disablePrice(int num)
    {
        Items[num].IsSilverPrice = true;
        Items[num].Price = 0;
        Items[num].ItemInShop.Price.enabled=false;
        Items[num].ItemInShop.PriceImg.enabled=false;
    }
    #endregion
}
