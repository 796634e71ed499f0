using System;

/// <summary>
/// The game's in-app purchase glue. The start-offer flags are kept for the run only.
/// </summary>
public class UnityIAPShop
{
    public static bool ShowStartFullOffer { get; set; }
}
