using System;

/// <summary>
/// Instant crate effect: silver for the player. A crate taken by any other robot pays nothing.
/// </summary>
public class Money : BaseDrop
{
    /// <summary>
    /// Silver paid per crate.
    /// </summary>
    private const int SilverReward = 100;

    /// <summary>
    /// An instant effect has no duration; ArmorBonus catches this and removes the crate at once.
    /// </summary>
    public override float ActionTime
    {
        get { throw new NotImplementedException(); }
    }

    public override void CauseEffect(BotFrontController frontController)
    {
        if (frontController != null && frontController.BotType == BotFrontController.enBotType.Player)
        {
            GlobalStats.Instance.GetSilver(SilverReward);
        }
    }

    /// <summary>
    /// Money paid is not taken back.
    /// </summary>
    public override void StopEffect(BotFrontController frontController)
    {
    }
}
