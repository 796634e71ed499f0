/// <summary>
/// Timed crate effect: the robot's weapon deals BoostMultiplier times its damage.
/// </summary>
public class DamageIncrease : BaseDrop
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
            frontController.Weapon.m_Damage *= factor;
        }
    }

    public override void StopEffect(BotFrontController frontController)
    {
        if (frontController != null && frontController.Weapon != null)
        {
            frontController.Weapon.m_Damage /= factor;
        }
    }
}
