/*
 * Picks one mini-bot at start and shows its image. Spawn creates that bot at the SpawnPoint-tagged
 * object and destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomBot : MonoBehaviour
{
    public GameObject[] AllMiniBots;

    public float[] Chance;

    public Sprite[] AllImage;
    public Image curImage;

    private int randomItem;

    private GameObject spawnItem;

    private Transform SpawnPoint;

    void Start()
    {
        randomItem = Random.Range(0, 100);

        SpawnPoint = GameObject.FindGameObjectWithTag("SpawnPoint").transform;

        // Takes the first entry whose Chance is at or above the roll of 0 to 99; with Chance 30
        // then 100, that gives 31 and 69 percent.
        for (int i = 0; i < AllMiniBots.Length; i++)
        {
            if (Chance[i] >= randomItem)
            {
                spawnItem = AllMiniBots[i];
                curImage.sprite = AllImage[i];
                break;
            }
        }
    }

    void Update()
    {
        
    }

    public void Spawn()
    {
        Instantiate(spawnItem, SpawnPoint.position, Quaternion.identity);

        Destroy(gameObject);
    }
}
