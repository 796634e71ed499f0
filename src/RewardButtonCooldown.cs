/*
 * Locks a reward button after use and unlocks it when the rewarded video reports an impression or
 * becomes ready. DisableButton turns off the button and any child shadow, then subscribes
 * EnableButton to both events; EnableButton restores them.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class RewardButtonCooldown : MonoBehaviour
{
    private Button m_Button;
    private Shadow m_Shadow;

    private void Awake()
    {
        m_Button = GetComponent<Button>();
        m_Shadow = GetComponentInChildren<Shadow>();
    }

    public void DisableButton()
    {
        m_Button.interactable = false;

        if (m_Shadow)
        {
            m_Shadow.enabled = false;
        }

        AlraTec.Ad.RewardedVideo.Impression += EnableButton;
        AlraTec.Ad.RewardedVideo.Ready += EnableButton;
    }

    private void EnableButton()
    {
        // Whichever event fires first removes both handlers, so the other one does nothing.
        AlraTec.Ad.RewardedVideo.Impression -= EnableButton;
        AlraTec.Ad.RewardedVideo.Ready -= EnableButton;

        if (m_Shadow)
        {
            m_Shadow.enabled = true;
        }

        m_Button.interactable = true;
    }

    /// <summary>
    /// Drops the handlers if destroyed while still waiting.
    /// </summary>
    private void OnDestroy()
    {
        AlraTec.Ad.RewardedVideo.Impression -= EnableButton;
        AlraTec.Ad.RewardedVideo.Ready -= EnableButton;
    }
}
