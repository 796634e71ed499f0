/*
 * Exercises the game's online features from login through menus to battle loading: the main,
 * friend and league leaderboards, the daily survival competition, tournaments, career levels, the
 * PvP lobby, achievements, platform leaderboards and the debug balance test. Each test logs in
 * with a JSON profile, seeds other players in StubServers, opens a screen, then drives it through
 * its handlers or fields. Time is advanced with Engine.Run or Engine.Step, or Until polls a
 * condition. The asserts read UI texts, the saved profile JSON, static game state and
 * LoadedScenes. Many tests end by requiring Exceptions to be empty, so any exception raised during
 * the scene fails them.
 */
using System;
using System.Linq;
using ProfileServises;
using RfLeaderBoard;
using Servers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Gets LogIn, Profile, Menu, StubServers, Engine, Until, Field, Rows, Text, Button, Spawn, Ui,
    /// Exceptions, Logs and LoadedScenes from OnlineScene. Tests set the static game state they
    /// rely on, such as GlobalStats, CompetitionStats, Social.Active and LoginToServer.GameMode.
    /// </summary>
    public class OnlineTests : OnlineScene
    {
        // ---- O1 leaderboards ----

        [Fact]
        public void MainLeaderboardListsPlayersAndPagesOnScrolling()
        {
            // A rate of 1990 ties Rival5. Only Rival0 to Rival4 (2000 down to 1992) rank above it,
            // which is why the player's place is 6.
            LogIn(Profile("Me", 1990));
            // Creates 55 rivals rated 2000, 1998, … 1892. With the player that makes 56 entries,
            // more than the first page of 50.
            for (int i = 0; i < 55; i++) StubServers.SetProfile("u" + i, Profile("Rival" + i, 2000 - i * 2));
            Menu();
            var board = Leaderboard();

            // Out of reach, the page is asked again a second after it failed, not in every frame.
            Application.SetInternetReachability(NetworkReachability.NotReachable);
            // Asked for while unreachable, the first page request fails.
            board.ShowMain();
            // Half a second passes out of reach. If the retry is due a second after the failure,
            // about half a second of waiting remains.
            Engine.Run(0.5f);
            Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
            // Records the moment reachability returns, so the wait measured next covers only the
            // retry delay.
            float back = Time.time;
            // Polls the board's private readyForCreate flag, sleeping 20 ms between checks.
            Until(() => Field<bool>(board, "readyForCreate"), sleepMs: 20);
            // More than 0.4 s still passed after reachability came back. The board waited for its
            // retry time rather than asking again on the next frame.
            Assert.True(Time.time - back > 0.4f);
            var rows = Rows(board);
            // The player's own entry heads the list, then the first page of 50.
            Assert.Equal(51, rows.Length);
            // The pinned row shows the rank computed from the rates (6), not a list position.
            Assert.Equal(new[] { "6", "Me" }, new[] { Text(rows[0], "PositionText"), Text(rows[0], "UserName") });
            // rows[1] is rank 1. RaitingText shows the raw rate of Rival0, 2000.
            Assert.Equal(new[] { "1", "Rival0", "2000" }, new[] { Text(rows[1], "PositionText"), Text(rows[1], "UserName"), Text(rows[1], "RaitingText") });
            // rows[6] is the listed row at the player's rank 6 and is tinted gray, unlike the
            // other rows.
            Assert.Equal(Color.gray, rows[6].GetComponent<Image>().color);
            // The player's own pinned row offers no fight button.
            Assert.False(Button(rows[0], "fightButton").gameObject.activeSelf);

            // Setting the scroll bar to 0.05 triggers loading of the next page.
            board.VerticalScrollBar.value = 0.05f;
            rows = Rows(board);
            // 57 rows: the pinned row plus all 56 entries, the 50 from before and 6 from the new
            // page.
            Assert.Equal(57, rows.Length);
            // Because rows[0] is the pinned row, rows[n] holds rank n. The new page starts at 51
            // and ends at 56.
            Assert.Equal("51", Text(rows[51], "PositionText"));
            Assert.Equal("56", Text(rows[56], "PositionText"));
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void NewPlayerGetsTheStartingRateAndIsListed()
        {
            // This profile has a name (base64-encoded, as Profile stores it) but no rate field, so
            // the player counts as new.
            LogIn("{\"PlayerName\":\"" + B64("Me") + "\"}");
            StubServers.SetProfile("ann", Profile("Ann", 1200));
            // Choosing the main board before Menu makes the leaderboard open on it without a
            // ShowMain call.
            LeaderboardUI.CurrentLeaderboard = LeaderboardUI.leaderBoards.main;
            Menu();
            var board = Leaderboard();
            var rows = Rows(board);
            // A profile without a rate gets the starting rate of 1000.
            Assert.Equal(1000, GlobalStats.PlayerRate);
            // The starting rate is written back to the player's server profile under
            // PlayerRateMobile.
            Assert.Contains("\"PlayerRateMobile\":1000", StubServers.Profiles[Me]);
            // Ann (1200) ranks 1 and the new player (1000) ranks 2. The rows are the pinned
            // player, Ann, then the player's listed row.
            Assert.Equal(new[] { "Me 2", "Ann 1", "Me 2" }, rows.Select(r => Text(r, "UserName") + " " + Text(r, "PositionText")));
        }

        [Fact]
        public void FriendsAreSavedListedUnderThePinnedPlayerAndTheirProfileOpens()
        {
            LogIn(Profile("Me", 1500));
            // Ann has 3 wins out of 4 battles and the VIP flag. The profile view shows both below.
            StubServers.SetProfile("ann", Profile("Ann", 1700, ",\"Wins\":3,\"BATTLE_NUMBER_PREFS_KEY\":4,\"PlayerVip\":true"));
            StubServers.SetProfile("bob", Profile("Bob", 1600));
            Menu();
            var board = Leaderboard();
            var view = GarageView();
            board.ShowMain();
            // Single also checks that Ann appears exactly once on the main board.
            var ann = Rows(board).Single(r => Text(r, "UserName") == "Ann");

            // Adding a friend hides the add button on that row straight away.
            Button(ann, "addToFriendsButton").onClick.Invoke();
            Assert.False(Button(ann, "addToFriendsButton").gameObject.activeSelf);
            // The friend list is saved into the player's profile as base64 of the JSON
            // {"FriendsId":[...]}.
            Until(() => StubServers.Profiles[Me].Contains(B64("{\"FriendsId\":[\"ann\"]}")));

            // On the friends board the player sits alone in PlayerBarPanel. The list holds only
            // Ann, because Bob was never added.
            board.ShowFriend();
            Assert.Equal("Me", Text(Rows(board, board.PlayerBarPanel).Single(), "UserName"));
            var friend = Rows(board).Single();
            Assert.Equal("Ann", Text(friend, "UserName"));

            // The profile button switches the menu to the UserProfile state.
            Button(friend, "profileButton").onClick.Invoke();
            Assert.Equal(MainMenuState.UserProfile, MainMenuController.CurrentState);
            // Fields are read only after the view's LoadingIndicator turns off.
            Until(() => !view.LoadingIndicator.activeSelf);
            // 3 wins out of 4 battles is shown as 75%.
            Assert.Equal(new[] { "Ann", "1700", "75%" }, new[] { view.UserNameText.text, view.Rate.text, view.WinStreak.text });
            // Ann is VIP and a friend, so both the VIP label and the remove button are shown.
            Assert.True(view.VipLabel.activeSelf && view.RemoveFriendButton.activeSelf);

            // Removing the friend returns to the leaderboard and empties the friend list. The
            // player's pinned row stays.
            view.OnRemoveFromFriend();
            Assert.Equal(MainMenuState.Leaderboard, MainMenuController.CurrentState);
            Assert.Empty(Rows(board));
            Assert.Single(Rows(board, board.PlayerBarPanel));
            // The empty list is saved too, as base64 of {"FriendsId":[]}.
            Until(() => StubServers.Profiles[Me].Contains(B64("{\"FriendsId\":[]}")));
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void AFriendAddedBeforeTheListIsReadKeepsTheSavedFriends()
        {
            // The player's saved profile already lists bob under player_friends.
            LogIn(Profile("Me", 1500, ",\"player_friends\":\"" + B64("{\"FriendsId\":[\"bob\"]}") + "\""));
            // Called right after LogIn, before any friends screen has read the list.
            PlayerFriends.AddToFriendList("ann");
            // bob comes first: the saved list is merged in, and the new id is appended rather than
            // replacing it.
            Assert.Equal(new[] { "bob", "ann" }, PlayerFriends.GetFriendsId());
            // Both ids, in that order, reach the server profile.
            Until(() => StubServers.Profiles[Me].Contains(B64("{\"FriendsId\":[\"bob\",\"ann\"]}")));
        }

        [Fact]
        public void FightingAListedPlayerSetsTheOpponentAndLoadsABattle()
        {
            LogIn(Profile("Me", 1500));
            // Ann's selectedBot of 2 should carry over as the opponent's robot.
            StubServers.SetProfile("ann", Profile("Ann", 1700, ",\"selectedBot\":2"));
            Menu();
            var board = Leaderboard();
            board.ShowMain();
            var ann = Rows(board).Single(r => Text(r, "UserName") == "Ann");

            // The fight button loads a battle for the opponent in that row.
            Button(ann, "fightButton").onClick.Invoke();
            Until(() => LoadedScenes.Count > 0);
            // The battle scene is one of game2, game3 or game4.
            Assert.Matches("^game[234]$", LoadedScenes.Single());
            // LoadEnemys.m_UserInfo takes the id, name and robot from Ann's profile.
            Assert.Equal(("ann", "Ann", 2), (LoadEnemys.m_UserInfo.Id, LoadEnemys.m_UserInfo.Name, LoadEnemys.m_UserInfo.Bot));
            // isOnlinePVP marks this battle as a fight against a listed player.
            Assert.True(LeaderboardController.isOnlinePVP);
        }

        [Fact]
        public void LeagueBoardEntersThePlayerAndPinsHisRow()
        {
            LogIn(Profile("Me", 1500));
            Menu();
            // Group 0 armor and weapon set the league the player is entered into.
            ItemsShopViewer.SelectedArmorGroup = ItemsShopViewer.SelectedWeaponGroup = 0;
            var board = Leaderboard();
            // Out of reach, the player is not entered, yet his row is pinned and the list ends loading.
            Application.SetInternetReachability(NetworkReachability.NotReachable);
            // Out of reach, the pinned row still appears, with position "0", and the loading
            // indicator turns off.
            board.ShowLeague();
            Assert.Equal("0", Text(Rows(board, board.PlayerBarPanel).Single(), "PositionText"));
            Assert.False(board.LoadingIndicator.activeSelf);
            Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);

            // Once reachable, the same call enters the player into the league board.
            board.ShowLeague();
            Assert.Equal("Me", Text(Rows(board, board.PlayerBarPanel).Single(), "UserName"));
            // The server board whose key ends in ":rank1" now holds only the player.
            Assert.Equal(new[] { Me }, StubServers.Listboards.Single(b => b.Key.EndsWith(":rank1")).Value);
            // The title reads "League: #1" for the first league.
            Assert.Equal("League: #1", board.LeagueNumberTitle.GetComponent<Text>().text);

            // Leading the league with gear of a higher group moves the player up a league.
            ItemsShopViewer.SelectedArmorGroup = ItemsShopViewer.SelectedWeaponGroup = 2;
            // The player leads league 1 while using group 2 gear.
            board.ShowLeague();
            // The move up leaves exactly one pinned row, not one per league.
            Assert.Single(Rows(board, board.PlayerBarPanel));
            // The league the player is now in is stored in GlobalStats.LeagueLeaderboardRank.
            Assert.Equal(2, GlobalStats.LeagueLeaderboardRank);
            Assert.Equal(new[] { Me }, StubServers.Listboards.Single(b => b.Key.EndsWith(":rank2")).Value);
            // The title follows the new league.
            Assert.Equal("League: #2", board.LeagueNumberTitle.GetComponent<Text>().text);
        }

        // ---- O2 survival competition ----

        static string Rival(string name, int rate, int battles, bool joined = true) =>
            Profile(name, rate, ",\"InCompetition\":" + (joined ? "true" : "false") + ",\"CompetitionButtle\":" + battles);

        [Fact]
        public void SurvivalIsJoinedAndShowsRivalsHealsForGoldAndResetsDaily()
        {
            // Rival builds profiles with InCompetition and a battle count. Ann has 5, Bob 12, Cid
            // 20, and Dan has not joined.
            LogIn(Profile("Me", 1500));
            StubServers.SetProfile("ann", Rival("Ann", 1700, 5));
            StubServers.SetProfile("bob", Rival("Bob", 1600, 12));
            StubServers.SetProfile("cid", Rival("Cid", 1550, 20));
            StubServers.SetProfile("dan", Rival("Dan", 1400, 9, false));
            // The server clock is set to 22:00, two hours before the day ends. Adding 3 hours
            // below moves it to 01:00 the next day.
            AppTime.serverTime = new DateTime(2026, 5, 10, 22, 0, 0);
            // 120 gold pays for the 50-gold heal but leaves too little for the 100-gold restart.
            Menu(gold: 120);
            var survival = Competition();
            // The screen's daily reset saves "not joined"; joining before that save lands could be overwritten by it.
            Until(() => StubServers.Profiles[Me].Contains("\"InCompetition\""));
            // PanelForSpawn is the track that holds one bar per runner.
            var track = Field<Transform>(survival, "PanelForSpawn");

            // A player who has not joined gets the invite panel.
            survival.OnCompetitionButtonClick();
            Assert.True(Field(survival, "InvitePanel").activeSelf);
            // Joining sets InCompetition and shows the battle button.
            survival.StartCompetition();
            Assert.True(CompetitionStats.InCompetition);
            Assert.True(Field(survival, "StartBattleButton").activeSelf);
            Until(() => !Field(survival, "LoadingIndicator").activeSelf);
            // The player's bar, then rivals still running (Cid has finished, Dan has not joined), most battles first.
            var bars = Enumerable.Range(0, track.childCount).Select(track.GetChild).Where(t => t.gameObject.activeSelf).ToArray();
            Assert.Equal(new[] { "Me", "Bob", "Ann" }, bars.Select(b => b.GetChild(0).GetComponent<Text>().text));
            // Bars move 80 units per battle: 0 battles is x 0, Ann's 5 is 400 and Bob's 12 is 960.
            Assert.Equal(new[] { 0f, 960f, 400f }, bars.Select(b => Mathf.Round(b.GetComponent<RectTransform>().anchoredPosition.x)));
            // The player's bar shows "#4" in its fourth child.
            Assert.Equal("#4", bars[0].GetChild(3).GetComponent<Text>().text);

            // Opens the window that lists every competitor.
            survival.OnAllProfileButtonClick();
            var leaders = Field<Transform>(survival, "MainPanel").GetComponentsInChildren<UserLeaderBar>();
            // One frame runs before the texts are read. The UserLeaderBar components were
            // collected before it.
            Engine.Step(0.02f);
            // Each entry joins its place and name (children 0 and 1) with the battle count under
            // child 4. The order is Bob 12, Ann 5, then the player at 0.
            Assert.Equal(new[] { "1 Bob 12", "2 Ann 5", "3 Me 0" }, leaders.Select(l =>
                string.Join(" ", new[] { 0, 1 }.Select(i => l.transform.GetChild(i).GetComponent<Text>().text)) + " " + l.transform.GetChild(4).GetComponentInChildren<Text>().text));

            // A lost battle leaves no hp: heal for 50 gold, then a restart for 100 is refused with 70 left.
            CompetitionStats.CompetitionBotHp = 0;
            // With no hp left, the competition button opens NoMoreHpPanel.
            survival.OnCompetitionButtonClick();
            Assert.True(Field(survival, "NoMoreHpPanel").activeSelf);
            // The heal costs 50 gold (120 - 50 = 70), clears the stored hp data and shows the
            // battle button again.
            survival.HealHp();
            Assert.Equal(70, GlobalStats.Instance.Gold);
            Assert.False(CompetitionStats.CompetitionHasHpData);
            Assert.True(Field(survival, "StartBattleButton").activeSelf);
            // A restart costs 100. With 70 gold it is refused, nothing is charged and the menu
            // switches to the Inapp state.
            survival.RestartCompetition();
            Assert.Equal(70, GlobalStats.Instance.Gold);
            Assert.Equal(MainMenuState.Inapp, MainMenuController.CurrentState);

            // Fighting turns on competition mode, and a battle scene loads after one step.
            survival.OnFightButtonClick();
            Assert.True(CompetitionController.IsCompetitionEnabled);
            Engine.Step(0.02f);
            Assert.Matches("^game[234]$", LoadedScenes.Single());

            // Back in the menu on the next server day, the competition has been reset.
            AppTime.serverTime = AppTime.serverTime.AddHours(3);
            // Opening the menu and competition screen again at 01:00 runs the daily reset.
            Menu();
            Competition();
            // The reset clears InCompetition.
            Assert.False(CompetitionStats.InCompetition);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void SurvivalFetchesEachLeaderboardPlayerOnce()
        {
            // The 49 players rated 3000 down to 2952 fill ranks 1 to 49 above Zed. The player at
            // 1000 comes after Zed.
            LogIn(Profile("Me", 1000));
            for (int i = 0; i < 49; i++) StubServers.SetProfile("u" + i, Profile("U" + i, 3000 - i));
            // Zed is 50th on the main board: the last of the first page of 50.
            StubServers.SetProfile("zed", Rival("Zed", 2000, 7));
            Menu();
            var survival = Competition();
            // Waits for the screen's saved "not joined" state, as in the test above, before
            // joining.
            Until(() => StubServers.Profiles[Me].Contains("\"InCompetition\""));
            survival.StartCompetition();
            Until(() => !Field(survival, "LoadingIndicator").activeSelf);
            var track = Field<Transform>(survival, "PanelForSpawn");
            // Two bars are active: the player and Zed, the only joined rival on the page.
            Assert.Equal(2, Enumerable.Range(0, track.childCount).Count(i => track.GetChild(i).gameObject.activeSelf));
            survival.OnAllProfileButtonClick();
            // The all-competitors window lists the same two.
            Assert.Equal(2, Field<Transform>(survival, "MainPanel").childCount);
            // Opened again, the window still lists each of them once.
            survival.OnAllProfileButtonClick();
            Engine.Step(0.02f);
            // Still two children after a second opening and a frame: entries are not appended
            // again.
            Assert.Equal(2, Field<Transform>(survival, "MainPanel").childCount);
        }

        [Fact]
        public void SurvivalOutOfReachEndsLoadingWithThePlayerAlone()
        {
            LogIn(Profile("Me", 1000));
            Menu();
            var survival = Competition();
            // Unreachable before the start, so no rivals can be fetched.
            Application.SetInternetReachability(NetworkReachability.NotReachable);
            survival.StartCompetition();
            Until(() => !Field(survival, "LoadingIndicator").activeSelf);
            var track = Field<Transform>(survival, "PanelForSpawn");
            // Only the player's own bar is active once loading ends.
            Assert.Equal(1, Enumerable.Range(0, track.childCount).Count(i => track.GetChild(i).gameObject.activeSelf));
            // The all-leaders button is shown even without rivals.
            Assert.True(Field(survival, "AllLeadersButtons").activeSelf);
            Assert.Empty(Exceptions);
        }

        [Theory]
        [InlineData(20, false)]   // the maximum of battles reached: no more battles today
        [InlineData(21, true)]    // a stored count above the maximum reads as 0
        public void SurvivalOffersBattlesUpToTheMaximum(int battles, bool canFight)
        {
            LogIn(Profile("Me", 1000));
            Menu();
            var survival = Competition();
            // Sets the competition stats directly, without joining through the screen.
            CompetitionStats.InCompetition = true;
            CompetitionStats.CompetitionBattle = battles;
            survival.OnCompetitionButtonClick();
            // The battle button follows the stored count. 20 hides it; 21 reads as 0 and shows it.
            Assert.Equal(canFight, Field(survival, "StartBattleButton").activeSelf);
            // In neither case does the no-hp panel appear.
            Assert.False(Field(survival, "NoMoreHpPanel").activeSelf);
        }

        // ---- O3 tournaments ----

        [Fact]
        public void TournamentsOpenOneByOneAndStartABattle()
        {
            LogIn(Profile("Me", 1000));
            // Tournaments() builds the screen. Its AllTournaments holds one entry per tournament,
            // in order.
            var screen = Tournaments();
            var all = screen.AllTournaments;
            // Only the first tournament starts open, with its select panel shown.
            Assert.True(all[0].Opened && all[0].SelectPanel.activeSelf);
            Assert.True(all[1].LockImage.activeSelf && !all[1].SelectPanel.activeSelf);

            // Starting the locked second tournament loads nothing, even after a step.
            screen.StartTournament(1);
            Engine.Step(0.02f);
            Assert.Empty(LoadedScenes);
            screen.StartTournament(0);
            Assert.True(TournamentController.isTournament);
            // The selected tournament and stage are kept as the key "Tournament_rf2_stage1".
            Assert.Equal("Tournament_rf2_stage1", TournamentController.selected_tournament_for_game_prefs);
            // Index and stage are both 0 for the first stage of the first tournament.
            Assert.Equal((0, 0), (ProfileServicesDataHandler.GetInt("Tournament_index"), ProfileServicesDataHandler.GetInt("Tournament_stage")));
            Engine.Step(0.02f);
            Assert.Matches("^game[234]$", LoadedScenes.Single());

            // Back in the menu with the tenth stage won: the first is finished, the second opens.
            all[0].Current_Progress = 10;
            all = Tournaments().AllTournaments;
            // At 10 the first tournament shows its victory image and is no longer open.
            Assert.True(all[0].VictoryImage.activeSelf && !all[0].Opened);
            // The next tournament unlocks, while the third stays locked.
            Assert.True(all[1].Opened && all[1].SelectPanel.activeSelf && !all[1].LockImage.activeSelf);
            Assert.True(all[2].LockImage.activeSelf);
            // Finishing the first tournament completes the Rise_of_a_Pretender achievement.
            Assert.True(AchivData.Rise_of_a_Pretender.complate);
            Assert.Empty(Exceptions);
        }

        // ---- O4 career ----

        [Fact]
        public void CareerLevelSavesItsChoicesAndLoadsTheBattle()
        {
            // LoadLevel(3) saves the career choices and then loads a battle.
            Spawn<CareerController>().LoadLevel(3);
            Engine.Step(0.02f);
            // Career levels always load game2 here.
            Assert.Equal(new[] { "game2" }, LoadedScenes);
            Assert.True(PlayerPrefsHelper.GetBool("Career"));
            // Level 3, a first-start flag of 1, weapon 0 and SuperBot -10 are stored in
            // PlayerPrefs.
            Assert.Equal((3, 1, 0, -10), (PlayerPrefs.GetInt("SelectedLevel"), PlayerPrefs.GetInt("FirstStart"), PlayerPrefs.GetInt("SelectedWeapon"), PlayerPrefs.GetInt("SuperBot")));
        }

        // ---- O5 PvP lobby ----

        [Fact]
        public void PvpLobbyFindsOpponentsThenLoadsTheBattle()
        {
            // A fixed seed makes the random opponents and timings repeat on every run.
            UnityEngine.Random.InitState(5);
            // Offline mode takes the lobby path without a server connection.
            LoginToServer.GameMode = LoginToServer.GameModes.Offline;
            Menu();
            // Lobby(8) builds the PvP lobby screen used below.
            var lobby = Lobby(8);
            Engine.Step(0.02f);
            // The player's name is among the lobby's name texts.
            Assert.Contains("Me", lobby.name.Select(t => t.text));
            var find = lobby.RandomizePlayersWindow;
            // Reads the names shown in the search window at that moment.
            string[] Shown() => find.RandomUserName.Select(t => t.text).ToArray();

            // The search hides the top bar and shows the upper-case "searching" text.
            lobby.StartRandomGame();
            Assert.False(MenuController.Instance.TopBar.activeSelf);
            Assert.Equal(Localizator.GetString("searching").ToUpper(), find.StartButtleText.text);
            // After 0.55 s every shown name is drawn from FakePlayers.
            Engine.Run(0.55f);
            var first = Shown();
            Assert.All(first, n => Assert.Contains(n, lobby.FakePlayers.Select(p => p.Name)));
            Engine.Run(0.3f);
            // 0.3 s later the names have changed: the shuffle is still running.
            Assert.NotEqual(first, Shown());

            // Waits until the ready button takes the ready sprite.
            Until(() => find.StartButtleReadyButton.sprite == find.GameReadySprite);
            // With seed 5, ready comes between 3 and 6.1 seconds after the start.
            Assert.True(Time.time >= 3f && Time.time < 6.1f);
            Assert.Equal(Localizator.GetString("ready").ToUpper(), find.StartButtleText.text);
            Engine.Run(0.15f);      // the shuffle ends after its next fill
            var opponents = Shown();
            // The chosen opponents stay fixed for the next 0.75 s.
            Engine.Run(0.75f);
            Assert.Equal(opponents, Shown());
            Assert.False(lobby.LoadBattleWindow.activeSelf);

            // 1.1 s after ready (0.15 + 0.75 + 0.2), the battle loading window opens.
            Engine.Run(0.2f);
            Assert.True(lobby.LoadBattleWindow.activeSelf);
            // The loading window names the same opponents, in the same order.
            Assert.Equal(opponents, lobby.LoadBattleScript.EnemyName.Select(t => t.text));
            Assert.Equal("Me", lobby.LoadBattleScript.PlayerName.text);
            // EnemysLevel2 stores the level of the third opponent (index 2), taken from its
            // FakePlayers entry.
            Assert.Equal(lobby.FakePlayers.First(p => p.Name == opponents[2]).Level, PlayerPrefs.GetInt("EnemysLevel2"));
            // No scene loads until between 2.4 and 2.6 s after the window opens.
            Engine.Run(2.4f);
            Assert.Empty(LoadedScenes);
            Engine.Run(0.2f);
            Assert.Equal(new[] { "game2" }, LoadedScenes);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void ConnectedPvpLobbyLoadsTheOpponentsItShowed()
        {
            UnityEngine.Random.InitState(5);
            // The connected mode takes the lobby's other path.
            LoginToServer.GameMode = LoginToServer.GameModes.Online;
            Menu();
            var lobby = Lobby(8);
            Engine.Step(0.02f);
            lobby.StartRandomGame();
            // 1.1 s after the search starts, the window shows names from FakePlayers.
            Engine.Run(1.1f);
            var shown = lobby.RandomizePlayersWindow.RandomUserName.Select(t => t.text).ToArray();
            Assert.All(shown, n => Assert.Contains(n, lobby.FakePlayers.Select(p => p.Name)));
            // The battle window names the same opponents the search showed.
            Assert.Equal(shown, lobby.LoadBattleScript.EnemyName.Select(t => t.text));
            Assert.Empty(Exceptions);
        }

        // ---- O6 achievements ----

        [Fact]
        public void AchievementUnlockedInBattleIsSavedAndItsPopUpPaysGold()
        {
            LogIn(Profile("Me", 1000));
            // Starting at 5 gold, the 10-gold reward brings the total to 15.
            Menu(gold: 5);
            // Enemys is set before the robot is built.
            GlobalStats.Instance.Enemys = 0;
            var anim = Ui("PopUp").AddComponent<Animator>();
            // Spawn fills AchivReward's fields by name with the pop-up's icon, texts and animator.
            var popUp = Spawn<AchivReward>(("AchivSprite", Ui<Image>("Icon")), ("AchivTitle", Ui<Text>("Title")), ("RewardText", Ui<Text>("Reward")), ("Anim", anim));
            var victim = AchivData.achievement_the_victim;

            // The judge smashes the player's robot.
            var bot = Bot(Ui("Player"), BotFrontController.enBotType.Player, 0);
            // Destruction by the Judge with body hp at 0 unlocks achievement_the_victim.
            bot.AttackedBotType = BotFrontController.enBotType.Judge;
            bot.BotBodyHp = 0;
            // Reaching 15 gold shows the reward was paid once.
            Until(() => GlobalStats.Instance.Gold == 15);
            Assert.Equal(victim.id, popUp.AchivTitle.text);
            // The reward line is the localized "reward" text followed by ": 10".
            Assert.Equal(Localizator.GetString("reward") + ": 10", popUp.RewardText.text);
            // The pop-up's animator is set to show and not yet to hide.
            Assert.True(anim.GetBool("show") && !anim.GetBool("hide"));
            Assert.True(victim.complate);
            // The unlock is saved to the server profile under "Achiv_Progress" + id + "complate".
            Until(() => StubServers.Profiles[Me].Contains("\"Achiv_Progress" + victim.id + "complate\":true"));
            // About seven seconds later the pop-up is told to hide.
            Engine.Run(7.1f);
            Assert.True(anim.GetBool("hide"));

            // Once unlocked it is not reported or paid again.
            bot = Bot(Ui("Player"), BotFrontController.enBotType.Player, 0);
            bot.AttackedBotType = BotFrontController.enBotType.Judge;
            bot.BotBodyHp = 0;
            Engine.Run(1f);
            Assert.Equal(15, GlobalStats.Instance.Gold);

            // One broken box is one of the ten steps of "box breaker": no unlock, no gold.
            MainAchivController.AchivInterface.GetAchiv(AchivData.achievement_box_breaker, 1);
            Engine.Run(1f);
            Assert.Equal((15, false), (GlobalStats.Instance.Gold, AchivData.achievement_box_breaker.complate));
            // The message lists every exception if any occurred.
            Assert.True(Exceptions.Count == 0, string.Join("\n", Exceptions));
        }

        [Theory]
        [InlineData(typeof(EditorTestAchivs))]
        [InlineData(typeof(AmazonAchivs))]
        [InlineData(typeof(IosAchivs))]
        public void LocalAchievementBackEndsAddStepsToTheSavedProgress(Type backEnd)
        {
            LogIn(Profile("Me", 1000));
            // A fresh achievement with id "steps", 10 and 0 passed to its constructor.
            var achiv = new AchievementData("steps", 10, 0);
            var platform = (IAchivContol)Activator.CreateInstance(backEnd);
            // Each call adds its steps, so 3 then 4 gives a total of 7.
            platform.GetAchiv(achiv, 3);
            platform.GetAchiv(achiv, 4);
            Assert.Equal(7, achiv.current_progress);
            // The total is kept in PlayerPrefs under "Achiv_Progress" + id.
            Assert.Equal(7, PlayerPrefs.GetInt("Achiv_Progresssteps"));
        }

        /// <summary>A platform that describes every achievement, in its own order, with 64x64 icons.</summary>
        class AchievementList : UnityEngine.SocialPlatforms.Local, UnityEngine.SocialPlatforms.ISocialPlatform
        {
            /// <summary>
            /// Describes one achievement. Its title is "Title of " plus the id, and its image is a
            /// blank 64x64 texture.
            /// </summary>
            class Description : UnityEngine.SocialPlatforms.IAchievementDescription
            {
                public string id { get; set; }
                public string title => "Title of " + id;
                public Texture2D image { get; } = new Texture2D(64, 64);
            }

            /// <summary>
            /// Returns the descriptions in the order c, b, a, so a lookup must match by id and not
            /// by position.
            /// </summary>
            void UnityEngine.SocialPlatforms.ISocialPlatform.LoadAchievementDescriptions(Action<UnityEngine.SocialPlatforms.IAchievementDescription[]> callback) =>
                callback(new[] { "c", "b", "a" }.Select(id => (UnityEngine.SocialPlatforms.IAchievementDescription)new Description { id = id }).ToArray());
        }

        [Fact]
        public void IosAchievementReachedByItsStepsIsReportedAndShowsItsPopUp()
        {
            LogIn(Profile("Me", 1000));
            // All Social calls in this test go to AchievementList.
            Social.Active = new AchievementList();
            // "a" was finished before; the back end loads the platform's achievements once per run.
            Social.ReportProgress("a", 100, null);
            // Clears IosAchivs' private static loaded flag, so this run loads the platform's
            // descriptions again.
            typeof(IosAchivs).GetField("loaded", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
            var popUp = Spawn<AchivReward>(("AchivSprite", Ui<Image>("Icon")), ("AchivTitle", Ui<Text>("Title")), ("RewardText", Ui<Text>("Reward")), ("Anim", Ui("PopUp").AddComponent<Animator>()));
            var ios = new IosAchivs();
            var achiv = new AchievementData("b", 10, 0);

            // 4 and then 6 steps reach the 10 needed, so the second call completes "b".
            ios.GetAchiv(achiv, 4);
            ios.GetAchiv(achiv, 6);
            Assert.True(achiv.complate);
            // The pop-up's title comes from the platform's description of "b".
            Assert.Equal("Title of b", popUp.AchivTitle.text);
            // The pop-up sprite is built from the whole 64x64 description image.
            Assert.Equal((64f, 64f), (popUp.AchivSprite.sprite.rect.width, popUp.AchivSprite.sprite.rect.height));
            // Makes Google Play the active social platform again, replacing this test's platform.
            GooglePlayGames.PlayGamesPlatform.Activate();
        }

        [Fact]
        public void AchievementAndLeaderboardButtonsOpenThePlatformWindows()
        {
            // Marks the social layer as initialised, so the windows can open.
            SocialManager.SocialInited = true;
            GooglePlayGames.PlayGamesPlatform.Activate();
            // A sound player with an empty clip list exists before the buttons are spawned.
            Spawn<MySoundPlayer>(("sounds", new System.Collections.Generic.List<AudioClip>()));
            // The button controller stays active with Google Play active.
            var buttons = Spawn<AchivLeaderboardButtonController>();
            Assert.True(buttons.gameObject.activeSelf);

            buttons.ShowAchivWindow();
            buttons.ShowLeaderBoardWindow();
            AchivController.ShowAchivWindow();
            // Each button, and the static AchivController call, logs its own analytics event with
            // empty data.
            Assert.Equal(new[] { "[Analytics] button_achiv {}", "[Analytics] button_leaderboard {}", "[Analytics] button_achiv {}" }, Logs.Where(l => l.StartsWith("[Analytics]")));
            // Both achievement calls open the platform's achievement UI. The single leaderboard
            // call opens its UI once.
            Assert.Equal(2, Logs.Count(l => l.StartsWith("Social: achievements UI")));
            Assert.Single(Logs, l => l.StartsWith("Social: leaderboard UI"));
        }

        [Fact]
        public void OldAchievementsMenuMarksCompletedOnesAndShowsDescriptions()
        {
            // Entry 2 is given progress 10 and entry 3 is given 9.
            PlayerPrefs.SetInt("achivNumber2", 10);
            PlayerPrefs.SetInt("achivNumber3", 9);
            // The icons are loaded from Resources "Achivs/0" to "Achivs/5". Completed ones are
            // tinted green, the rest gray.
            var menu = Spawn<AchivMenuControlller>(("AchivComplate", (Color32)Color.green), ("AchivNeeded", (Color32)Color.gray),
                ("AllChivs", Enumerable.Range(0, 6).Select(i => Ui<Image>("Achiv" + i).Set("m_Sprite", Resources.Load<Sprite>("Achivs/" + i))).ToArray()),
                ("AchivDiscriptionWindow", Ui("Description")), ("MainAchivWindow", Ui("Main")), ("AchivDiscriptionImage", Ui<Image>("Image")),
                ("Discription", Ui<Text>("Text")), ("WindowTitle", Ui<Text>("Title")));
            Engine.Step(0.02f);
            // Only entry 2, at 10, is marked complete; entry 3, at 9, is not.
            Assert.Equal(new[] { false, false, true, false, false, false }, menu.AllChivs.Select(a => a.color == Color.green));

            // Opening a description hides the main window and shows the localized text under key
            // "2" with that icon.
            menu.ShowAchivDiscription(2);
            Assert.True(menu.AchivDiscriptionWindow.activeSelf && !menu.MainAchivWindow.activeSelf);
            Assert.Equal((Localizator.GetString("2"), menu.AllChivs[2].sprite), (menu.Discription.text, menu.AchivDiscriptionImage.sprite));
            // Back reverses the swap and sets the title to "Achievements".
            menu.Back();
            Assert.True(!menu.AchivDiscriptionWindow.activeSelf && menu.MainAchivWindow.activeSelf);
            Assert.Equal("Achievements", menu.WindowTitle.text);
        }

        // ---- O7 platform leaderboards ----

        /// <summary>A social platform that keeps the scores posted to it.</summary>
        class ScoreBoard : UnityEngine.SocialPlatforms.Local, UnityEngine.SocialPlatforms.ISocialPlatform
        {
            /// <summary>
            /// Every score posted, as board and score, in arrival order.
            /// </summary>
            public readonly System.Collections.Generic.List<(string board, long score)> Posted = new System.Collections.Generic.List<(string, long)>();
            /// <summary>
            /// Records the score and never invokes the callback.
            /// </summary>
            void UnityEngine.SocialPlatforms.ISocialPlatform.ReportScore(long score, string board, Action<bool> callback) => Posted.Add((board, score));
        }

        [Fact]
        public void PlatformLeaderboardsPostRunningTotalsWithinTheAntiCheatLimits()
        {
            Menu();
            var stats = GlobalStats.Instance;
            var platform = new ScoreBoard();
            Social.Active = platform;
            // Clears both anti-cheat times, so the first gold score is not held back.
            BuggersCheckUp.LastTime = BuggersCheckUp.NextTime = default;
            // The board ids the game posts to; the asserts compare against them.
            const string gold = "YOUR_GOLD_LEADERBOARD_ID", silver = "YOUR_SILVER_LEADERBOARD_ID", wins = "YOUR_WINS_LEADERBOARD_ID";

            // Each win posts the running win count, first 1 and then 2.
            stats.SetWin();
            stats.SetWin();
            stats.GetGold(100);
            // A second gold score within 6 seconds is refused, and so is more than the largest gold pack.
            stats.GetGold(50);
            // Clearing NextTime lifts the time limit, so 1001 is refused for its size alone.
            BuggersCheckUp.NextTime = default;
            stats.GetGold(1001);
            stats.GetSilver(30);
            // Money spent is no score.
            stats.GetGold(-20);
            stats.GetSilver(-5);
            // Each refused gold amount (50 and 1001) posts the unchanged total of 100 again.
            // Silver posts its total of 30.
            Assert.Equal(new[] { (wins, 1L), (wins, 2L), (gold, 100L), (gold, 100L), (gold, 100L), (silver, 30L) }, platform.Posted);
            // The gold total is also kept in PlayerPrefs under the gold board id.
            Assert.Equal(100, PlayerPrefs.GetInt(gold));
            GooglePlayGames.PlayGamesPlatform.Activate();
        }

        // ---- O8 debug menu and balance test ----

        [Fact]
        public void DebugMenuSetsUpTheBalanceTestWhichCountsWinsLossesAndTimeOuts()
        {
            // selectedBot 5 becomes the main robot of the balance test.
            LogIn(Profile("Me", 1000, ",\"selectedBot\":5"));
            var debug = Spawn<DebugController>(("BattleInputField", Ui<InputField>("Battles")), ("SecondsInputField", Ui<InputField>("Seconds")));
            debug.BattleInputField.text = "3";
            // The battle count 3 is read from the input field.
            debug.SetBattles();
            debug.SecondsInputField.text = "4";
            debug.SetTime();
            debug.SecondsInputField.text = "four";
            // "four" does not parse, so the limit stays at 4 seconds.
            debug.SetTime();
            // AutoTest loads the battleAutoTest scene after a step.
            debug.AutoTest();
            Engine.Step(0.02f);
            Assert.Equal(new[] { "battleAutoTest" }, LoadedScenes);
            Assert.Equal((3, 4), (AutoTestSettings.TotalBattles, AutoTestSettings.TotalSeconds));

            // The test scene: every robot's prefab, the player stats (the bots' AI counts them in) and the result texts.
            for (int id = 0; id < 30; id++) Bot(Resources.Load<GameObject>("Prefabs/Bots/" + id), BotFrontController.enBotType.Enemy, id);
            // Spawns GlobalStats with the avatar list and Enemys set to 2.
            Spawn<GlobalStats>(("AllAvatars", Avatars())).Enemys = 2;
            Spawn<BotsCollections>();
            // Seed 3 fixes the random choice of opponent.
            UnityEngine.Random.InitState(3);
            var texts = new[] { "BattlesNum", "Wins", "Looses", "AvgTime", "BattlesOverTimer", "Done" }.Select(n => (n, (object)Ui<Text>(n))).ToList();
            ((Text)texts[5].Item2).enabled = false;
            // TestStatistic gets its result texts, the two spawn points and the menu button by
            // field name.
            var test = Spawn<TestStatistic>(texts.Concat(new[] { ("MainBotPosition", (object)Ui("Main").transform),
                ("OpponentBotPosition", Ui("Opponent").transform), ("MenuButton", Ui<Button>("Menu")) }).ToArray());
            // Shown reads a result text. Fighter returns the robot held in a TestStatistic field.
            string Shown(string field) => Field<Text>(test, field).text;
            BotFrontController Fighter(string field) => Field<GameObject>(test, field).GetComponent<BotFrontController>();

            // The balance test runs at ten times normal speed.
            Assert.Equal(10f, Time.timeScale);
            // The main robot is id 5 with mass 940 and forward speed 9.5.
            Assert.Equal((5, 940f, 9.5f), (Fighter("MainBot").BotId, Fighter("MainBot").GetComponent<Rigidbody>().mass,
                Fighter("MainBot").GetComponent<RigidbodyFirstPersonController>().movementSettings.ForwardSpeed));
            var opponent = Fighter("OpponentBot");
            // The opponent is any robot other than the main one.
            Assert.NotEqual(5, opponent.BotId);
            // The opponent's mass comes from the Weight in BalanceJsonParser's stats for its id.
            Assert.Equal(BalanceJsonParser.RobotsStats[opponent.BotId].Weight, opponent.GetComponent<Rigidbody>().mass);

            // Destroying the opponent counts a win and updates the texts at once.
            opponent.BotBodyHp = 0;
            Assert.Equal(("Battle № 1", "Wins 1"), (Shown("BattlesNum"), Shown("Wins")));
            Engine.Run(0.25f);
            // A loss ends battle 2. The average time shown is then 1.00.
            Fighter("MainBot").BotBodyHp = 0;
            Assert.Equal(("Battle № 2", "Looses 1", "Average battle time 1.00"), (Shown("BattlesNum"), Shown("Looses"), Shown("AvgTime")));
            Engine.Run(0.36f);
            // After 0.36 the third battle has not yet passed the timer.
            Assert.Equal("Battles over timer 0", Shown("BattlesOverTimer"));
            Engine.Run(0.06f);
            // By 0.42 in total it has, so it counts as over the timer. The average is now 2.00.
            Assert.Equal(("Battle № 3", "Battles over timer 1", "Average battle time 2.00"), (Shown("BattlesNum"), Shown("BattlesOverTimer"), Shown("AvgTime")));
            // After the third of 3 battles the Done text is enabled.
            Assert.True(Field<Text>(test, "Done").enabled);
            Engine.Run(1f);
            // No fourth battle starts after the set count.
            Assert.Equal("Battle № 3", Shown("BattlesNum"));

            // The menu button loads the "menu" scene after a step.
            Field<Button>(test, "MenuButton").onClick.Invoke();
            Engine.Step(0.02f);
            Assert.Equal("menu", LoadedScenes.Last());
            Assert.Empty(Exceptions);
        }
    }
}
