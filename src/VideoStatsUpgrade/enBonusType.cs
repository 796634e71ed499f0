namespace VideoStatsUpgrade
{
    /// <summary>
    /// The stat a garage boost raises: GlobalStats.IncArmorStats, IncWeaponStats or IncHealthStats.
    /// </summary>
    public enum enBonusType
    {
        Armor,
        Weapon,
        Health
    }
}
