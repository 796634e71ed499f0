/*
 * Spawns a random MiniBotsButton prefab at SpawnOnParent from 3 seconds on, at an interval of 2 to
 * 9 seconds drawn once.
 */
using UnityEngine;

public class PlayerSpawnPizduks : MonoBehaviour
{
    public GameObject[] MiniBotsButton;

    public Transform SpawnOnParent;

    void Start()
    {
        InvokeRepeating("SpawnMiniBots", 3f, (float)Random.Range(2, 10));
    }

    void Update()
    {
        
    }

    void SpawnMiniBots()
    {
        Instantiate(MiniBotsButton[Random.Range(0,MiniBotsButton.Length)], SpawnOnParent.position, Quaternion.identity);
    }
}
