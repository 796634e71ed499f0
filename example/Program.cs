// The start: does the engine's part only. It starts the stand-in servers, builds each scene's objects as the
// scene files would, runs the frame loop in real time, prints every scene change (the game's Debug.Log lines
// print themselves) and ends once the game asks for a scene it has no objects for.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ProfileServises;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    // An object under parent with component T whose fields are set, as a scene holds it, before it wakes.
    private static T Make<T>(GameObject parent, params (string field, object value)[] fields) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent.transform);
        var c = go.AddComponent<T>();
        foreach (var (field, value) in fields) c.Set(field, value);
        go.SetActive(true);
        return c;
    }

    private static GameObject Panel(string name, GameObject parent, bool active)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    private static Sprite[] Sprites(string path) => new[] { Resources.Load<Sprite>(path + "0"), Resources.Load<Sprite>(path + "1") };

    private static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>
    {
        ["splash"] = () => Make<MyLoad>(null, ("offer", Panel("offer", null, false))),
        ["loading"] = () =>
        {
            var canvas = Panel("Canvas", null, true);
            var loading = Panel("LoadingPanel", canvas, true);
            var connection = Panel("ConnectionPanel", canvas, false);
            var noInternet = Panel("NoInternetPanel", canvas, false);
            var first = Panel("LoadingFirst", loading, false);
            var tips = Panel("LoadingWithTips", loading, false);
            Make<NULoadingLabel>(first).gameObject.AddComponent<Text>().text = "Loading";
            Make<LoadingIndicator>(first, ("speed", 180f));
            Make<RandomLoadingTips>(tips, ("CharacterImage", Make<Image>(tips)), ("AllCharacters", Sprites("Characters/")),
                ("TipText", Make<Text>(tips)), ("AllTips", new[]
                {
                    "This game requires Internet connection to work correctly.",
                    "Upgrade your minibot's armor and weapon to make it more efficient.",
                }));
            Make<LoadingSwitcher>(canvas, ("LoadingFirst", first), ("LoadingWithTips", tips));
            Make<ConnectionTextTranslate>(canvas, ("ConnectionTitle", Make<Text>(connection)), ("ConnectionDiscription", Make<Text>(connection)),
                ("NoFiWiText", Make<Text>(noInternet)), ("NoFiWiDiscriptionText", Make<Text>(noInternet)));
            Make<GlobalStats>(null, ("AllAvatars", Sprites("Avatars/")));
            Make<AppTime>(null);
            Make<ProfileServicesManager>(null, ("CustomLogin", true)); // SocialManager logs in with the social id
            Make<SocialManager>(null, ("LoadingPanel", loading), ("ConnectionPanel", connection), ("NoInternetPanel", noInternet));
        },
    };

    public static int Main()
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")))
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "robot-battle-example"));
        Console.WriteLine("== stand-in servers at " + Servers.StubServers.Start());

        bool done = false;
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Console.WriteLine("== scene: " + scene.name);
            if (Scenes.TryGetValue(scene.name, out var build)) build();
            else done = true;
        };
        SceneManager.LoadScene("splash");
        var clock = Stopwatch.StartNew();
        while (!done && clock.Elapsed.TotalSeconds < 60)
        {
            Engine.Step(Engine.DefaultDeltaTime);
            Thread.Sleep((int)(Engine.DefaultDeltaTime * 1000));
        }
        Console.WriteLine(done ? "== no objects for that scene here; the start ends" : "== time out");

        // Quitting, as the engine does it: every object hears OnApplicationQuit, then PlayerPrefs are saved.
        foreach (var go in UnityEngine.Object.FindObjectsOfType<GameObject>())
            go.SendMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
        Application.Quit();
        return done ? 0 : 1;
    }
}
