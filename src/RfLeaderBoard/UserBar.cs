/*
 * Drives one leaderboard row. Start shows the position at once, waits for the user's full profile
 * and removes the row if the profile is not found. It then fills in rating, avatar, name and VIP
 * badge, adds an up or down marker for the local player's main-board position change, and wires
 * the fight, add-friend and profile buttons. The fight button fetches the opponent's garage and
 * loads a random battle scene.
 */
using ProfileServises;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

namespace RfLeaderBoard
{
    public class UserBar : MonoBehaviour
    {
        [SerializeField] Button fightButton;
        [SerializeField] Button addToFriendsButton;
        [SerializeField] Button profileButton;
        [SerializeField] GameObject InfoLoadingIndicator;
        [SerializeField] GameObject FightLoadingIndicator;
        [SerializeField] Image AvatarImage;
        [SerializeField] GameObject AvatarObj;
        [SerializeField] Text UserName;
        [SerializeField] GameObject VipBundle;
        [SerializeField] Image PositionDifferenceImage;
        [SerializeField] Text PositionText;
        [SerializeField] Text RaitingText;
        [SerializeField] Text FightText;
        /// <summary>
        /// Set by ListCreator.AddPlayer right after instantiation, before Start runs.
        /// </summary>
        [HideInInspector] public UserInfo thisUserInfo;

        private void InitAfterLoad()
        {
            RaitingText.text = thisUserInfo.Rate.ToString();
            // AvatarNum is used directly as an index and must fall within AllAvatars.
            AvatarImage.sprite = FirstPlayerSettings.Instance.AvatarsData.AllAvatars[thisUserInfo.AvatarNum];
            UserName.text = thisUserInfo.Name;
            VipBundle.SetActive(thisUserInfo.Vip);
            // Если мы в лиге - пофигу, если лидерборд постоянный - отображаем только для самого себя и только тогда, когда изменилась позиция
            if (thisUserInfo.Id == ProfileServicesClient.MyId && LeaderboardUI.CurrentLeaderboard == LeaderboardUI.leaderBoards.main && thisUserInfo.Position != GlobalStats.PlayerLeaderboardPosition)
            {
                // Only the local player's row on the main board gets a marker, and only when the
                // stored position differs. A positive change shows a green marker; anything else
                // shows a red one flipped vertically by the -1 y scale.
                int changePos = ChangedPosition.CheckChangedPosition(thisUserInfo.Position);
                PositionDifferenceImage.enabled = true;
                if (changePos > 0)
                {
                    PositionDifferenceImage.color = Color.green;
                    PositionDifferenceImage.rectTransform.localScale = Vector3.one;
                }
                else
                {
                    PositionDifferenceImage.color = Color.red;
                    PositionDifferenceImage.rectTransform.localScale = new Vector3(1, -1 ,1);
                }
            }
            else
            {
                PositionDifferenceImage.enabled = false;
            }
            SwitchButtons();
            // Listeners are added once, since InitAfterLoad runs once per row from Start.
            fightButton.onClick.AddListener(OnFightButtonClick);
            addToFriendsButton.onClick.AddListener(OnAddFriendButtonClick);
            profileButton.onClick.AddListener(OnProfileButtonClick);
        }

        private void InitBeforeLoad()
        {
            // A position of -1 is shown as "-".
            PositionText.text = thisUserInfo.Position == -1 ? "-" : thisUserInfo.Position.ToString();
        }

        IEnumerator Start()
        {
            InitBeforeLoad();
            // The row waits here for the profile. A found but null user keeps the original info; a
            // user that is not found has the row destroyed.
            yield return ProfileServicesClient.GetUserProfile(thisUserInfo, (user, isFound) =>
            {
                if (isFound)
                {
                    if (user != null)
                    {
                        thisUserInfo = user;
                    }
                }
                else
                {
                    Destroy(gameObject);
                }
            });

            InitAfterLoad();
        }

        void SwitchButtons()
        {
            // удаляем кнопку драки
            fightButton.gameObject.SetActive(thisUserInfo.Id != ProfileServicesClient.MyId);
            // Add-friend shows only for other users who are not yet friends; fight shows for
            // everyone except the local player.
            addToFriendsButton.gameObject.SetActive(!PlayerFriends.UserIsFriend(thisUserInfo.Id )  && thisUserInfo.Id != ProfileServicesClient.MyId);
            InfoLoadingIndicator.SetActive(false);
            AvatarObj.SetActive(true);
            FightText.enabled = true;
        }

        void OnFightButtonClick()
        {
            // Shows the spinner and locks the button until the garage request answers.
            TryConnectFight(true);
            StartCoroutine(ProfileServicesClient.GetUserGarage(thisUserInfo.Id, (userGarage, result) =>
            {
                if (result)
                {
                    // The fetched garage is handed to LoadEnemys through its static field, and the
                    // PVP flag is set, before the scene loads.
                    LoadEnemys.m_UserInfo = userGarage;
                    System.Random random = new System.Random();
                    LeaderboardController.isOnlinePVP = true;
                    // Random.Next's upper bound is exclusive, so this loads game2, game3 or game4.
                    CustomLevelLoader.LoadLevel("game" + random.Next(2, 5).ToString());
                }
                else
                {
                    // On failure the spinner stays for one second before the button is re-enabled.
                    StartCoroutine(CancelConnectFight());
                }
            }));
        }

        void TryConnectFight(bool flag)
        {
            FightLoadingIndicator.SetActive(flag);
            fightButton.interactable = !flag;
            FightText.enabled = !flag;
        }

        IEnumerator CancelConnectFight()
        {
            yield return new WaitForSeconds(1);
            TryConnectFight(false);
        }

        void OnAddFriendButtonClick()
        {
            PlayerFriends.AddToFriendList(thisUserInfo.Id);
            // The button is hidden straight away, without waiting on any result.
            addToFriendsButton.gameObject.SetActive(false);
        }

        void OnProfileButtonClick()
        {
            // Switches the menu first, then asks any listening UserGarageView to load this user's
            // garage.
            MainMenuController.CurrentState = MainMenuState.UserProfile;
            if (UserGarageView.LoadInfo != null)
            {
                UserGarageView.LoadInfo(thisUserInfo.Id);
            }
        }
    }
}
