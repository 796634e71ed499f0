/*
 * Scrolls the main texture by offestValue each physics step, following the fixed timestep.
 */
using UnityEngine;

public class WaterSimpleScript : MonoBehaviour {
	
	private Renderer	rend;
	public Vector2 offestValue;
	// Use this for initialization
	void Start () 
	{
		rend = GetComponent<Renderer>();

	}

	void FixedUpdate()
	{
		rend.material.mainTextureOffset += offestValue;
	}
}
