/*
 * Hides the shop's "new" badges at start and again after every purchase event it listens to.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewInShop : MonoBehaviour {

    public GameObject RedBadje;
    public GameObject RedBadjeInUpgradeButton;

    public Text NewsItemsText;
    public Text NewsItemsTextInUpgradeButton;

    private void Awake()
    {
        // The handlers are attached to static events, so they must be removed in OnDestroy, or the
        // events would keep calling a destroyed object.
        UnityIAPShop.purchaseDone += CountItemsForPurchase;
        BotsShopController.buyBot += CountItems;
        ItemsShopController.itemBuyed += CountItems;
    }

    private void OnDestroy()
    {
        UnityIAPShop.purchaseDone -= CountItemsForPurchase;
        BotsShopController.buyBot -= CountItems;
        ItemsShopController.itemBuyed -= CountItems;
    }

    private void Start()
    {
        // Calling with no arguments binds to the private parameterless overload, because C#
        // prefers an exact match over a method with an optional parameter.
        CountItems();
    }

    void CountItemsForPurchase(PELLATORItemBase item)
    {
        CountItems(true);
    }
    void CountItems()
    {
        CountItems(true);
    }

    /// <summary>
    /// Each path ends here. It hides both badge objects whatever reward is.
    /// </summary>
    public void CountItems(bool reward = true)
    {
        RedBadje.SetActive(false);
        RedBadjeInUpgradeButton.SetActive(false);
    }

}
