using UnityEngine;

/// <summary>
/// Plays a rewarded video for one purpose, named by RewardType, and grants that purpose's reward
/// once the video has been watched to the end.
/// </summary>
public class RewardAD : MonoBehaviour
{
    /// <summary>
    /// The names are also the place reported to analytics for the video.
    /// </summary>
    public enum enRewardType
    {
        new_year_speed_up,
        bounty_vungle,
        booster
    }

    [SerializeField]
    private enRewardType m_RewardType;

    public enRewardType RewardType
    {
        get { return m_RewardType; }
        set { m_RewardType = value; }
    }

    /// <summary>
    /// Does nothing while no video is loaded. Handlers attach only for a video that will show.
    /// </summary>
    public void ShowRewardAd()
    {
        if (AlraTec.Ad.RewardedVideo.IsReady())
        {
            AlraTec.Ad.RewardedVideo.Success += OnRewardSuccess;
            AlraTec.Ad.RewardedVideo.Closed += OnRewardClosed;
            Voronki.Reward_video_show(RewardType.ToString());
            AlraTec.Ad.RewardedVideo.Show();
        }
    }

    /// <summary>
    /// A video closed before the end grants nothing, but its handlers must go.
    /// </summary>
    private void OnRewardClosed()
    {
        Unsubscribe();
    }

    /// <summary>
    /// Unsubscribes first so one video grants its reward only once. The chest speed-up is granted
    /// here; the boost window plays and rewards its bounty and booster videos itself and only reads
    /// RewardType.
    /// </summary>
    private void OnRewardSuccess(int reward)
    {
        Unsubscribe();
        Voronki.Reward_video_done(RewardType.ToString());
        if (RewardType == enRewardType.new_year_speed_up && CaseController.Instance != null)
        {
            CaseController.Instance.SpeedUpDone();
        }
    }

    private void Unsubscribe()
    {
        AlraTec.Ad.RewardedVideo.Success -= OnRewardSuccess;
        AlraTec.Ad.RewardedVideo.Closed -= OnRewardClosed;
    }

    void OnDestroy()
    {
        Unsubscribe();
    }
}
