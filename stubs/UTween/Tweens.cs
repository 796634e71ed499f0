// Stand-in for the uTween package's UTweenAlpha, UTweenColor, UTweenScale and UTweenPosition: alpha of
// the object's CanvasGroup (else its Graphic), colour of its Graphic, local scale, local position.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each tween sets its value linearly from "from" to "to" by factor; alpha prefers a CanvasGroup
/// over the Graphic's colour alpha.
/// </summary>
public class UTweenAlpha : UTweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor)
    {
        float a = from + (to - from) * factor;
        var group = GetComponent<CanvasGroup>();
        if (group) { group.alpha = a; return; }
        var g = GetComponent<Graphic>();
        if (g) { var c = g.color; c.a = a; g.color = c; }
    }
}

public class UTweenColor : UTweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor)
    {
        var g = GetComponent<Graphic>();
        if (g) g.color = new Color(from.r + (to.r - from.r) * factor, from.g + (to.g - from.g) * factor,
            from.b + (to.b - from.b) * factor, from.a + (to.a - from.a) * factor);
    }
}

public class UTweenScale : UTweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor) => transform.localScale = Vector3.Lerp(from, to, factor);
}

public class UTweenPosition : UTweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor) => transform.localPosition = Vector3.Lerp(from, to, factor);
}
