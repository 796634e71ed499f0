/*
 * Fills one competition leaderboard row from thisUserInfo by reaching its children by fixed index,
 * then wires the add-friend and profile buttons. The child order is required: 0 is the position
 * text, 1 the name text, 2 the add-friend button, 3 the profile button with the avatar image as
 * its first child, and 4 holds the battle count text.
 */
using UnityEngine;
using UnityEngine.UI;
using ProfileServises;
using System;
using UnityEngine.Events;

namespace RfLeaderBoard
{
    public class UserLeaderBar : MonoBehaviour
    {
        Button addToFriendsButton;
        Button profileButton;
        /// <summary>
        /// Raised with false when the row is clicked.
        /// </summary>
        public static Action<bool> OnBarClick;

        public UserCompetitionInfo thisUserInfo;

        void InitBar()
        {
            addToFriendsButton = transform.GetChild(2).GetComponent<Button>();
            profileButton = transform.GetChild(3).GetComponent<Button>();
            profileButton.transform.GetChild(0).GetComponent<Image>().sprite = FirstPlayerSettings.Instance.AvatarsData.AllAvatars[thisUserInfo.AvatarNum];
            // position is zero-based here, so 0 is shown as "1".
            transform.GetChild(0).GetComponent<Text>().text = (thisUserInfo.position + 1).ToString();
            transform.GetChild(1).GetComponent<Text>().text = thisUserInfo.Name;
            transform.GetChild(4).GetChild(0).GetComponent<Text>().text = thisUserInfo.Battle.ToString();
            // Add-friend is shown only for other users who are not yet friends; the local player's
            // own row is also tinted gray.
            addToFriendsButton.gameObject.SetActive(!PlayerFriends.UserIsFriend(thisUserInfo.id) && thisUserInfo.id != ProfileServicesClient.MyId);
            if (thisUserInfo.id == ProfileServicesClient.MyId)
            {
                GetComponent<UnityEngine.UI.Image>().color = Color.gray;
            }
        }

        private void Start()
        {
            // InitBar must run first, because it looks up the buttons the listeners attach to.
            InitBar();
            addToFriendsButton.onClick.AddListener(OnAddFriendButtonClick);
            profileButton.onClick.AddListener(OnProfileButtonClick);
        }

        private void OnDestroy()
        {
            // Covers a row destroyed before Start looked up the button.
            if (addToFriendsButton != null)
            {
                addToFriendsButton.onClick.RemoveListener(OnAddFriendButtonClick);
            }
        }

        public void OnPlayerClick()
        {
            if (OnBarClick != null)
            {
                OnBarClick(false);
            }
        }
        
        void OnAddFriendButtonClick()
        {
            PlayerFriends.AddToFriendList(thisUserInfo.id);
            addToFriendsButton.gameObject.SetActive(false);
        }

        void OnProfileButtonClick()
        {
            // Same flow as UserBar: switch the menu, then ask the profile view to load this id.
            MainMenuController.CurrentState = MainMenuState.UserProfile;
            if (UserGarageView.LoadInfo != null)
            {
                UserGarageView.LoadInfo(thisUserInfo.id);
            }
        }
    }
}
