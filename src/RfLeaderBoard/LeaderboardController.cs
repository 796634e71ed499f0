/*
 * Drives the leaderboard screen, built on ListCreator, with three tabs: main, friends and league.
 * Each Show method records its tab in LeaderboardUI.CurrentLeaderboard, highlights its button,
 * resets the paging offset, stops running loads, clears the list and starts a fresh fetch. Main
 * and league rows are requested from the server in pages and appended to AllUsers as the scrollbar
 * nears its end. The friends tab is built in one go from the locally stored friend ids.
 * LeaderboardUI holds the inspector references and the shared tab state.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using ProfileServises;
using UnityEngine;
using UnityEngine.UI;

namespace RfLeaderBoard
{
    public class LeaderboardController : ListCreator
    {
        public static bool IsOtherUser;
        public static bool isOnlinePVP;
        /// <summary>
        /// Static hook: each live controller adds its ShowFriend in Awake, so invoking this action
        /// reloads the friends tab.
        /// </summary>
        public static Action RemoveFromFriend = null;

        private void Awake()
        {
            mainText = MainLeaderboardButton.transform.GetChild(0).GetComponent<Text>();         
            friendText = FriendsLeaderboardButton.transform.GetChild(0).GetComponent<Text>();
            leagueText = LeagueLeaderboardButton.transform.GetChild(0).GetComponent<Text>();
            isOnlinePVP = false;
            RemoveFromFriend += ShowFriend;

            // A rate of 0 is replaced with 1000 through ProfileServicesManager, and then the main
            // list is cleared and fetched again.
            if(GlobalStats.PlayerRate == 0)
            {
                ProfileServicesManager.Instance.SetPlayerRate(1000, () =>
                {
                    ClearPlayerList();
                    GetAllUsers();
                });               
            }
            
        }

        private void OnDestroy()
        {
            // Unsubscribed so the static action doesn't keep calling a destroyed controller.
            RemoveFromFriend -= ShowFriend;
        }

        public void ShowMain()
        {       

            LeaderboardUI.CurrentLeaderboard = LeaderboardUI.leaderBoards.main;
            MainMenuController.CurrentState = MainMenuState.Leaderboard;
            // The selected tab gets a yellow button with black text and the other tabs the
            // reverse; the same pattern repeats in each Show method.
            MainLeaderboardButton.color = YellowButton;
            FriendsLeaderboardButton.color = Color.black;
            LeagueLeaderboardButton.color = Color.black;
            mainText.color = Color.black;
            friendText.color = YellowButton;
            leagueText.color = YellowButton;
            testOffcet = 0;
            LeagueNumberTitle.SetActive(false);
            // Stopping coroutines first keeps a slower load from the previous tab from adding rows
            // to the new one.
            StopAllCoroutines();
            ClearPlayerList();
            GetAllUsers();
            
           
        }

        public void ShowFriend()
        {

            LeaderboardUI.CurrentLeaderboard = LeaderboardUI.leaderBoards.friend;
            MainMenuController.CurrentState = MainMenuState.Leaderboard;
            MainLeaderboardButton.color = Color.black;
            FriendsLeaderboardButton.color = YellowButton;
            LeagueLeaderboardButton.color = Color.black;
            mainText.color = YellowButton;
            friendText.color = Color.black;
            leagueText.color = YellowButton;
            testOffcet = 0;
            LeagueNumberTitle.SetActive(false);
            StopAllCoroutines();
            ClearPlayerList();
            GetFriendUsers();
        }

        public void ShowLeague()
        {
            LeaderboardUI.CurrentLeaderboard = LeaderboardUI.leaderBoards.league;
            MainMenuController.CurrentState = MainMenuState.Leaderboard;
            MainLeaderboardButton.color = Color.black;
            FriendsLeaderboardButton.color = Color.black;
            LeagueLeaderboardButton.color = YellowButton;
            mainText.color = YellowButton;
            friendText.color = YellowButton;
            leagueText.color = Color.black;
            testOffcet = 0;
            LeagueNumberTitle.SetActive(true);            
            // For league 3 this shows the localized league word followed by ": #3".
            LeagueNumberTitle.GetComponent<Text>().text = Localizator.GetString("rf2_league")+ ": #" + GlobalStats.LeagueLeaderboardRank;
            StopAllCoroutines();
            ClearPlayerList();
            GetLeagueUsers();
        }    

        public void GetLeagueUsers(int userOnPage = 50, int offset = 0)
        {
            // While this is false, OnScrollBarValueChange requests no further page.
            readyForCreate = false;
            StartCoroutine(AddMainPlayerForLeague(() =>
            {            
                    // The board key is "rank" plus the league number, such as rank3 for league 3.
                    // The page is requested only after AddMainPlayerForLeague calls back.
                    StartCoroutine(ProfileServicesClient.GetRankPositions("rank" + GlobalStats.LeagueLeaderboardRank, userOnPage, offset, (List<UserInfo> result, int userCount) =>
                    {
                        // A failed page (null) adds no rows, and the list is still built.
                        AllUsers = AllUsers.Concat(result ?? new List<UserInfo>()).ToList();
                        CreateAllUsersList();
                    }));            
            }));
        }

        public void GetFriendUsers()
        {
            readyForCreate = false;
            List<string> friendsId = PlayerFriends.GetFriendsId();
            // Replaced rather than appended: the friends tab has no paging, so the list is rebuilt
            // each time.
            AllUsers = new List<UserInfo>();
            StartCoroutine(AddMainPlayer(() =>
                {
                    for (int i = 0; i < friendsId.Count; i++)
                    {
                        // Each row starts with only the Id set.
                        UserInfo friend = new UserInfo() { Id = friendsId[i], };
                        AllUsers.Add(friend);
                    }
                    CreateFriendsList();
                }));
        }

        public void GetAllUsers(int userOnPage = 50, int offset = 0)
        {
            readyForCreate = false;
            StartCoroutine(ProfileServicesClient.GetPositions("main", userOnPage, offset, (result, usersCount) =>
            {
                if (result != null)
                {
                    // Page rows are appended only once AddMainPlayer calls back.
                    StartCoroutine(AddMainPlayer(() =>
                    {
                        AllUsers = AllUsers.Concat(result).ToList();
                        CreateAllUsersList();
                        return;
                    }));
                }
                else
                {
                    // A null result asks for the same page again a second later.
                    StartCoroutine(RetryAllUsers(userOnPage, offset));
                }
            }));
        }

        IEnumerator RetryAllUsers(int userOnPage, int offset)
        {
            // Retries have no cap; they end when a non-null page arrives or when StopAllCoroutines
            // runs on a tab switch.
            yield return new WaitForSeconds(1);
            GetAllUsers(userOnPage, offset);
        }

        public void OnScrollBarValueChange()
        {
            // When the value is below 0.1 and no load is pending, the next page is requested; the
            // friends tab never pages.
            if (VerticalScrollBar.value < 0.1f && readyForCreate)
            {
                if (LeaderboardUI.CurrentLeaderboard != LeaderboardUI.leaderBoards.friend)
                {
                   
                    // Moved back to 0.12, out of the trigger range, so the same drag doesn't
                    // request another page at once.
                    VerticalScrollBar.value = 0.12f;
                    // The offset grows by 50 per request: 0, then 50, then 100.
                    testOffcet += 50;
                    if (LeaderboardUI.CurrentLeaderboard == LeaderboardUI.leaderBoards.main)
                    {
                        GetAllUsers(testUsersOnPage, testOffcet);
                    }
                    if (LeaderboardUI.CurrentLeaderboard == LeaderboardUI.leaderBoards.league)
                    {
                        GetLeagueUsers(testUsersOnPage, testOffcet);
                    }
                }
            }
        }
    }

    public class LeaderboardUI : MonoBehaviour
    {
        public GameObject PlayerBar;
        public Transform MainPanel;
        public GameObject LoadingIndicator;
        public Scrollbar VerticalScrollBar;
        public RectTransform PlayerBarPanel;
        public Color32 YellowButton;

        public Image MainLeaderboardButton;
        protected Text mainText;

        public Image FriendsLeaderboardButton;
        protected Text friendText;

        public Image LeagueLeaderboardButton;
        protected Text leagueText;

        public GameObject LeagueNumberTitle;
   
        /// <summary>
        /// Static, so every instance shares the tab choice and it is kept across scene loads while
        /// the app runs. It starts as main.
        /// </summary>
        public static leaderBoards CurrentLeaderboard = leaderBoards.main;
   

        public enum leaderBoards
        {
            friend,
            main,
            league
        }
    }
}
