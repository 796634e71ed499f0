/// <summary>
/// One effect from a bonus crate (ArmorBonus). A timed effect lasts ActionTime seconds and the crate
/// then calls StopEffect on the same robot, which undoes exactly what CauseEffect did. An instant
/// effect (heal, money) throws NotImplementedException from ActionTime, and the crate goes at once.
/// </summary>
public abstract class BaseDrop
{
    /// <summary>
    /// Seconds every timed effect lasts.
    /// </summary>
    protected const float EffectTime = 10f;

    /// <summary>
    /// Balance factor for boosts, e.g. 1.5 makes damage 1.5 times higher or attacks 1.5 times
    /// faster; a penalty divides by it instead.
    /// </summary>
    protected static float BoostMultiplier
    {
        get { return BalanceJsonParser.Booster.Multiplier; }
    }

    public abstract float ActionTime { get; }

    public abstract void CauseEffect(BotFrontController frontController);

    public abstract void StopEffect(BotFrontController frontController);
}
