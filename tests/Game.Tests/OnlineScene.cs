/*
 * Builds, in test code, the scene objects the online screens expect: bare UI GameObjects with a
 * RectTransform, Resources prefabs fitted with child components, and controllers spawned with
 * their fields given as (name, value) pairs. LogIn resets the stub servers, stores this device's
 * profile in them, clears the static friend caches and spawns the profile manager, so tests that
 * talk to the service call it before building a screen. The screen builders (Menu, Leaderboard,
 * Competition, Tournaments, Lobby, GarageView) are composed from Ui and Spawn. Rows, Text, Button
 * and Field read the built objects back through their private fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ProfileServises;
using RfLeaderBoard;
using Servers;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    /// <summary>The objects the online screens' scenes hold, and the profile service they talk to.</summary>
    public abstract class OnlineScene : GameTest
    {
        /// <summary>
        /// The device id serves as this player's id: LogIn stores the profile under it and waits
        /// until the client's MyId equals it.
        /// </summary>
        protected static string Me => SystemInfo.deviceUniqueIdentifier;

        /// <summary>A profile as the service stores it (names Base64, as ProfileServicesDataHandler writes strings).</summary>
        protected static string Profile(string name, int rate, string more = "") =>
            "{\"PlayerName\":\"" + B64(name) + "\",\"PlayerRateMobile\":" + rate + ",\"avatarNumber\":1" + more + "}";

        /// <summary>The start-up scene's profile manager logs this device in; the service already holds its profile.</summary>
        protected static void LogIn(string playerProfile)
        {
            // Start comes before Reset, and Reset before SetProfile, so the service holds only the
            // profile given here and nothing from an earlier test.
            StubServers.Start();
            StubServers.Reset();
            StubServers.SetProfile(Me, playerProfile);
            // The shared JSON data is swapped for an empty object so values parsed in an earlier
            // test don't carry over.
            ProfileServicesDataHandler.JSONData = new AMUtils.JSONObject();
            // The friend list is cached for the life of the process; a new player starts without one.
            typeof(PlayerFriends).GetField("cashFriendId", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            // The cached id is cleared to null, while allFriends gets a fresh empty UserFriends
            // rather than null.
            typeof(PlayerFriends).GetField("allFriends", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new UserFriends());
            // Spawning the manager starts the login; the next condition passes only once the
            // client reports this device's id.
            Spawn<ProfileServicesManager>();
            Until(() => ProfileServicesClient.MyId == Me);
            // Start-up also signs in to Play Games, which becomes the social platform.
            GooglePlayGames.PlayGamesPlatform.Activate();
        }

        /// <summary>
        /// The RectTransform makes the object a UI element. SetParent with false keeps its local
        /// position, rotation and scale under the new parent; with no parent the object stays at
        /// the scene root.
        /// </summary>
        protected static GameObject Ui(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>();
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// Returns the added component, not the object; callers reach the object through
        /// .gameObject, as Leaderboard does for LeagueNumberTitle.
        /// </summary>
        protected static T Ui<T>(string name, Transform parent = null) where T : Component => Ui(name, parent).AddComponent<T>();

        /// <summary>The main menu's state machine, player stats and avatar set.</summary>
        protected static void Menu(int gold = 0)
        {
            // The name is stored in Base64, as in Profile, and both prefs are set before any
            // controller is spawned.
            PlayerPrefs.SetString("PlayerName", B64("Me"));
            PlayerPrefs.SetInt("GoldMoney", gold);
            Spawn<MainMenuController>();
            Spawn<GlobalStats>(("AllAvatars", Avatars()));
            // The object is made inactive before AddComponent, so FirstPlayerSettings' Awake does
            // not run yet; Instance and its avatar data are assigned by hand instead.
            var settings = new GameObject("FirstPlayerSettings");
            settings.SetActive(false);
            FirstPlayerSettings.Instance = settings.AddComponent<FirstPlayerSettings>();
            FirstPlayerSettings.Instance.AvatarsData = ScriptableObject.CreateInstance<PlayerAvatars>();
            FirstPlayerSettings.Instance.AvatarsData.AllAvatars = Avatars();
        }

        /// <summary>
        /// Three sprites from the "Avatars/" folder, through StartupScene.Sprites.
        /// </summary>
        protected static Sprite[] Avatars() => StartupScene.Sprites("Avatars/", 3);

        /// <summary>
        /// Fills the UserBar's fields by name with children of the bar: three buttons, four plain
        /// objects, two images and four texts.
        /// </summary>
        protected static GameObject UserBarPrefab()
        {
            var bar = Resources.Load<GameObject>("Online/UserBar");
            bar.AddComponent<Image>();
            var row = bar.AddComponent<UserBar>();
            foreach (var f in new[] { "fightButton", "addToFriendsButton", "profileButton" }) row.Set(f, Ui<Button>(f, bar.transform));
            foreach (var f in new[] { "InfoLoadingIndicator", "FightLoadingIndicator", "AvatarObj", "VipBundle" }) row.Set(f, Ui(f, bar.transform));
            foreach (var f in new[] { "AvatarImage", "PositionDifferenceImage" }) row.Set(f, Ui<Image>(f, bar.transform));
            foreach (var f in new[] { "UserName", "PositionText", "RaitingText", "FightText" }) row.Set(f, Ui<Text>(f, bar.transform));
            return bar;
        }

        /// <summary>
        /// Each of the three tab fields is an Image with a "Label" Text child; the remaining fields
        /// are single UI objects.
        /// </summary>
        protected static LeaderboardController Leaderboard()
        {
            var fields = new List<(string, object)>
            {
                ("PlayerBar", UserBarPrefab()), ("MainPanel", Ui("MainPanel").transform), ("LoadingIndicator", Ui("Loading")),
                ("VerticalScrollBar", Ui<Scrollbar>("Scroll")), ("PlayerBarPanel", Ui("PlayerBarPanel").GetComponent<RectTransform>()),
                ("LeagueNumberTitle", Ui<Text>("League").gameObject),
            };
            foreach (var tab in new[] { "MainLeaderboardButton", "FriendsLeaderboardButton", "LeagueLeaderboardButton" })
            {
                var image = Ui<Image>(tab);
                Ui<Text>("Label", image.transform);
                fields.Add((tab, image));
            }
            var board = Spawn<LeaderboardController>(fields.ToArray());
            // The scrollbar is wired in code here, so changing its value calls
            // OnScrollBarValueChange on the board.
            board.VerticalScrollBar.onValueChanged.AddListener(_ => board.OnScrollBarValueChange());
            return board;
        }

        /// <summary>The rows of a panel once the list is built and each row has its profile (or has been dropped).</summary>
        protected static UserBar[] Rows(ListCreator board, Transform panel = null)
        {
            // With no panel given, the board's MainPanel is used.
            panel = panel ?? board.MainPanel;
            // The condition needs readyForCreate to be set and every UserBar under the panel,
            // inactive ones included, to have its InfoLoadingIndicator hidden. With no rows, All
            // is true, so an empty panel passes as soon as readyForCreate is set.
            Until(() => Field<bool>(board, "readyForCreate") && panel.GetComponentsInChildren<UserBar>(true).All(r => !Field<GameObject>(r, "InfoLoadingIndicator").activeSelf));
            // The rows are queried again after the wait, so rows added or removed meanwhile are
            // reflected.
            return panel.GetComponentsInChildren<UserBar>(true);
        }

        protected static string Text(Component row, string field) => Field<Text>(row, field).text;

        protected static Button Button(Component row, string field) => Field<Button>(row, field);

        /// <summary>The survival screen: the track with reward marks, player/rival bars, panels and the leaders window.</summary>
        protected static CompetitionController Competition()
        {
            // The children are added in the order Name, Avatar, Hp, Rank, so in a prefab with no
            // children of its own GetChild(3) is Rank, whose Text is disabled.
            var player = Resources.Load<GameObject>("Online/GUIPlayer");
            player.AddComponent<RectTransform>();
            foreach (var name in new[] { "Name", "Avatar", "Hp", "Rank" })
                if (name == "Avatar") Ui<Image>(name, player.transform); else Ui<Text>(name, player.transform);
            player.transform.GetChild(3).GetComponent<Text>().enabled = false;
            // The enemy bar is a Button with Name and Avatar children; the leader bar holds
            // Position, Name, AddFriend, a Profile button with an Avatar image, and a Battles
            // object with a text.
            var enemy = Resources.Load<GameObject>("Online/GUIEnemy");
            enemy.AddComponent<RectTransform>();
            enemy.AddComponent<Button>();
            Ui<Text>("Name", enemy.transform);
            Ui<Image>("Avatar", enemy.transform);
            var leader = Resources.Load<GameObject>("Online/UserLeaderBar");
            leader.AddComponent<Image>();
            leader.AddComponent<UserLeaderBar>();
            Ui<Text>("Position", leader.transform);
            Ui<Text>("Name", leader.transform);
            Ui<Button>("AddFriend", leader.transform);
            Ui<Image>("Avatar", Ui<Button>("Profile", leader.transform).transform);
            Ui<Text>("Battles", Ui("Battles", leader.transform).transform);

            // RewardUI is a private nested type, so it is created by reflection, with true
            // allowing a non-public constructor. Array.CreateInstance yields an array typed with
            // RewardUI rather than object[], so the RewardsUI field can take it; it holds one
            // entry.
            var rewardUi = typeof(CompetitionController).GetNestedType("RewardUI", BindingFlags.NonPublic);
            var reward = Activator.CreateInstance(rewardUi, true);
            rewardUi.GetField("text").SetValue(reward, Ui<Text>("Reward"));
            rewardUi.GetField("image").SetValue(reward, Ui<Image>("RewardIcon"));
            var rewards = Array.CreateInstance(rewardUi, 1);
            rewards.SetValue(reward, 0);
            var avatars = ScriptableObject.CreateInstance<PlayerAvatars>();
            avatars.AllAvatars = Avatars();
            // There are four reward marks and two reward sprites (the first two avatars); the
            // leader bar goes in as the row template, with "Leaders" as its panel.
            return Spawn<CompetitionController>(
                ("RewardTransforms", Enumerable.Range(0, 4).Select(i => Ui("Reward" + i).GetComponent<RectTransform>()).ToArray()),
                ("GUIPlayer", player), ("GUIEnemy", enemy), ("PanelForSpawn", Ui("Track").transform), ("InvitePanel", Ui("Invite")),
                ("InviteDiscription", Ui<Text>("Rules")), ("StartCompetitionPanel", Ui("Started")), ("LoadingIndicator", Ui("Loading")),
                ("Timer", Ui<Text>("Timer")), ("Avatars", avatars), ("StartBattleButton", Ui("StartBattle")), ("NoMoreHpPanel", Ui("NoHp")),
                ("RestartPriceText", Ui<Text>("RestartPrice")), ("HealPriceText", Ui<Text>("HealPrice")), ("RewardsUI", rewards),
                ("RewardSprites", Avatars().Take(2).ToArray()), ("PlayerBar", leader), ("MainPanel", Ui("Leaders").transform),
                ("AllLeadersWindow", Ui("LeadersWindow")), ("AllLeadersButtons", Ui("LeadersButtons")));
        }

        protected static TournamentController Tournaments()
        {
            // Range(1, 5) yields 1 to 5, giving tournaments rf2_stage1 to rf2_stage5, each with
            // its own set of UI objects.
            var list = Enumerable.Range(1, 5).Select(i => new TournamentController.TournamentSettings
            {
                Name = "rf2_stage" + i, MainImage = Ui<Image>("Image"), Vingette = Ui("Vingette"), TournamentNameText = Ui<Text>("Name"),
                ProgressText = Ui<Text>("Progress"), LockImage = Ui("Lock"), SelectPanel = Ui("Select"), ProgressSlider = Ui<Slider>("Slider"),
                FillDash = Ui<Image>("Dash"), VictoryImage = Ui("Victory"),
            }).ToList();
            return Spawn<TournamentController>(("AllTournaments", list));
        }

        protected static void TopBar()
        {
            // Same pattern as in Menu: the object stays inactive, and Instance and its TopBar are
            // set by hand.
            var menu = new GameObject("MenuController");
            menu.SetActive(false);
            MenuController.Instance = menu.AddComponent<MenuController>();
            MenuController.Instance.TopBar = Ui("TopBar");
        }

        /// <summary>The PvP lobby: a row per fake player, the matchmaking window and the battle loading window.</summary>
        protected static FakeMultiplayerController Lobby(int players)
        {
            // TopBar runs first, so MenuController.Instance exists before the lobby is spawned.
            TopBar();
            var rows = Enumerable.Range(0, players).Select(i => Ui<Image>("Row" + i)).ToArray();
            // InRows adds one child of type T to each row, in row order, so arrays built with it
            // line up by index. With players = 2, Name gives Row0/Name and Row1/Name.
            T[] InRows<T>(string name) where T : Component => rows.Select(r => Ui<T>(name, r.transform)).ToArray();
            var names = InRows<Text>("Name");
            var online = InRows<Text>("Online");
            // Every row's online label starts out as "Online".
            foreach (var t in online) t.text = "Online";
            var connection = Ui("Connection");
            var find = connection.AddComponent<RandomizeFindPlayers>();
            // The matchmaking window always gets three slots for names, levels, VIP marks and
            // avatars, whatever the number of players.
            find.RandomUserName = Enumerable.Range(0, 3).Select(i => Ui<Text>("Name")).ToArray();
            find.UserLevel = Enumerable.Range(0, 3).Select(i => Ui<Text>("Level")).ToArray();
            find.VipImage = Enumerable.Range(0, 3).Select(i => Ui("Vip")).ToArray();
            find.UsersUmages = Enumerable.Range(0, 3).Select(i => Ui<Image>("Avatar")).ToArray();
            find.LoadingSlider = Ui<Slider>("Slider");
            find.CurrentUserOnlineText = Ui<Text>("Online");
            find.StartButtleReadyButton = Ui<Image>("Ready");
            find.StartButtleText = Ui<Text>("ReadyText");
            find.GameReadySprite = Resources.Load<Sprite>("Online/Ready");
            find.GrayReadyButton = Resources.Load<Sprite>("Online/Gray");
            var loading = Ui("LoadBattle");
            // The battle loading window starts inactive.
            loading.SetActive(false);
            var load = loading.AddComponent<LoadBattleWindow>();
            load.EnemysAvatar = Enumerable.Range(0, 3).Select(i => Ui<Image>("Enemy")).ToArray();
            load.EnemyName = Enumerable.Range(0, 3).Select(i => Ui<Text>("Name")).ToArray();
            load.EnemyVipStatus = Enumerable.Range(0, 3).Select(i => Ui("Vip")).ToArray();
            load.PlayerAvatar = Ui<Image>("Player");
            load.PlayerName = Ui<Text>("PlayerName");
            load.PlayerVipStatus = Ui("PlayerVip");
            load.LoadSlider = Ui<Slider>("Slider");
            // One fake per row: players = 3 gives Robo0 to Robo2, with sprites Avatars/fake0 to
            // fake2.
            var fakes = Enumerable.Range(0, players).Select(i => new FakeMultiplayerController.PlayerSettings
                { Name = "Robo" + i, Avatar = Resources.Load<Sprite>("Avatars/fake" + i) }).ToList();
            // "name" and "AllNames" get the same array of texts.
            return Spawn<FakeMultiplayerController>(("name", names), ("level", InRows<Text>("Level")), ("PvpButtonImages", InRows<Image>("Pvp")),
                ("InfoBarImages", rows), ("AllNames", names), ("AllAvatars", InRows<Image>("Avatar")), ("OnlineStatus", online),
                ("VipStatus", rows.Select(r => Ui("Vip", r.transform)).ToArray()), ("ConnectionWindow", connection), ("FindGameScreen", Ui("Find")),
                ("LoadBattleWindow", loading), ("RandomizePlayersWindow", find), ("LoadBattleScript", load), ("FakePlayers", fakes),
                ("BotAvatar", Resources.Load<Sprite>("Online/BotAvatar")));
        }

        /// <summary>A robot as the battle scene holds it (damage smoke particles, fire, motor).</summary>
        protected static BotFrontController Bot(GameObject go, BotFrontController.enBotType type, int id)
        {
            // Three smoke objects, Online/Smoke0 to Smoke2, taken from their particle systems.
            var smoke = Enumerable.Range(0, 3).Select(i => Resources.Load<ParticleSystem>("Online/Smoke" + i).gameObject).ToArray();
            // The robot is deactivated while its components are added and BotType, BotId and
            // BodyParticles are set. Its Awake therefore runs on reactivation, with those fields
            // already in place.
            go.SetActive(false);
            go.AddComponent<Rigidbody>();
            go.AddComponent<RigidbodyFirstPersonController>();
            var bot = go.AddComponent<BotFrontController>().Set("BotType", type).Set("BotId", id).Set("BodyParticles", smoke);
            go.SetActive(true);
            return bot;
        }

        /// <summary>
        /// Shorthand for reading a GameObject-typed private field.
        /// </summary>
        protected static GameObject Field(Component c, string field) => Field<GameObject>(c, field);

        /// <summary>
        /// The garage view's nine fields are each given a fresh UI object: five texts or images and
        /// four plain objects.
        /// </summary>
        protected static UserGarageView GarageView() =>
            Spawn<UserGarageView>(("UserNameText", Ui<Text>("Name")), ("Rate", Ui<Text>("Rate")), ("WinStreak", Ui<Text>("Wins")),
                ("VipLabel", Ui("Vip")), ("TournamentProgressText", Ui<Text>("Tournament")), ("Avatar", Ui<Image>("Avatar")),
                ("LeftPanel", Ui("Left")), ("LoadingIndicator", Ui("Loading")), ("RemoveFriendButton", Ui("Remove")));
    }
}
