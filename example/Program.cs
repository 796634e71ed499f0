// The start: does the engine's part only. It builds each scene's objects as the scene files would,
// runs the frame loop, prints every scene change (the game's Debug.Log lines print themselves) and
// ends once the game asks for a scene it has no objects for.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    private static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>
    {
        ["splash"] = () =>
        {
            var offer = new GameObject("offer");
            offer.SetActive(false);
            var splash = new GameObject("MyLoad");
            splash.SetActive(false);
            splash.AddComponent<MyLoad>().Set("offer", offer);
            splash.SetActive(true);
        },
    };

    public static int Main()
    {
        bool done = false;
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Console.WriteLine("== scene: " + scene.name);
            if (Scenes.TryGetValue(scene.name, out var build)) build();
            else done = true;
        };
        SceneManager.LoadScene("splash");
        while (!done && Time.unscaledTime < 120f) Engine.Step(Engine.DefaultDeltaTime);
        Console.WriteLine(done ? "== no objects for that scene here; the start ends" : "== time out");
        return done ? 0 : 1;
    }
}
