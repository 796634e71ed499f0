/// <summary>
/// Timed crate effect: the robot drives forward and backward BoostMultiplier times faster.
/// </summary>
public class MoveSpeedIncrease : BaseDrop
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
        if (frontController != null && frontController.PersonController != null)
        {
            frontController.PersonController.movementSettings.ForwardSpeed *= factor;
            frontController.PersonController.movementSettings.BackwardSpeed *= factor;
        }
    }

    public override void StopEffect(BotFrontController frontController)
    {
        if (frontController != null && frontController.PersonController != null)
        {
            frontController.PersonController.movementSettings.ForwardSpeed /= factor;
            frontController.PersonController.movementSettings.BackwardSpeed /= factor;
        }
    }
}
