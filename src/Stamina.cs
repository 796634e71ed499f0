/*
 * Activates one randomly chosen object from RandomItem at start.
 */
using UnityEngine;

public class Stamina : MonoBehaviour
{
    public GameObject[] RandomItem;

    void Start()
    {
        RandomItem[Random.Range(0, RandomItem.Length)].SetActive(true);
    }

    void Update()
    {
        
    }
}
