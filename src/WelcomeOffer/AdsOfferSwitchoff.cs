/*
 * Hides its GameObject once the offer it advertises no longer applies, checking on enable and
 * after each purchase event while enabled. When enableOffer is off, the object deactivates itself
 * as soon as it is enabled.
 */
using UnityEngine;

namespace WelcomeOffer
{
    public class AdsOfferSwitchoff : MonoBehaviour
    {
        public enum enOfferType
        {
            ads,
            vip
        }

        [SerializeField]
        private bool enableOffer;
        public enOfferType offerType;

        void OnEnable()
        {
            if (enableOffer)
            {
                UnityIAPShop.purchaseDone += Check;
                // Checks immediately, passing null because Check ignores its argument.
                Check(null);
            }
            else
                gameObject.SetActive(false);
        }
        void Check(PELLATORItemBase pellaTor)
        {
            if (offerType == enOfferType.ads)
            {
                if (AlraTec.Ad.Banner.IsAdDisabled() ||
                    PELLATORStoreManager.Instance.FindItemByID("offer_sunrise").bought ||
                    PELLATORStoreManager.Instance.FindItemByID("no_ads").bought ||
                    PELLATORStoreManager.Instance.FindItemByID("luxury").bought)
                    gameObject.SetActive(false);
            }
            else if (PELLATORStoreManager.Instance.FindItemByID("vip").bought ||
                 PELLATORStoreManager.Instance.FindItemByID("offer_sunrise").bought ||
                 PELLATORStoreManager.Instance.FindItemByID("luxury").bought ||
                 GlobalStats.Instance.VipStatus)
                gameObject.SetActive(false);
        }

        void OnDisable()
        {
            // Mirrors the conditional subscription in OnEnable.
            if (enableOffer)
                UnityIAPShop.purchaseDone -= Check;
        }
    }
}
