using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class EffectControls {
    private static EffectControls instance;

    private GameObject ballonSifon;
    public ParticleSystem BallonExplosionParticles;
    public ParticleSystem BigArmorDestroyParticles;
    public ParticleSystem SparksArmorParticles;
    public ParticleSystem SmallArmorDestroyParticles;

    private List<GameObject> LoadedResources;

    public const string ballon_explosion = "Particles/Ballon/Steam_Exp";
    public const string ballon_sifon = "Particles/Ballon/Steam_Sifon";
    public const string big_armor_destroy = "Particles/Armor/Big_armor_destroy";
    public const string sparks_armor = "Particles/Armor/Sparks_armor";
    public const string small_armor_destroy = "Particles/Armor/Small_armor_destroy";

    private EffectControls() {
        SceneManager.activeSceneChanged += cleanInstance;
        LoadedResources = new List<GameObject>();
    }

    public static EffectControls Instance {
        get {
            if (instance == null) {
                instance = new EffectControls();
            }
            return instance;
        }
    }

    ~EffectControls() {
        SceneManager.activeSceneChanged -= cleanInstance;
    }

    /// <summary>
    /// Runs on every active-scene change. Clearing the static reference makes the next Instance
    /// access build a fresh controller with an empty list, after the effect objects are destroyed
    /// and the loaded resources released.
    /// </summary>
    void cleanInstance(Scene prevScene, Scene nextScene) {
        instance = null;
        if(BallonExplosionParticles != null) {
            Object.Destroy(BallonExplosionParticles.gameObject);
        }
        if (BigArmorDestroyParticles != null) {
            Object.Destroy(BigArmorDestroyParticles.gameObject);
        }
        if (SparksArmorParticles != null) {
            Object.Destroy(SparksArmorParticles.gameObject);
        }
        if (SmallArmorDestroyParticles != null) {
            Object.Destroy(SmallArmorDestroyParticles.gameObject);
        }
        ballonSifon = null;

        // GameObjects cannot be unloaded one by one: once the list lets go of them, the unused-asset
        // sweep releases them.
        LoadedResources.Clear();
        Resources.UnloadUnusedAssets();
    }

    public GameObject SpawnBallonSifon(Vector3 spawnPosition, Quaternion spawnRotation) {
        // The prefab is loaded only once per controller and cached; every call still returns a new
        // copy, which the caller owns.
        if (ballonSifon == null) {
            ballonSifon = Resources.Load(ballon_sifon) as GameObject;
            LoadedResources.Add(ballonSifon);
        }
        return Object.Instantiate(ballonSifon, spawnPosition, spawnRotation);
    }

    public void SpawnDestroyBox(Vector3 spawnPosition) {
        GameObject particleSystem = Object.Instantiate(LoadBotsFromBox.DestroyBoxParticles, spawnPosition, Quaternion.identity);
        // Box-destruction effects are not reused; each copy destroys itself five seconds after
        // spawning.
        Object.Destroy(particleSystem, 5f);
    }

    public void SpawnParticles(ref ParticleSystem particle, string path, Vector3 spawnPosition)
    {
        // A null particle means nothing exists yet, so a new one is created at the position and
        // kept in the caller's field; otherwise the existing one is replayed with its children and
        // moved.
        if (particle == null)
        {
            particle = (Object.Instantiate(Resources.Load(path) as GameObject, spawnPosition, Quaternion.identity) as GameObject).GetComponent<ParticleSystem>();
            LoadedResources.Add(particle.gameObject);
        }
        else
        {
            particle.Play(true);
            particle.transform.position = spawnPosition;
        }
    }
}
