/*
 * Builds leaderboard rows from AllUsers, spawning one PlayerBar per entry into MainPanel.
 * AddMainPlayer and AddMainPlayerForLeague reset AllUsers to hold the local player's own row, or
 * nothing once hasPlayer is set, and then invoke their callback. CreateFriendsList and
 * CreateAllUsersList turn whatever AllUsers holds into rows and hide the loading indicator. Index
 * 0 is the slot AddPlayer may pin outside the list. ClearPlayerList tears rows down and resets the
 * paging fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RfLeaderBoard
{
    public class ListCreator : LeaderboardUI
    {
        [HideInInspector]
        public List<ProfileServises.UserInfo> AllUsers;
        /// <summary>
        /// Becomes true once either list builder has finished.
        /// </summary>
        protected bool readyForCreate = false;
        /// <summary>
        /// True after index 0 has been added; it makes the AddMainPlayer methods skip seeding the
        /// own row again until ClearPlayerList resets it.
        /// </summary>
        protected bool hasPlayer = false;
        /// <summary>
        /// Paging state: ClearPlayerList resets testUsersOnPage to users_on_page every time, but
        /// resets testOffcet only outside the league board.
        /// </summary>
        protected int testOffcet = 0;
        protected int testUsersOnPage = 50;
        public const int users_on_page = 50;
        /// <summary>
        /// Row moved out of MainPanel into PlayerBarPanel. It is kept here so ClearPlayerList can
        /// destroy it, since clearing MainPanel's children no longer reaches it.
        /// </summary>
        private GameObject mainPlayer;

        public void AddPlayer(int index)
        {
            GameObject barObj = Instantiate(PlayerBar, MainPanel);
            barObj.GetComponent<UserBar>().thisUserInfo = AllUsers[index];
            if (index == 0)
            {
                // On boards other than main, the first entry is pinned: it is moved under
                // PlayerBarPanel and remembered in mainPlayer. On the main board it stays in the
                // list.
                if (CurrentLeaderboard != leaderBoards.main && !hasPlayer)
                {
                    // A non-positive Rate is replaced with local values; for example, a Rate of 0
                    // shows GlobalStats.PlayerRate and the selected avatar instead.
                    if (AllUsers[index].Rate <= 0)
                    {
                        AllUsers[index].Rate = GlobalStats.PlayerRate;
                        AllUsers[index].AvatarNum = FirstPlayerSettings.SelectedAvatar;
                    }
                    barObj.transform.SetParent(PlayerBarPanel);
                    barObj.transform.position = PlayerBarPanel.position;
                    mainPlayer = barObj;
                }
                // Set for index 0 on every board, including main.
                hasPlayer = true;
            }
            else
            {
                // Other rows carrying the local player's id are tinted gray rather than pinned.
                if (AllUsers[index].Id == ProfileServises.ProfileServicesClient.MyId)
                {
                    barObj.GetComponent<UnityEngine.UI.Image>().color = Color.gray;
                }
            }
        }

        void OnLoadingComplete()
        {
            readyForCreate = true;
            LoadingIndicator.SetActive(false);
        }

        public void CreateFriendsList()
        {
            // Sorts by Rate, highest first, then numbers from 1: rates 50, 30 and 10 become
            // positions 1, 2 and 3. Whichever entry ends up at index 0 goes through AddPlayer's
            // index-0 branch.
            AllUsers = AllUsers.OrderByDescending(item => item.Rate).ToList();
            for (int i = 0; i < AllUsers.Count; i++)
            {
                AllUsers[i].Position = i + 1;
                AddPlayer(i);
            }
            OnLoadingComplete();
        }

        public void CreateAllUsersList()
        {
            for (int i = 0; i < AllUsers.Count; i++)
            {
                // Null entries are skipped. Positions come from the data, not from the loop index.
                if (AllUsers[i] != null)
                {
                    AddPlayer(i);
                }
            }
            OnLoadingComplete();
        }

        public void ClearPlayerList()
        {
            // Destroy is deferred to the end of the frame, so childCount and the child indices
            // stay stable while this loop runs.
            for (int i = 0; i < MainPanel.childCount; i++)
            {
                Destroy(MainPanel.GetChild(i).gameObject);
            }
            hasPlayer = false;
            testUsersOnPage = users_on_page;
            // The league offset is kept across clears; other boards restart from 0.
            if (LeaderboardUI.CurrentLeaderboard != LeaderboardUI.leaderBoards.league)
            {
                testOffcet = 0;
            }
            if (mainPlayer != null)
            {
                Destroy(mainPlayer);
            }
        }

        /// <summary>
        /// Seeds AllUsers with a single row for the local player at their main-board position, or
        /// with an empty list if that row already exists. mainUserCallback runs only after AllUsers
        /// is set, inside the server callback when a lookup is needed.
        /// </summary>
        public IEnumerator AddMainPlayer(Action mainUserCallback)
        {
            if (!hasPlayer)
            {
                // Local variable, separate from the mainPlayer field that holds the pinned bar.
                ProfileServises.UserInfo mainPlayer = new ProfileServises.UserInfo();
                // Yielding the returned enumerator makes this coroutine wait until the lookup
                // finishes.
                yield return ProfileServises.ProfileServicesClient.GetMyPosition("main", (pos) =>
                {
                    mainPlayer.Position = pos;
                    mainPlayer.Name = GlobalStats.Instance.PlayerName;
                    mainPlayer.Id = ProfileServises.ProfileServicesClient.MyId;
                    AllUsers = new List<ProfileServises.UserInfo>();
                    AllUsers.Add(mainPlayer);
                    mainUserCallback();
                });

            }
            else
            {
                AllUsers = new List<ProfileServises.UserInfo>();
                mainUserCallback();
            }
        }

        /// <summary>
        /// League variant: it looks up the player's position on the board for the current rank, and
        /// may move or promote them before seeding AllUsers. Every branch ends by setting AllUsers
        /// and calling mainUserCallback.
        /// </summary>
        public IEnumerator AddMainPlayerForLeague(Action mainUserCallback)
        {
            if (!hasPlayer)
            {
                // Board ids are "rank" plus the league rank, so rank 3 gives "rank3".
                var rankId = "rank" + GlobalStats.LeagueLeaderboardRank;
                ProfileServises.UserInfo mainPlayer = new ProfileServises.UserInfo();
                yield return ProfileServises.ProfileServicesClient.GetRankPosition(rankId, ProfileServises.ProfileServicesClient.MyId, (pos) =>
                {
                    mainPlayer.Name = GlobalStats.Instance.PlayerName;
                    mainPlayer.Id = ProfileServises.ProfileServicesClient.MyId;

                    mainPlayer.Position = pos;
                    // If the move fails the list is still built, the player's row keeping position 0.
                    if (pos == 0)
                    {
                        // A position of 0 triggers a move to position 0 on the same board. The
                        // move runs as its own coroutine, so this coroutine ends before the list
                        // is seeded.
                        StartCoroutine(ProfileServises.ProfileServicesClient.MoveRankPosition(rankId, 0, (result, newPos) =>
                        {
                            AllUsers = new List<ProfileServises.UserInfo>();
                            if (result)
                                mainPlayer.Position = newPos;
                            AllUsers.Add(mainPlayer);
                            mainUserCallback();
                        }));
                    }
                    else if (pos == 1)
                    {
                        // Integer division: armor group 4 and weapon group 3 give 7 / 2 = 3, plus
                        // 1 is 4. That promotes a player from rank 3 but not from rank 4.
                        var willPromote = (ItemsShopViewer.SelectedArmorGroup + ItemsShopViewer.SelectedWeaponGroup) / 2 + 1 > GlobalStats.LeagueLeaderboardRank;
                        // Rank 5 is the ceiling; a player at that rank stays on the current board.
                        if (willPromote && GlobalStats.LeagueLeaderboardRank < 5)
                        {
                            // Promotion order: move on the old board, raise the rank and update
                            // the title, rebuild rankId, then move onto the new board. The new
                            // board's returned position is used whatever its result flag says.
                            StartCoroutine(ProfileServises.ProfileServicesClient.MoveRankPosition(rankId, 0, (prev_result, newPos) =>
                            {
                                GlobalStats.LeagueLeaderboardRank++; // промоут на новую лигу
                                LeagueNumberTitle.GetComponent<UnityEngine.UI.Text>().text = Localizator.GetString("rf2_league") + ": #" + GlobalStats.LeagueLeaderboardRank;
                                rankId = "rank" + GlobalStats.LeagueLeaderboardRank;
                                StartCoroutine(ProfileServises.ProfileServicesClient.MoveRankPosition(rankId, 0, (result, newPosInNewBoard) =>
                                {
                                    AllUsers = new List<ProfileServises.UserInfo>();
                                    mainPlayer.Position = newPosInNewBoard;
                                    AllUsers.Add(mainPlayer);
                                    mainUserCallback();
                                }));
                            }));
                        }
                        else
                        {
                            // Top position without promotion keeps the looked-up position of 1.
                            AllUsers = new List<ProfileServises.UserInfo>();
                            AllUsers.Add(mainPlayer);
                            mainUserCallback();
                        }
                    }
                    else
                    {
                        // Any other position is shown unchanged.
                        AllUsers = new List<ProfileServises.UserInfo>();
                        AllUsers.Add(mainPlayer);
                        mainUserCallback();
                    }
                });
            }
            else
            {
                // The own row already exists, so start from an empty list and add only the other
                // users.
                AllUsers = new List<ProfileServises.UserInfo>();
                mainUserCallback();
            }
        }
    }
}
