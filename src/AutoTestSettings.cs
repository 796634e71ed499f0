/// <summary>
/// The automatic balance test's settings, set in the debug menu before the test scene loads.
/// </summary>
public static class AutoTestSettings
{
    public static int TotalBattles { get; set; } = 10;
    public static int TotalSeconds { get; set; } = 180;
}
