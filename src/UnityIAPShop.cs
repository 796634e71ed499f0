using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The game's in-app purchase glue over the store: it registers the catalogue, starts purchases
/// and grants what a finished one bought. The start-offer flags are kept for the run only.
/// </summary>
public class UnityIAPShop : IStoreListener
{
    public static readonly UnityIAPShop Instance = new UnityIAPShop();

    public static Action<PELLATORItemBase> purchaseDone = delegate { };
    public static bool ShowStartFullOffer { get; set; }
    public static bool IsReadeOffer;
    public static DateTime dateOffer;
    public static int CountInSession;

    /// <summary>The paid build sells nothing in-app.</summary>
    public bool disableInAppPurchase;

    private PELLATORStoreManager m_Manager;
    private IStoreController m_Controller;
    private IExtensionProvider m_Extensions;
    private PELLATORItemBase m_Item;
    private Action<PELLATORItemBase> m_OnDone;
    private Action<PELLATORItemBase> m_OnFail;

    internal void Initialize(PELLATORStoreManager manager)
    {
        m_Manager = manager;
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (PELLATORItemBase item in manager.Items)
        {
            builder.AddProduct(item.id, item.type);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsInitialized()
    {
        return PELLATORStoreManager.Instance.inited;
    }

    public bool IsNonConsumablePurchased(int index)
    {
        return PELLATORStoreManager.Instance.NonConsumables[index].bought;
    }

    public Product GetConsumableData(int index)
    {
        string id = PELLATORStoreManager.Instance.Consumables[index].id;
        return m_Controller.products.WithID(id);
    }

    public Product GetNonConsumableData(int index)
    {
        string id = PELLATORStoreManager.Instance.NonConsumables[index].id;
        return m_Controller.products.WithID(id);
    }

    public void BuyConsumable(int index)
    {
        Buy(PELLATORStoreManager.Instance.Consumables[index], OnDone, OnFail);
    }

    public void BuyNonConsumable(int index)
    {
        Buy(PELLATORStoreManager.Instance.NonConsumables[index], OnDone, OnFail);
    }

    internal void Buy(PELLATORItemBase item, Action<PELLATORItemBase> onDone, Action<PELLATORItemBase> onFail)
    {
        m_Item = item;
        m_OnDone = onDone;
        m_OnFail = onFail;
        m_Controller.InitiatePurchase(item.id);
    }

    /// <summary>The waiting window shows until the store answers (or its own timeout).</summary>
    public void RestorePurchases()
    {
        if (CallbackRestore.Instance != null)
        {
            CallbackRestore.Instance.ShowWaitingWindow();
        }
        m_Extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result =>
        {
            Debug.Log("Restore purchases: " + result);
            if (CallbackRestore.Instance != null)
            {
                CallbackRestore.Instance.CloseWaitingWindow();
            }
        });
    }

    /// <summary>
    /// Marks the item bought and grants it: gold for a pack (the large pack's for the ads + large
    /// pack bundle), VIP for "vip", the VIP garage for "arsenal", no ads for the ad removals, and a
    /// sale window robot through its SaleBot handler.
    /// </summary>
    public static void OnDone(PELLATORItemBase item)
    {
        item.bought = true;
        PELLATORItemConsumable pack = (item.id == "noads_largegoldpack" ? PELLATORStoreManager.Instance.FindItemByID("large_gold_pack") : item) as PELLATORItemConsumable;
        if (pack != null)
        {
            GlobalStats.Instance.GetGold(pack.value);
        }
        if (item.id == "vip")
        {
            GlobalStats.Instance.SetPlayerToVip(true);
        }
        if (item.id == "arsenal" && GlobalStats.VipGaragePurchase != null)
        {
            GlobalStats.VipGaragePurchase();
        }
        if (item.id == "no_ads" || item.id == "noads_largegoldpack")
        {
            AlraTec.Ad.Banner.DisableAd();
        }
        if (item.id == "destroyer_bot_1") SaleBot.BuyDestroyerBot?.Invoke(true);
        if (item.id == "arson_bot_1") SaleBot.BuyArsonistBot?.Invoke(true);
        if (item.id == "captain_bot_1") SaleBot.BuyCaptainBot?.Invoke(true);
        if (item.id == "skylifter_bot_1") SaleBot.BuySkyLifterBot?.Invoke(true);
        purchaseDone(item);
    }

    /// <summary>A failed purchase is remembered, so the shop shows an ad once.</summary>
    public static void OnFail(PELLATORItemBase item)
    {
        PlayerPrefs.SetInt("fail_inapp", 1);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        m_Extensions = extensions;
        foreach (PELLATORItemBase item in m_Manager.Items)
        {
            Product product = controller.products.WithID(item.id);
            item.price = product.metadata.localizedPriceString;
            item.description = product.metadata.localizedDescription;
        }
        m_Manager.inited = true;
        IsReadeOffer = true;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Store initialisation failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        m_OnDone(m_Manager.FindItemByID(e.purchasedProduct.definition.id));
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase of " + product.definition.id + " failed: " + reason);
        m_OnFail(m_Item);
    }
}
