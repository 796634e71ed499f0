/*
 * Exercises the shop, offer and ad code through the GameTest harness, which spawns components with
 * named fields set, advances an engine clock and records loaded scenes and exceptions. The
 * constructor resets static store, offer and ad state and subscribes a counter to interstitial
 * impressions; Dispose unsubscribes it. Most tests follow one order: spawn components, run the
 * engine briefly so they initialise, sometimes spend the first interstitial and wait past the ad
 * delay, then act, assert and check that no exception was recorded. OfflineStart and Online
 * bracket calls that must meet a store with no network.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CustomCode;
using ProfileServises;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelcomeOffer;
using Xunit;

namespace Game.Tests
{
    /// <summary>Counts how often a label is written (the shop refreshes its labels by a repeating invoke).</summary>
    public class CountingText : Text
    {
        /// <summary>
        /// Counts every assignment, even one that writes an unchanged value, so a test zeroes it
        /// before the span it measures.
        /// </summary>
        public int Writes;
        /// <summary>
        /// Increments first and then defers to the base setter, so the label behaves exactly as a
        /// plain Text.
        /// </summary>
        public override string text { get => base.text; set { Writes++; base.text = value; } }
    }

    /// <summary>Counts how often its object is shown.</summary>
    public class EnableCounter : MonoBehaviour
    {
        public int Shown;
        /// <summary>
        /// Fires on every switch from inactive to active, and also once when added to an object
        /// that is already active, which the restore test counts as its first show.
        /// </summary>
        void OnEnable() => Shown++;
    }

    /// <summary>P1 in-app shop, P2 offers, P3 ads.</summary>
    public class PurchaseTests : GameTest
    {
        /// <summary>
        /// Impressions seen since the last AdClockNow, which zeroes it so ads from setup are not
        /// counted.
        /// </summary>
        private int m_Ads;
        private void OnAd() => m_Ads++;

        /// <summary>
        /// xUnit makes a new instance for each test, so these static flags are reset before every
        /// test.
        /// </summary>
        public PurchaseTests()
        {
            // The store, the start offer and the ads SDK keep static state across tests.
            PELLATORStoreManager.Instance.inited = true;
            UnityIAPShop.ShowStartFullOffer = true;
            UnityIAPShop.IsReadeOffer = true;
            UnityIAPShop.Instance.disableInAppPurchase = false;
            // Paired with the unsubscribe in Dispose so handlers from earlier test instances never
            // add to this test's count.
            AlraTec.Ad.Interstitial.Impression += OnAd;
        }

        public override void Dispose()
        {
            AlraTec.Ad.Interstitial.Impression -= OnAd;
            // Sets the flag on whichever store instance is current, since OfflineStart may have
            // replaced the one the constructor set.
            PELLATORStoreManager.Instance.inited = true;
            base.Dispose();
        }

        private static PELLATORItemBase Item(string id) => PELLATORStoreManager.Instance.FindItemByID(id);
        private static Text NewText() => new GameObject("text").AddComponent<Text>();
        private static Text[] Texts(int n) => Enumerable.Range(0, n).Select(_ => NewText()).ToArray();
        private static GameObject[] Objects(int n) => Enumerable.Range(0, n).Select(i => new GameObject("o" + i)).ToArray();
        private static GameObject Hidden(string name = "hidden") { var go = new GameObject(name); go.SetActive(false); return go; }
        /// <summary>
        /// GlobalStats is spawned with a one-element AllAvatars array; tests read its Gold.
        /// </summary>
        private static GlobalStats Stats() => Spawn<GlobalStats>(("AllAvatars", new Sprite[1]));

        /// <summary>A new start without a network: the store is made anew and waits for the network to initialise.</summary>
        private static void OfflineStart()
        {
            Application.SetInternetReachability(NetworkReachability.NotReachable);
            // Clearing the private static instance through reflection makes the next
            // PELLATORStoreManager.Instance access build a new store while the network is
            // unreachable, so that store is not ready when the call under test reaches it.
            typeof(PELLATORStoreManager).GetField("s_Instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
        }

        /// <summary>
        /// Called right after the call under test, so later asserts run with a reachable network.
        /// </summary>
        private static void Online() => Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);

        private static void LoadScene(string name)
        {
            SceneManager.LoadScene(name);
            // SceneManager.LoadScene finishes on the next frame, so one short step lets the scene
            // load before the test spawns into it.
            Engine.Step(0.02f);
        }

        /// <summary>The ads controller as a scene holds it, beside the SDK's resource manager.</summary>
        private static ShowAdController AdScene()
        {
            // The object must carry this exact name because a later test locates it with
            // GameObject.Find.
            new GameObject("CustomResourcesManager").AddComponent<CustomResourcesManager>();
            return Spawn<ShowAdController>();
        }

        /// <summary>Spends the run's first interstitial (which skips the delay) and starts the delay now.</summary>
        private void AdClockNow()
        {
            // Showing one interstitial directly and then forcing the controller's ad starts the
            // controller's delay from now; m_Ads is zeroed afterwards so only later impressions
            // count. Tests that need an ad to be allowed then run the engine for 61 seconds.
            AlraTec.Ad.Interstitial.Show();
            ShowAdController.Instance.ForceShowAd();
            m_Ads = 0;
        }

        private InappController Shop()
        {
            AdScene();
            // Array sizes match the indexes the tests read: four buy buttons and ticks, seven
            // prices and titles (up to Prices[6] and Titles[4]), three gold pack descriptions.
            // GoldForRewardedVideo is a CountingText so the restore test can count label
            // refreshes.
            return Spawn<InappController>(
                ("BuyButtons", Objects(4)), ("GreenOk", Objects(4)), ("Prices", Texts(7)), ("Titles", Texts(7)),
                ("Discription", Texts(3)), ("RestoreText", NewText()),
                ("NoAdsPlusLargePackGold", new GameObject("bundle")), ("LargePackGold", new GameObject("large")),
                ("NoNet", Hidden("noNet")), ("NormalsInnap", new GameObject("normal")),
                ("GoldForRewardedVideo", new GameObject("video").AddComponent<CountingText>()),
                ("GoldForRewardedVideo2", NewText()));
        }

        // ---- P1 in-app shop ----

        [Fact]
        public void ShopShowsBillingPricesTitlesAndPackSizes()
        {
            var shop = Shop();
            // 0.6 seconds lets the shop fill its labels before they are read.
            Engine.Run(0.6f);

            Assert.Equal(Item("small_gold_pack").price, shop.Prices[0].text);
            Assert.Equal(Item("noads_largegoldpack").price, shop.Prices[2].text);
            Assert.Equal(Item("large_gold_pack").price, shop.Prices[3].text);
            Assert.Equal(Item("minibots_set_exclusive").price, shop.Prices[6].text);
            Assert.False(string.IsNullOrEmpty(shop.Prices[1].text));
            Assert.Equal(UnityIAPShop.Instance.GetNonConsumableData(1).metadata.localizedTitle, shop.Titles[4].text);
            Assert.Equal(Localizator.GetString("remove ads") + " + " + Localizator.GetString("large gold pack"), shop.Titles[2].text);
            // The three gold pack descriptions and the rewarded video reward come from the shop's
            // own values, not from the store.
            Assert.Equal(new[] { "+100", "+550", "+1500" }, shop.Discription.Select(t => t.text));
            Assert.Equal("+10", shop.GoldForRewardedVideo.text);
            Assert.All(shop.BuyButtons, b => Assert.True(b.activeSelf));
            Assert.All(shop.GreenOk, g => Assert.False(g.activeSelf));
            // No-ads is not owned here, so the bundle with it is shown and the plain large pack is
            // hidden.
            Assert.True(shop.NoAdsPlusLargePackGold.activeSelf);
            Assert.False(shop.LargePackGold.activeSelf);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void DeclinedPurchaseGrantsNothingAndLeadsToOneAd()
        {
            var stats = Stats();
            var shop = Shop();
            Engine.Run(0.6f);
            // The ad clock is started and then run past, so the ad that follows the failed
            // purchase is not held back by the delay.
            AdClockNow();
            Engine.Run(61f);

            // Nothing is approved, so the test store declines both purchases.
            shop.BuySmallGoldPack();
            shop.BuyRarePack1();
            Assert.Equal(0, stats.Gold);
            Assert.False(Item("minibots_set_1").bought);
            // Two failures still leave 1, so fail_inapp works as a flag rather than a count.
            Assert.Equal(1, PlayerPrefs.GetInt("fail_inapp"));

            Engine.Run(5f);
            // Within 5 seconds the failure brings one ad and the flag is removed; the next 10
            // seconds bring no second ad.
            Assert.Equal(1, m_Ads);
            Assert.False(PlayerPrefs.HasKey("fail_inapp"));
            Engine.Run(10f);
            Assert.Equal(1, m_Ads);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void ApprovedPurchaseGrantsThePackOnceAndMarksTheSetOwned()
        {
            var stats = Stats();
            var shop = Shop();
            Engine.Run(0.6f);

            // Only the next purchase is approved, so the second BuySmallGoldPack is declined. Gold
            // starts at 0, so after one pack of "+100" Gold is 100 and the description reads
            // "+100".
            TestStore.ApproveNextPurchase();
            shop.BuySmallGoldPack();
            shop.BuySmallGoldPack();
            Assert.Equal("+" + stats.Gold, shop.Discription[0].text);
            Assert.Equal(stats.Gold, PlayerPrefs.GetInt("GoldMoney"));

            TestStore.ApproveNextPurchase();
            shop.BuyRarePack1();
            // Half a second lets the shop refresh its rows; slot 1 is rare pack 1, whose buy
            // button hides and whose green tick shows.
            Engine.Run(0.5f);
            Assert.True(Item("minibots_set_1").bought);
            Assert.Equal(new[] { true, false, true, true }, shop.BuyButtons.Select(b => b.activeSelf));
            Assert.Equal(new[] { false, true, false, false }, shop.GreenOk.Select(g => g.activeSelf));

            // The "remove ads + large gold pack" bundle gives the large pack's gold too.
            int gold = stats.Gold;
            TestStore.ApproveNextPurchase();
            shop.BuyNoAds();
            // The bundle adds the large gold pack's configured value on top of the gold held
            // before the purchase.
            Assert.Equal(gold + ((PELLATORItemConsumable)Item("large_gold_pack")).value, stats.Gold);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void RestoreFindsNothingBehindTheWaitingWindowAndKeepsOneRefresh()
        {
            // The indicator starts active, so adding EnableCounter already counts one show.
            var indicator = new GameObject("waiting");
            var shown = indicator.AddComponent<EnableCounter>();
            Spawn<CallbackRestore>(("LoadingIndicator", indicator));
            var shop = Shop();
            var label = (CountingText)shop.GoldForRewardedVideo;
            // Within 1.25 seconds CallbackRestore hides the indicator.
            Engine.Run(1.25f);
            Assert.False(indicator.activeSelf);

            // Shown reaches 2 and the indicator is inactive again, so restore showed the waiting
            // window once and closed it at once.
            shop.RestreClick();
            Assert.Equal(2, shown.Shown);
            Assert.False(indicator.activeSelf);
            Engine.Run(5f);
            // The test store restores nothing, so no non-consumable becomes owned and no tick
            // appears.
            Assert.All(PELLATORStoreManager.Instance.NonConsumables, i => Assert.False(i.bought));
            Assert.All(shop.GreenOk, g => Assert.False(g.activeSelf));

            // Labels keep refreshing twice a second, not once more per restore.
            label.Writes = 0;
            // Twice a second for 10 seconds is 20 writes; 19 to 21 allows for ticks at the edges.
            // A second repeating refresh added by the restore would roughly double the count.
            Engine.Run(10f);
            Assert.InRange(label.Writes, 19, 21);
            Assert.Empty(Exceptions);
        }

        [Theory]
        [InlineData("menu")]
        [InlineData("game2")]
        public void WithoutTheStoreTheShopShowsTheNoNetworkPanel(string scene)
        {
            LoadScene(scene);
            // Hidden controllers are set as the static instances so the shop has somewhere to
            // record which menu it opened.
            MenuController.Instance = Hidden("menu").AddComponent<MenuController>();
            GameMenuControl.Instance = Hidden("battle").AddComponent<GameMenuControl>();
            Spawn<MySoundPlayer>(("sounds", new List<AudioClip>()));
            var shop = Shop();
            Engine.Run(0.6f);
            AdClockNow();
            Engine.Run(61f);

            // The store is replaced while offline, so the purchase finds it not ready and the
            // no-network panel opens; after Online the new store reports initialised.
            OfflineStart();
            shop.BuyMediumGoldPack();
            Online();
            Assert.True(shop.NoNet.activeSelf && UnityIAPShop.Instance.IsInitialized());
            Assert.False(shop.NormalsInnap.activeSelf);
            // Only the menu scene switches MenuController to the in-app menu, and only game2 sets
            // GameMenuControl's shop flag.
            Assert.Equal(scene == "menu", MenuController.Instance.MenuType == MenuController.enMenuType.inapp);
            Assert.Equal(scene == "game2", GameMenuControl.Instance.shop);

            shop.closeNetFail();
            Assert.False(shop.NoNet.activeSelf);
            Assert.True(shop.NormalsInnap.activeSelf);
            // Closing the panel brings one ad in the menu scene and none in game2.
            Assert.Equal(scene == "menu" ? 1 : 0, m_Ads);
            Assert.Empty(Exceptions);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PaidBuildHidesInAppItems(bool paid)
        {
            UnityIAPShop.Instance.disableInAppPurchase = paid;
            // The flag is static, so finally restores it even if the assert fails.
            try
            {
                Assert.Equal(!paid, Spawn<HideOnPaid>().gameObject.activeSelf);
            }
            finally
            {
                UnityIAPShop.Instance.disableInAppPurchase = false;
            }
        }

        // ---- P2 offers ----

        private static StartOfferFull StartOffer(GameObject view, Text price = null, GameObject noNet = null) => Spawn<StartOfferFull>(
            ("view", view), ("priceText", price ?? NewText()), ("oneText", NewText()), ("twoText", NewText()),
            ("circle", new GameObject("circle").AddComponent<RectTransform>()), ("noNet", noNet ?? Hidden("noNet")));

        [Fact]
        public void StartOfferShowsAndHoldsTheSplashUntilClosed()
        {
            // Cleared before spawning so the offer may show; the second offer test sees it set to
            // true again when the offer is already owned.
            UnityIAPShop.ShowStartFullOffer = false;
            var view = Hidden("view");
            var price = NewText();
            var noNet = Hidden("noNet");
            var offer = StartOffer(view, price, noNet);
            // MyLoad is given the offer view and waits for it to close before loading the next
            // scene.
            Spawn<MyLoad>(("offer", view));
            int shows = UnityIAPShop.CountInSession;

            Engine.Run(2.1f);
            Assert.True(view.activeSelf);
            // Showing the offer raises the session show count by exactly one.
            Assert.Equal(shows + 1, UnityIAPShop.CountInSession);
            Assert.Equal(Item("offer_sunrise").price, price.text);

            OfflineStart();
            // The first buy meets a store rebuilt while offline and opens noNet; the second is not
            // approved, so the store declines it and the offer stays open with no scene loaded.
            offer.BuyInapItem("offer_sunrise");
            Online();
            Assert.True(noNet.activeSelf);
            offer.BuyInapItem("offer_sunrise");
            Engine.Run(5f);
            Assert.False(Item("offer_sunrise").bought);
            Assert.True(view.activeSelf);
            Assert.Empty(LoadedScenes);

            offer.ClosePanel();
            Assert.False(view.activeSelf);
            // After the panel closes, 1.1 seconds is enough for MyLoad to load the loading scene.
            Engine.Run(1.1f);
            Assert.Equal(new[] { "loading" }, LoadedScenes);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void OfferButtonsHideOnceTheOfferIsBoughtAndItShowsNoMore()
        {
            Stats();
            // Both offer types are enabled so the buttons start visible and only the purchase can
            // hide them.
            var ads = Spawn<AdsOfferSwitchoff>(("enableOffer", true), ("offerType", AdsOfferSwitchoff.enOfferType.ads)).gameObject;
            var vip = Spawn<AdsOfferSwitchoff>(("enableOffer", true), ("offerType", AdsOfferSwitchoff.enOfferType.vip)).gameObject;
            var bonusFarm = Spawn<DisableBonusFarmButton>().gameObject;
            UnityIAPShop.ShowStartFullOffer = false;
            var offer = StartOffer(Hidden("view"));
            Engine.Run(2.1f);
            Assert.True(ads.activeSelf && vip.activeSelf && bonusFarm.activeSelf);

            TestStore.ApproveNextPurchase();
            // The approved purchase hides all three buttons at once, without an engine step.
            offer.BuyInapItem("offer_sunrise");
            Assert.True(Item("offer_sunrise").bought);
            Assert.False(ads.activeSelf);
            Assert.False(vip.activeSelf);
            Assert.False(bonusFarm.activeSelf);

            // The next start: the owned offer stays hidden and the splash may go on.
            UnityIAPShop.ShowStartFullOffer = false;
            Destroy(offer.gameObject);
            var view = Hidden("view2");
            // With the offer owned, the new offer view stays hidden and the start offer flag is
            // set back to true, letting the splash go on.
            StartOffer(view);
            Engine.Run(2.1f);
            Assert.False(view.activeSelf);
            Assert.True(UnityIAPShop.ShowStartFullOffer);
            Assert.Empty(Exceptions);
        }

        private static void Destroy(GameObject go)
        {
            UnityEngine.Object.Destroy(go);
            // Unity destroys objects at the end of the frame, so one step makes the destroy take
            // effect before the next spawn.
            Engine.Step(0.02f);
        }

        private static (GameObject ads, GameObject vip, Text gold) OfferMenu()
        {
            // The ads offer window starts active and the VIP window hidden, so each assert on
            // activeSelf shows what the controller chose.
            var google = new AdsOfferController.GoogleOffer { AdsOfferWindow = new GameObject("adsOffer"), GoldReward = NewText(), SilverReward = NewText() };
            var vip = new AdsOfferController.VipOffer { VipOfferWindow = Hidden("vipOffer") };
            Spawn<AdsOfferController>(("DailyBonus", Hidden()), ("BonusFarmPanel", Hidden()), ("RateUs", Hidden()),
                ("GoogleOfferSettings", google), ("OtherOfferSettings", new AdsOfferController.OtherOffer { AdsOfferWindow = new GameObject("other") }),
                ("VipOfferSettings", vip));
            // One step lets the controller run its start logic before the windows are read.
            Engine.Step(0.02f);
            return (google.AdsOfferWindow, vip.VipOfferWindow, google.GoldReward);
        }

        [Theory]
        [InlineData(3, false, true, false)]
        [InlineData(4, false, false, true)]
        [InlineData(6, true, false, false)]
        public void AfterABattleTheMenuQueuesTheOfferItsRulesPick(int battle, bool owned, bool adsOffer, bool vipOffer)
        {
            // The battle number goes into the shared profile data and is removed in finally so
            // later tests do not see it.
            ProfileServicesDataHandler.JSONData.Add(GameMenuControl.BATTLE_NUMBER_PREFS_KEY, battle);
            // VIP alreadyShow is static, so it is cleared here to let the first VIP offer of the
            // test show.
            AdsOfferController.VipOffer.alreadyShow = false;
            Item("no_ads").bought = owned;
            Item("luxury").bought = owned;
            Stats();
            Spawn<SideMenuController>();
            try
            {
                // By the rows: battle 3 with nothing owned queues the ads offer, battle 4 the VIP
                // offer, and battle 6 with no_ads and luxury owned neither.
                var menu = OfferMenu();
                Assert.Equal(adsOffer, menu.ads.activeSelf);
                Assert.Equal(vipOffer, menu.vip.activeSelf);
                if (adsOffer) Assert.Equal("+150 GOLD", menu.gold.text);

                // Once a session: the next menu brings no second VIP offer.
                SideMenuController.Instance.GetNextWindow();
                Assert.False(OfferMenu().vip.activeSelf);
                Assert.Empty(Exceptions);
            }
            finally
            {
                ProfileServicesDataHandler.JSONData.Remove(GameMenuControl.BATTLE_NUMBER_PREFS_KEY);
            }
        }

        // ---- P3 ads ----

        [Theory]
        [InlineData(true, 100, 1, false, false)]
        [InlineData(true, 0, 0, false, false)]
        [InlineData(false, 100, 1, false, false)]
        [InlineData(true, 100, 0, true, false)]
        [InlineData(true, 100, 0, false, true)]
        public void AfterABattleTheMenuShowsAnAdByTheBalanceChance(bool win, int chance, int ads, bool noAdsBought, bool offline)
        {
            var balance = BalanceJsonParser.Adverstie;
            int winChance = balance.WinChance, loseChance = balance.LoseChance;
            // Balance values are static and shared, so both chances are set for this row and
            // restored in finally.
            balance.WinChance = balance.LoseChance = chance;
            WinLost.rewardShown = false;
            try
            {
                LoadScene("game2");
                var battle = AdScene();
                Engine.Run(0.6f);
                AdClockNow();
                Engine.Run(61f);
                // Buying no-ads through the cross with an approved purchase should stop the menu
                // ad.
                if (noAdsBought) { TestStore.ApproveNextPurchase(); Spawn<AdCross>(("NoNet", Hidden())).BuyNoAds(); }
                if (offline) Application.SetInternetReachability(NetworkReachability.NotReachable);
                if (win) battle.WinButtonClick(); else battle.LoseButtonClick();
                Engine.Step(0.02f);
                // The battle button loads the menu and no ad plays at the battle's end itself.
                Assert.Equal(new[] { "game2", "menu" }, LoadedScenes);
                Assert.Equal(0, m_Ads);

                // A new ads controller in the menu scene decides within 0.6 seconds: chance 100
                // gives one ad, chance 0, no-ads or no network give none, and the pending flag is
                // cleared either way.
                AdScene();
                Engine.Run(0.6f);
                Assert.Equal(ads, m_Ads);
                Assert.False(ShowAdController.ShowAd);
                Assert.Empty(Exceptions);
            }
            finally
            {
                balance.WinChance = winChance;
                balance.LoseChance = loseChance;
            }
        }

        [Fact]
        public void StartInterstitialKeepsTheBalanceDelayAndWaitsForTheStartOffer()
        {
            var balance = BalanceJsonParser.Adverstie;
            int startChance = balance.StartChance;
            balance.StartChance = 100;
            try
            {
                LoadScene("menu");
                var ads = AdScene();
                Engine.Run(0.6f);
                // The controller passes the balance delay to the SDK's resource manager.
                Assert.Equal(balance.Delay, GameObject.Find("CustomResourcesManager").GetComponent<CustomResourcesManager>().alraTecInterstitialDelay);
                AdClockNow();

                // Right after AdClockNow the delay has not passed, so no ad plays.
                ads.ShowMyMandatory();
                Assert.Equal(0, m_Ads);
                Engine.Run(balance.Delay + 1f);
                // With ShowStartFullOffer false the interstitial waits for the start offer even
                // once the delay has passed.
                UnityIAPShop.ShowStartFullOffer = false;
                ads.ShowMyMandatory();
                Assert.Equal(0, m_Ads);
                UnityIAPShop.ShowStartFullOffer = true;
                ads.ShowMyMandatory();
                // Two calls give one ad, since the ad shown first restarts the delay.
                ads.ShowMyMandatory();
                Assert.Equal(1, m_Ads);
                Assert.Empty(Exceptions);
            }
            finally
            {
                balance.StartChance = startChance;
            }
        }

        [Theory]
        [InlineData("menu", true)]
        [InlineData("menu", false)]
        [InlineData("game2", false)]
        public void NoAdsCrossLeadsToThePurchase(string scene, bool storeReady)
        {
            LoadScene(scene);
            var noNet = Hidden("noNet");
            Spawn<AdCross>(("NoNet", noNet));
            // Without a ready store the cross's purchase cannot reach the store.
            if (!storeReady) OfflineStart();

            // The SDK's bridge is called the way the ad's cross would call it.
            AlraTec.NativeBridge.DisableAd(AlraTec.AlraTec.currentGameObjectName);
            Online();
            Assert.False(Item("no_ads").bought);
            // A ready store declines the unapproved purchase and sets fail_inapp; an unready one
            // opens noNet instead, except in game2.
            Assert.Equal(storeReady ? 1 : 0, PlayerPrefs.GetInt("fail_inapp"));
            Assert.Equal(!storeReady && scene != "game2", noNet.activeSelf);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void RewardedVideoButtonCountsItsCooldownDownThenLightsUp()
        {
            // The timer is stored as DateTime text 125 seconds ahead, read back against the real
            // clock.
            PlayerPrefs.SetString("RewardVideoTimer", DateTime.Now.AddSeconds(125).ToString());
            var timer = NewText();
            var button = new GameObject("watch").AddComponent<Button>();
            var play = new GameObject("play").AddComponent<Image>();
            var face = new GameObject("face").AddComponent<Image>();
            var loading = new GameObject("loading");
            button.enabled = play.enabled = false;
            var active = new Color32(0, 200, 0, 255);
            var grey = new Color32(90, 90, 90, 255);
            Spawn<ChechRewardIsReady>(("WatchButton", face), ("LoadingIndicator", loading), ("Title", Hidden("title")),
                ("WatchButtonText", NewText()), ("ActiveColor", active), ("InnactiveColor", grey),
                ("WatchBtn", button), ("PlayImg", play), ("RewardVideoTimerText", timer));

            Engine.Step(0.02f);
            // 125 seconds show as 02:05, or 02:04 if a second has passed; the seconds are parsed
            // from the characters after "mm:".
            Assert.Matches("^02:0[45]$", timer.text);
            int left = int.Parse(timer.text.Substring(3));
            // The countdown reads the real clock, so a real second must pass as well as engine
            // time; the shown seconds drop by one or two.
            Thread.Sleep(1100);
            Engine.Run(1.1f);
            Assert.InRange(left - int.Parse(timer.text.Substring(3)), 1, 2);
            Assert.False(button.enabled);

            // A timer in the past shows "free" and turns on the button and play image in the
            // active colour.
            PlayerPrefs.SetString("RewardVideoTimer", DateTime.Now.AddSeconds(-1).ToString());
            Engine.Run(1.1f);
            Assert.Equal(Localizator.GetString("free"), timer.text);
            Assert.True(button.enabled && play.enabled);
            Assert.Equal((Color)active, face.color);

            // Without a network no video is ready: the button greys with its spinner.
            Application.SetInternetReachability(NetworkReachability.NotReachable);
            Engine.Run(1.1f);
            Assert.False(button.enabled || play.enabled);
            Assert.True(loading.activeSelf);
            Assert.Equal((Color)grey, face.color);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void RewardButtonWaitsForTheNextVideo()
        {
            // The object is made inactive so both components are added before either starts, then
            // it is activated.
            var go = Hidden("reward");
            var button = go.AddComponent<Button>();
            var cooldown = go.AddComponent<RewardButtonCooldown>();
            go.SetActive(true);

            // DisableButton makes the button non-interactable until the next rewarded video is
            // shown.
            cooldown.DisableButton();
            Assert.False(button.interactable);
            AlraTec.Ad.RewardedVideo.Show();
            Assert.True(button.interactable);

            // Destroyed while waiting (a scene change): a later video no longer reaches it.
            cooldown.DisableButton();
            UnityEngine.Object.Destroy(go);
            Engine.Step(0.02f);
            // After destruction the later video does not re-enable the button, so the destroyed
            // component no longer waits on videos.
            AlraTec.Ad.RewardedVideo.Show();
            Assert.False(button.interactable);
            Assert.Empty(Exceptions);
        }
    }
}
