/// <summary>
/// Timed crate effect: the robot's weapon attacks BoostMultiplier times as often. AttackSpeed is the
/// pause in seconds between attacks, so it is divided.
/// </summary>
public class AttackSpeedIncrease : ScalingDrop
{
    public AttackSpeedIncrease() : base(false)
    {
    }

    protected override void Scale(BotFrontController frontController, System.Func<float, float> scale)
    {
        if (frontController != null && frontController.Weapon != null)
        {
            frontController.Weapon.AttackSpeed = scale(frontController.Weapon.AttackSpeed);
        }
    }
}
