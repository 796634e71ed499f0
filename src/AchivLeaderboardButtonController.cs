/*
 * Button handlers that play a tap sound and open the platform achievements or leaderboard screens.
 * The object deactivates itself in Awake when SocialManager reports no initialized social session.
 */
using UnityEngine;

public class AchivLeaderboardButtonController : MonoBehaviour
{
    public void ShowAchivWindow()
    {
        Voronki.Button_achiv();
        MySoundPlayer.Instance.Play("buttons_tap", 0.5f);
        UnityEngine.Social.ShowAchievementsUI();
    }

    public void ShowLeaderBoardWindow()
    {
        MySoundPlayer.Instance.Play("buttons_tap", 0.5f);
        LeaderBoardController.ShowLeaderBoardWindow();
    }

    void Awake()
    {
        gameObject.SetActive(SocialManager.SocialInited);
    }
}
