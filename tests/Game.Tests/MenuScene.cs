using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    /// <summary>Builders for the main menu's objects, as the menu scene holds them.</summary>
    public abstract class MenuSceneTest : GameTest
    {
        /// <summary>Leaves sound and music on and the phone's screen as later tests find them at start-up.</summary>
        public override void Dispose()
        {
            base.Dispose();
            RFSettings.IsSoundEnabled = RFSettings.IsMusicEnabled = true;
            Screen.SetResolution(1280, 720, true);
        }

        /// <summary>"Ads removed" is kept in PlayerPrefs (cleared before each test); a test sets it as a purchase left it.</summary>
        protected static void AdsDisabled(bool disabled)
        {
            if (disabled) AlraTec.Ad.Banner.DisableAd();
        }

        protected static T Ui<T>(string name = null) where T : Component => new GameObject(name ?? typeof(T).Name).AddComponent<T>();

        protected static GlobalStats Stats() => Spawn<GlobalStats>(("AllAvatars", new[] { Resources.Load<Sprite>("Avatars/0") }));

        /// <summary>The profile store with no data, its manager logged out (sends fail quietly).</summary>
        protected static void Profile()
        {
            ProfileServises.ProfileServicesDataHandler.JSONData = new AMUtils.JSONObject();
            Spawn<ProfileServises.ProfileServicesManager>(("CustomLogin", true), ("LogDebug", false));
        }

        protected static (MenuController menu, MainMenuController states) Menu()
        {
            Stats();
            SoundPlayer(Clip("click", 0.2f));
            var selector = Ui<BotSelector>();
            selector.LockedGO = Go("Locked", false);
            selector.enabled = false;
            var states = Spawn<MainMenuController>();
            var menu = Spawn<MenuController>(
                ("InappWindow", Go("Inapp", false)), ("AchivmentsWindow", Go("Achivments", false)),
                ("ArmorWindow", Go("Armor", false)), ("WeaponWindow", Go("Weapon", false)),
                ("BotsShopWindow", Go("BotsShop", false)), ("MultiplayerWindow", Go("Multiplayer", false)),
                ("FirstPlayerSettingsWindow", Go("FirstPlayerSettings", false)), ("TopBar", Go("TopBar")),
                ("NormalPanel", Go("Normal")), ("TutorPanel", Go("Tutor", false)), ("NoInternet", Go("NoInternet", false)),
                ("NormalInapp", Go("NormalInapp")), ("InappButton", Go("InappButton")), ("RewardVideoPanel", Go("RewardVideo", false)),
                ("DailyRewardPanel", Go("DailyReward", false)), ("JoystickToggle", Ui<Toggle>()), ("SomeToggle", Ui<Toggle>()),
                ("ConfigVersionText", Ui<Text>()), ("DebugEnemySelect", Go("DebugEnemySelect", false)),
                ("StartBattleText", Ui<Text>()), ("StartButton", Go("Start")));
            return (menu, states);
        }
    }
}
