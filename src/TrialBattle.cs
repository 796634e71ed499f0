/*
 * Offers a trial battle against a set bot, unlocked by watching a rewarded video ad. While the
 * panel is enabled, the watch button follows the ad's readiness. A click attaches one-shot Success
 * and Closed handlers, and a successful view flags a trial battle with one enemy and loads a game
 * level.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TrialBattle : MonoBehaviour
{
    [SerializeField] private Button WatchVideoButton;
    [SerializeField] private Button CloseButton;
    [SerializeField] private Text BotName;

    private void OnEnable()
    {
        AlraTec.Ad.RewardedVideo.Ready += SwitchVideoButton;
        WatchVideoButton.onClick.AddListener(ShowVideo);
        CloseButton.onClick.AddListener(ClosePanel);
        // Sets the button once now, since Ready may have fired before this subscription.
        SwitchVideoButton();
    }

    public void Show()
    {
        // First throws if no robot matches the trial bot id.
        var BotStats = BalanceJsonParser.RobotsStats.First(r => r.Id == PlayerCharacterSwitcher.TrialBotId);
        BotName.text = Localizator.GetString(BotStats.Name);
    }

    private void SwitchVideoButton()
    {
        WatchVideoButton.interactable = AlraTec.Ad.RewardedVideo.IsReady();
    }

    private void OnDisable()
    {
        AlraTec.Ad.RewardedVideo.Ready -= SwitchVideoButton;
        WatchVideoButton.onClick.RemoveListener(ShowVideo);
        CloseButton.onClick.RemoveListener(ClosePanel);
    }

    private void ShowVideo()
    {
        if (AlraTec.Ad.RewardedVideo.IsReady())
        {
            // Both handlers detach in either callback, so repeated clicks never stack
            // subscriptions.
            AlraTec.Ad.RewardedVideo.Success += OnRewardSuccsess;
            AlraTec.Ad.RewardedVideo.Closed += OnRewardClosed;
            Voronki.Reward_video_show("trial_battle");
            AlraTec.Ad.RewardedVideo.Show();
        }
        SwitchVideoButton();
    }

    private void OnRewardClosed()
    {
        AlraTec.Ad.RewardedVideo.Success -= OnRewardSuccsess;
        AlraTec.Ad.RewardedVideo.Closed -= OnRewardClosed;
    }

    private void OnRewardSuccsess(int reward = 0)
    {
        AlraTec.Ad.RewardedVideo.Success -= OnRewardSuccsess;
        AlraTec.Ad.RewardedVideo.Closed -= OnRewardClosed;
        Voronki.Reward_video_done("trial_battle");
        PlayerCharacterSwitcher.TrialBattle = true;
        LoadEnemys.NeedEnemysToLoad = 1;
        TournamentController.isTournament = false;
        // Next(2, 5) returns 2, 3 or 4, so this loads game2, game3 or game4.
        CustomLevelLoader.LoadLevel("game" + new System.Random().Next(2, 5));
    }

    private void ClosePanel()
    {
        this.gameObject.SetActive(false);
    }
}
