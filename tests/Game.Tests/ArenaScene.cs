/*
 * Base for the arena test classes: its constructor clears static game state left by earlier tests,
 * and its helpers build scene objects as the game's loaders would. Objects are mostly assembled
 * while inactive and then activated, so each component's start-up code runs only after its fields,
 * children and sibling components are in place. Battle builds on Globals, Bot and Switcher make a
 * player to put in that scene, and CameraTarget reads back where the follow camera points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>The objects an arena scene holds for the battle extras (crates, props, modes, tutorial, emotes).</summary>
    public abstract class ArenaTest : GameTest
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this runs before each one and the battle
        /// flag, offline mode and bonus flag always start from the same values. In the pruning
        /// below, a handler is kept when its target is not a Unity object or is one still alive (a
        /// destroyed one converts to false); if none is left, Delegate.Combine of the empty array
        /// stores null.
        /// </summary>
        protected ArenaTest()
        {
            WinLost.StartBattle = false;
            LoginToServer.GameMode = LoginToServer.GameModes.Offline;
            BonusFarm.IsBonuseActive = false;
            // Static events keep the handlers of earlier tests' objects: drop those.
            foreach (var type in new[] { typeof(GameGuiEventAggregator), typeof(GameGuiEventAggregator.Tutor), typeof(ControlsSettings),
                         typeof(tutorColliderBot), typeof(TutorLight), typeof(GUIControl), typeof(TutorCamera) })
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.GetValue(null) is Delegate d)
                        f.SetValue(null, Delegate.Combine(d.GetInvocationList().Where(h => !(h.Target is Object o) || o).ToArray()));
        }

        /// <summary>
        /// Builds a named, active, empty object at a world position; the default tag leaves it
        /// untagged.
        /// </summary>
        protected static GameObject Go(string name, Vector3 position = default, string tag = "Untagged")
        {
            var go = new GameObject(name) { tag = tag };
            go.transform.position = position;
            return go;
        }

        /// <summary>Adds T (and the components named before it) to an inactive object, sets T's fields, activates it.</summary>
        protected static T Add<T>(GameObject go, Type[] before, params (string field, object value)[] fields) where T : Component
        {
            // Unity holds back a component's Awake and OnEnable while its object is inactive, so
            // the fields set below are in place when they run; the object then returns to its
            // earlier state, so one that was inactive stays so and its components keep waiting.
            bool active = go.activeSelf;
            go.SetActive(false);
            foreach (var t in before) go.AddComponent(t);
            var c = go.AddComponent<T>();
            foreach (var (field, value) in fields) c.Set(field, value);
            go.SetActive(active);
            return c;
        }

        /// <summary>
        /// The object always has a RectTransform, so asking for RectTransform returns that one
        /// instead of adding a second.
        /// </summary>
        protected static T Ui<T>(string name = "ui") where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>The objects every battle scene has: stats, sounds, the profile store, effect prefabs.</summary>
        protected GlobalStats Globals()
        {
            // Each effect path goes through Prefab with a ParticleSystem; DestroyBox is requested
            // once more below for the box loader.
            foreach (var p in new[] { "Particles/Ballon/Steam_Exp", "Particles/Armor/Big_armor_destroy", "Particles/Armor/Sparks_armor",
                         "Particles/Armor/Small_armor_destroy", "Particles/Box/DestroyBox" })
                Prefab(p, typeof(ParticleSystem));
            LoadBotsFromBox.DestroyBoxParticles = Prefab("Particles/Box/DestroyBox");
            Spawn<ProfileServises.ProfileServicesManager>(("CustomLogin", true), ("LogDebug", false));
            new GameObject("sound", typeof(AudioSource), typeof(SoundPlayer));
            Spawn<MySoundPlayer>(("NewSound", Prefab("Sound", typeof(AudioSource))), ("sounds", new List<AudioClip>()));
            return Spawn<GlobalStats>(("AllAvatars", new Sprite[1]));
        }

        /// <summary>A robot as the loaders leave it: body, armour (tagged ArmorCollider) and, if asked, a weapon.</summary>
        protected static BotFrontController Bot(BotFrontController.enBotType type, Vector3 position, string tag = "Untagged",
            bool weapon = false, GameObject root = null, params Type[] extra)
        {
            // With a root, such as a prefab, the object is used as it is and keeps its active
            // state; without one, a new object stays inactive until the armour and weapon children
            // exist, so BotFrontController starts with them in place. The tag is set in both
            // cases.
            var go = root ?? Go(type.ToString(), position, tag);
            go.tag = tag;
            if (root == null) go.SetActive(false);
            foreach (var t in new[] { typeof(Rigidbody), typeof(RigidbodyFirstPersonController) }.Concat(extra)) go.AddComponent(t);
            var fc = go.AddComponent<BotFrontController>();
            fc.BotType = type;
            var smoke = Prefab("Smoke", typeof(ParticleSystem));
            fc.Set("BodyParticles", new[] { smoke, smoke, smoke });
            var armor = new GameObject("armor") { tag = "ArmorCollider" };
            armor.transform.SetParent(go.transform, false);
            armor.AddComponent<BoxCollider>();
            var clip = Resources.Load<AudioClip>("clip");
            armor.AddComponent<ArmorAudio>().Set("DieSound", clip).Set("CrashSounds", new[] { clip }).Set("OskolkiSound", new[] { clip });
            armor.AddComponent<ArmorBot>();
            if (weapon)
            {
                var w = new GameObject("weapon");
                w.transform.SetParent(go.transform, false);
                w.AddComponent<Pena>().Set("RayTransforms", w.transform);
            }
            if (root == null) go.SetActive(true);
            // Assigned after activation; Weapon is searched on the object and its children, so
            // without the weapon child it is whatever Weapon the extra types supplied, or null.
            fc.Armor = armor.GetComponent<ArmorBot>();
            fc.Weapon = go.GetComponentInChildren<Weapon>();
            return fc;
        }

        /// <summary>The battle: stats, menu state, the enemy loader (no enemy slots) and the win/lose screens.</summary>
        protected WinLost Battle()
        {
            var stats = Globals();
            // All three EnemysLevel keys (0 to 2) are written before LoadEnemys is spawned, so it
            // finds them set when it is created.
            for (int i = 0; i < 3; i++) PlayerPrefs.SetInt("EnemysLevel" + i, -1);
            LoadEnemys.m_UserInfo = null;
            Spawn<NGameMenu>();
            Spawn<LoadEnemys>(("SpawnPosition", new[] { Go("spawn").transform }));
            var game = Spawn<WinLost>(("WinSplash", Ui<UTweenAlpha>()), ("LoseSplash", Ui<UTweenAlpha>()), ("WinWindow", Go("win")),
                ("LoseWindow", Go("lose")), ("XpReward", Ui<Text>()), ("GoldReward", Ui<Text>()), ("SilverReward", Ui<Text>()),
                ("WinnerName", Ui<Text>()), ("WinnerAvatar", Ui<Image>()));
            // Set last, after the spawns, so a value written by any of them while starting is
            // overridden.
            stats.Enemys = 1;
            return game;
        }

        protected static PlayerCharacterSwitcher Switcher(GameObject player, AutoCam camera = null) =>
            Spawn<PlayerCharacterSwitcher>(("AllCharacters", new[] { player }), ("CameraFollower", camera ?? Go("cam").AddComponent<AutoCam>()));

        /// <summary>
        /// Reads the private m_Target field through reflection; if the field is missing, GetField
        /// gives null and this throws NullReferenceException.
        /// </summary>
        protected static Transform CameraTarget(AutoCam cam) =>
            (Transform)typeof(AbstractTargetFollower).GetField("m_Target", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cam);
    }
}
