/// <summary>
/// Timed crate effect: the robot's weapon attacks BoostMultiplier times as often. AttackSpeed is the
/// pause in seconds between attacks, so it is divided.
/// </summary>
public class AttackSpeedIncrease : BaseDrop
{
    /// <summary>
    /// Kept from CauseEffect, so StopEffect undoes the very same factor.
    /// </summary>
    private float factor;

    public override float ActionTime
    {
        get { return EffectTime; }
    }

    public override void CauseEffect(BotFrontController frontController)
    {
        factor = BoostMultiplier;
        if (frontController != null && frontController.Weapon != null)
        {
            frontController.Weapon.AttackSpeed /= factor;
        }
    }

    public override void StopEffect(BotFrontController frontController)
    {
        if (frontController != null && frontController.Weapon != null)
        {
            frontController.Weapon.AttackSpeed *= factor;
        }
    }
}
