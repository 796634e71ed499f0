/*
 * Builds the store catalogue once, on first use of Instance, and hands the new manager to
 * UnityIAPShop, which fills prices and descriptions and sets inited when the store answers. Items
 * holds consumables, then non-consumables, then subscriptions, in catalogue order. It holds the
 * same item objects as Consumables and NonConsumables, so a bought flag set through one is seen
 * through the others.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The store's items by id. The catalogue is Resources/store; prices arrive once the store has
/// initialised, and each item keeps its own bought flag.
/// </summary>
public class PELLATORStoreManager
{
    [Serializable]
    private class Catalogue
    {
        public PELLATORItemConsumable[] consumables;
        public PELLATORItemNonconsumable[] nonConsumables;
        public PELLATORItemSubscription[] subscriptions;
    }

    private static PELLATORStoreManager s_Instance;

    public static PELLATORStoreManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                // The instance is stored before Initialize runs, so code reached from Initialize
                // that reads Instance finds this object and does not start a second
                // initialisation.
                s_Instance = new PELLATORStoreManager();
                UnityIAPShop.Instance.Initialize(s_Instance);
            }
            return s_Instance;
        }
    }

    public readonly PELLATORItemConsumable[] Consumables;
    public readonly PELLATORItemNonconsumable[] NonConsumables;
    public readonly List<PELLATORItemBase> Items = new List<PELLATORItemBase>();
    public bool inited;

    private PELLATORStoreManager()
    {
        // The store asset is read only once, since the private constructor runs only from
        // Instance.
        Catalogue catalogue = JsonUtility.FromJson<Catalogue>(Resources.Load<TextAsset>("store").text);
        Consumables = catalogue.consumables;
        NonConsumables = catalogue.nonConsumables;
        Items.AddRange(catalogue.consumables);
        Items.AddRange(catalogue.nonConsumables);
        Items.AddRange(catalogue.subscriptions);
    }

    public PELLATORItemBase FindItemByID(string id)
    {
        // Linear search by exact id that returns null when nothing matches and the first match
        // when ids repeat.
        return Items.Find(item => item.id == id);
    }

    public void BuyItem(PELLATORItemBase item, Action<PELLATORItemBase> onDone, Action<PELLATORItemBase> onFail)
    {
        // UnityIAPShop keeps a single pending item and callback pair, so a second call before the
        // store answers replaces the first call's callbacks.
        UnityIAPShop.Instance.Buy(item, onDone, onFail);
    }
}
