/// <summary>
/// Timed crate effect: the robot's armour lets through only 1 / BoostMultiplier of every hit.
/// </summary>
public class ShieldIncrese : BaseDrop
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
        if (frontController != null && frontController.Armor != null)
        {
            frontController.Armor.ReceivedDamageMultiplier /= factor;
        }
    }

    public override void StopEffect(BotFrontController frontController)
    {
        if (frontController != null && frontController.Armor != null)
        {
            frontController.Armor.ReceivedDamageMultiplier *= factor;
        }
    }
}
