/*
 * Describes one in-app product with an app ID, a separate product ID for each store, and a title.
 * The product type and the bought flag come from the abstract methods, so each subclass decides
 * how purchases are kept. description and price are left out of Unity serialization.
 */
using System;
using UnityEngine.Purchasing;

public abstract class PELLATORItemBase
{
    [UnityEngine.Header("ID в аппе")]
    public string id;
    [UnityEngine.Header("ID на маркете")]
    public string idOSX;
    public string idIOS;
    public string idAmazon;
    public string idTVOS;
    public string idGooglePlay;
    public string idWindowsStore;

    public string Title;

    [NonSerialized]
    public string description;

    [NonSerialized]
    public string price;


    public ProductType type
    {
        get { return GetItemType(); }
    }

    /// <summary>
    /// Both get and set go to the subclass, so whether a value is kept depends on the concrete
    /// type.
    /// </summary>
    public bool bought
    {
        get { return GetBought(); }
        set { SetBought(value); }
    }

    protected abstract ProductType GetItemType();

    protected abstract bool GetBought();

    protected abstract void SetBought(bool val);

}
