/*
 * Spawns a random MiniBots prefab at SpawnPosition at a repeating interval, shows the spawn count
 * in Score, and calls OnWin once GlobalStats' enemy count passes 110.
 */
using UnityEngine;
using UnityEngine.UI;

public class BotSpawnPizduks : MonoBehaviour
{
    public GameObject[] MiniBots;

    public Transform SpawnPosition;

    public Text Score;

    private int counter;

    void Start()
    {
        // The interval, 10 to 14 seconds, is drawn only once, as the int Random.Range excludes 15.
        InvokeRepeating("SpawnMiniBots", 0f, (float)Random.Range(10, 15));

        GlobalStats.Instance.Enemys = 100;
    }

    bool stopper;
    void Update()
    {
        if (!stopper)
        {
            if (GlobalStats.Instance.Enemys > 110) 
            {
                WinLost.Instance.OnWin();
                stopper = true;
            }
        }
	}
	void SpawnMiniBots()
	{
		counter++;

		if (Score != null)
		{
			Score.text = counter + string.Empty;
		}

		Instantiate(MiniBots[Random.Range(0, MiniBots.Length)], SpawnPosition.position, Quaternion.identity);
	}
}
