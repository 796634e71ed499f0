/*
 * Loads the bot prefabs named in PizkudksNames and the box-destroy particle prefab from Resources
 * into static fields shared by every instance. The list fills only while empty, so the first
 * Start's names are kept.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadBotsFromBox : MonoBehaviour
{
    private const string PATH = "Prefabs/Bots/";
    public static List<GameObject> LoadedBoxBots = new List<GameObject>();

    [SerializeField] private string[] PizkudksNames;
    
    private const string DESTROY_BOX = "Particles/Box/DestroyBox";
    public static GameObject DestroyBoxParticles;

    void Start()
    {
        if (LoadedBoxBots.Count == 0)
        {
            for(int i = 0; i < PizkudksNames.Length; i++)
            {
                // Resources.Load returns null for a missing path, so a bad name adds a null entry.
                LoadedBoxBots.Add(Resources.Load(PATH + PizkudksNames[i]) as GameObject);
            }
        }
        if(DestroyBoxParticles == null) {
        	DestroyBoxParticles = Resources.Load(DESTROY_BOX) as GameObject;	
        }
    }
}
