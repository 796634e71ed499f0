/*
 * Consumable product: bought always reads false and writes are dropped; value is an integer set in
 * the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

[Serializable]
public class PELLATORItemConsumable : PELLATORItemBase
{
    [Space]
    public int value; 

    protected override ProductType GetItemType()
    {
        return ProductType.Consumable;
    }

    protected override bool GetBought()
    {
        return false;
    }

    protected override void SetBought(bool val)
    {
    }
}
