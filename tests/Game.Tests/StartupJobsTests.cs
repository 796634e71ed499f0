/*
 * Tests for the game's start-up path: the loading screen's widgets, the first connection from the
 * loading scene, device login to the stats server, the cloud profile and the first-run name and
 * avatar setup. The constructor runs NewRun before each test, so statics and stub server data left
 * by an earlier test do not leak in. Each test builds components with Build, which wires empty
 * engine fields the way a scene would. It then drives them with Engine.Step, Engine.Run or Until
 * and checks visible state, PlayerPrefs, the stub servers' records and the log. Static state such
 * as LoadingSwitcher.isFirst, AppTime, ProfileServicesDataHandler and the STUB_HOSTS variable
 * carries from one step of a test to the next, so the order of steps matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProfileServises;
using Servers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.StartupScene;

namespace Game.Tests
{
    public class StartupJobsTests : GameTest
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so this reset runs once per test, before its
        /// body.
        /// </summary>
        public StartupJobsTests() => NewRun();

        // ---- S2 loading screen ----

        [Fact]
        public void FirstLoadingScreenOfTheRunShowsLoadingFirstLaterOnesTips()
        {
            // isFirst is static, so the test starts from a known value. The second switcher is
            // built with no reset in between and must show tips, which means the first one has to
            // clear the flag.
            LoadingSwitcher.isFirst = true;
            var first = Build<LoadingSwitcher>();
            // One 0.02 s step lets the component's start-up code run before its panels are
            // checked.
            Engine.Step(0.02f);
            Assert.True(first.LoadingFirst.activeSelf);
            Assert.False(first.LoadingWithTips.activeSelf);

            var later = Build<LoadingSwitcher>();
            Engine.Step(0.02f);
            Assert.False(later.LoadingFirst.activeSelf);
            Assert.True(later.LoadingWithTips.activeSelf);
        }

        [Fact]
        public void TipZeroUntilTheFirstRunKeyExistsThenARandomLocalisedTip()
        {
            UnityIAPShop.Instance.disableInAppPurchase = false;
            string[] keys = { "rf2_gp", "rf2_inet", "rf2_league", "rank_rf2" };
            var characters = Sprites("Characters/", 3);
            // Each call builds a fresh tips component and steps it once. It also checks that the
            // character picture comes from the three sprites given.
            RandomLoadingTips Tips()
            {
                var tips = Build<RandomLoadingTips>(("AllCharacters", characters), ("AllTips", keys));
                Engine.Step(0.02f);
                Assert.Contains(tips.CharacterImage.sprite, characters);
                return tips;
            }

            // Before the "JoystickState" key exists, every one of ten builds shows the same first
            // tip, "Sign in", never a random one.
            Assert.All(Enumerable.Range(0, 10), _ => Assert.Equal("Sign in", Tips().TipText.text));

            // Once the key is set, later builds draw from AllTips.
            PlayerPrefs.SetInt("JoystickState", 0);
            // Thirty draws from four keys make it very unlikely that all of them are equal, so
            // more than one distinct text is expected. Each text must be the localised form of one
            // of the keys.
            var shown = Enumerable.Range(0, 30).Select(_ => Tips().TipText.text).Distinct().ToList();
            Assert.True(shown.Count > 1);
            Assert.All(shown, text => Assert.Contains(text, keys.Select(Localizator.GetString)));
        }

        [Fact]
        public void SpinnersFlipBooksAndTheAnimatedLabelChangeAsFramesPass()
        {
            // With speed 90 per second, 100 steps of 0.02 s make 2 s, so the indicator should end
            // at 180 degrees.
            var indicator = Build<LoadingIndicator>(("speed", 90f));
            var rotator = Build<NURotator>(("SpeedVector", new Vector3(0, 0, 45)));
            rotator.gameObject.AddComponent<RectTransform>();
            var label = Build<NULoadingLabel>();
            var text = label.gameObject.AddComponent<Text>();
            text.text = "Loading";
            var frames = Sprites("Spinner/", 3);
            // With a 0.1 s frame rate over 2 s the sprite changes about twenty times, so the first
            // nine changes cover three full passes of the three frames.
            var loop = Build<LoopSpriteAnimation>(("Frames", frames), ("Loop", true), ("DelayRate", 0.1f), ("FrameRate", 0.1f));
            var animated = Build<AnimatedImage>(("Frames", frames), ("FrameDelay", 0.1f));
            var animatedImage = animated.GetComponent<Image>();

            var labels = new List<string>();
            var loopFrames = new List<Sprite>();
            var animatedFrames = new List<Sprite>();
            // This loop covers 100 steps of 0.02 s, 2 s of game time in all.
            for (int i = 0; i < 100; i++)
            {
                Engine.Step(0.02f);
                // Only changes are recorded, so each list holds the sequence of distinct
                // consecutive values. LastOrDefault is null at the start, so the first value is
                // always added.
                if (labels.LastOrDefault() != text.text) labels.Add(text.text);
                if (loopFrames.LastOrDefault() != loop.MainImage.sprite) loopFrames.Add(loop.MainImage.sprite);
                if (animatedFrames.LastOrDefault() != animatedImage.sprite) animatedFrames.Add(animatedImage.sprite);
            }

            // The last argument is the precision in decimal places. The rotator turns 45 degrees
            // per second, so it reaches 90 after 2 s.
            Assert.Equal(180f, indicator.transform.eulerAngles.z, 1);
            Assert.Equal(90f, rotator.transform.eulerAngles.z, 1);
            // The label adds one dot per change up to three, then wraps back to the bare text.
            Assert.Equal(new[] { "Loading", "Loading.", "Loading..", "Loading...", "Loading", "Loading." }, labels.Take(6));
            Assert.Equal(frames.Concat(frames).Concat(frames), loopFrames.Take(9));
            // AnimatedImage is expected to repeat the frames as well: two passes in its first six
            // changes.
            Assert.Equal(frames.Concat(frames), animatedFrames.Take(6));
        }

        [Fact]
        public void LoadingScreenTextsAreLocalised()
        {
            var connection = Build<ConnectionTextTranslate>();
            var login = Build<LoginText>();
            var loginText = login.gameObject.AddComponent<Text>();
            // The object stays inactive while LocalizeUIText is added, so that component's
            // activation code runs only at SetActive(true), once the key text is already in place.
            var go = new GameObject("league");
            go.SetActive(false);
            var leagueText = go.AddComponent<Text>();
            leagueText.text = "rf2_league";
            go.AddComponent<LocalizeUIText>();
            go.SetActive(true);
            // Right after activation the text is hidden until it has been translated.
            Assert.False(leagueText.enabled);
            var translate = Build<MyTranslate>(("StringName", "rank_rf2"));
            var rankText = translate.gameObject.AddComponent<Text>();

            Engine.Step(0.02f);
            Engine.Step(0.02f);

            Assert.Equal(Localizator.GetString("rf2_inet"), connection.ConnectionDiscription.text);
            // The login label is expected in upper case, unlike the other translated texts.
            Assert.Equal("SIGN IN", loginText.text);
            Assert.Equal("League", leagueText.text);
            Assert.True(leagueText.enabled);
            // After translating, LocalizeUIText removes itself from the object.
            Assert.Null(go.GetComponent<LocalizeUIText>());
            Assert.Equal("Rank", rankText.text);
        }

        // ---- S3 start-up connection ----

        [Fact]
        public void LoadingSceneConnectsThenGoesToTheMenu()
        {
            // This counts how often the static event fires. The finally block unsubscribes so the
            // handler does not stay attached for later tests.
            int connected = 0;
            Action onConnected = () => connected++;
            SocialManager.ProfileServisecConnected += onConnected;
            try
            {
                var before = DateTime.UtcNow;
                var social = Loading();
                // The panel is switched off here so the check below can see the connection path
                // switch it back on.
                social.Panel("LoadingPanel").SetActive(false);
                // In step with real time, so the loading screen's 10 s reconnect does not outrun the servers' replies.
                Until(() => connected > 0, sleepMs: 20);

                Assert.Contains("[Policy] policy shown and accepted", Logs);
                // 200 means the session token the game stored is accepted by the profile service.
                Assert.Equal(200, ProbeSession());
                Assert.True(StubServers.Profiles.ContainsKey(Social.localUser.id));
                Assert.Equal(Social.localUser.id, ProfileServicesClient.MyId);
                Assert.Equal("Player", GlobalStats.Instance.PlayerName);
                Assert.True(AppTime.connectDone);
                // The time service's answer, then one second more per second of game time.
                Assert.InRange(AppTime.serverTime, before.AddSeconds(-2), DateTime.UtcNow.AddSeconds(Time.time + 2));
                Assert.Contains("[OneSignal] tag user_id = " + Social.localUser.id, Logs);
                Assert.True(social.Panel("LoadingPanel").activeSelf);
                Assert.False(social.Panel("ConnectionPanel").activeSelf);
                // No scene is loaded while connecting. The menu scene comes one step later, and
                // the event fires only once.
                Assert.Empty(LoadedScenes);

                Engine.Step(0.02f);
                Assert.Equal(new[] { "menu" }, LoadedScenes);
                Assert.Equal(1, connected);
                Assert.Empty(Exceptions);
            }
            finally { SocialManager.ProfileServisecConnected -= onConnected; }
        }

        [Fact]
        public void WithTheServersUnreachableTheConnectionIsRetriedUntilTheyAnswer()
        {
            // Binding to port 0 gets a free port from the system. Stopping the listener leaves
            // nothing listening there, so requests to both mapped hosts are refused.
            var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            free.Start();
            string nobody = "=http://127.0.0.1:" + ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // STUB_HOSTS pairs each host name with the address its requests go to, here the closed
            // port.
            Environment.SetEnvironmentVariable("STUB_HOSTS", "api.game-profiles.example" + nobody + ",script.googleusercontent.com" + nobody);
            var social = Loading();
            // After 10 s of game time with no answers, the scene is still waiting, the clock is
            // not set and the connection panel is up.
            Until(() => Time.time > 10f, 60f);
            Assert.Empty(LoadedScenes);
            Assert.False(AppTime.connectDone);
            Assert.True(social.Panel("ConnectionPanel").activeSelf);

            // The servers are back but the device's network is off: the requests fail until it is on.
            StubServers.Start();
            Application.SetInternetReachability(NetworkReachability.NotReachable);
            Until(() => Time.time > 20f, 60f);
            Assert.Empty(LoadedScenes);
            // Only once the network is reachable again does the retry reach the servers and go on
            // to the menu.
            Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
            Until(() => LoadedScenes.Count > 0, 60f);
            Assert.Equal(new[] { "menu" }, LoadedScenes);
            Assert.True(StubServers.Profiles.ContainsKey(Social.localUser.id));
        }

        [Fact]
        public void LoginToServerRegistersTheDeviceOnceThenReportsItsId()
        {
            // The device id is what the first registration request carries.
            string device = SystemInfo.deviceUniqueIdentifier;
            // A first launch whose registration request fails stores no id, so the next launch registers.
            Environment.SetEnvironmentVariable("STUB_HOSTS", null);
            var failed = Build<LoginToServer>();
            // 3.5 s with the failing hosts ends with no LoginId saved.
            Engine.Run(3.5f);
            Assert.False(PlayerPrefs.HasKey("LoginId"));
            // The failed instance is destroyed so its coroutines do not run alongside the next
            // one.
            UnityEngine.Object.Destroy(failed.gameObject);
            StubServers.Start();

            var login = Build<LoginToServer>();
            // After 1 s the login is still pending: the loading panel is up and the menu canvas is
            // hidden.
            Engine.Run(1f);
            Assert.True(login.LoadingPannel.activeSelf);
            Assert.False(login.MenuCanvas.enabled);

            // A fresh device makes two requests: newUser with the device id, then userID with the
            // id that was returned.
            Until(() => StubServers.StatsRequests.Count >= 2);
            Assert.Equal(LoginToServer.GameModes.Online, LoginToServer.GameMode);
            Assert.True(login.MenuCanvas.enabled);
            Assert.False(login.LoadingPannel.activeSelf);
            Assert.False(login.NoInternetPannel.activeSelf);
            string id = PlayerPrefs.GetString("LoginId");
            Assert.Equal("1001", id);
            Assert.Equal(id, login.UserId.text);
            Assert.Equal(2, StubServers.StatsRequests.Count);
            Assert.StartsWith("POST /newUser/?userID=" + device + "&appName=", StubServers.StatsRequests[0]);
            Assert.StartsWith("POST /userID/?userID=1001&appName=", StubServers.StatsRequests[1]);
            // Only this first report is expected to carry the version and market.
            Assert.EndsWith("&version=1.0.1&market=ios", StubServers.StatsRequests[1]);

            // A new launch with LoginId saved skips newUser and goes straight to userID. This time
            // the version is not included.
            UnityEngine.Object.Destroy(login.gameObject);
            Build<LoginToServer>();
            Until(() => StubServers.StatsRequests.Count >= 4);
            Assert.StartsWith("POST /userID/?userID=1001&appName=", StubServers.StatsRequests[2]);
            Assert.DoesNotContain("&version=", StubServers.StatsRequests[2]);
            Assert.Equal("1001", PlayerPrefs.GetString("LoginId"));
        }

        [Fact]
        public void WithoutANetworkLoginToServerShowsTheNoInternetPanelAndKeepsChecking()
        {
            // The network is off from the start, so after 2.5 s the game is in offline mode with
            // the no-internet panel shown.
            Application.SetInternetReachability(NetworkReachability.NotReachable);
            var login = Build<LoginToServer>();
            Engine.Run(2.5f);
            Assert.Equal(LoginToServer.GameModes.Offline, LoginToServer.GameMode);
            Assert.True(login.NoInternetPannel.activeSelf);
            Assert.False(login.LoadingPannel.activeSelf);

            Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
            // Within 1.1 s of the network coming back, the next check switches to online mode and
            // shows the menu.
            Engine.Run(1.1f);
            Assert.Equal(LoginToServer.GameModes.Online, LoginToServer.GameMode);
            Assert.False(login.NoInternetPannel.activeSelf);
            Assert.True(login.MenuCanvas.enabled);
        }

        // ---- S4 cloud profile ----

        [Fact]
        public void CloudProfileKeepsValuesLocallyAndOnTheServer()
        {
            // Without CustomLogin the manager logs in with the device id, which is also the
            // profile's key on the server.
            string me = SystemInfo.deviceUniqueIdentifier;
            var manager = Build<ProfileServicesManager>();
            // This waits until the login has created the profile on the server.
            Until(() => StubServers.Profiles.ContainsKey(me));
            string Server() => StubServers.Profiles[me];

            // One key: PlayerPrefs at once, the profile server by a PATCH of that key only.
            StubServers.SetProfile(me, "{\"stale\": 1}");
            // The set writes PlayerPrefs at once (checked below) and sends a patch of this key
            // alone.
            ProfileServicesDataHandler.SetInt("selectedBot", 3);
            ProfileServicesDataHandler.SetString("player_friends", "Ünï 1");
            Assert.Equal(3, PlayerPrefs.GetInt("selectedBot"));
            // Two "Data sended" logs, one for each set, mean both patches are done.
            Until(() => Logs.Count(l => l.StartsWith("Data sended")) == 2);
            // The key written directly on the server survives, so a patch merges rather than
            // replaces. The string is stored in its encoded form.
            Assert.All(new[] { "\"stale\":1", "\"selectedBot\":3", "\"player_friends\":\"w5xuw68gMQ==\"" }, part => Assert.Contains(part, Server()));
            Assert.Contains("Data sended\n{\"player_friends\":\"w5xuw68gMQ==\"}", Logs);
            // With both patches through, nothing is left waiting to be sent.
            Assert.False(ProfileServicesDataHandler.NeedToSend);

            // A value saved while the server cannot be reached goes with the whole profile at the next scene change.
            Environment.SetEnvironmentVariable("STUB_HOSTS", null);
            // With no hosts this patch fails, and NeedToSend stays set until a full send succeeds.
            ProfileServicesDataHandler.SetBool("InCompetition", true);
            Until(() => Logs.Any(l => l.StartsWith("Data send failed")));
            Assert.True(ProfileServicesDataHandler.NeedToSend);
            StubServers.Start();
            // ... even when a later value's own patch has gone through.
            ProfileServicesDataHandler.SetInt("Wins", 4);
            Until(() => Logs.Contains("Data sended\n{\"Wins\":4}"));
            // The scene change sends the whole profile, which replaces the server copy, so the key
            // written directly on the server disappears.
            UnityEngine.SceneManagement.SceneManager.LoadScene("menu");
            Until(() => !ProfileServicesDataHandler.NeedToSend);
            Assert.Contains("\"InCompetition\":true", Server());
            Assert.DoesNotContain("stale", Server());

            // Read back as saved, from memory and from PlayerPrefs alone.
            Assert.Equal("Ünï 1", ProfileServicesDataHandler.GetString("player_friends"));
            // Clearing the in-memory JSON forces the reads below to come from PlayerPrefs alone.
            ProfileServicesDataHandler.JSONData = new AMUtils.JSONObject();
            Assert.Equal("Ünï 1", ProfileServicesDataHandler.GetString("player_friends"));
            Assert.Equal(3, ProfileServicesDataHandler.GetInt("selectedBot"));
            Assert.True(ProfileServicesDataHandler.GetBool("InCompetition"));

            // A removed key leaves the server too (once the reads' sends above are done): a new start reads the default.
            Until(() => Logs.Count(l => l.StartsWith("Data sended")) == 7);
            ProfileServicesDataHandler.DeleteKey("InCompetition");
            Until(() => !Server().Contains("InCompetition"));
            // Local data and memory are wiped so that, after logging in again, values can only
            // come from the server.
            PlayerPrefs.DeleteAll();
            ProfileServicesDataHandler.JSONData = new AMUtils.JSONObject();
            bool relogged = false;
            // Login runs as a coroutine on the manager and reports success through the callback.
            manager.StartCoroutine(ProfileServicesClient.Login(me, ok => relogged = ok));
            Until(() => relogged);
            // The deleted key reads as false, and a key missing from the profile returns the
            // default given.
            Assert.False(ProfileServicesDataHandler.GetBool("InCompetition"));
            Assert.Equal("Player 1", ProfileServicesDataHandler.GetString("PlayerName", "Player 1"));

            // Quitting ends the session on the server.
            Assert.Equal(200, ProbeSession());
            // SendMessage calls the handler the engine calls on quit. After that the same token
            // gets 403.
            manager.gameObject.SendMessage("OnApplicationQuit");
            Until(() => ProbeSession() == 403, 5f);
            Assert.Equal(403, ProbeSession());
        }

        [Fact]
        public void DeleteAllRemovesTheLocalAndTheServerProfile()
        {
            string me = SystemInfo.deviceUniqueIdentifier;
            Build<ProfileServicesManager>();
            Until(() => StubServers.Profiles.ContainsKey(me));
            ProfileServicesDataHandler.SetInt("Tournament_index", 2);
            Until(() => StubServers.Profiles[me].Contains("Tournament_index"));

            // DeleteAll clears PlayerPrefs at once, while the server profile goes away later,
            // after the "Profile removed" log.
            ProfileServicesDataHandler.DeleteAll();
            Assert.False(PlayerPrefs.HasKey("Tournament_index"));
            Until(() => Logs.Contains("Profile removed"));
            Assert.False(StubServers.Profiles.ContainsKey(me));
        }

        // ---- S5 first-run nickname and avatar ----

        private static FirstPlayerSettings FirstRun(string savedName)
        {
            if (savedName != null) PlayerPrefs.SetString("PlayerName", B64(savedName)); // as the profile keeps strings
            Build<GlobalStats>(("AllAvatars", Sprites("Avatars/", 3)));
            Build<PlayerStats>();
            Build<MainMenuController>();
            Build<MenuController>().enabled = false; // its own Start is the menu's job
            var icons = Enumerable.Range(0, 3).Select(i => new GameObject("icon" + i).AddComponent<Image>()).ToArray();
            var first = Build<FirstPlayerSettings>(("AllAvatars", icons), ("RandomNicks", new[] { "Bolt", "Rivet" }),
                ("NextReady", Resources.Load<Sprite>("UI/NextReady")), ("NextGray", Resources.Load<Sprite>("UI/NextGray")),
                ("SelectedAvatarSprite", Resources.Load<Sprite>("UI/Selected")), ("EmptyAvatarSprite", Resources.Load<Sprite>("UI/Empty")));
            // Build does not wire UI events, so the name field's change is hooked up here as the
            // scene would.
            first.NameField.onValueChanged.AddListener(_ => first.ChangeValuesOnNameField());
            // One step lets the first-run components start and pick the window to show.
            Engine.Step(0.02f);
            return first;
        }

        [Fact]
        public void FirstRunSavesTheTypedNameAndTheChosenAvatarAndShowsThemOnThePlayerCard()
        {
            var first = FirstRun(null);
            // With no saved name, the setup window opens at name entry and the Next button shows
            // the gray sprite.
            Assert.True(MenuController.Instance.FirstPlayerSettingsWindow.activeSelf);
            Assert.True(first.EnterNameWindow.activeSelf);
            Assert.Equal(first.NextGray, first.NameNextButton.sprite);

            // Next with an empty name stays at name entry and saves nothing.
            first.NextButton();
            Assert.True(first.EnterNameWindow.activeSelf);
            Assert.False(PlayerPrefs.HasKey("PlayerName"));

            // Setting the text fires onValueChanged, which switches Next to the ready sprite.
            first.NameField.text = "Sparky";
            Assert.Equal(first.NextReady, first.NameNextButton.sprite);
            first.NextButton();
            Assert.Equal("Sparky", ProfileServicesDataHandler.GetString("PlayerName")); // saved, and in the profile others read
            Assert.Equal("Sparky", PlayerStats.Instance.PlayerName.text);
            Assert.True(first.FirstChooseWindow.activeSelf);

            first.OnChooseImagesButtonClick();
            Assert.True(first.SecondChooseWindow.activeSelf);
            // Choosing icon 2 marks only that icon as selected. It saves the index as avatarNumber
            // and shows the matching avatar from GlobalStats.
            first.OnNewIconClick(2);
            Assert.Equal(new[] { first.EmptyAvatarSprite, first.EmptyAvatarSprite, first.SelectedAvatarSprite }, first.AllAvatars.Select(i => i.sprite));
            Assert.Equal(2, FirstPlayerSettings.SelectedAvatar);
            Assert.Equal(2, ProfileServicesDataHandler.GetInt("avatarNumber"));
            Assert.Equal(GlobalStats.Instance.AllAvatars[2], PlayerStats.Instance.PlayerAvatar.sprite);
            Assert.Equal(GlobalStats.Instance.AllAvatars[2], first.PlayerCurrentAvatar.sprite);

            // The last Next closes the setup and switches to the normal menu.
            first.NextButton();
            Assert.Equal(MenuController.enMenuType.normal, MenuController.Instance.MenuType);
            Assert.False(MenuController.Instance.FirstPlayerSettingsWindow.activeSelf);
            Assert.True(MenuController.Instance.NormalPanel.activeSelf);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void RandomNickFillsTheFieldAndASavedNameSkipsTheSetup()
        {
            // A saved name skips the setup: the menu opens in normal mode with that name on the
            // player card.
            var first = FirstRun("Saved");
            Assert.Equal(MenuController.enMenuType.normal, MenuController.Instance.MenuType);
            Assert.Equal("Saved", PlayerStats.Instance.PlayerName.text);

            // Opening the avatar panel fills the name field with the saved name.
            first.ShowAvatarPanel();
            Assert.Equal("Saved", first.NameField.text);
            // The random nick comes from the two given and is ready to confirm.
            first.RandomNick();
            Assert.Contains(first.NameField.text, first.RandomNicks);
            Assert.Equal(first.NextReady, first.NameNextButton.sprite);
            first.NextButton();
            Assert.Equal(first.NameField.text, PlayerStats.Instance.PlayerName.text);
            Assert.Equal(first.NameField.text, ProfileServicesDataHandler.GetString("PlayerName"));
        }
    }
}
