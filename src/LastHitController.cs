using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton that turns the last hit on an enemy into a gold/silver reward, credits it to
/// GlobalStats and shows a short-lived popup.
/// </summary>
public class LastHitController : MonoSingleton<LastHitController>
{
    public GameObject GoldForLastHit; //reward for killing an enemy
    public Transform UserControl; //Game space for where user exists (for correctly visualizing rewards)
    [HideInInspector]
    public bool Vip; //enemy is VIP
    
    GameObject Silver, Gold; //For deactivating and activating particular resources (depends if amount is more than 0 or no)
    Text GoldPlus, SilverPlus; //Where just got rewards shows

    // Start is called before the first frame update
    void Start()
    {
        // Read once at start; a VIP enemy pays the VIP reward only for the first Enemy kill, since
        // killBot clears the flag afterwards.
        Vip = PlayerPrefsHelper.GetBool("VipEnemy");
    }

    //If player kills the enemy.
    public void killBot(BotFrontController.enBotType botType)
    {
        // Either VIP status or an active bonus event applies the same multiplier; the two never
        // stack.
        bool isBonus = GlobalStats.Instance.VipStatus || BonusFarm.IsBonuseActive;
        // Boosted amounts are truncated toward zero by the int cast, e.g. 15 gold with a 1.5
        // multiplier gives 22, not 23.
        float boost = BalanceJsonParser.Booster.Multiplier;
        BalanceJsonParser.LastHitTypes rewards = BalanceJsonParser.LastHitReward;
        
        //If the enemy is a boxbot
        switch (botType)
        {
            // Bot types not listed here, such as Player, fall through the switch and pay nothing.
            case BotFrontController.enBotType.BoxBot:
                //Money for last hit boxbot. Checks if bonus is active
                if (isBonus)
                    SpawnBonusGold((int)(rewards.BotBox.Gold * boost), (int)(rewards.BotBox.Silver * boost));
                else
                    SpawnBonusGold(rewards.BotBox.Gold, rewards.BotBox.Silver);
                break;
            //If the enemy is a judge bot
            case BotFrontController.enBotType.Judge:
                //Money for last hit judge bot.
                if(isBonus)
                    SpawnBonusGold((int)(rewards.Judge.Gold * boost), (int)(rewards.Judge.Silver * boost));
                else
                    SpawnBonusGold(rewards.Judge.Gold, rewards.Judge.Silver);
                break;
            //If the enemy is a any enemy bot
            case BotFrontController.enBotType.Enemy:
                //Check if it is a Vip Enemy
                if (Vip)
                {
                    if (isBonus)
                        SpawnBonusGold((int)(rewards.Vip.Gold * boost), (int)(rewards.Vip.Silver * boost));
                    else
                        SpawnBonusGold(rewards.Vip.Gold, rewards.Vip.Silver);
                    // Cleared after paying so later enemies in the same session get the regular
                    // reward; the stored preference is not rewritten here.
                    Vip = false;
                }
                else
                {
                    //Money for last hit regular enemy. Checks if bonus is active
                    if(isBonus)
                        SpawnBonusGold((int)(rewards.Regular.Gold * boost), (int)(rewards.Regular.Silver * boost));
                    else
                        SpawnBonusGold(rewards.Regular.Gold, rewards.Regular.Silver);
                }
                break;
        }
    }

    //Spawns bonus for last hit enemy and shows the reward animation
    public void SpawnBonusGold(int gold, int silver)
    {
        // In the tutorial nothing is shown and nothing is credited to GlobalStats.
        if (!GlobalStats.IsTutorEnabled)
        {
            //Spawn particular image where last hit for enemy gets reward
            GameObject bonus = Instantiate(GoldForLastHit, UserControl);
            // Fixed world position, so the popup appears at the same spot regardless of where the
            // enemy died.
            bonus.transform.position = new Vector3(38f, 1.3f, 0.0f);//position particular resource of image
            // The prefab must keep gold as child 0 and silver as child 1; reordering its children
            // swaps the two.
            Gold = bonus.transform.GetChild(0).gameObject;//Sets Golden image to variable
            Silver = bonus.transform.GetChild(1).gameObject;//Sets Silver image to variable
            //Checks if enemy rewards gold
            if (gold > 0)
            {
                //Activates Gold resource
                Gold.SetActive(true);
                GoldPlus = Gold.GetComponentInChildren<Text>();//Shows reward for gold
                GoldPlus.text = "+" + gold.ToString();//Shows reward for gold
                //Manage the global stats (singleton)
                GlobalStats.Instance.GetGold(gold);//Calculates sum of gold
            }
            else//If playis not win money its deactivated (just abstract resource)
            {
                // Zero or negative amounts hide the icon and credit nothing.
                Gold.SetActive(false);
            }
            //Checks if enemy rewards silver
            if (silver > 0)
            {
                //Activates Silver resource
                Silver.SetActive(true);
                SilverPlus = Silver.GetComponentInChildren<Text>();//Shows reward for silver
                SilverPlus.text = "+" + silver.ToString();//Shows reward for silver
                //Manage the global stats (singleton)
                GlobalStats.Instance.GetSilver(silver);//Calculates sum of silver
            }
            else//If playis not win money its deactivated (just abstract resource)
            {
                Silver.SetActive(false);
            }
            //Destroys animation spawn of last hit reward
            Destroy(bonus, 2.0f);
        }
    }
}
