/*
 * Singleton holding the tagged root transform that spawned decals are parented under.
 */
using UnityEngine;

public class MyInstantiate : MonoSingleton<MyInstantiate>
{
    [HideInInspector] public Transform Spawn_ObJects_HERE;

    private void Start()
    {
        Spawn_ObJects_HERE = GameObject.FindGameObjectWithTag("Spawn_ObJects_HERE").transform;
    }
}
