// Stand-in for the uTween package's base (uGUI tweens): an enabled tween moves its value from→to over
// `duration` seconds in Update, once; Play starts it again from the beginning.
using UnityEngine;

public abstract class UTweener : MonoBehaviour
{
    public float duration = 1f;

    private float m_Factor;

    protected abstract void OnUpdate(float factor);

    private void Update()
    {
        m_Factor = Mathf.Min(1f, m_Factor + Time.deltaTime / Mathf.Max(duration, 1e-5f));
        OnUpdate(m_Factor);
        if (m_Factor >= 1f) enabled = false;
    }

    public void Play()
    {
        m_Factor = 0f;
        OnUpdate(0f);
        enabled = true;
    }

    /// <summary>Plays every tween on this GameObject.</summary>
    public void PlayAll()
    {
        foreach (var t in GetComponents<UTweener>()) t.Play();
    }
}
