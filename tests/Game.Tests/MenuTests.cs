/*
 * Drives the main menu's components through their public handlers and checks which objects are
 * active, what was saved to PlayerPrefs or the profile store, and what shared static state holds
 * afterwards. Each scene is built from bare GameObjects with the MenuSceneTest builders, with
 * named fields given through Spawn's name–value pairs and read back with Field, and time is moved
 * on with Engine.Step or Engine.Run between calls. Shared statics such as the menu state, the game
 * mode, the server time and the settings flags are set at the start of a test instead of being
 * assumed. A test that subscribes to a static event or reruns a static constructor undoes that
 * before it ends, and many tests finish by asserting that no exception was collected.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tests here read and write static members (MainMenuController.CurrentState,
    /// LoginToServer.GameMode, AppTime.serverTime, RFSettings flags), so each test sets the ones it
    /// depends on first.
    /// </summary>
    public class MenuTests : MenuSceneTest
    {
        // M1 window switching
        [Theory]
        [InlineData("OnInappButtonClick", "InappWindow", MainMenuState.Inapp)]
        [InlineData("OnArmorUpgradeClick", "ArmorWindow", MainMenuState.ArmorShop)]
        [InlineData("OnWeaponUpgradeClick", "WeaponWindow", MainMenuState.WeaponShop)]
        [InlineData("OnNewBotsClick", "BotsShopWindow", MainMenuState.Garage)]
        public void MenuButtonOpensItsWindowAndSetsTheMenuState(string handler, string window, MainMenuState state)
        {
            // Online mode is needed for the Inapp row, because the offline test below shows that
            // the same click opens NoInternet and not the shop window.
            LoginToServer.GameMode = LoginToServer.GameModes.Online;
            var (menu, _) = Menu();
            // One 0.02 s step runs the menu's first frame before any click, so the handler acts on
            // a started menu.
            Engine.Step(0.02f);
            var seen = new List<MainMenuState>();
            // The watcher is attached only after Menu() and the first step, so the list holds just
            // the states from this click and the back click, which is exactly two entries.
            Action<MainMenuState> watch = seen.Add;
            MainMenuController.MainMenuStateChanged += watch;
            // The handler is looked up by the name in InlineData, so a renamed handler makes
            // GetMethod return null and the call throw.
            typeof(MenuController).GetMethod(handler).Invoke(menu, null);
            // NormalPanel is listed as well, so the expected row also checks that the main panel
            // is hidden while a window is open.
            var windows = new[] { "InappWindow", "AchivmentsWindow", "ArmorWindow", "WeaponWindow", "BotsShopWindow", "MultiplayerWindow", "NormalPanel" };
            // The expected sequence is true only at the row's window. For ArmorWindow this gives
            // false, false, true, false, false, false, false.
            Assert.Equal(windows.Select(w => w == window), windows.Select(w => Field<GameObject>(menu, w).activeSelf));
            Assert.Equal(state, MainMenuController.CurrentState);
            // Back has to close the window, show NormalPanel again and raise the Map state, which
            // the watcher records as the second entry.
            menu.OnBackButtonClick();
            // The event is static, so it is unsubscribed before the assertions. A failing assert
            // would otherwise leave a watcher that later tests feed.
            MainMenuController.MainMenuStateChanged -= watch;
            Assert.Equal((true, false), (menu.NormalPanel.activeSelf, Field<GameObject>(menu, window).activeSelf));
            Assert.Equal(new[] { state, MainMenuState.Map }, seen);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void OfflineInappClickShowsNoInternetAndKeepsTheState()
        {
            LoginToServer.GameMode = LoginToServer.GameModes.Offline;
            var (menu, _) = Menu();
            // Back is pressed first so the state is Map. The check below then shows the offline
            // click left the state unchanged.
            menu.OnBackButtonClick();
            menu.OnInappButtonClick();
            // Offline, the inapp click has to show NoInternet, hide NormalPanel and leave
            // InappWindow shut.
            Assert.Equal((true, false, false), (menu.NoInternet.activeSelf, menu.NormalPanel.activeSelf, menu.InappWindow.activeSelf));
            Assert.Equal(MainMenuState.Map, MainMenuController.CurrentState);
        }

        [Fact]
        public void ShopSettingTheInappStateOpensTheInappWindow()
        {
            LoginToServer.GameMode = LoginToServer.GameModes.Online;
            var (menu, _) = Menu();
            menu.OnBackButtonClick();
            // Setting the static state directly has to switch MenuType and open the window, so the
            // state setter drives the menu as well as the buttons do.
            MainMenuController.CurrentState = MainMenuState.Inapp;      // as a shop does when gold is short
            Assert.Equal((MenuController.enMenuType.inapp, true), (menu.MenuType, menu.InappWindow.activeSelf));
            Assert.Equal(MainMenuState.Inapp, MainMenuController.CurrentState);
        }

        [Fact]
        public void InappTabShowsOnlyItsPanels()
        {
            // InappPanel.State is a flag set. The second panel holds Silver and bots together, so
            // it should show for either of those tabs.
            var gold = Spawn<InappPanel>(("State", InappShopState.Gold));
            var silverOrBots = Spawn<InappPanel>(("State", InappShopState.Silver | InappShopState.bots));
            var shop = Spawn<InappMenu>();
            // With the bots tab, the Gold-only panel has no shared flag and hides, while
            // Silver|bots contains bots and shows. The Gold tab below gives the opposite result.
            shop.SetState((int)InappShopState.bots);      // as the tab buttons' onClick does
            Assert.Equal((false, true), (gold.gameObject.activeSelf, silverOrBots.gameObject.activeSelf));
            shop.SetState((int)InappShopState.Gold);
            Assert.Equal((true, false), (gold.gameObject.activeSelf, silverOrBots.gameObject.activeSelf));
        }

        [Fact]
        public void SideWindowsShowOneAfterAnother()
        {
            // The side controller queues windows: the first requested window shows, and later ones
            // wait until GetNextWindow is called.
            var side = Spawn<SideMenuController>();
            var first = Go("First", false);
            var second = Go("Second", false);
            // The Button is read from the SideMenuButton's own object, and its onClick is what
            // registers the panel with the side controller.
            var b1 = Spawn<SideMenuButton>(("m_Panel", first)).GetComponent<Button>();
            var b2 = Spawn<SideMenuButton>(("m_Panel", second)).GetComponent<Button>();
            b1.onClick.Invoke();
            b2.onClick.Invoke();
            // After two clicks only the first panel shows, and the second is waiting in the queue.
            Assert.Equal((true, false), (first.activeSelf, second.activeSelf));
            // GetNextWindow closes the current panel and opens the next one in the queue.
            side.GetNextWindow();
            Assert.Equal((false, true), (first.activeSelf, second.activeSelf));
            // The second call empties the queue, so the next click on b1 opens its panel at once
            // and the second panel stays shut.
            side.GetNextWindow();
            b1.onClick.Invoke();
            Assert.Equal((true, false), (first.activeSelf, second.activeSelf));
        }

        // M4 menu tutorial
        private static MenuTutor Tutor(GameObject panel, GameObject[] arrows)
        {
            // TutorData is a non-public nested type, so its array and items are built by
            // reflection with four stages.
            var type = typeof(MenuTutor).GetNestedType("TutorData", BindingFlags.NonPublic);
            var stages = Array.CreateInstance(type, 4);
            for (int i = 0; i < 4; i++)
            {
                // SetValue works on the boxed instance, and that same object is then stored in the
                // array, so the fields hold whether TutorData is a class or a struct.
                var stage = Activator.CreateInstance(type);
                type.GetField("Titles").SetValue(stage, "title" + i);
                type.GetField("Discriptions").SetValue(stage, "text" + i);
                type.GetField("ArrowTutors").SetValue(stage, arrows[i]);
                // Each stage gets its own key, MenuTutorStage0 to MenuTutorStage3, and the test
                // reads these keys back from the profile store and PlayerPrefs.
                type.GetField("StagePrefsName").SetValue(stage, "MenuTutorStage" + i);
                stages.SetValue(stage, i);
            }
            // FirstBotWindow starts inactive, and ButtleButton is a TweenColor whose enabled flag
            // shows that stage 0 has ended.
            return Spawn<MenuTutor>(("TutorMainPanel", panel), ("Tittle", Ui<Text>()), ("Discription", Ui<Text>()),
                ("Tutors", stages), ("FirstBotWindow", Go("FirstBot", false)), ("ButtleButton", Ui<TweenColor>()));
        }

        [Fact]
        public void MenuTutorialStagesAdvanceAndAreSaved()
        {
            // The profile store is emptied first, so the GetBool check for stage 0 can only see
            // what NextStage wrote.
            Profile();
            // The side controller is created before the tutor, so the tutor can pass the side
            // window on once its stages are done.
            var side = Spawn<SideMenuController>();
            var panel = Go("TutorPanel");
            var arrows = Enumerable.Range(0, 4).Select(i => Go("Arrow" + i, false)).ToArray();
            var tutor = Tutor(panel, arrows);
            // After the first frame the unfinished tutor shows its panel with stage 0's title.
            Engine.Step(0.02f);
            Assert.True(panel.activeSelf);
            Assert.Equal("title0", Field<Text>(tutor, "Tittle").text);

            // Ending stage 0 closes the panel, starts the battle button's colour tween and saves
            // the stage's flag in the profile store.
            tutor.NextStage();
            Assert.Equal((false, true), (panel.activeSelf, Field<TweenColor>(tutor, "ButtleButton").enabled));
            Assert.True(ProfileServises.ProfileServicesDataHandler.GetBool("MenuTutorStage0"));

            // The panel is queued with the side controller before stage 1 is shown, as the menu
            // does when the tutor reopens.
            side.SetNextWindow(panel);
            tutor.ShowTutor(1);
            Assert.True(arrows[1].activeSelf);
            // Each NextStage in stages 1 to 3 hides the current arrow and shows the next stage's
            // arrow and text. The panel stays open until stage 3 ends.
            tutor.NextStage();
            Assert.Equal((false, true, "text2"), (arrows[1].activeSelf, arrows[2].activeSelf, Field<Text>(tutor, "Discription").text));
            tutor.NextStage();
            Assert.Equal((true, true), (arrows[3].activeSelf, panel.activeSelf));
            tutor.NextStage();
            Assert.False(panel.activeSelf);
            // All four stages, stage 0 included, end up as 1 in PlayerPrefs under their own keys.
            Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(1, PlayerPrefs.GetInt("MenuTutorStage" + i)));

            // Reopened: finished stages show nothing and hand the side window on.
            var again = Go("TutorPanel2");
            // The arrows are null here, and the assertion comes straight after spawning with no
            // step. With every stage saved, the new tutor has to keep its panel shut without
            // touching any arrow or throwing.
            Tutor(again, new GameObject[4]);
            Assert.False(again.activeSelf);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void FinishingTheTutorialSetsTheFlags()
        {
            var (menu, _) = Menu();
            // The game-tutorial flag is set to 1 and the daily reward is marked unconfirmed. The
            // start click then opens the tutorial instead of a battle, and finishing it leads on
            // to the daily reward.
            PlayerPrefs.SetInt(GlobalStats.GAME_TUTOR_PREFS_KEY, 1);
            DailyReward.DailyRewardConfirmed = false;
            menu.OnStartButtonClick();
            Assert.Equal((true, false), (menu.TutorPanel.activeSelf, menu.NormalPanel.activeSelf));

            // Completing the tutorial hides its panel, shows NormalPanel and turns IsTutorEnabled
            // off.
            menu.SetTutorComplete();
            Assert.Equal((false, true, false), (menu.TutorPanel.activeSelf, menu.NormalPanel.activeSelf, GlobalStats.IsTutorEnabled));
            // The completion key has the current JoystickState appended, so the flag is kept
            // separately for each value of that state.
            Assert.True(PlayerPrefsHelper.GetBool(GlobalStats.GAME_TUTORIAL_COMPLETE_PREFS_KEY + GlobalStats.Instance.JoystickState));
            Assert.True(menu.DailyRewardPanel.activeSelf);
            Assert.Empty(Exceptions);
        }

        // M2 player card
        [Fact]
        public void PlayerCardShowsGlobalStatsAndFollowsChanges()
        {
            PlayerPrefs.SetString("PlayerName", B64("Rex")); // kept as the cloud profile keeps strings
            // No Level is stored, so 100 XP reads as level 1 with 100/300, and the slider shows
            // one third.
            PlayerPrefs.SetInt("GoldMoney", 7);
            PlayerPrefs.SetInt("SilverMoney", 120);
            PlayerPrefs.SetInt("CurXp", 100);
            var stats = Stats();
            var card = Spawn<PlayerStats>(("PlayerName", Ui<Text>()), ("Level", Ui<Text>()), ("PlayerXp", Ui<Text>()),
                ("PlayerXpSlider", Ui<Slider>()), ("VipBandle", Go("Vip", false)), ("PlayerAvatar", Ui<Image>()),
                ("Gold", Ui<Text>()), ("Silver", Ui<Text>()));
            // PlusAnchor sits on its own RectTransform object. Set returns the anchor itself, so
            // the two named targets can be chained.
            var plus = Ui<RectTransform>("Plus").gameObject.AddComponent<PlusAnchor>();
            // Silver is given a width of 100 before the first step, and after that step the plus
            // is parented to Silver.
            card.Silver.rectTransform.sizeDelta = new Vector2(100, 30);
            plus.Set("Silver", card.Silver.rectTransform).Set("Gold", card.Gold.rectTransform);
            Engine.Step(0.02f);
            Assert.Equal(new[] { "Rex", "1", "100/300", "7", "120" }, new[] { card.PlayerName.text, card.Level.text, card.PlayerXp.text, card.Gold.text, card.Silver.text });
            Assert.Equal(1f / 3f, card.PlayerXpSlider.value, 3);
            Assert.Same(card.Silver.rectTransform, plus.transform.parent);

            // SetXp and GetGold add to the current values. 100 + 250 = 350 XP is over the 300
            // needed, so the level becomes 2 with 50 left of 1200, and gold becomes 7 + 95 = 102.
            stats.SetXp(250);
            stats.GetGold(95);
            Assert.Equal(new[] { "2", "50/1200", "102" }, new[] { card.Level.text, card.PlayerXp.text, card.Gold.text });
            // The new XP and level are written back to PlayerPrefs, and the gold text widens to
            // 159.5.
            Assert.Equal((159.5f, 50, 2), (card.Gold.rectTransform.rect.width, PlayerPrefs.GetInt("CurXp"), PlayerPrefs.GetInt("Level")));
            // With Gold now at 159.5 wide, reanchor moves the plus from Silver to Gold.
            plus.reanchor();
            Assert.Same(card.Gold.rectTransform, plus.transform.parent);

            // The VIP badge follows SetPlayerToVip both ways, and switching VIP off also clears
            // the PlayerVip preference.
            stats.SetPlayerToVip(true);
            Assert.True(card.VipBandle.activeSelf);
            stats.SetPlayerToVip(false);
            Assert.Equal((false, false), (card.VipBandle.activeSelf, PlayerPrefsHelper.GetBool("PlayerVip")));

            // The own profile card in the lobby: wins from GlobalStats, no games played is 0%.
            var profile = Spawn<PlayerProfile>(("PlayerAvatar", Ui<Image>()), ("PlayerName", Ui<Text>()), ("PlayerLevelText", Ui<Text>()),
                ("PlayerSpendMoneyText", Ui<Text>()), ("WinsText", Ui<Text>()), ("DeathText", Ui<Text>()), ("PercentText", Ui<Text>()),
                ("VipBandle", Go("ProfileVip")));
            // The lobby component is disabled, so Unity runs none of its Start or Update code.
            // Only the ShowPlayerProfile call below acts on the card.
            var lobby = Ui<FakeMultiplayerController>();
            lobby.enabled = false;
            lobby.ProfileScript = profile;
            // One recorded win and no deaths show as 100%, next to the name and level taken from
            // GlobalStats.
            stats.SetWin();
            lobby.ShowPlayerProfile(0);
            Assert.Equal(new[] { "Rex", "2", "1", "0", "100%" }, new[] { profile.PlayerName.text, profile.PlayerLevelText.text, profile.WinsText.text, profile.DeathText.text, profile.PercentText.text });
            Assert.False(profile.VipBandle.activeSelf);

            // Another player's card shows the values given.
            profile.ShowProfile(null, "Bot", 4, 0, 0, 0, 0f / 0f, true);
            Assert.Equal(new[] { "Bot", "4", "0", "0%" }, new[] { profile.PlayerName.text, profile.PlayerLevelText.text, profile.WinsText.text, profile.PercentText.text });
            Assert.True(profile.VipBandle.activeSelf);
            // A ratio of 2/3 shows as 67%, so the percentage is rounded (66.67 to 67) and not cut
            // off to 66.
            profile.ShowProfile(null, "Bot", 4, 12f, 2, 1, 2f / 3f, false);
            Assert.Equal(new[] { "12", "67%" }, new[] { profile.PlayerSpendMoneyText.text, profile.PercentText.text });
            Assert.Empty(Exceptions);
        }

        // M3 menu showcase
        [Fact]
        public void SwipeSpinsThePivotWithMomentumThenIdleSpinAndEaseBack()
        {
            var pivot = new GameObject("Pivot").transform;
            var robots = new GameObject("Robots").transform;
            new GameObject("Bot0").transform.SetParent(robots);
            var showcase = Spawn<CameraScaleForMenu>(("RotatePivot", pivot), ("RobotsVariants", robots),
                ("CameraPositions", new[] { new Vector3(0, 1, -5), new Vector3(0, 2, -8) }));
            // eulerAngles.y is always 0 to 360, and DeltaAngle maps it to −180..180. A turn to
            // 358° reads as −2, so negative spins can be compared directly.
            float Yaw() => Mathf.DeltaAngle(0f, pivot.eulerAngles.y);
            // After half a second, with one child under RobotsVariants, the camera has to sit at
            // the first entry of CameraPositions.
            Engine.Run(0.5f);
            Assert.Equal(new Vector3(0, 1, -5), showcase.transform.localPosition);

            // Dragging the pointer 300 px to the left, from x = 300 to 0, has to turn the pivot by
            // −2°.
            Input.SetMousePosition(new Vector3(300, 0, 0));
            showcase.OnStartSwipe();
            Input.SetMousePosition(Vector3.zero);
            showcase.Swipe();
            Assert.Equal(-2f, Yaw(), 3);
            // After release the spin keeps going on momentum. One second later it has reached −33°
            // to −35°, and over the next three seconds it does not move.
            showcase.ReleaseSwipe();
            Engine.Run(1f);
            float coasted = Yaw();
            Assert.InRange(coasted, -35f, -33f);
            Engine.Run(3f);
            Assert.Equal(coasted, Yaw(), 3);

            // After that still period an idle spin starts and adds 6° to 10° over two seconds.
            Engine.Run(2f);
            Assert.InRange(Yaw() - coasted, 6f, 10f);

            // A single frame of mouse press stops the idle spin, and within two seconds the pivot
            // eases back to 0°.
            Input.SetMouseButton(0, true);
            Engine.Step(0.02f);
            Input.SetMouseButton(0, false);
            Engine.Run(2f);
            Assert.Equal(0f, Yaw(), 2);
            Assert.Empty(Exceptions);
        }

        // M5 rate-us prompt
        private RateUsController RateUs(int level)
        {
            // The level is stored before Stats() so GlobalStats starts at that level. PlayerPrefs
            // keeps the choices made on earlier prompts within one test.
            PlayerPrefs.SetInt("Level", level);
            Stats();
            var panel = Go("RateUs");
            panel.AddComponent<UTweenAlpha>();
            // Every star has a TweenScale, and its enabled flag is how the test sees which stars
            // are lit.
            var stars = Enumerable.Range(0, 5).Select(i => { var s = Ui<Image>("Star" + i); s.gameObject.AddComponent<TweenScale>(); return s.gameObject; }).ToArray();
            var rate = Spawn<RateUsController>(("RateUsPanel", panel), ("StarsPanel", Go("Stars")), ("LastButtonPanel", Go("Last")),
                ("SelectedStarts", stars), ("DiscriptionText", Ui<Text>()));
            // One step lets the new controller decide whether to show its panel.
            Engine.Step(0.02f);
            return rate;
        }

        [Fact]
        public void RateUsShowsFromLevelTwoAndRemembersLaterAndDontAsk()
        {
            // Level 1 shows no prompt and level 2 does.
            Assert.False(RateUs(1).RateUsPanel.activeSelf);
            var rate = RateUs(2);
            Assert.True(rate.RateUsPanel.activeSelf);
            // RememberMeLater hides the prompt and keeps it hidden at the same level, but it shows
            // again at level 3.
            rate.RememberMeLater();
            Assert.Equal((false, false), (rate.RateUsPanel.activeSelf, RateUs(2).RateUsPanel.activeSelf));
            rate = RateUs(3);
            Assert.True(rate.RateUsPanel.activeSelf);
            // DontAskMe stops the prompt at every later level, even level 9.
            rate.DontAskMe();
            Assert.False(RateUs(9).RateUsPanel.activeSelf);
        }

        [Theory]
        [InlineData(1, false)]
        [InlineData(2, true)]
        public void RateUsOpensTheStoreForThreeStarsOrMore(int star, bool opensStore)
        {
            var rate = RateUs(2);
            // The star index is zero-based, and stars 0 to star light up. Index 1 lights two stars
            // and stays under the store threshold, while index 2 lights three and opens the store.
            rate.OnStarMouseOver(star);
            Assert.Equal(new[] { true, true, star >= 2, false, false }, rate.SelectedStarts.Select(s => s.GetComponent<TweenScale>().enabled));
            // After 0.8 s the stars panel gives way to the final button panel.
            Engine.Run(0.8f);
            Assert.Equal((true, false), (rate.LastButtonPanel.activeSelf, rate.StarsPanel.activeSelf));
            rate.LastOkButton();
            // Store opens are counted from the log lines that record Application.OpenURL calls.
            Assert.Equal(opensStore ? 1 : 0, Logs.Count(l => l.StartsWith("Application.OpenURL: https://play.google.com/store/apps/details")));
            Assert.False(rate.RateUsPanel.activeSelf);
            // Once a rating is finished, whether or not the store opened, no later prompt shows,
            // even at level 5.
            Assert.False(RateUs(5).RateUsPanel.activeSelf);
        }

        // M6 holiday gift chest
        private static CaseController Chest()
        {
            // The reward-video button carries a TweenScale, as the chest expects of it.
            var video = Go("Video");
            video.AddComponent<TweenScale>();
            return Spawn<CaseController>(("MainButton", Ui<Button>().gameObject), ("CaseTimer", Ui<Text>()), ("CaseWindow", Go("CaseWindow")),
                ("RewardVideoButton", video), ("GiftText", Go("Gift")), ("DiscriptionText", Go("Discription")),
                ("RewardFromCase", Ui<Text>().gameObject), ("DonePlayTime", Ui<UnityEngine.Playables.PlayableDirector>()),
                ("DoneWindow", Go("Done")), ("DoneButton", Go("DoneButton")), ("DiscriptionDone", Ui<Text>()),
                ("MainRewardAdController", Ui<RewardAD>()), ("DoneDiscription", Ui<Text>()));
        }

        [Fact]
        public void GiftChestPaysGoldOnServerTimeAndVideoShortensTheWait()
        {
            var now = new DateTime(2024, 12, 25, 12, 0, 0);
            // The server time is fixed and marked as connected, so the chest's timers are based on
            // it and not on the device clock.
            AppTime.serverTime = now;
            AppTime.connectDone = true;
            // Notifications are switched on so that locking the chest schedules a local reminder,
            // which the test reads from the logs.
            Settings.Notifications.Value = true;
            Profile();
            var stats = Stats();
            var chest = Chest();
            Engine.Step(0.02f);
            // With an empty profile store there is no saved timer, so the chest is shown and its
            // button can be pressed.
            Assert.Equal((true, true), (chest.gameObject.activeSelf, chest.MainButton.GetComponent<Button>().interactable));
            chest.OpenCaseWindow();
            Assert.True(chest.CaseWindow.activeSelf);

            // Opening the chest pays gold within 1.5 s, 5 to 50 of it, shows the amount as
            // "+gold", and saves an unlock time 14400 s (4 h) after the server time.
            chest.OpenCase(0);
            Engine.Run(1.5f);
            int gold = stats.Gold;
            Assert.InRange(gold, 5, 50);
            Assert.Equal("+" + gold, chest.RewardFromCase.GetComponent<Text>().text);
            Assert.Equal(now.AddSeconds(14400), DateTime.Parse(ProfileServises.ProfileServicesDataHandler.GetString("next_case_timer")));
            // The reminder time uses the device clock. If the hour 4 h from now is 10 to 21, it
            // fires in 4 h, otherwise in a day. With a device time of 18:00, the hour would be 22,
            // so the day delay is expected.
            var local = DateTime.Now.AddHours(4).Hour;
            Assert.Contains(local > 9 && local < 22 ? " in 04:00:00:" : " in 1.00:00:00:", Assert.Single(Logs, l => l.StartsWith("[LocalNotification]")));

            // Locked: nothing more is paid and the window stays shut.
            chest.OpenCase(0);
            Engine.Run(1.5f);
            Assert.Equal((gold, false), (stats.Gold, chest.MainButton.GetComponent<Button>().interactable));
            chest.CloseCaseWindow();
            // Reopening the locked chest keeps its window shut but shows the reward-video button,
            // which speeds up the wait.
            chest.OpenCaseWindow();
            Assert.Equal((false, true), (chest.CaseWindow.activeSelf, chest.RewardVideoButton.activeSelf));

            // Once the push delay has passed, the speed-up's reminder comes when the chest unlocks.
            PlayerPrefsHelper.SetString("CHRISTMAS_NEXT_PUSH_DELAY", DateTime.Now.AddSeconds(-1).ToString());
            chest.ShowRewardVideo();
            // The video takes 3600 s off the wait, so the unlock becomes 10800 s after the
            // starting server time, and the reminder moves to 3 h using the same hour rule.
            Assert.Equal(now.AddSeconds(14400 - 3600), DateTime.Parse(ProfileServises.ProfileServicesDataHandler.GetString("next_case_timer")));
            local = DateTime.Now.AddHours(3).Hour;
            Assert.Contains(local > 9 && local < 22 ? " in 03:00:00:" : " in 1.00:00:00:", Logs.Last(l => l.StartsWith("[LocalNotification]")));
            // Moving the server time to exactly the new unlock time is enough for the window to
            // open again.
            AppTime.serverTime = now.AddHours(3);
            chest.OpenCaseWindow();
            Assert.True(chest.CaseWindow.activeSelf);
            Assert.Empty(Exceptions);
        }

        [Theory]
        [InlineData(12, 31, true)]
        [InlineData(1, 20, false)]
        public void EventObjectsShowOnlyDuringTheEvent(int month, int day, bool shown)
        {
            // One row lies inside the event period and one outside. The check comes straight after
            // spawning, with no step, so the component decides on creation.
            AppTime.serverTime = new DateTime(2025, month, day);
            Assert.Equal(shown, Spawn<disableAtInactiveEvent>().gameObject.activeSelf);
        }

        // M7 settings
        private static RFSettings.Switcher Switch() => new RFSettings.Switcher { On = Ui<Image>(), Off = Ui<Image>() };

        /// <summary>
        /// The control and graphic name arrays are localisation keys. The switchers are separate
        /// Image pairs whose On.enabled shows the state.
        /// </summary>
        private static RFSettings RFSettingsScreen() => Spawn<RFSettings>(("ControlNames", new[] { "Buttons", "Joystick" }),
            ("GraphicNames", new[] { "rf2_high", "rf2_normal", "rf2_low" }), ("m_SoundSwitcher", Switch()), ("m_MusicSwitcher", Switch()),
            ("m_NotifySwitcher", Switch()), ("m_ServisesSwitcher", Switch()), ("m_ControlsSwitcher", Ui<Text>()),
            ("m_GraphicsSwitcher", Ui<Text>()), ("ServisesSettings", Go("Servises")), ("MainServisesImage", Ui<Image>()));

        /// <summary>A new run of the game: RFSettings reads its values from PlayerPrefs again.</summary>
        private static void Restart()
        {
            // The names have to match RFSettings' non-public static fields, or GetField returns
            // null and the loop throws. Clearing them makes the next screen read the saved values.
            foreach (var f in new[] { "m_Quality", "m_IsPshNotifEnabled", "m_IsSoundEnabled", "m_IsMusicEnabled" })
                typeof(RFSettings).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        [Fact]
        public void RFSettingsSwitchesSaveTheirValuesAndTheGameFollows()
        {
            // All flags start on and quality starts at High, so each click below changes each
            // setting from a known value.
            RFSettings.IsSoundEnabled = RFSettings.IsMusicEnabled = RFSettings.IsPushNotifEnabled = true;
            RFSettings.Quality = RFSettings.enQualityLevels.High;
            // NeedConnect starts at 0, and the services click later turns its switch on, which
            // also holds after the restart.
            Cheat.IsDebugActive = false;
            PlayerPrefs.SetInt("NeedConnect", 0);
            var stats = Stats();
            GlobalStats.SelectedControl = GlobalStats.AllControls.buttons;
            // The ambient clip is 100 s long, so it is still playing when the test checks it.
            // SoundSwitcher stops it once sound is turned off.
            var ambient = Ui<AudioSource>("Ambient");
            ambient.clip = Clip("wind", 100f);
            ambient.gameObject.AddComponent<SoundSwitcher>();
            ambient.Play();
            var screen = RFSettingsScreen();
            Engine.Step(0.02f);
            Assert.Equal((true, true), (ambient.isPlaying, screen.m_SoundSwitcher.On.enabled));

            // One click each turns sound, music and notifications off. The notification change is
            // also logged as an event with its new value.
            screen.OnSoundButtonClick();
            screen.OnMusicButtonClick();
            screen.OnNotifyButtonClick();
            Assert.Equal((false, false, false), (ambient.isPlaying, UserSettings.MusicEnabled, Settings.Notifications.Value));
            Assert.EndsWith("{setting=notification_change, value=False}", Logs.Last(l => l.Contains("notification_change")));
            // Three backward clicks from High give quality level 3 without shadows, then level 2
            // without shadows, then level 3 with hard shadows. One forward click after that shows
            // the rf2_low label.
            screen.OnGraphicButtonClick(false);
            Assert.Equal((3, ShadowQuality.Disable), (QualitySettings.GetQualityLevel(), QualitySettings.shadows));
            screen.OnGraphicButtonClick(false);
            Assert.Equal((2, ShadowQuality.Disable), (QualitySettings.GetQualityLevel(), QualitySettings.shadows));
            screen.OnGraphicButtonClick(false);
            Assert.Equal((3, ShadowQuality.HardOnly), (QualitySettings.GetQualityLevel(), QualitySettings.shadows));
            screen.OnGraphicButtonClick(true);
            Assert.Equal(Localizator.GetString("rf2_low"), screen.m_GraphicsSwitcher.text);
            // Controls move from buttons to single_joystick, which also sets GlobalStats'
            // JoystickState.
            screen.OnColtrolsButtonClick(true);
            screen.OnDontConnectGPlayClick();
            Assert.Equal((GlobalStats.AllControls.single_joystick, true, true), (GlobalStats.SelectedControl, stats.JoystickState, screen.m_ServisesSwitcher.On.enabled));

            // The statics are cleared and a new screen is built, so every switch below has to come
            // from saved values.
            Restart();
            UnityEngine.Object.Destroy(screen.gameObject);
            screen = RFSettingsScreen();
            Engine.Step(0.02f);
            Assert.Equal(new[] { false, false, false, true }, new[] { screen.m_SoundSwitcher.On.enabled, screen.m_MusicSwitcher.On.enabled,
                screen.m_NotifySwitcher.On.enabled, screen.m_ServisesSwitcher.On.enabled });
            Assert.Equal((Localizator.GetString("rf2_low"), Localizator.GetString("joystick")), (screen.m_GraphicsSwitcher.text, screen.m_ControlsSwitcher.text));
            Assert.Empty(Exceptions);
        }

        private static SettingsGUI.Switcher GuiSwitch() => new SettingsGUI.Switcher { On = Ui<Image>(), Off = Ui<Image>() };

        private static SettingsGUI SettingsScreen()
        {
            var gui = Spawn<SettingsGUI>(("NotifySwitcher", GuiSwitch()), ("ServisesSwitcher", GuiSwitch()), ("SoundSwitcher", GuiSwitch()),
                ("ControlsText", Ui<Text>()), ("QualityText", Ui<Text>()), ("ServisesSettingsPanel", Go("Servises")),
                ("MainServisesImage", Ui<Image>()), ("MusicSlider", Ui<Slider>()), ("SoundSlider", Ui<Slider>()));
            // The sliders have no wiring to the screen, so the listeners are added here, and
            // setting a slider's value then calls the screen's handler.
            Field<Slider>(gui, "SoundSlider").onValueChanged.AddListener(_ => gui.OnSoundChange());
            Field<Slider>(gui, "MusicSlider").onValueChanged.AddListener(_ => gui.OnMusicChange());
            return gui;
        }

        [Fact]
        public void SettingsScreenChangesValuesSavesThemAndTheGameFollows()
        {
            // Settings start at full volume, index 0 controls and quality, and both switches on,
            // so the results below follow from these values.
            Settings.Sound.Value = Settings.Music.Value = 1f;
            Settings.Controls.Value = Settings.Quality.Value = 0;
            Settings.Notifications.Value = Settings.PlayServisesConnection.Value = true;
            var stats = Stats();
            var ambient = Ui<AudioSource>("Ambient");
            ambient.gameObject.AddComponent<AmbientController>();
            var effect = Ui<AudioSource>("Effect");
            // The effect source starts at 0.8, so its volume is checked as scaled by the sound
            // setting.
            effect.volume = 0.8f;
            effect.gameObject.AddComponent<CustomAudioSource>();
            var gui = SettingsScreen();
            Engine.Step(0.02f);
            var master = Field<SettingsGUI.Switcher>(gui, "SoundSwitcher");
            Assert.Equal((Localizator.GetString("rf2_high"), true), (Field<Text>(gui, "QualityText").text, master.On.enabled));

            // Sound at 0.5 sets the ambient source to 0.5 and scales the effect to 0.8 × 0.5 =
            // 0.4. The value is rounded to 4 places to drop float error.
            Field<Slider>(gui, "SoundSlider").value = 0.5f;
            Assert.Equal((0.5f, 0.4f), (ambient.volume, (float)Math.Round(effect.volume, 4)));
            // Music at 0 alone leaves the master switch on.
            Field<Slider>(gui, "MusicSlider").value = 0f;
            Assert.True(master.On.enabled);
            // The master switch mutes the ambient source and shows Off. Switching it back sets
            // music, its slider and the ambient volume to 1.
            gui.OnSoundSwitch();
            Assert.Equal((0f, true), (ambient.volume, master.Off.enabled));
            gui.OnSoundSwitch();
            Assert.Equal((1f, 1f, 1f), (Settings.Music.Value, Field<Slider>(gui, "MusicSlider").value, ambient.volume));

            // From quality 0, a backward change gives level 1 with the rf2_verylow label, and a
            // second one gives level 2, both without shadows.
            gui.OnQualityChange(false);
            Assert.Equal((1, ShadowQuality.Disable, Localizator.GetString("rf2_verylow")), (QualitySettings.GetQualityLevel(), QualitySettings.shadows, Field<Text>(gui, "QualityText").text));
            gui.OnQualityChange(false);
            Assert.Equal((2, ShadowQuality.Disable), (QualitySettings.GetQualityLevel(), QualitySettings.shadows));
            gui.OnControlsChange(false);
            Assert.Equal((GlobalStats.AllControls.single_joystick, true), (GlobalStats.SelectedControl, stats.JoystickState));
            gui.OnNotificationSwitch();
            gui.OnPlayServisesSwitch();

            // The screen's values are written here, and the tuple checks them: controls 1, quality
            // 2, notifications 0, NeedConnect 0 and sound 1.
            gui.SaveSettings();
            Assert.Equal((1, 2, 0, 0, 1f), (Settings.Controls.SavedValue, Settings.Quality.SavedValue, PlayerPrefs.GetInt("IS_PUSH_NOTIF_ENABLED_PREFS_KEY"),
                PlayerPrefs.GetInt("NeedConnect"), Settings.Sound.SavedValue));
            // Turning the object off and on makes the screen refresh, and it shows the joystick
            // label and the notification switch off.
            gui.gameObject.SetActive(false);
            gui.gameObject.SetActive(true);
            Assert.Equal((Localizator.GetString("joystick"), true), (Field<Text>(gui, "ControlsText").text, Field<SettingsGUI.Switcher>(gui, "NotifySwitcher").Off.enabled));
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void GameSettingPanelSlidersAndMuteButtonsSaveAndTheGameFollows()
        {
            RFSettings.IsSoundEnabled = RFSettings.IsMusicEnabled = true;
            // Sound 0.6 and music 0.3 are the values the panel has to load on its first frame.
            UserSettings.SetSoundVolume(0.6f);
            UserSettings.SetMusicVolume(0.3f);
            SoundPlayer(Clip("click", 0.2f));
            var effect = Ui<AudioSource>("Effect");
            effect.gameObject.AddComponent<CustomAudioSource>();
            var panel = Spawn<GameSettingPanel>(("SoundEnable", Go("SoundOn")), ("SoundDisable", Go("SoundOff")), ("MusicEnable", Go("MusicOn")),
                ("MusicDisable", Go("MusicOff")), ("Music", Ui<Slider>()), ("Sound", Ui<Slider>()));
            Engine.Step(0.02f);
            // The listeners are added only after the first step, so the panel's own loading of
            // slider values doesn't run through them.
            panel.Sound.onValueChanged.AddListener(_ => panel.SetSoundVolume());
            panel.Music.onValueChanged.AddListener(_ => panel.SetMusicVolume());
            Assert.Equal((0.6f, 0.3f, 0.6f), (panel.Sound.value, panel.Music.value, effect.volume));

            // Sound at 0 counts as muted, so it turns sound off, shows the disabled icon and
            // silences the effect. At 0.9 it turns sound on again and saves 0.9.
            panel.Sound.value = 0f;
            Assert.Equal((false, true, 0f), (RFSettings.IsSoundEnabled, panel.SoundDisable.activeSelf, effect.volume));
            panel.Sound.value = 0.9f;
            Assert.Equal((true, 0.9f), (RFSettings.IsSoundEnabled, PlayerPrefs.GetFloat("sound_value")));

            // The music button mutes by setting the slider and the saved value to 0. Pressing it
            // again brings back 0.3, the last value before muting.
            panel.MusicButtonClick();
            Assert.Equal((0f, 0f, false), (panel.Music.value, PlayerPrefs.GetFloat("music_value"), RFSettings.IsMusicEnabled));
            panel.MusicButtonClick();
            Assert.Equal((0.3f, true, true), (PlayerPrefs.GetFloat("music_value"), RFSettings.IsMusicEnabled, panel.MusicEnable.activeSelf));
            // The sound button works the same way. After mute and unmute the effect returns to
            // 0.9, the level set just before.
            panel.SoundButtonClick();
            Assert.Equal((0f, false), (UserSettings.SoundVolume, RFSettings.IsSoundEnabled));
            panel.SoundButtonClick();
            Assert.Equal(0.9f, effect.volume, 4);
            Assert.Empty(Exceptions);
        }

        // M8 keys, mouse and resolution
        [Fact]
        public void KeysRebindPresetsMouseAndResetSave()
        {
            // The static flags are reset and a counter is hooked to the static preset event. The
            // finally block unhooks it and restores the default keys.
            ControlPresets.AlternativeControl = MouseSettings.AlternativeControl = MouseSettings.EnabledInverse = false;
            int presetChanges = 0;
            Action counted = () => presetChanges++;
            ControlPresets.ChangePreset += counted;
            try
            {
                // Q on MoveUp and Return on the alternative Attack hold after reload. D on
                // TurnLeft still reads A, and LeftArrow on the alternative MoveUp still reads
                // UpArrow.
                KeyboardSettings.SetKeyCodes(KeyType.MoveUpKey, KeyCode.Q);
                KeyboardSettings.SetKeyCodes(KeyType.TurnLeftKey, KeyCode.D);
                KeyboardSettings.SetKeyCodes(KeyType.AttackKey, KeyCode.Return, KeyboardSettingsType.Alternative);
                KeyboardSettings.SetKeyCodes(KeyType.MoveUpKey, KeyCode.LeftArrow, KeyboardSettingsType.Alternative);
                // Rerunning the static constructor reloads the bindings from PlayerPrefs, so the
                // reads below check what was saved.
                LoadKeyboardSettings();
                Assert.Equal(new[] { KeyCode.Q, KeyCode.A, KeyCode.Return, KeyCode.UpArrow }, new[] { KeyboardSettings.GetKey(KeyType.MoveUpKey),
                    KeyboardSettings.GetKey(KeyType.TurnLeftKey), KeyboardSettings.GetKey(KeyType.AttackKey, KeyboardSettingsType.Alternative),
                    KeyboardSettings.GetKey(KeyType.MoveUpKey, KeyboardSettingsType.Alternative) });

                var presets = Spawn<ControlPresets>(("SelectedPreset", Ui<Text>()));
                Engine.Step(0.02f);
                Assert.Equal("WASD", presets.SelectedPreset.text);
                presets.NextPreset();
                // NextPreset shows Arrows and saves 1. By this check the counter has seen two
                // raises of ChangePreset since it was hooked.
                Assert.Equal(("Arrows", 1, 2), (presets.SelectedPreset.text, PlayerPrefs.GetInt("AlternativeControl"), presetChanges));

                var mouse = Spawn<MouseSettings>(("DisableInverseButton", Go("DisableInverse")), ("EnableInverseButton", Go("EnableInverse")),
                    ("InverseStatusText", Ui<Text>()), ("MainMouseImage", Ui<Image>()), ("LeftArrowWithText", Go("Left")), ("RightArrowWithText", Go("Right")));
                // Turning inversion on gives a multiplier of −1, saves 1 and shows the disable
                // button.
                mouse.OnInverseButtonClick(true);
                Assert.Equal((-1, 1, true), (MouseSettings.Inverse, PlayerPrefs.GetInt("MouseInverse"), mouse.DisableInverseButton.activeSelf));
                // ChangeAttack moves the attack to the right mouse button and shows the matching
                // arrow.
                mouse.ChangeAttack();
                Assert.Equal((KeyCode.Mouse1, true), (KeyboardSettings.GetKey(KeyType.AttackKey), mouse.RightArrowWithText.activeSelf));

                // The reset brings back W and Mouse0, an inverse of 1, both preferences at 0, and
                // the WASD preset.
                Spawn<ResetToDefoalt>(("MS", mouse), ("CP", presets)).ResetSettings();
                Assert.Equal((KeyCode.W, KeyCode.Mouse0), (KeyboardSettings.GetKey(KeyType.MoveUpKey), KeyboardSettings.GetKey(KeyType.AttackKey)));
                Assert.Equal((1, 0, 0, "WASD"), (MouseSettings.Inverse, PlayerPrefs.GetInt("MouseInverse"), PlayerPrefs.GetInt("AlternativeControl"), presets.SelectedPreset.text));
                Assert.Empty(Exceptions);

                // A layout saved before the talk binding existed gets the default talk keys.
                PlayerPrefs.SetString("KeyboardSettingsPrefsKey", "{\"KeyCodesDefault\":{\"m_KeyTypes\":[0],\"m_KeyCodes\":[119]},\"KeyCodesAlternative\":{\"m_KeyTypes\":[0],\"m_KeyCodes\":[273]}}");
                LoadKeyboardSettings();
                Assert.Equal((KeyCode.T, KeyCode.Y), (KeyboardSettings.GetKey(KeyType.TalkButton), KeyboardSettings.GetKey(KeyType.TalkButton, KeyboardSettingsType.Alternative)));
            }
            finally
            {
                // This cleanup runs even when an assert fails, so later tests don't inherit the
                // hook, the saved layout or changed bindings.
                ControlPresets.ChangePreset -= counted;
                PlayerPrefs.DeleteKey("KeyboardSettingsPrefsKey");
                LoadKeyboardSettings();
            }
        }

        /// <summary>Runs KeyboardSettings' static constructor again, as a new start would (reflection's Invoke runs it only once).</summary>
        private static void LoadKeyboardSettings()
        {
            // The method is owned by KeyboardSettings with visibility checks skipped, so its IL
            // may call the private type initializer. A plain call runs the initializer's body
            // again.
            var load = new System.Reflection.Emit.DynamicMethod("load", null, Type.EmptyTypes, typeof(KeyboardSettings), true);
            var il = load.GetILGenerator();
            il.Emit(System.Reflection.Emit.OpCodes.Call, typeof(KeyboardSettings).TypeInitializer);
            il.Emit(System.Reflection.Emit.OpCodes.Ret);
            ((Action)load.CreateDelegate(typeof(Action)))();
        }

        [Fact]
        public void ResolutionPickerAppliesAndSaves()
        {
            var picker = Spawn<ResolutionSettings>(("ResolutionText", Ui<Text>()));
            var text = Field<Text>(picker, "ResolutionText");
            // The picker starts on 1920x1080, and a forward selection moves it to 800x600.
            Assert.Equal("1920x1080", text.text);
            picker.SelectResolution(true);
            Assert.Equal("800x600", text.text);
            // Applying changes the screen and saves 0 for 800x600.
            picker.ApplyResolution();
            Assert.Equal((800, 600, 0), (Screen.width, Screen.height, PlayerPrefs.GetInt("ScreenResolutionPrefs")));
            // Selecting alone only changes the label. Revert goes back to the applied 800x600, and
            // a new picker also reads 800x600.
            picker.SelectResolution(false);
            Assert.Equal("1920x1080", text.text);
            picker.RevertResolution();
            Assert.Equal("800x600", text.text);
            Assert.Equal("800x600", Field<Text>(Spawn<ResolutionSettings>(("ResolutionText", Ui<Text>())), "ResolutionText").text);
        }

        // M9 layout for tablets, banners and VIP
        [Theory]
        [InlineData(1024, 768, false, true)]
        [InlineData(1280, 720, false, false)]
        [InlineData(1024, 768, true, false)]
        public void TabletLayoutAppliesOnTabletsWithBanners(int width, int height, bool adsDisabled, bool moved)
        {
            // 1024x768 is 4:3 and 1280x720 is 16:9. Only the 4:3 row with ads still on should get
            // the tablet layout.
            Screen.SetResolution(width, height, true);
            // Ads are set before the components are spawned, and the check runs with no step, so
            // the layout is chosen on creation.
            AdsDisabled(adsDisabled);
            var tablet = Ui<RectTransform>("Tablet");
            tablet.anchoredPosition = new Vector2(0, 90);
            tablet.sizeDelta = new Vector2(300, 80);
            var target = Ui<RectTransform>("Target");
            Spawn<ReanchorForTablet>(("TabletTransform", tablet), ("Target", target));
            var image = Ui<Image>("Button");
            var tabletSprite = Resources.Load<Sprite>("Tablet");
            var swap = Spawn<SwitchSpriteOnTablet>(("TabletSprite", tabletSprite), ("TabletTransform", tablet), ("m_Text", Ui<Text>()),
                ("m_Image", image), ("m_Transform", image.rectTransform), ("m_AdditionalImage", Ui<Image>()));
            // When the layout moves, Target takes the tablet position, the button takes the tablet
            // sprite and size, and the text is hidden. Otherwise all of it stays as it was.
            Assert.Equal((moved, moved, moved, !moved), (target.anchoredPosition == tablet.anchoredPosition, image.sprite == tabletSprite,
                image.rectTransform.sizeDelta == tablet.sizeDelta, Field<Text>(swap, "m_Text").enabled));
        }

        [Fact]
        public void VipWidgetMovesWhenAdsAreRemoved()
        {
            var anchor = Ui<RectTransform>("VipAnchor");
            var widget = Ui<RectTransform>("Widget");
            widget.anchoredPosition = new Vector2(40, 40);
            // AnchoredPosition is set right after AddComponent, so it is in place before the
            // component's first frame.
            widget.gameObject.AddComponent<ReanchorForVip>().AnchoredPosition = anchor;
            Engine.Step(0.02f);
            // Buying another item leaves the widget where it is, and only no_ads moves it under
            // the anchor at zero offset.
            UnityIAPShop.OnDone(new PELLATORItemNonconsumable { id = "arsenal" });
            Assert.NotSame(anchor, widget.parent);
            UnityIAPShop.OnDone(new PELLATORItemNonconsumable { id = "no_ads" });
            Assert.Equal((anchor, Vector2.zero), (widget.parent, widget.anchoredPosition));

            var later = Ui<RectTransform>("Later");
            later.gameObject.AddComponent<ReanchorForVip>().AnchoredPosition = anchor;
            // A widget added after the no_ads purchase moves on its first frame, so the
            // removed-ads state carries over to new widgets.
            Engine.Step(0.02f);
            Assert.Same(anchor, later.parent);
        }
    }
}
