/*
 * Subscription product whose bought flag is kept in PlayerPrefsHelper under "InApp.Subscription."
 * plus id.
 */
using System;
using UnityEngine.Purchasing;

[Serializable]
public class PELLATORItemSubscription : PELLATORItemBase
{
    protected override ProductType GetItemType()
    {
        return ProductType.Subscription;
    }

    protected override bool GetBought()
    {
        // The prefix keeps these keys apart from a non-consumable with the same id.
        return PlayerPrefsHelper.GetBool("InApp.Subscription." + id);
    }

    protected override void SetBought(bool val)
    {
        PlayerPrefsHelper.SetBool("InApp.Subscription." + id, val);
    }
}
