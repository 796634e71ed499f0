using System.Linq;
using System.Reflection;
using ProfileServises;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>Scene builders for the start-up tests.</summary>
    public static class StartupScene
    {
        /// <summary>
        /// Builds an inactive object with T, gives every empty engine/UI object field (GameObject, Text, Image, ...)
        /// an object of its own as the scene's wiring would, sets the given fields, then activates it.
        /// </summary>
        public static T Build<T>(params (string field, object value)[] fields) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            var c = go.AddComponent<T>();
            foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                bool serialized = f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
                bool engineType = f.FieldType == typeof(GameObject) ||
                    typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.Namespace?.StartsWith("UnityEngine") == true;
                if (!serialized || !engineType || f.GetValue(c) as Object) continue;
                var child = new GameObject(f.Name);
                child.transform.SetParent(go.transform);
                f.SetValue(c, f.FieldType == typeof(GameObject) ? child : (object)child.AddComponent(f.FieldType));
            }
            foreach (var (field, value) in fields) c.Set(field, value);
            go.SetActive(true);
            return c;
        }

        public static Sprite[] Sprites(string path, int count) =>
            Enumerable.Range(0, count).Select(i => Resources.Load<Sprite>(path + i)).ToArray();

        /// <summary>The loading scene's objects that the start-up connection needs.</summary>
        public static SocialManager Loading()
        {
            Settings.PlayServisesConnection.Value = true; // the settings' default; a settings test may have left it off
            Build<GlobalStats>(("AllAvatars", Sprites("Avatars/", 3)));
            Build<AppTime>();
            Build<ProfileServicesManager>(("CustomLogin", true)); // SocialManager logs in with the player's social id
            return Build<SocialManager>();
        }

        public static GameObject Panel(this SocialManager social, string name) => (GameObject)typeof(SocialManager)
            .GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(social);

        /// <summary>Forgets the run's start-up state (statics of an earlier test) and the servers' data.</summary>
        public static void NewRun()
        {
            typeof(SocialManager).GetField("Inited", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            AppTime.connectDone = false;
            AppTime.serverTime = default;
            ProfileServicesDataHandler.JSONData = new AMUtils.JSONObject();
            ProfileServicesDataHandler.NeedToSend = false;
            Servers.StubServers.Start();
            Servers.StubServers.Reset();
        }

        /// <summary>The profile service's answer to GET profiles/my with the session token the game stored.</summary>
        public static int ProbeSession()
        {
            var token = (string)typeof(ProfileServicesClient).GetField("Token", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, Servers.StubServers.Start() + "/v3/profile/api/profiles/my");
            request.Headers.TryAddWithoutValidation("Authorization", "Token " + token);
            using (var http = new System.Net.Http.HttpClient()) return (int)http.Send(request).StatusCode;
        }
    }
}
