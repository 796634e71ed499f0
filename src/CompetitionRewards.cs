/// <summary>
/// Which survival reward the player reaches next; a new competition starts from the first.
/// </summary>
public static class CompetitionRewards
{
    public static int CurrentRewardNum;
}
