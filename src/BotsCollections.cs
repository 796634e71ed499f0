using UnityEngine;

public class BotsCollections : MonoBehaviour {

	public static BotsCollections Instance;
	int number;

    public Transform[] AllBots;

	void Awake()
	{
		Instance = this;
	}

	void Start () 
	{
        Invoke("CheckTransforms", 0.2f);
    }

    void CheckTransforms()
    {
        AllBots = new Transform[GlobalStats.Instance.Enemys];
    }

    void Update () 
	{
	
	}

	public void AddBot(BotControl bot)
	{
		// A robot that joins after CheckTransforms sized the array (the judge) gets a slot of its own.
		if (number == AllBots.Length)
			System.Array.Resize(ref AllBots, number + 1);
		AddTransform(bot.transform);
	}

	public void ClearBotData()
	{
		number = 0;
		CheckTransforms();
	}

	/// <summary>
	/// Valid only after CheckTransforms has sized the array, and at most Enemys times.
	/// </summary>
	public void AddTransform(Transform tPos)
	{
            AllBots[number] = tPos;
            number++;
    }
}
