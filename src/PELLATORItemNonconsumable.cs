/*
 * Non-consumable product whose bought flag is kept in PlayerPrefsHelper under
 * "InApp.NonConsumable." plus id, so an id of "x" uses the key "InApp.NonConsumable.x".
 */
using System;
using UnityEngine.Purchasing;

[Serializable]
public class PELLATORItemNonconsumable : PELLATORItemBase
{
    protected override ProductType GetItemType()
    {
        return ProductType.NonConsumable;
    }

    protected override bool GetBought()
    {
        // Each product id has its own flag, so two items with the same id share one purchase
        // state.
        return PlayerPrefsHelper.GetBool("InApp.NonConsumable." + id);
    }

    protected override void SetBought(bool val)
    {
        PlayerPrefsHelper.SetBool("InApp.NonConsumable." + id, val);
    }
}
