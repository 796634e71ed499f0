/// <summary>
/// Timed crate effect: the robot's armour lets through only 1 / BoostMultiplier of every hit.
/// </summary>
public class ShieldIncrese : ScalingDrop
{
    public ShieldIncrese() : base(false)
    {
    }

    protected override void Scale(BotFrontController frontController, System.Func<float, float> scale)
    {
        if (frontController != null && frontController.Armor != null)
        {
            frontController.Armor.ReceivedDamageMultiplier = scale(frontController.Armor.ReceivedDamageMultiplier);
        }
    }
}
