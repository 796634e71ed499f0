/// <summary>
/// Timed crate effect: the robot's controls are inverted. The controller moves along the input
/// scaled by its speeds, so negative forward and backward speeds turn forward into backward and
/// left into right. Negating again restores them, whatever speed effects came in between.
/// </summary>
public class ControlsInversion : BaseDrop
{
    public override float ActionTime
    {
        get { return EffectTime; }
    }

    public override void CauseEffect(BotFrontController frontController)
    {
        Invert(frontController);
    }

    public override void StopEffect(BotFrontController frontController)
    {
        Invert(frontController);
    }

    private static void Invert(BotFrontController frontController)
    {
        if (frontController != null && frontController.PersonController != null)
        {
            frontController.PersonController.movementSettings.ForwardSpeed = -frontController.PersonController.movementSettings.ForwardSpeed;
            frontController.PersonController.movementSettings.BackwardSpeed = -frontController.PersonController.movementSettings.BackwardSpeed;
        }
    }
}
