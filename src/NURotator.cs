using UnityEngine;

public class NURotator : MonoBehaviour
{
	public Vector3 SpeedVector;
	
	private RectTransform rt;

	// Use this for initialization
	void Start () 
	{
		rt = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// SpeedVector is in degrees per second per axis. Scaling by deltaTime keeps the rotation
		// independent of frame rate.
		rt.Rotate(SpeedVector * Time.deltaTime);
	}
}
