/*
 * Eases x and y toward target with SmoothDamp each physics step, keeping z.
 */
using UnityEngine;


public class SmoothFollow2D : MonoBehaviour {

	public Transform target;
	public float damperX;
	public float damperY;
	
	/// <summary>
	/// Carries velocity between SmoothDamp calls.
	/// </summary>
	private float curVelX;
	private float curVelY;
	
	// Use this for initialization
	void Start () {
		
	}
	
	void FixedUpdate () {
		transform.position = new Vector3(Mathf.SmoothDamp(transform.position.x, target.position.x, ref curVelX, damperX),
										 Mathf.SmoothDamp(transform.position.y, target.position.y, ref curVelY, damperY),
										 transform.position.z);
	}
}
