// Stand-in for NGUI's tween base (UITweener), in the form this game's copy uses (PlayRewers,
// PlayStyle, Styles): an enabled tween plays from→to over `duration` seconds in Update.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Styles { Once, PingPong }

    public Styles PlayStyle = Styles.Once;
    public float duration = 1f;

    private float m_Factor;
    private float m_Direction = 1f;

    protected abstract void OnUpdate(float factor);

    private void Update()
    {
        m_Factor += m_Direction * Time.deltaTime / Mathf.Max(duration, 1e-5f);
        if (m_Factor > 1f || m_Factor < 0f)
        {
            if (PlayStyle == Styles.PingPong)
            {
                m_Factor = m_Factor > 1f ? 2f - m_Factor : -m_Factor;
                m_Direction = -m_Direction;
            }
            else
            {
                m_Factor = Mathf.Clamp(m_Factor, 0f, 1f);
                OnUpdate(m_Factor);
                enabled = false;
                return;
            }
        }
        OnUpdate(m_Factor);
    }

    public void Play() => PlayForward();

    public void PlayForward()
    {
        m_Direction = 1f;
        enabled = true;
    }

    public void PlayRewers()
    {
        m_Direction = -1f;
        enabled = true;
    }

    /// <summary>Puts the value back at the start of the current direction.</summary>
    public void ResetToBeginning()
    {
        m_Factor = m_Direction < 0f ? 1f : 0f;
        OnUpdate(m_Factor);
    }
}
