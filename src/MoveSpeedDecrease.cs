/// <summary>
/// Timed crate effect: the robot's forward and backward speeds are divided by BoostMultiplier.
/// </summary>
public class MoveSpeedDecrease : ScalingDrop
{
    public MoveSpeedDecrease() : base(false)
    {
    }

    protected override void Scale(BotFrontController frontController, System.Func<float, float> scale)
    {
        if (frontController != null && frontController.PersonController != null)
        {
            frontController.PersonController.movementSettings.ForwardSpeed = scale(frontController.PersonController.movementSettings.ForwardSpeed);
            frontController.PersonController.movementSettings.BackwardSpeed = scale(frontController.PersonController.movementSettings.BackwardSpeed);
        }
    }
}
