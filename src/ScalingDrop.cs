using System;

/// <summary>
/// A timed crate effect that scales one of the robot's values by the balance's boost factor,
/// multiplying or dividing, and does the opposite with the very same factor when it ends.
/// </summary>
public abstract class ScalingDrop : BaseDrop
{
    private readonly bool multiplies;
    private float factor;

    protected ScalingDrop(bool multiplies)
    {
        this.multiplies = multiplies;
    }

    public override float ActionTime
    {
        get { return EffectTime; }
    }

    public override void CauseEffect(BotFrontController frontController)
    {
        factor = BoostMultiplier;
        Scale(frontController, multiplies ? (Func<float, float>)(v => v * factor) : v => v / factor);
    }

    public override void StopEffect(BotFrontController frontController)
    {
        Scale(frontController, multiplies ? (Func<float, float>)(v => v / factor) : v => v * factor);
    }

    /// <summary>Applies scale to the robot's value; a robot without that part is left alone.</summary>
    protected abstract void Scale(BotFrontController frontController, Func<float, float> scale);
}
