/// <summary>
/// Quality tiers ordered from High (0) down to VeryLow (3).
/// </summary>
public enum RFQualityLevels
{
    High,
    Med,
    Low,
    VeryLow
}
