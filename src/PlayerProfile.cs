/*
 * Fills a profile panel with a player's avatar, name, level, spending, wins, deaths, win rate and
 * VIP badge; CloseProfile hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerProfile : MonoBehaviour {

    public Image PlayerAvatar;
    public Text PlayerName;
    public Text PlayerLevelText;
    public Text PlayerSpendMoneyText;
    public Text WinsText;
    public Text DeathText;
    public Text PercentText;
    public GameObject VipBandle;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void CloseProfile()
    {
        gameObject.SetActive(false);
    }

    public void ShowProfile(Sprite avatar, string name, int level, float moneySpend, int wins, int death, float percent,bool vip)
    {
        PlayerAvatar.sprite = avatar;
        PlayerName.text = name;
        PlayerLevelText.text = level.ToString();
        // Zero or negative spending shows a fixed text in place of the amount.
        if (moneySpend <= 0)
        {
            PlayerSpendMoneyText.text = "скрыта пользователем";
        }
        else
        {
            PlayerSpendMoneyText.text = moneySpend.ToString();
        }
        WinsText.text = wins.ToString();
        DeathText.text = death.ToString();
        PercentText.text = countPercent(percent);
        VipBandle.SetActive(vip);
    }

    /// <summary>
    /// Turns a share from 0 to 1 into a rounded percent, e.g. 0.666 gives 67%. A NaN share from
    /// zero games gives 0%.
    /// </summary>
    private string countPercent(float percent)
    {
        float c = Mathf.Round(100 * percent);
       
        if (float.IsNaN(c))
        {
            return "0%";
        }
        else
        {
            return c.ToString() + '%';
        }

    }
}
