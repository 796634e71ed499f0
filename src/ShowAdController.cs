/*
 * Decides when to show interstitial ads. It reads win, lose and start chances and the minimum gap
 * between ads from the balance config. After a battle it may flag an ad and then loads the menu,
 * and the flag is acted on in Start. ForceShowAd also needs the start offer to have been handled
 * in UnityIAPShop.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using CustomCode;

public class ShowAdController : MonoSingleton<ShowAdController>
{
    private float Chance_Show_After_win;
    private float Chance_Show_After_lose;

    private float Chance_Show_In_Start;

    public static bool ShowAd;
    private static bool firstVideo = true;
    IEnumerator Start()
	{
		// Waits half a second before reading the balance values. The CustomResourcesManager object
		// is found by name, so an object with that exact name must exist.
		yield return new WaitForSeconds(.5f);
		Chance_Show_After_win = BalanceJsonParser.Adverstie.WinChance;
        Chance_Show_After_lose = BalanceJsonParser.Adverstie.LoseChance;
        Chance_Show_In_Start = BalanceJsonParser.Adverstie.StartChance;
        GameObject.Find("CustomResourcesManager").GetComponent<CustomResourcesManager>().alraTecInterstitialDelay =
            BalanceJsonParser.Adverstie.Delay;
        // An ad flagged after the last battle shows once the menu has started.
        if (ShowAd)
        {
            ShowAd = false;
            ForceShowAd();
        }
    }

    public void ShowMyMandatory()
    {
        // Random.Range with two ints returns 0 to 99. A chance of 30 passes on draws 0 to 29,
        // which is 30 percent; 0 never passes and 100 always does. When no ad is ready, the menu
        // is loaded instead.
        if (AlraTec.Ad.Interstitial.IsReady() )
        {
            if (SceneManager.GetActiveScene().name == "menu" && Random.Range(0, 100) < Chance_Show_In_Start)
            {
                ForceShowAd();
                Voronki.VideoShow();
            }
        }
        else
        {
            CustomLevelLoader.LoadLevel("menu");
        }
    }

    public void ForceShowAd()
    {
        // The first call skips the gap check. firstVideo is cleared only when an ad is actually
        // shown, so a call blocked by the offer check keeps the bypass for later.
        if (firstVideo || AlraTec.Ad.Interstitial.TimeAfterInterstitial() > BalanceJsonParser.Adverstie.Delay)
        {
            // Ads wait until the start offer is marked handled, which StartOfferFull does, and
            // until UnityIAPShop reports IsReadeOffer.
            if (UnityIAPShop.ShowStartFullOffer && UnityIAPShop.IsReadeOffer)
            {
                firstVideo = false;
                AlraTec.Ad.Interstitial.Show();
            }
        }
    }
    public void Show_After_Game(bool win)
    {

        if (win)
        {
            // Winning never flags an ad once a reward was shown. ShowAd only flags an ad for the
            // menu's Start; the menu is loaded either way.
            if (!WinLost.rewardShown && Random.Range(0, 100) < Chance_Show_After_win)
            {
                ShowAd = true;
            }
            CustomLevelLoader.LoadLevel("menu");
        }
        else
        {
            if (Random.Range(0, 100) < Chance_Show_After_lose)
            {
                ShowAd = true;
            }
            CustomLevelLoader.LoadLevel("menu");
        }
    }

    public void WinButtonClick()
    {
        // The menu is loaded whether or not an ad is ready; readiness only decides whether the win
        // chance is rolled.
        if (AlraTec.Ad.Interstitial.IsReady())
        {
            Show_After_Game(true);
        }
        else
        {
            CustomLevelLoader.LoadLevel("menu");
        }
    }

    public void LoseButtonClick()
    {
        // As with a win, readiness decides only whether the lose chance is rolled for a flagged
        // ad.
        if (AlraTec.Ad.Interstitial.IsReady())
        {
            Show_After_Game(false);
        }
        else
        {
            CustomLevelLoader.LoadLevel("menu");
        }
    }
}
