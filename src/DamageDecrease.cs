/// <summary>
/// Timed crate effect: the robot's weapon deals its damage divided by BoostMultiplier.
/// </summary>
public class DamageDecrease : ScalingDrop
{
    public DamageDecrease() : base(false)
    {
    }

    protected override void Scale(BotFrontController frontController, System.Func<float, float> scale)
    {
        if (frontController != null && frontController.Weapon != null)
        {
            frontController.Weapon.m_Damage = scale(frontController.Weapon.m_Damage);
        }
    }
}
