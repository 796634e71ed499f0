/// <summary>
/// Timed crate effect: the robot's weapon deals BoostMultiplier times its damage.
/// </summary>
public class DamageIncrease : ScalingDrop
{
    public DamageIncrease() : base(true)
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
