/*
 * Shows another user's profile from their garage data. Rows call the static LoadInfo with a user
 * id. Each view subscribes in Awake, hides its panel behind a spinner and fetches the garage, then
 * either fills the fields or sends the menu back to the leaderboard. The static UserGarageInfo
 * lets other components receive the same garage data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ProfileServises;

namespace RfLeaderBoard
{
    public class UserGarageView : MonoBehaviour
    {
        public Text UserNameText;
        public Text Rate;
        public Text WinStreak;
        public GameObject VipLabel;
        public Text TournamentProgressText;
        public Image Avatar;
        public GameObject LeftPanel;
        public GameObject LoadingIndicator;
        public GameObject RemoveFriendButton;
        string thisUserId;

        /// <summary>
        /// Static so rows can reach the view without a reference; it is null when no view has
        /// subscribed, which callers check.
        /// </summary>
        public static Action<string> LoadInfo;
        public static Action<UserGarage> UserGarageInfo;

        private void Awake()
        {
            LoadInfo += TryLoadInfo;
        }

        private void OnDestroy()
        {
            LoadInfo -= TryLoadInfo;
        }

        private void TryLoadInfo(string id)
        {
            LeftPanel.SetActive(false);
            LoadingIndicator.SetActive(true);
            // The panel is restored on both success and failure.
            StartCoroutine(ProfileServicesClient.GetUserGarage(id, (userGarage, result) =>
            {
                if (result)
                {
                    RefreshInfo(userGarage);
                }
                else
                {
                    CloseUserProfile();
                }
                LeftPanel.SetActive(true);
                LoadingIndicator.SetActive(false);
            }));
        }

        public void RefreshInfo(UserGarage garageInfo)
        {
            // Listeners receive the garage before the fields below are filled.
            if (UserGarageInfo != null)
            {
                UserGarageInfo(garageInfo);
            }
            UserNameText.text = garageInfo.Name;
            Rate.text = garageInfo.Raiting.ToString();
            if (garageInfo.Wins != 0)
            {
                // Win rate rounded to a whole percent: 3 wins out of 4 battles gives 75%. With no
                // wins it shows "0" with no percent sign.
                WinStreak.text = Mathf.RoundToInt(((float)garageInfo.Wins / garageInfo.Battles) * 100).ToString() + "%";
            }
            else
            {
                WinStreak.text = "0";
            }
            // Kept so OnRemoveFromFriend knows which user to remove.
            thisUserId = garageInfo.Id;
            Avatar.sprite = FirstPlayerSettings.Instance.AvatarsData.AllAvatars[garageInfo.AvatarNum];
            VipLabel.SetActive(garageInfo.Vip);
            RemoveFriendButton.SetActive(PlayerFriends.UserIsFriend(garageInfo.Id));
        }

        public void CloseUserProfile()
        {
            MainMenuController.CurrentState = MainMenuState.Leaderboard;
        }

        public void OnRemoveFromFriend()
        {
            // Removes the friend and leaves the profile, then lets the leaderboard refresh through
            // its static callback if one is set.
            PlayerFriends.RemoveFromFriend(thisUserId);
            CloseUserProfile();
            if (LeaderboardController.RemoveFromFriend != null)
            {
                LeaderboardController.RemoveFromFriend();
            }
        }
    }
}
