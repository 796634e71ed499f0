/// <summary>
/// Timed crate effect: the robot's armour lets through BoostMultiplier times every hit.
/// </summary>
public class ShieldDecrease : ScalingDrop
{
    public ShieldDecrease() : base(true)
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
