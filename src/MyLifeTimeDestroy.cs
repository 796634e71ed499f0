using UnityEngine;

public class MyLifeTimeDestroy : MonoBehaviour {

	/// <summary>
	/// Time in seconds before this object is destroyed.
	/// </summary>
	public float LifeTime=3;

	// Use this for initialization
	void Start () 
	{
		Destroy (gameObject, LifeTime);
	}
}
