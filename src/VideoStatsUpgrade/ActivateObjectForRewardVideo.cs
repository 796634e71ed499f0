/*
 * Keeps this object visible only while the VIP garage is owned, checking at Start and again each
 * time GlobalStats raises VipGaragePurchase.
 */
using UnityEngine;
namespace VideoStatsUpgrade
{
    public class ActivateObjectForRewardVideo : MonoBehaviour
    {

        void Awake()
        {
            GlobalStats.VipGaragePurchase += CheckAdCount;
        }

        private void OnDestroy()
        {
            GlobalStats.VipGaragePurchase -= CheckAdCount;
        }

        void CheckAdCount()
        {
            gameObject.SetActive(RewardVideoStatsController.CollectDone());
        }

        void Start()
        {
            CheckAdCount();
        }
    }
}
