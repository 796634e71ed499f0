/// <summary>
/// Timed crate effect: the pause between the weapon's attacks (AttackSpeed, in seconds) grows by
/// BoostMultiplier.
/// </summary>
public class AttackSpeedDecrease : ScalingDrop
{
    public AttackSpeedDecrease() : base(true)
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
