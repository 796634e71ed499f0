/*
 * Runs one shop list for a single ItemType, such as "Armor", "Bots" or any other type shown with
 * weapon stats. Each item's opened and equipped state lives in player prefs under keys like
 * "ItemOpenedArmor0" and "ItemEquipedArmor0". RefreshAllItems rebuilds every row from config and
 * prefs; it runs at Awake, every 0.3 s from Start, and after each equip. BuyItem spends silver or
 * gold, marks the item opened and equips it. EquipItem clears every other item's equipped flag, so
 * only one item per type is equipped, and on first launch item 0 is opened and equipped for free.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class ItemsShop : MonoBehaviour {

	[Serializable]	//чтобы можно было менять в инспекторе
	public class Variant
	{
		public int Price;
		/// <summary>
		/// PaidPrice replaces Price, paid in silver, whenever the store's disableInAppPurchase is
		/// set.
		/// </summary>
		public int PaidPrice;
		public bool SilverPrice;
		public GameObject EquipedImage;
		public string Name;
		public Text PriceText;
		public Text PriceTextInSelect;
		public Text NameText;
		public Text NameTextInSelect;
		public GameObject SelectedWindow;
		public Image PriceImage;
		public Image PriceImageInSelect;
		public GameObject ItemObject;

		public bool Opened;
		public bool Eqiped;

		public Text ArmorStats;
		public Text WeaponStats;
		public Text WeightStats;
	}

	public string ItemType="Armor";

	public Color32 BuyStatusColor;
	public Color32 EquipStatusColor;
	public Sprite Gold;
	public Sprite Silver;


	public List<Variant> Items = new List<Variant>();

	/// <summary>
	/// Stays false until the first RefreshAllItems finishes, so prices and stats from config are
	/// read only on that first pass.
	/// </summary>
	private bool refresh;

	void Awake()
	{
		// No opened flag for item 0 means this is the first run: item 0 is opened and equipped,
		// and EquipItem already refreshes the rows.
		if (!PlayerPrefsHelper.HasKey ("ItemOpened" + ItemType + 0)) {
			PlayerPrefsHelper.SetBool ("ItemOpened" + ItemType + 0, true);
			EquipItem (0);
		} else {
			RefreshAllItems ();
		}
	}

	void OnEnable()
	{
	}

	void Start () {
		InvokeRepeating ("RefreshAllItems", 0.1f, 0.3f);
	}



	void Update () {
		
	}


	void RefreshAllItems()
	{
		for (int i = 0; i< Items.Count; i++) {
			Variant curItem = Items [i];
			if(!refresh)
			{
				// An item is priced in gold only when its "<Name>GoldPrice" entry is true;
				// otherwise it is priced in silver.
				curItem.SilverPrice=!JSON.Parse (GCCconfigsHandler.GetParamConfigToString (ItemType + "Shop"))[Items[i].Name + "GoldPrice"].AsBool;
				curItem.Price = JSON.Parse (GCCconfigsHandler.GetParamConfigToString (ItemType + "Shop"))[Items[i].Name + "Price"].AsInt;

				if(ItemType=="Bots")
				{
					// Bots show one config stat three ways: as is, minus 15, and plus 45. A stat
					// of 60 shows 60, 45 and 105.
					curItem.ArmorStats.text=JSON.Parse (GCCconfigsHandler.GetParamConfigToString (ItemType + "Shop"))[Items[i].Name + "stat"].AsInt+string.Empty;
					curItem.WeaponStats.text=(JSON.Parse (GCCconfigsHandler.GetParamConfigToString (ItemType + "Shop"))[Items[i].Name + "stat"].AsInt-15)+string.Empty;
					curItem.WeightStats.text=(JSON.Parse (GCCconfigsHandler.GetParamConfigToString (ItemType + "Shop"))[Items[i].Name + "stat"].AsInt+45)+string.Empty;
				}
				else if(ItemType=="Armor")
				{
					curItem.ArmorStats.text=JSON.Parse (GCCconfigsHandler.GetParamConfigToString (ItemType + "Shop"))[Items[i].Name + "stat"].AsInt+string.Empty;
					curItem.WeaponStats.text="0";
					// Armor rows show the armor stat, zero for weapon, and the player's Hp from
					// the MinibotPlayer config in the third field.
					curItem.WeightStats.text=JSON.Parse (GCCconfigsHandler.GetParamConfigToString ("MinibotPlayer"))["Hp"].AsInt+string.Empty;
				}
				else
				{
					curItem.ArmorStats.text="0";
					curItem.WeaponStats.text=JSON.Parse (GCCconfigsHandler.GetParamConfigToString (ItemType + "Shop"))[Items[i].Name + "stat"].AsInt+string.Empty;
					curItem.WeightStats.text="0";
				}

			}

			// This runs on every pass, after the one-time config read, so it overrides the config
			// prices each time.
			if(UnityIAPShop.Instance.disableInAppPurchase)
			{
				curItem.Price=curItem.PaidPrice;
				curItem.SilverPrice=true;
			}

			curItem.PriceText.text = curItem.Price + string.Empty;
			curItem.PriceTextInSelect.text = curItem.Price + string.Empty;
			curItem.NameText.text = Localizator.GetString (curItem.Name).ToUpper();
			curItem.NameTextInSelect.text =  Localizator.GetString (curItem.Name).ToUpper();
			curItem.Opened = PlayerPrefsHelper.GetBool ("ItemOpened" + ItemType + i);
			curItem.Eqiped = PlayerPrefsHelper.GetBool ("ItemEquiped" + ItemType + i);

			// Bots rows leave ItemObject alone; for every other type only the equipped item's
			// object is active.
			if(ItemType!="Bots")
			{
				if (curItem.Eqiped) {
					curItem.ItemObject.SetActive (true);
				} else {
					curItem.ItemObject.SetActive (false);
				}
			}

			if(curItem.SilverPrice)
			{
				curItem.PriceImage.sprite=Silver;
				curItem.PriceImageInSelect.sprite=Silver;
			}
			else
			{
				curItem.PriceImage.sprite=Gold;
				curItem.PriceImageInSelect.sprite=Gold;
			}

			// Owned or equipped rows hide the price and show the status image. The image is tinted
			// with EquipStatusColor when the item is equipped and with BuyStatusColor when it is
			// only owned.
			if (curItem.Opened||curItem.Eqiped) {
				curItem.EquipedImage.SetActive (true);
				curItem.PriceImage.gameObject.SetActive (false);
				curItem.PriceText.gameObject.SetActive (false);
				if (curItem.Eqiped) {
					curItem.EquipedImage.GetComponent<Image> ().color = EquipStatusColor;
				} else {
					curItem.EquipedImage.GetComponent<Image> ().color = BuyStatusColor;
				}
			} else {
				curItem.EquipedImage.SetActive (false);
			}
		}
		refresh=true;
	}

	/// <summary>
	/// Hides the selected window of every item except selectedItem.
	/// </summary>
	void ResetSelectedWindow(int selectedItem)
	{
		for (int i = 0; i < Items.Count; i++) {
			if(selectedItem!=i)
			{
				Items [i].SelectedWindow.SetActive (false);
			}

		}
	}

	/// <summary>
	/// An owned item is equipped at once; otherwise its purchase window opens and every other
	/// item's window closes.
	/// </summary>
	public void SelectItem(int number)
	{
		Variant curItem = Items [number];
		if (curItem.Opened)
		{
			EquipItem (number);
		} 
		else 
		{
			curItem.SelectedWindow.SetActive (true);
			ResetSelectedWindow (number);
		}
	}

	public void BuyItem(int number)
	{
		Variant curItem = Items [number];
		// The balance check uses >=, so an exact balance is enough: 100 silver buys a 100-silver
		// item and leaves 0. The item is opened and equipped before the price is taken off. Too
		// little silver does nothing, while too little gold opens the in-app shop through
		// MenuController.
		if (curItem.SilverPrice) {
			if (GlobalStats.Instance.Silver >= curItem.Price) {
				PlayerPrefsHelper.SetBool ("ItemOpened" + ItemType + number, true);
				EquipItem (number);
				GlobalStats.Instance.GetSilver (-Items [number].Price);
			} else {

			}
		} else {
			if (GlobalStats.Instance.Gold >= curItem.Price) {
				PlayerPrefsHelper.SetBool ("ItemOpened" + ItemType + number, true);
				EquipItem (number);
				GlobalStats.Instance.GetGold (-Items [number].Price);
			} else {
				MenuController.Instance.OnInappButtonClick ();
			}

		}
	}

	void EquipItem(int number)
	{
		// For bots, the choice is also passed to BotSelector when one exists.
		if(ItemType=="Bots")
		{
			if(BotSelector.Instance!=null)
			{
				BotSelector.Instance.SetBot(number);
			}
		}
		else
		{
		}

		for (int i = 0; i < Items.Count; i++)
		{
			Items [i].SelectedWindow.SetActive (false);
			if (number == i) {
				PlayerPrefsHelper.SetBool ("ItemEquiped" + ItemType + i, true);
			} else {
				PlayerPrefsHelper.SetBool ("ItemEquiped" + ItemType + i, false);
			}
		}
		// The index is also saved under "Equiped" followed by ItemType twice, for example
		// "EquipedArmorArmor".
		PlayerPrefsHelper.SetInt ("Equiped" + ItemType + ItemType, number);
		RefreshAllItems ();
	}


}
