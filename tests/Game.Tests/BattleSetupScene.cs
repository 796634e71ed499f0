/*
 * Rebuilds in code the battle scene "game2" and the state the menu leaves for it. Kept recreates
 * the objects and static flags carried over from earlier scenes. Garage and ItemPrefabs record the
 * equipped robot and patch its resource prefabs. Battle then spawns the scene objects and keeps
 * handles to them in protected fields for the tests' assertions. Static fields and loaded prefabs
 * persist between calls, so Kept resets the flags explicitly and the prefab helpers only add
 * components once.
 */
using System;
using System.Linq;
using System.Reflection;
using ProfileServises;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    /// <summary>The battle scene ("game2") as its scene file holds it, and what the menu leaves behind for it.</summary>
    public partial class BattleSetupTests
    {
        protected GameObject[] Robots;                // PlayerCharacterSwitcher.AllCharacters: index = robot id
        protected Transform[] Spawns;
        /// <summary>
        /// Filled by Battle so tests can show, hide and inspect these panels and labels.
        /// </summary>
        protected GameObject PausePanel, UserControl, WinContainer, LoseContainer, WinWindow, LoseWindow;
        protected Text XpLabel, GoldLabel, SilverLabel;
        protected WinLost Result;
        protected GameMenuControl Menu;
        protected GUIControl Pedals;

        /// <summary>The objects kept from the earlier scenes: profile manager and sound player.</summary>
        protected static void Kept()
        {
            Servers.StubServers.Start();
            // The profile JSON is replaced with an empty object before the profile manager spawns.
            ProfileServicesDataHandler.JSONData = new AMUtils.JSONObject();
            Spawn<ProfileServicesManager>(("CustomLogin", true));
            SoundPlayer();
            // Static flags survive between tests, so each one is reset to a plain, non-tournament
            // battle.
            TournamentController.isTournament = false;
            CompetitionController.IsCompetitionEnabled = false;
            PlayerCharacterSwitcher.TrialBattle = false;
            LoadEnemys.m_UserInfo = null;
            LoadEnemys.NeedEnemysToLoad = 3;
            CustomLevelLoader.NeedPause = false;
        }

        /// <summary>What the garage saves: the selected robot and its equipped armour and weapon (through the shops' own code).</summary>
        protected static void Garage(int bot, int armor, int weapon)
        {
            BotsShopData.SelectedItemId = bot;
            // Both the selected and the previously equipped index point at the same robot.
            BotsShopData.PrevEquippedBotIdx = bot;
            Equip(enShopType.Armor, bot, armor);
            Equip(enShopType.Weapon, bot, weapon);
        }

        private static void Equip(enShopType type, int bot, int id)
        {
            // A temporary shop object per item type, destroyed once the item is equipped.
            var data = new GameObject("shop " + type).AddComponent<ItemsShopData>();
            data.ShopType = type;
            data.Set("ItemsAssets", ItemsAssets(type));
            Call(data, "InitShop");
            // selectedItem is the item's position in that robot's list, not its id. With ids [3,
            // 5, 7] and id 5 it becomes 1; if no item matches, it becomes -1.
            data.selectedItem = Array.FindIndex(data.Items[bot], item => item.id == id);
            Call(data, "EquipSelectedItem");
            UnityEngine.Object.Destroy(data.gameObject);
        }

        /// <summary>
        /// Finds only non-public instance methods and passes no arguments. If no method has that
        /// name, GetMethod returns null and Invoke throws a NullReferenceException.
        /// </summary>
        private static void Call(object target, string method) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);

        /// <summary>The armour and weapon prefabs of a robot, under the paths MainItemLoader loads.</summary>
        protected static void ItemPrefabs(int bot, int armor, int weapon)
        {
            var a = Resources.Load<GameObject>("Prefabs/Bots/" + bot + "/Armor/" + armor);
            // The prefab asset persists between calls, so the guard keeps a second ArmorBot from
            // being added.
            if (!a.GetComponent<ArmorBot>()) a.AddComponent<ArmorBot>().ArmorId = armor;
            var w = Resources.Load<GameObject>("Prefabs/Bots/" + bot + "/Weapon/" + weapon);
            // A weapon prefab without children has not been patched yet. Its new "gun" child uses
            // its own transform as the ray origin.
            if (w.transform.childCount == 0)
            {
                var gun = Child(w, "gun", true).AddComponent<Pena>();
                gun.WeaponId = weapon;
                gun.Set("RayTransforms", gun.transform);
            }
        }

        /// <summary>The battle scene. The prefs the menu wrote (levels, tutorial, controls) are set before.</summary>
        protected void Battle(int robots = 4)
        {
            // A single avatar sprite is enough for the scene.
            Spawn<GlobalStats>(("AllAvatars", new[] { Resources.Load<Sprite>("Avatars/0") }));
            Spawn<NGameMenu>();
            var achiv = Ui<TweenScale>("achiv event");
            achiv.gameObject.AddComponent<Image>();
            Spawn<AchivEvents>(("MainEvent", achiv), ("OkImage", Ui<TweenScale>("achiv ok")), ("AllAchiv", new Sprite[20]), ("MainAchivWindow", Go("achiv window", false)));
            Spawn<DPSmeter>(("BotsDps", new float[0]), ("Sliders", new Slider[0]));
            Pedals = Spawn<GUIControl>(("LeftScreen", Go("left")), ("RightScreen", Go("right")), ("ForButtonsControl", new[] { Go("pedals") }), ("JoystickControl", Go("joystick")));

            // Robot i is built with id i at index i, so the array index equals the robot id.
            Robots = Enumerable.Range(0, robots).Select(Robot).ToArray();
            Spawn<PlayerCharacterSwitcher>(("AllCharacters", Robots), ("CameraFollower", Spawn<AutoCam>()));

            // x = 20·i − 20 puts the three spawns at −20, 0 and 20, each at height 1.5 and z 30.
            Spawns = Enumerable.Range(0, 3).Select(i => { var t = Go("spawn " + i).transform; t.position = new Vector3(20 * i - 20, 1.5f, 30); return t; }).ToArray();
            // Levels 0 to 2 each hold one enemy prefab from Prefabs/Enemys/Level{level}.
            Spawn<LoadEnemys>(("TutorBot", Resources.Load<GameObject>("Prefabs/Bots/TutorBot")), ("SpawnPosition", Spawns), ("DebugEnemyBots", new GameObject[0]),
                ("Levels", Enumerable.Range(0, 3).Select(l => new LoadEnemys.LevelVariants { Bot = new[] { Enemy(l) } }).ToList()));

            WinWindow = Go("win window", false);
            LoseWindow = Go("lose window", false);
            // The reward labels are stored in fields inline so tests can read the texts WinLost
            // writes.
            Result = Spawn<WinLost>(("TimeTostartLabel", Ui<Text>("countdown")), ("WinSplash", Ui<UTweenAlpha>("win splash", false)), ("LoseSplash", Ui<UTweenAlpha>("lose splash", false)),
                ("WinWindow", WinWindow), ("LoseWindow", LoseWindow), ("XpReward", XpLabel = Ui<Text>("xp")), ("GoldReward", GoldLabel = Ui<Text>("gold")),
                ("SilverReward", SilverLabel = Ui<Text>("silver")), ("WinnerName", Ui<Text>("winner")), ("WinnerAvatar", Ui<Image>("winner avatar")));

            // Manual receives nine keys, from tutor_manual_0 to tutor_manual_8.
            Menu = Spawn<GameMenuControl>(("PausePanel", PausePanel = Go("pause", false)), ("UserControll", UserControl = Go("controls")),
                ("WinContainer", WinContainer = Go("win", false)), ("LoseContainer", LoseContainer = Go("lose", false)), ("ShopWindow", Go("shop", false)),
                ("NoInternet", Go("no internet", false)), ("Normals", Go("normals")), ("AttackButton", Go("attack")),
                ("Manual", Enumerable.Range(0, 9).Select(i => "tutor_manual_" + i).ToArray()), ("ManualText", Ui<Text>("manual")), ("ManualTextCanvasGroup", Ui<CanvasGroup>("manual group")));
        }

        /// <summary>A player robot of the scene, inactive until PlayerCharacterSwitcher picks it; the tutorial items are its children.</summary>
        private static GameObject Robot(int id)
        {
            var robot = new GameObject("Robot " + id);
            // Deactivated before any component is added, so none of them runs until the robot is
            // activated.
            robot.SetActive(false);
            robot.transform.position = new Vector3(0, 1.5f, 0);
            robot.AddComponent<CarController>();
            robot.AddComponent<BotFrontController>().Set("BotId", id).Set("BotType", BotFrontController.enBotType.Player).Set("BodyParticles", BodyParticles());
            // The armour, weapon and legs slots start inactive.
            robot.AddComponent<MainItemLoader>().Set("BotName", id)
                .Set("Armors", new[] { Child(robot, "armor", false) }).Set("Weapons", new[] { Child(robot, "weapon", false) }).Set("SpiderWeapons", new[] { Child(robot, "legs", false) });
            robot.AddComponent<CarUserControl>();
            robot.AddComponent<Restart>();
            return robot;
        }

        /// <summary>The prefab of a level's pool: an AI robot 0 that counts itself as an enemy.</summary>
        private static GameObject Enemy(int level) => EnemyBot("Prefabs/Enemys/Level" + level, 0);

        /// <summary>An AI robot prefab (robot id) that counts itself as an enemy.</summary>
        protected static GameObject EnemyBot(string path, int id)
        {
            var bot = Resources.Load<GameObject>(path);
            // A prefab that already has a BotControl was patched by an earlier call and is
            // returned unchanged.
            if (bot.GetComponent<BotControl>()) return bot;
            bot.AddComponent<CarController>();
            bot.AddComponent<BotFrontController>().Set("BotId", id).Set("BotType", BotFrontController.enBotType.Enemy).Set("BodyParticles", BodyParticles());
            bot.AddComponent<MainItemLoader>().Set("BotName", id);
            bot.AddComponent<BotControl>().NormalBot = true;
            return bot;
        }

        /// <summary>
        /// Loads the three particle prefabs Body0 to Body2 and returns their game objects.
        /// </summary>
        private static GameObject[] BodyParticles() => Enumerable.Range(0, 3).Select(i => Resources.Load<ParticleSystem>("Particles/Body" + i).gameObject).ToArray();

        protected static T Ui<T>(string name, bool active = true) where T : Component => Go(name, active).AddComponent<T>();

        /// <summary>A child built without running (as a prefab part), then placed under the parent.</summary>
        protected static GameObject Child(GameObject parent, string name, bool active)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            // With worldPositionStays set to false, the child keeps its local default transform
            // under the parent. It is only activated after parenting, if at all.
            go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }
    }
}
