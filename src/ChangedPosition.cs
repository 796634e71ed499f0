/// <summary>
/// Compares the player's new leaderboard position with the last one seen and keeps the new one.
/// A positive result means the player moved up.
/// </summary>
public static class ChangedPosition
{
    public static int CheckChangedPosition(int position)
    {
        int change = GlobalStats.PlayerLeaderboardPosition - position;
        GlobalStats.PlayerLeaderboardPosition = position;
        return change;
    }
}
