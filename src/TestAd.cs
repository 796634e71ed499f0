using UnityEngine;

/// <summary>
/// Holds a prefab and spawn position; Mandatory only logs a line.
/// </summary>
public class TestAd : MonoBehaviour
{
    public GameObject playerPrefab;
    public Vector3 playerSpawnPos;



    // Use this for initialization
    void Start()
    {
	}

    // Update is called once per frame
    void Update()
    {

    }

    public void Mandatory()
    {
        Debug.Log("mandatory");
    }
}
