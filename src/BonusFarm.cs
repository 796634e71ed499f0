using System;

/// <summary>
/// The bonus farm: while active, last hits pay the bonus reward and the VIP garage opens.
/// </summary>
public static class BonusFarm
{
    public static bool IsBonuseActive;
    public static Action BonusFarmActive;
}
