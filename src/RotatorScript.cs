using UnityEngine;

public class RotatorScript : MonoBehaviour {
	
	public bool BoundsCenterMode;
	
	public float Speed = 1.0f;
	public Vector3 RotateVector = new Vector3(0.0f, 1.0f, 0.0f);
	 
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		// Speed is in degrees per second. Bounds mode pivots on the Renderer's bounds centre and
		// needs a Renderer.
		if(BoundsCenterMode)
		{
			transform.RotateAround(GetComponent<Renderer>().bounds.center, RotateVector, Speed*Time.deltaTime);
		}
		else
		{
			transform.RotateAround(transform.position, RotateVector, Speed*Time.deltaTime);
		}
	}
}
