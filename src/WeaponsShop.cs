/*
 * Runs the weapon tab of the item shop. InitShop fills each item's group, league sprite, stat,
 * price and owned state from the first robot's balance data. Awake then either restores the saved
 * equipped weapon or grants item 0 on first launch. Ownership and equipping persist as per-id
 * boolean keys in PlayerPrefsHelper. SelectItem moves the highlight and rewires the buy button to
 * BuyItem or EquipItem.
 */
using UnityEngine;
using System;

public sealed class WeaponsShop : BaseItemsShop {

	public const string WEAPONS_SHOP = "Weapon";

	/// <summary>
	/// Id of the highlighted item, kept static so the buy button's listener reads the value current
	/// at click time.
	/// </summary>
	public static int selectedItemId;

	protected override void Awake () {
		base.Awake();

		// A missing key for item 0 marks a first launch: item 0 is opened, equipped and made free
		// before SelectItem, which reads those keys to label the button.
		if(!PlayerPrefsHelper.HasKey("ItemOpenedWeapon" + 0))
		{
			PlayerPrefsHelper.SetBool("ItemOpenedWeapon" + 0, true);
			PlayerPrefsHelper.SetBool("ItemEquipedWeapon" + 0, true);
			disablePrice(0);
			SelectItem(0);
			Items[0].ItemInShop.Point.enabled = true;
			EquipItem(0);
		} else {
			// Finds the first saved equipped id, selects the item whose id matches, then equips
			// it; SelectItem must run first because EquipItem shows the model at selectedItem.
			for (int i = 0; i < Items.Length; i++)
			{
				if(PlayerPrefsHelper.GetBool("ItemEquipedWeapon" + i))
				{
					for(int u = 0; u < Items.Length; u++)
					{
						if(Items[u].id == i)
						{
							SelectItem(u);
							break;
						}
					}
					EquipItem(i);
					break;
				}
			}
		}
	}

	protected override void InitShop ()
	{
		for (int i = 0; i < Items.Length; i++)
		{
			Items[i].Group 					= BalanceJsonParser.RobotsStats[0].Weapons[i].Group;
			Items[i].ItemInShop.LeaugeImage.sprite		= LeaugesSprites[BalanceJsonParser.RobotsStats[0].Weapons[i].Group];
			// Damage divided by speed, truncated to int; for example damage 30 and speed 4 give 7.
			Items[i].Stat 					= (int)(BalanceJsonParser.RobotsStats[0].Weapons[i].Damage / BalanceJsonParser.RobotsStats[0].Weapons[i].Speed);
			Items[i].ItemInShop.ItemName.text		= Localizator.GetString(Items[i].ItemName).ToUpper();
			Items[i].id					= i;
			Items[i].Price								= BalanceJsonParser.RobotsStats[0].Weapons[i].Price;
			Items[i].IsSilverPrice						= BalanceJsonParser.RobotsStats[0].Weapons[i].IsSilverPrice;

			// Owned items hide the price and show the point marker; the rest show the price with
			// the silver or gold icon.
			if(PlayerPrefsHelper.GetBool("ItemOpenedWeapon" + i))
			{
				Items[i].ItemInShop.Price.enabled 		= false;
				Items[i].ItemInShop.PriceImg.enabled 	= false;
				Items[i].ItemInShop.Point.enabled 		= true;
			} else {
				Items[i].ItemInShop.Price.text				= Items[i].Price.ToString();
				Items[i].ItemInShop.PriceImg.sprite 	 	= (Items[i].IsSilverPrice)? PriceSprites[0] : PriceSprites[1];
				Items[i].ItemInShop.Point.enabled = false;
			}
		}
	}

	void Start ()
	{
		NewItemsCounter.CountItems(true);
	}

