/*
 * Shows the active boost amount for one bonus type in a Text and hides a child Image whenever that
 * text is empty. It refreshes at Awake and each time RewardControllerForVideo raises
 * UpgradeStatsDone.
 */
using UnityEngine;
using UnityEngine.UI;
namespace VideoStatsUpgrade
{
    public class MainStatsWindowVisual : MonoBehaviour
    {
        public enBonusType ThisBonusType;

        private Text ThisText;

        void Awake()
        {
            ThisText = GetComponent<Text>();
            Refresh();

            RewardControllerForVideo.UpgradeStatsDone += Refresh;
        }

        void OnDestroy()
        {
            RewardControllerForVideo.UpgradeStatsDone -= Refresh;
        }

        void Refresh()
        {
            // Once IncStatsBattlesLeft reaches 0, all three labels go blank, whatever stat values
            // remain.
            if (GlobalStats.IncStatsBattlesLeft > 0)
            {
                if (ThisBonusType == enBonusType.Armor)
                {
                    // Values of 1 or less show nothing, while a boost of 5 shows "+5".
                    ThisText.text = GlobalStats.IncArmorStats <= 1 ? string.Empty : "+" + GlobalStats.IncArmorStats;
                }
                else if (ThisBonusType == enBonusType.Weapon)
                {
                    ThisText.text = GlobalStats.IncWeaponStats <= 1 ? string.Empty : "+" + GlobalStats.IncWeaponStats;
                }
                else
                {
                    ThisText.text = GlobalStats.IncHealthStats <= 1 ? string.Empty : "+" + GlobalStats.IncHealthStats;
                }
            }
            else
            {
                ThisText.text = string.Empty;
            }

            GetComponentInChildren<Image>().enabled = !string.IsNullOrEmpty(ThisText.text);
        }
    }
}
