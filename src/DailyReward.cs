/// <summary>
/// The daily reward; the menu offers it until it is confirmed.
/// </summary>
public static class DailyReward
{
    public static bool DailyRewardConfirmed;
}
