using System;

/// <summary>
/// Instant crate effect: repairs the robot's armour by a share of its maximum. The CurHp setter
/// keeps the result at or below MaxHp.
/// </summary>
public class HealArmor : BaseDrop
{
    /// <summary>
    /// Share of the armour's MaxHp restored, e.g. 0.3 of 200 gives 60.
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
        if (frontController != null && frontController.Armor != null)
        {
            frontController.Armor.CurHp += frontController.Armor.MaxHp * HealPart;
        }
    }

    /// <summary>
    /// A repair is not taken back.
    /// </summary>
    public override void StopEffect(BotFrontController frontController)
    {
    }
}
