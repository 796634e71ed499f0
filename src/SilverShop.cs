/*
 * Exchanges gold for silver. gold holds the amount being offered and is kept between 0 and the
 * player's balance when typed; Refresh converts it to silver at
 * BalanceJsonParser.GoldExchangeCourse.
 */
using UnityEngine;
using UnityEngine.UI;

public class SilverShop : MonoBehaviour
{
    public Text SilverText;
    public InputField GoldText;

    int silver;
    int gold;

    private void Start()
    {
        gold = GlobalStats.Instance.Gold;
        GoldText.text = gold.ToString();
    }

    public void OnIncreaseButtonClick(int inc)
    {
        // Step buttons are not clamped here; OnApplyButtonClick only applies amounts from 1 up to
        // the balance.
        gold += inc;
        Refresh();
    }
    
    public void OnChangeValue()
    {
        // A value outside 0 to balance snaps to the full balance, so typing 500 with 120 gold
        // shows 120. Empty or non-numeric input sets 0.
        if (!string.IsNullOrEmpty(GoldText.text) && int.TryParse(GoldText.text, out gold))
        {
            if (gold > GlobalStats.Instance.Gold || gold < 0)
            {
                gold = GlobalStats.Instance.Gold;
            }
            Refresh();
        }
        else
        {
            gold = 0;
            SilverText.text = "0";
        }
    }

    void Refresh()
    {
        GoldText.text = gold.ToString();
        // For example, 12 gold at a course of 10 gives 120 silver.
        silver = gold * BalanceJsonParser.GoldExchangeCourse;
        SilverText.text = silver.ToString();
    }

    public void OnApplyButtonClick()
    {
        if (gold <= GlobalStats.Instance.Gold && gold > 0)
        {
            // A negative GetGold amount deducts. silver is the value computed at the last Refresh.
            GlobalStats.Instance.GetGold(-gold);
            GlobalStats.Instance.GetSilver(silver);
            MySoundPlayer.Instance.Play("buy", 1f);
           // Re-checks the field against the reduced balance, so exchanging the whole balance
           // clamps the field to 0.
           OnChangeValue();
        }
    }
}
