/*
 * Holds a bot's defence and weight values, which BotSelector reads for its sliders.
 */
using UnityEngine;

public class ArmorStats : MonoBehaviour {
    public float Defence;
    public float Weight;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
