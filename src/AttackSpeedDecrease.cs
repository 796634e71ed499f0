/// <summary>
/// Timed crate effect: the pause between the weapon's attacks (AttackSpeed, in seconds) grows by
/// BoostMultiplier.
/// </summary>
public class AttackSpeedDecrease : BaseDrop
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
            frontController.Weapon.AttackSpeed *= factor;
        }
    }

    public override void StopEffect(BotFrontController frontController)
    {
        if (frontController != null && frontController.Weapon != null)
        {
            frontController.Weapon.AttackSpeed /= factor;
        }
    }
}