	public override void BuyItem ()
	{
		if (gameObject.activeSelf)
		{
			t_Item item 			= Items[selectedItem];
			// Four outcomes: pay in silver, pay in gold, open the exchange window for the silver
			// shortfall when some gold exists (price 500 with 320 silver asks for 180), otherwise
			// open in-app purchases.
			if (item.IsSilverPrice && GlobalStats.Instance.Silver >= item.Price)
			{
				PlayerPrefsHelper.SetBool("ItemOpenedWeapon" + item.id, true);
				GlobalStats.Instance.GetSilver(-(int)item.Price);
				selectedItemId			= Items[selectedItem].id;
				SelectItem(selectedItem);
				EquipItem(selectedItemId);
				disablePrice(selectedItem);
				MySoundPlayer.Instance.Play("buy", 0.7f);
				Voronki.BuyItem(selectedItemId, BalanceJsonParser.RobotsStats[0].Weapons[selectedItemId].Name, "weapon");
				AchivController.GetAchiv(1, AchivData.achievement_armeddangerous.id);
				Items[selectedItem].ItemInShop.Point.enabled = true;
				NewItemsCounter.CountItems(true);
			} 
			else if (!item.IsSilverPrice && GlobalStats.Instance.Gold >= item.Price)
			{
				PlayerPrefsHelper.SetBool("ItemOpenedWeapon" + item.id, true);
				GlobalStats.Instance.GetGold(-(int)item.Price);
				selectedItemId			= Items[selectedItem].id;
				SelectItem(selectedItem);
				EquipItem(selectedItemId);
				disablePrice(selectedItem);
				MySoundPlayer.Instance.Play("buy", 0.7f);
				Voronki.BuyItem(selectedItemId, BalanceJsonParser.RobotsStats[0].Weapons[selectedItemId].Name, "weapon");
				AchivController.GetAchiv(1, AchivData.achievement_armeddangerous.id);
				Items[selectedItem].ItemInShop.Point.enabled = true;
				NewItemsCounter.CountItems(true);
			}
			else if(item.IsSilverPrice && GlobalStats.Instance.Silver < item.Price && GlobalStats.Instance.Gold > 0)
			{
				MenuController.Instance.ShowSilverChangeWindow((int)item.Price - GlobalStats.Instance.Silver);

			}
			else
			{
				MenuController.Instance.OnInappButtonClick();
			}
		}
	}

	public override void EquipItem (int id)
	{
		// Clears every item's model, equipped key and marker so exactly one item ends up marked.
		for (int i = 0; i < Items.Length; i++)
		{
			Items[i].ItemInShop.ItemModel.SetActive(false);
			PlayerPrefsHelper.SetBool("ItemEquipedWeapon" + i, false);
			Items[i].ItemInShop.Point.sprite 	  = PointSprites[0];
		}
		// eqippedItem takes the id, but the model and marker use the selectedItem index, so
		// callers select the item first.
		eqippedItem = id;
		Items[selectedItem].ItemInShop.ItemModel.SetActive(true);
		PlayerPrefsHelper.SetBool("ItemEquipedWeapon" + id, true);
		Items[selectedItem].ItemInShop.Point.sprite 	  = PointSprites[1];
		base.EquipItem(id);
		SelectedItemGUI.BuyButton.Img.color				  = Color.white;
		SelectedItemGUI.BuyButton.Text.text				  = Localizator.GetString(Items[selectedItem].ItemName).ToUpper();
	}

	public override void SelectItem (int num)
	{
		// The highlight's local anchored position is cached and restored after reparenting so it
		// keeps the same offset inside each new item.
		Vector2 _cachedPosition = SelectedItemGUI.SelectedItemTransform.anchoredPosition;
		selectedItem = num;
		SelectedItemGUI.SelectedItemTransform.SetParent(Items[num].ItemInShop.ItemTransform);
		SelectedItemGUI.SelectedItemTransform.anchoredPosition = _cachedPosition;
		selectedItemId = Items[num].id;

		SelectedItemGUI.Stat.text 	   = Items[selectedItem].Stat.ToString();
		bool _itemOpened 			   = PlayerPrefsHelper.GetBool("ItemOpenedWeapon" + selectedItemId);
		bool _itemEquiped 			   = PlayerPrefsHelper.GetBool("ItemEquipedWeapon" + selectedItemId);

		if (_itemOpened)
		{
			SelectedItemGUI.BuyButton.Img.color 						= _itemEquiped ? Color.white : BuyButtonColors[1];
			SelectedItemGUI.BuyButton.Text.text 						= _itemEquiped ? Localizator.GetString(Items[selectedItem].ItemName).ToUpper() : Localizator.GetString("equip").ToUpper();
			// Clearing listeners first leaves one handler per click instead of adding another on
			// every selection.
			SelectedItemGUI.BuyButton.Btn.onClick.RemoveAllListeners();
			SelectedItemGUI.BuyButton.Btn.onClick.AddListener( () => EquipItem(selectedItemId));
		} else
		{
			SelectedItemGUI.BuyButton.Img.color 						= BuyButtonColors[0];
			SelectedItemGUI.BuyButton.Text.text 						= Localizator.GetString("buy").ToUpper();
			SelectedItemGUI.BuyButton.Btn.onClick.RemoveAllListeners();
			SelectedItemGUI.BuyButton.Btn.onClick.AddListener( () => BuyItem());
		}
	}

	void disablePrice(int num)
	{
		 // Zeroes the price and hides its label and icon; the silver flag is set along with it.
		 Items[num].IsSilverPrice = true;
		 Items[num].Price = 0;
		 Items[num].ItemInShop.Price.enabled = false;
		 Items[num].ItemInShop.PriceImg.enabled = false;
	}
}
