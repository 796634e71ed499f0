using System;
using UnityEngine;

/// <summary>
/// The exchange window the shops open when silver is short: SilverShop's exchange, set to the gold
/// that covers the shortfall. A done exchange tells the shops, which try the purchase again.
/// </summary>
public class CurrencyExchange : SilverShop
{
    public static event Action SilverChanged = delegate { };

    private int m_GoldNeeded;

    private void Start()
    {
        SetNeededGold();
    }

    public void ShowSilverChangeWindow(int silverNeeded)
    {
        m_GoldNeeded = Mathf.CeilToInt((float)silverNeeded / BalanceJsonParser.GoldExchangeCourse);
        gameObject.SetActive(true);
        SetNeededGold();
    }

    public void OnExchangeButtonClick()
    {
        int silver = GlobalStats.Instance.Silver;
        OnApplyButtonClick();
        if (GlobalStats.Instance.Silver > silver)
        {
            gameObject.SetActive(false);
            SilverChanged();
        }
    }

    private void SetNeededGold()
    {
        GoldText.text = m_GoldNeeded.ToString();
        OnChangeValue();
    }
}
