/*
 * Refunds earlier purchases once. On Start, unless "NeedRestore" is stored, it checks each bot
 * index for the stored "opened" keys of the bot, its armors and its weapons. For each key found,
 * it credits the item's price back and deletes the key. It then stores the flag so later starts
 * skip the pass. A price starting with "g" is gold, with the amount after the letter; any other
 * price is read whole as silver.
 */
using System.Collections.Generic;
using UnityEngine;

public class RestoreMoney : MonoBehaviour
{
    public string[] BotNames;
    public string[] RestoreMoneyForBots;
    /// <summary>
    /// Both lists, like RestoreMoneyForBots, are indexed by bot index, so each needs at least
    /// BotNames.Length entries.
    /// </summary>
    public List<Prices> Armors = new List<Prices>();
    public List<Prices> Weapons = new List<Prices>();
    [System.Serializable]
    public class Prices
    {
        public string[] ItemPrice;
    }
    // Start is called before the first frame update
    void Start()
    {
        if (!PlayerPrefsHelper.HasKey("NeedRestore"))
        {
            for (int i = 0; i < BotNames.Length; i++)
            {
                if (PlayerPrefsHelper.HasKey("ItemOpenedBot" + i))
                {
                    // Example: "g50" credits 50 gold and "300" credits 300 silver. An empty price
                    // string makes Substring throw.
                    if (RestoreMoneyForBots[i].Substring(0, 1) == "g")
                    {
                        GlobalStats.Instance.GetGold(int.Parse(RestoreMoneyForBots[i].Substring(1)));
                    }
                    else
                    {
                        GlobalStats.Instance.GetSilver(int.Parse(RestoreMoneyForBots[i]));
                    }
                    PlayerPrefsHelper.DeleteKey("ItemOpenedBot" + i);
                }
                // Armor and weapon keys combine the bot's name with the item index, for example
                // "ItemOpenedArmors" + name + "2", while the bot key uses the bot index.
                for (int j = 0; j < Armors[i].ItemPrice.Length; j++)
                {
                    if (PlayerPrefsHelper.HasKey("ItemOpenedArmors" + BotNames[i] + j))
                    {
                        if (Armors[i].ItemPrice[j].Substring(0, 1) == "g")
                        {
                            GlobalStats.Instance.GetGold(int.Parse(Armors[i].ItemPrice[j].Substring(1)));
                        }
                        else
                        {
                            GlobalStats.Instance.GetSilver(int.Parse(Armors[i].ItemPrice[j]));
                        }
                        PlayerPrefsHelper.DeleteKey("ItemOpenedArmors" + BotNames[i] + j);
                    }
                }
                for (int j = 0; j < Weapons[i].ItemPrice.Length; j++)
                {
                    if (PlayerPrefsHelper.HasKey("ItemOpenedWeapons" + BotNames[i] + j))
                    {
                        if (Weapons[i].ItemPrice[j].Substring(0, 1) == "g")
                        {
                            GlobalStats.Instance.GetGold(int.Parse(Weapons[i].ItemPrice[j].Substring(1)));
                        }
                        else
                        {
                            GlobalStats.Instance.GetSilver(int.Parse(Weapons[i].ItemPrice[j]));
                        }
                        PlayerPrefsHelper.DeleteKey("ItemOpenedWeapons" + BotNames[i] + j);
                    }
                }
            }
            // The flag is written only after every refund. If a parse throws partway, the pass
            // reruns on the next start, but keys already refunded were deleted and are not
            // credited twice.
            PlayerPrefsHelper.SetBool("NeedRestore", true);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
