using UnityEngine;

public class RandomSparks : MonoBehaviour {
    public float PlayTime;

	// Use this for initialization
	void Start () {
		// The first sound plays after PlayTime and then repeats every PlayTime seconds; a PlayTime
		// of 0 or less makes InvokeRepeating throw.
		InvokeRepeating("PlaySound",PlayTime,PlayTime);
	 }

    void PlaySound()
    {
        // The int range excludes 4, so the name is "spark1", "spark2" or "spark3".
        MySoundPlayer.Instance.Play("spark" + Random.Range(1, 4), 1
        );
    }
	// Update is called once per frame
	void Update () {
		
	}
}
