using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// What a battle scene holds for the combat tests: the battle's singletons, and robots put together
    /// as their prefabs and MainItemLoader do (the bot first, then its armour and weapon under it).
    /// </summary>
    public abstract class CombatScene : GameTest
    {
        protected GlobalStats Stats;
        protected AudioSource Sound;

        /// <summary>The battle's singletons, with the given number of enemies alive.</summary>
        protected void Battle(int enemies)
        {
            UserSettings.SetSoundEnabled(true);
            WinLost.StartBattle = false;
            TournamentController.isTournament = false;
            LoginToServer.GameMode = LoginToServer.GameModes.Online;
            // Kept from start-up in the game; achievements (AchivData) store through it.
            Spawn<ProfileServises.ProfileServicesManager>(("CustomLogin", true), ("LogDebug", false));
            new GameObject("spawn").tag = "Spawn_ObJects_HERE";
            Spawn<MyInstantiate>();
            Spawn<PlatformController>();
            Sound = new GameObject("sound").AddComponent<AudioSource>();
            Sound.gameObject.AddComponent<SoundPlayer>();
            Spawn<MySoundPlayer>(("sounds", new List<AudioClip>()), ("NewSound", Prefab("Sounds/NewSound", typeof(AudioSource))));
            Stats = Spawn<GlobalStats>(("AllAvatars", new Sprite[1]));
            Stats.Enemys = enemies;
            foreach (var path in new[] { "Particles/Armor/Sparks_armor", "Particles/Armor/Small_armor_destroy", "Particles/Armor/Big_armor_destroy" })
                Prefab(path, typeof(ParticleSystem));
            Engine.Step(0.02f);
        }

        protected static int Count(string name) => UnityEngine.Object.FindObjectsOfType<GameObject>().Count(g => g.name == name);

        /// <summary>A child built inactive under parent, given components and fields, then activated.</summary>
        protected static T Child<T>(Component parent, Vector3 localPosition, params (string field, object value)[] fields) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            if (parent) go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = localPosition;
            var c = go.AddComponent<T>();
            foreach (var (field, value) in fields) c.Set(field, value);
            go.SetActive(true);
            return c;
        }

        /// <summary>A robot of the newer generation: BotFrontController on a rigidbody, ArmorBot with two plates.</summary>
        protected static BotFrontController Robot(BotFrontController.enBotType type, Vector3 position, int armorId = 0, float yaw = 0f, GameObject bars = null)
        {
            var go = new GameObject(type + "Robot");
            go.SetActive(false);
            go.transform.position = position;
            go.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
            go.AddComponent<Rigidbody>().mass = 300f;
            var fc = go.AddComponent<BotFrontController>();
            fc.Set("BotType", type).Set("BotId", 0).Set("DestroyedBot", Prefab("Prefabs/Wreck")).Set("FireTime", 2f).Set("EnemiesArmorSlider", bars)
              .Set("Fire", Prefab("Particles/Fire", typeof(ParticleSystem)))
              .Set("BodyParticles", new[] { "Smoke", "BlackSmoke", "Flames" }.Select(n => Prefab("Particles/" + n, typeof(ParticleSystem))).ToArray());
            go.SetActive(true);

            var armor = new GameObject("armor");
            armor.SetActive(false);
            armor.transform.SetParent(go.transform, false);
            armor.tag = "ArmorCollider";
            armor.AddComponent<BoxCollider>();
            armor.AddComponent<ArmorAudio>().Set("DieSound", Clip("die", 3f)).Set("CrashSounds", new[] { Clip("crash", 0f) }).Set("OskolkiSound", new[] { Clip("oskolki", 0f) });
            for (int i = 0; i < 2; i++)
            {
                var plate = new GameObject("plate" + i);
                plate.transform.SetParent(armor.transform, false);
                plate.AddComponent<MeshRenderer>().enabled = false;
            }
            fc.Armor = armor.AddComponent<ArmorBot>().Set("ArmorId", armorId);
            armor.SetActive(true);
            return fc;
        }

        /// <summary>A weapon of the newer generation under a robot (or on its own, as a trap), casting forward.</summary>
        protected static T Arm<T>(Component robot, Vector3 localPosition, int weaponId = 0, params (string field, object value)[] fields) where T : Weapon
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            if (robot) go.transform.SetParent(robot.transform, false);
            go.transform.localPosition = localPosition;
            var w = go.AddComponent<T>();
            w.Set("WeaponId", weaponId).Set("Layers", (LayerMask)(~0)).Set("RayTransforms", go.transform).Set("RayDistance", 2f).Set("RayRadius", 0.2f);
            foreach (var (field, value) in fields) w.Set(field, value);
            go.SetActive(true);
            if (robot && robot.GetComponent<BotFrontController>() is BotFrontController fc) fc.Weapon = w;
            return w;
        }

        /// <summary>The player's HUD: the older armour panel's fields as the battle scene sets them, and the two bars.</summary>
        protected static ArmorStateGui Hud()
        {
            var oldArmour = new GameObject("old armour");
            oldArmour.AddComponent<ArmorBeh>().enabled = false;
            oldArmour.AddComponent<ArmorBeh>().enabled = false;
            UnityEngine.UI.Text Label() => new GameObject("label").AddComponent<UnityEngine.UI.Text>();
            ArmorStateGui.HudBar Bar() => new ArmorStateGui.HudBar { m_Slider = new GameObject("bar").AddComponent<UnityEngine.UI.Slider>(), m_Text = Label() };
            var hud = Spawn<ArmorStateGui>(("AllArmors", new[] { oldArmour }), ("Body", oldArmour.GetComponent<ArmorBeh>()), ("Errors", new UnityEngine.UI.Text[0]),
                ("ArmorsImage", new UnityEngine.UI.Image[0]), ("PlayerHealthSlider", new GameObject("hp").AddComponent<UnityEngine.UI.Slider>()),
                ("MainTitle", Label()), ("Initialize", Label()), ("CameraErrorEffect", new GameObject("fx").AddComponent<CameraFilterPack_TV_Chromatical>()),
                ("m_PlayerArmor", Bar()), ("m_PlayerHealth", Bar()));
            hud.gameObject.AddComponent<AudioSource>();
            return hud;
        }

        /// <summary>The player's robot, found by the bots through PlayerCharacterSwitcher, and the bots' list.</summary>
        protected static BotFrontController ArenaWithPlayer(Vector3 position)
        {
            var player = Robot(BotFrontController.enBotType.Player, position);
            player.tag = "Player";
            Spawn<PlayerCharacterSwitcher>(("AllCharacters", new[] { player.gameObject }), ("CameraFollower", new GameObject("rig").AddComponent<AutoCam>()));
            Spawn<BotsCollections>(("AllBots", new Transform[0]));
            return player;
        }

        /// <summary>A bot of the newer AI: BotBeh steering BotControl, which drives the car; counted as an enemy.</summary>
        protected static BotBeh AiBot(Vector3 position, float yaw = 0f)
        {
            var fc = Robot(BotFrontController.enBotType.Enemy, position, yaw: yaw);
            fc.gameObject.AddComponent<CarController>();
            fc.gameObject.AddComponent<BotControl>().NormalBot = true;
            return fc.gameObject.AddComponent<BotBeh>();
        }

        /// <summary>What the older bots read in their scene: the game menu state and the achievement pop-up.</summary>
        protected static void OldBattleMenus()
        {
            Spawn<NGameMenu>();
            var popup = new GameObject("achievement").AddComponent<TweenScale>();
            popup.gameObject.AddComponent<UnityEngine.UI.Image>();
            Spawn<AchivEvents>(("MainEvent", popup), ("AllAchiv", new Sprite[30]));
        }

        /// <summary>An older-generation bot: BotControl driving a CarController, counted as an enemy when NormalBot.</summary>
        protected static BotControl OldBot(Vector3 position, float yaw = 0f, bool normal = true)
        {
            var go = new GameObject("OldBot");
            go.SetActive(false);
            go.transform.position = position;
            go.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
            go.AddComponent<Rigidbody>();
            go.AddComponent<CarController>();
            var bot = go.AddComponent<BotControl>();
            bot.NormalBot = normal;
            bot.DieBot = bot.DieBotLow = Prefab("Prefabs/OldWreck");
            go.SetActive(true);
            return bot;
        }

        /// <summary>An older-generation part: ArmorBeh on a collider tagged ArmorCollider, under a kinematic rigidbody.</summary>
        protected static ArmorBeh OldArmor(Vector3 position, ArmorBeh.enArmorType type, BotControl owner = null, bool miniBot = true)
        {
            var go = owner ? owner.gameObject : new GameObject("target");
            if (!owner) go.AddComponent<Rigidbody>().isKinematic = true;
            var part = new GameObject("part");
            part.SetActive(false);
            part.tag = "ArmorCollider";
            part.transform.SetParent(go.transform, false);
            go.transform.position = position;
            part.AddComponent<BoxCollider>();
            var effect = Prefab("Particles/Hit");
            var ab = part.AddComponent<ArmorBeh>().Set("ArmorType", type).Set("MiniBot", miniBot).Set("BotController", owner)
                .Set("ChangeParticles", effect).Set("ChangeParticlesLow", effect).Set("DestroyParts", effect).Set("DestroyPartsLow", effect)
                .Set("DestroyPart", Prefab("Prefabs/BrokenPart")).Set("EnemyBar", Prefab("Prefabs/EnemyBar", typeof(UnityEngine.UI.Slider)))
                .Set("Armor", new GameObject[0]).Set("maxFireTime", 1f)
                .Set("BodyParticles", Enumerable.Range(0, 4).Select(i => Child<ParticleSystem>(part.transform, Vector3.zero)).ToArray());
            part.SetActive(true);
            return ab;
        }
    }
}
