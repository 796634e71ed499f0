/// <summary>
/// Timed crate effect: the robot drives forward and backward BoostMultiplier times faster.
/// </summary>
public class MoveSpeedIncrease : ScalingDrop
{
    public MoveSpeedIncrease() : base(true)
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
