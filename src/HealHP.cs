using System;

/// <summary>
/// Instant crate effect: repairs the robot's body by a share of its maximum HP. The BotBodyHp
/// setter keeps the result at or below MaxHp.
/// </summary>
public class HealHP : BaseDrop
{
    /// <summary>
    /// Share of MaxHp restored, e.g. 0.3 of 1000 gives 300 HP.
    /// </summary>
    private const float HealPart = 0.3f;

    /// <summary>
    /// An instant effect has no duration; ArmorBonus catches this and removes the crate at once.
    /// </summary>
    public override float ActionTime
    {
        get { throw new NotImplementedException(); }
    }

    public override void CauseEffect(BotFrontController frontController)
    {
        if (frontController != null && frontController.BotBodyHp > 0f)
        {
            frontController.BotBodyHp += frontController.MaxHp * HealPart;
        }
    }

    /// <summary>
    /// A heal is not taken back.
    /// </summary>
    public override void StopEffect(BotFrontController frontController)
    {
    }
}
