/*
 * Offers the VIP purchase and removes itself when the player already has VIP status or owns the
 * vip or luxury item. While it is alive, any completed store purchase reported by
 * UnityIAPShop.purchaseDone calls ShowAdController's WinButtonClick.
 */
using UnityEngine;

namespace VipPurchaseButton
{
    public class PurchaseVipStatusButton : MonoBehaviour
    {
        void Awake()
        {
            if (GlobalStats.Instance.VipStatus || PELLATORStoreManager.Instance.FindItemByID("vip").bought || PELLATORStoreManager.Instance.FindItemByID("luxury").bought)
            {
                Destroy(gameObject);
            }
            UnityIAPShop.purchaseDone += LoadMenu;
        }

        private void OnDestroy()
        {
            UnityIAPShop.purchaseDone -= LoadMenu;
        }

        private void LoadMenu(PELLATORItemBase item)
        {
            // The purchased item is not checked, so any purchase reported by
            // UnityIAPShop.purchaseDone leads here.
            MonoSingleton<ShowAdController>.Instance.WinButtonClick();
        }

        public void OnBuyVipButtonClick()
        {
            PELLATORStoreManager.Instance.BuyItem(PELLATORStoreManager.Instance.FindItemByID("vip"), UnityIAPShop.OnDone, UnityIAPShop.OnFail);
        }
    }
}
