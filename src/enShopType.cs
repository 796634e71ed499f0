/// <summary>
/// Distinguishes the armor shop (0) from the weapon shop (1).
/// </summary>
public enum enShopType
{
    Armor,
    Weapon
}
