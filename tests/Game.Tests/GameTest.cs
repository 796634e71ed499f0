using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test starts on an empty engine with empty PlayerPrefs and records the scenes loaded.</summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly List<string> LoadedScenes = new List<string>();

        /// <summary>Exceptions the game's code threw (the engine logs them and goes on, as Unity does).</summary>
        protected readonly List<string> Exceptions = new List<string>();

        /// <summary>Every line the game logged (analytics events, opened URLs, notifications, server replies).</summary>
        protected readonly List<string> Logs = new List<string>();

        /// <summary>
        /// The achievement table saves its entries through the cloud profile when first touched, which
        /// needs the profile manager that the loading scene makes; the run does that once, as the game does.
        /// </summary>
        static GameTest()
        {
            var manager = new GameObject("ProfileServicesManager");
            manager.SetActive(false);
            manager.AddComponent<ProfileServises.ProfileServicesManager>().Set("CustomLogin", true);
            manager.SetActive(true);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(AchivData).TypeHandle);
            Engine.Reset();
        }

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests"));
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            SceneManager.sceneLoaded += OnSceneLoaded;
            Application.logMessageReceived += OnLog;
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            Logs.Add(condition);
            if (type == LogType.Exception) Exceptions.Add(condition + "\n" + stackTrace);
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode) => LoadedScenes.Add(scene.name);

        /// <summary>Steps the engine until the condition holds (replies come from the stand-in servers' threads);
        /// sleepMs 20 keeps game time no faster than real time, for waits that game timers must not outrun.</summary>
        protected static void Until(Func<bool> done, float seconds = 20, int sleepMs = 1)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!done())
            {
                if (DateTime.UtcNow > end) throw new TimeoutException("condition not reached");
                Engine.Step(0.02f);
                Thread.Sleep(sleepMs);
            }
        }

        /// <summary>Builds an inactive object with one component, sets its fields as a scene would, then activates it.</summary>
        protected static T Spawn<T>(params (string field, object value)[] fields) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            var c = go.AddComponent<T>();
            foreach (var (field, value) in fields) c.Set(field, value);
            go.SetActive(true);
            return c;
        }

        protected static GameObject Go(string name, bool active = true)
        {
            var go = new GameObject(name);
            go.SetActive(active);
            return go;
        }

        /// <summary>A private field's value (what the scene wired, or what the code keeps).</summary>
        protected static T Field<T>(object target, string name)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
                if (t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f)
                    return (T)f.GetValue(target);
            throw new ArgumentException(name);
        }

        /// <summary>Base64 of the UTF-8 bytes, as the cloud profile keeps strings.</summary>
        protected static string B64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s));

        /// <summary>A prefab (a parked object from Resources) with the given components.</summary>
        protected static GameObject Prefab(string path, params Type[] components)
        {
            var prefab = Resources.Load<GameObject>(path);
            foreach (var type in components)
                if (!prefab.GetComponent(type)) prefab.AddComponent(type);
            return prefab;
        }

        protected static AudioClip Clip(string name, float length = 1f)
        {
            var clip = Resources.Load<AudioClip>("Sounds/" + name);
            clip.length = length;
            return clip;
        }

        /// <summary>The sound player with the scene's loaded clips and its one-shot prefab (an AudioSource).</summary>
        protected static MySoundPlayer SoundPlayer(params AudioClip[] clips) =>
            Spawn<MySoundPlayer>(("NewSound", Prefab("Prefabs/NewSound", typeof(AudioSource))), ("sounds", clips.ToList()));

        /// <summary>A shop's ItemsAssets as the scene holds them: per robot in the shop (league not -1), an empty slot per armour or weapon.</summary>
        protected static object[] ItemsAssets(enShopType type)
        {
            var assetsType = typeof(ItemsShopData).GetNestedType("t_ItemsAsset", BindingFlags.NonPublic);
            var assetType = typeof(ItemsShopData).GetNestedType("t_ItemAsset", BindingFlags.NonPublic);
            return BalanceJsonParser.RobotsStats.Where(r => r.Group != -1).Select(r =>
            {
                var a = Activator.CreateInstance(assetsType);
                assetsType.GetField("asset").SetValue(a, Array.CreateInstance(assetType, type == enShopType.Armor ? r.Armors.Length : r.Weapons.Length));
                return a;
            }).ToArray();
        }

        public virtual void Dispose()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            Application.logMessageReceived -= OnLog;
            Engine.Reset();
        }
    }
}
