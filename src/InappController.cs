/*
 * Drives the in-app purchase shop screen. It polls the store wrapper (UnityIAPShop.Instance) every
 * half second to fill prices, titles and owned markers, and sends each buy button to a fixed
 * consumable or non-consumable product index. Every buy path first checks that the store is
 * initialized; if it is not, a no-network panel appears, and closing that panel restores the
 * normal shop and may force an ad. A separate five-second check forces an ad once whenever a
 * "fail_inapp" flag is found in player prefs, then deletes the flag. Owning non-consumable 0, or a
 * positive NoAds pref, turns off the banner ad and swaps the combined offer for the plain large
 * pack.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SimpleJSON;
public class InappController : MonoBehaviour
{
	public static bool isPurshasePaid=false;


	public GameObject[] BuyButtons;
	public GameObject[] GreenOk;
	
	public Text[] Prices;
	public Text[] Titles;
	public Text[] Discription;
	public Text RestoreText;

	public GameObject NoAdsPlusLargePackGold;
	public GameObject LargePackGold;



	public GameObject NoNet;
	public GameObject NormalsInnap;

	bool getInit=false;


	public Text GoldForRewardedVideo;
	public Text GoldForRewardedVideo2;

	void Start()
	{
		// Prices are refreshed every 0.5 s, starting 0.5 s after start, so they appear as soon as
		// the store finishes initializing; RestreClick adds one extra call.
		InvokeRepeating("GetPriceAndLabels", 0.5f, 0.5f);
		if (UnityIAPShop.Instance.IsNonConsumablePurchased (0)) {
			AlraTec.Ad.Banner.DisableAd();
		}
		RestoreText.text = Localizator.GetString("restore purchases");
		// Checks every 5 s for the forced-ad flag and for the no-ads purchase.
		InvokeRepeating ("CheckInnaps", 5f, 5f);
		RestoreText.gameObject.SetActive (false);

		// Description slots 0 to 2 show the small, medium and large pack amounts from the
		// InapsShop config with a "+" prefix, so 500 becomes "+500".
		Discription [0].text = "+" + JSON.Parse (GCCconfigsHandler.GetParamConfigToString ("InapsShop"))["SmallPack"].AsInt;
		Discription [1].text = "+" + JSON.Parse (GCCconfigsHandler.GetParamConfigToString ("InapsShop"))["MediumPack"].AsInt;
		Discription [2].text = "+" + JSON.Parse (GCCconfigsHandler.GetParamConfigToString ("InapsShop"))["LargePack"].AsInt;
	}

	void GetPriceAndLabels()
	{
		GoldForRewardedVideo.text = "+" + GCCconfigsHandler.GetParamConfigToInt("GoldVideoReward");
		GoldForRewardedVideo2.text = "+" + GCCconfigsHandler.GetParamConfigToInt("GoldVideoReward");

		// Either the store's record of non-consumable 0 or the NoAds pref counts as owning no-ads.
		// In that case the combined no-ads offer is hidden and the plain large pack is shown in
		// its place.
		if (UnityIAPShop.Instance.IsNonConsumablePurchased (0)||PlayerPrefsHelper.GetInt("NoAds",0)>0)
		{
			AlraTec.Ad.Banner.DisableAd();
			NoAdsPlusLargePackGold.SetActive(false);
			LargePackGold.SetActive(true);
		}
		else
		{
			NoAdsPlusLargePackGold.SetActive(true);
			LargePackGold.SetActive(false);
		}

		// Slots map to products as follows: 0 and 1 are consumables 0 and 1, 2 is non-consumable
		// 0, 3 is consumable 2, and 4 to 6 are non-consumables 1 to 3. The texts keep their old
		// values while the store is not initialized.
		if(UnityIAPShop.Instance.IsInitialized())
		{
			Prices [0].text = UnityIAPShop.Instance.GetConsumableData (0).metadata.localizedPriceString;
			Titles [0].text = Localizator.GetString("small gold pack");
		
			Prices[1].text = UnityIAPShop.Instance.GetConsumableData(1).metadata.localizedPriceString;
			Titles [1].text = Localizator.GetString("medium gold pack");

			Prices[2].text = UnityIAPShop.Instance.GetNonConsumableData(0).metadata.localizedPriceString;
			Titles [2].text = Localizator.GetString("remove ads") + " + " + Localizator.GetString("large gold pack");
		
			Prices[3].text = UnityIAPShop.Instance.GetConsumableData(2).metadata.localizedPriceString;
			Titles [3].text = Localizator.GetString("large gold pack");

			Prices[4].text = UnityIAPShop.Instance.GetNonConsumableData(1).metadata.localizedPriceString;
			Titles [4].text =UnityIAPShop.Instance.GetNonConsumableData(1).metadata.localizedTitle;
			// When the store title carries the app-name suffix in parentheses, it is cut to the
			// length of the set's name, so only the leading set name remains.
			if (Titles[4].text.Contains("(Robot Fighting 2 - Minibots 3D)"))
			{
				Titles[4].text=Titles[4].text.Substring(0, "Rare Minibots Set 1".Length);
			}

			Prices[5].text = UnityIAPShop.Instance.GetNonConsumableData(2).metadata.localizedPriceString;
			Titles [5].text =UnityIAPShop.Instance.GetNonConsumableData(2).metadata.localizedTitle;
			if (Titles[5].text.Contains("(Robot Fighting 2 - Minibots 3D)"))
			{
				Titles[5].text=Titles[5].text.Substring(0, "Rare Minibots Set 2".Length);
			}

			Prices[6].text = UnityIAPShop.Instance.GetNonConsumableData(3).metadata.localizedPriceString;
			Titles [6].text =UnityIAPShop.Instance.GetNonConsumableData(3).metadata.localizedTitle;
			if (Titles[6].text.Contains("(Robot Fighting 2 - Minibots 3D)"))
			{
				Titles[6].text=Titles[6].text.Substring(0, "Exclusive Minibots Set".Length);
			}

		}


		// Slot i of BuyButtons and GreenOk tracks non-consumable i for i from 0 to 3. An owned
		// item hides its buy button and shows the green check.
		for (int i = 0; i < 4; i++) {
			BuyButtons[i].SetActive(!UnityIAPShop.Instance.IsNonConsumablePurchased(i));
			GreenOk[i].SetActive(UnityIAPShop.Instance.IsNonConsumablePurchased(i));
		}
	}

	void CheckInnaps()
	{
		if (UnityIAPShop.Instance.IsNonConsumablePurchased (0)) {
			AlraTec.Ad.Banner.DisableAd();
		}

		// In scene "game2" the ad is skipped, but the flag is still deleted, so each setting of
		// the flag triggers at most one forced ad.
		if(PlayerPrefs.HasKey("fail_inapp"))
		{
			if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("game2"))
			{
			}
			else
			{
				ShowAdController.Instance.ForceShowAd();
			}
			PlayerPrefsHelper.DeleteKey("fail_inapp");
			Debug.Log("show fake ad");
		}
	}


	/// <summary>
	/// Each Buy method passes a fixed product index to the store; that index matches the slot whose
	/// price GetPriceAndLabels shows.
	/// </summary>
	public void BuyNoAds()
	{
		if(UnityIAPShop.Instance.IsInitialized())
		{
			UnityIAPShop.Instance.BuyNonConsumable (0);
		}
		else
		{
			showNetFail();
		}
	}

	public void BuySmallGoldPack()
	{
		if(UnityIAPShop.Instance.IsInitialized())
		{
			UnityIAPShop.Instance.BuyConsumable (0);
		}
		else
		{
			showNetFail();
		}
	}

	public void BuyMediumGoldPack()
	{
		if(UnityIAPShop.Instance.IsInitialized())
		{
			UnityIAPShop.Instance.BuyConsumable (1);
		}
		else
		{
			showNetFail();
		}
	}

	public void BuyLargeGoldPack()
	{
		if(UnityIAPShop.Instance.IsInitialized())
		{
			UnityIAPShop.Instance.BuyConsumable(2);
		}
		else
		{
			showNetFail();
		}
	}


	public void BuyRarePack1()
	{
		if(UnityIAPShop.Instance.IsInitialized())
		{
			UnityIAPShop.Instance.BuyNonConsumable(1);
		}
		else
		{
			showNetFail();
		}
	}

	public void BuyRarePack2()
	{
		if(UnityIAPShop.Instance.IsInitialized())
		{
			UnityIAPShop.Instance.BuyNonConsumable(2);
		}
		else
		{
			showNetFail();
		}
	}

	public void BuyRarePack3()
	{
		if(UnityIAPShop.Instance.IsInitialized())
		{
			UnityIAPShop.Instance.BuyNonConsumable(3);
		}
		else
		{
			showNetFail();
		}
	}



	/// <summary>
	/// In the menu scene only the MenuType field is set to inapp, and ChangeMenuType is not called.
	/// In other scenes the in-game menu's shop flag is set instead. Either way the no-network panel
	/// replaces the normal shop content.
	/// </summary>
	void showNetFail()
	{
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "menu")
		{
			MenuController.Instance.MenuType=MenuController.enMenuType.inapp;
		}
		else
		{
			GameMenuControl.Instance.shop=true;
		}
		NoNet.SetActive(true);
		NormalsInnap.SetActive(false);
	}

	/// <summary>
	/// Reverses the panel swap made by showNetFail and, outside scene "game2", forces an ad.
	/// </summary>
	public void closeNetFail()
	{
		MySoundPlayer.Instance.Play("click");
		NoNet.SetActive(false);
		NormalsInnap.SetActive(true);


		if(!UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("game2"))
		{
			//show Ad
			ShowAdController.Instance.ForceShowAd();
		}
	}

	public void RestreClick() {
		UnityIAPShop.Instance.RestorePurchases();
		// Refreshes prices and owned state after four seconds to pick up restored items.
		Invoke ("GetPriceAndLabels", 4f);
	}
}
