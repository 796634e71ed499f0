/*
 * Ties the ad cross button to the no-ads purchase. On Awake it either turns ads off entirely or
 * hides the cross. While the object lives, each CrossClicked event starts buying the "no_ads"
 * store item.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdCross : MonoBehaviour
{
    [SerializeField] GameObject NoNet;
    private void Awake()
    {
        if (AlraTec.Ad.Banner.IsAdDisabled ())
        {
            AlraTec.Ad.Banner.DisableAd();
        }
        else
        {
            AlraTec.Ad.EnableCross(false);
        }
        AlraTec.Ad.CrossClicked += BuyNoAds;
    }

    private void OnDestroy()
    {
        AlraTec.Ad.CrossClicked -= BuyNoAds;
    }

    private void Start()
    {
        // -1 is SleepTimeout.NeverSleep, so the screen stays on.
        Screen.sleepTimeout = -1;
    }

    public void BuyNoAds()
    {
        if (PELLATORStoreManager.Instance.inited)
        {
            PELLATORStoreManager.Instance.BuyItem(PELLATORStoreManager.Instance.FindItemByID("no_ads"), UnityIAPShop.OnDone, UnityIAPShop.OnFail);
        }
        else
        {
            // Without an initialised store the purchase cannot start, so the NoNet panel is shown
            // instead, except in the scene named game2.
            if (SceneManager.GetActiveScene().name != "game2")
            {
                NoNet.SetActive(true);
            }
        }
    }
}
