// Stand-in for NGUI's TweenScale, TweenColor and TweenTransform: TweenScale and TweenTransform move
// their value between `from` and `to` (local scale; position and rotation between two transforms);
// TweenColor only plays, as nothing is drawn here.
using UnityEngine;

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor) => transform.localScale = Vector3.Lerp(from, to, factor);
}

public class TweenColor : UITweener
{
    protected override void OnUpdate(float factor) { }
}

public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;

    protected override void OnUpdate(float factor)
    {
        if (from == null || to == null) return;
        transform.position = Vector3.Lerp(from.position, to.position, factor);
        transform.rotation = Quaternion.Slerp(from.rotation, to.rotation, factor);
    }
}
