/// <summary>
/// Shop sections as single-bit values from 1 to 8, so they combine as flags.
/// </summary>
public enum InappShopState
{
    Silver = 1 << 0,
    Gold = 1 << 1,
    Special = 1 << 2,
    bots = 1 << 3
}
