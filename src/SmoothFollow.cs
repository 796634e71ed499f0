/*
 * Chases Target: eases yaw toward the target's yaw and height toward Target.y + Height, then aims
 * at it. It runs in LateUpdate so it follows the target's own movement.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour {

	public Transform Target;
	public float Distance = 10.0f;
	public float Height = 5.0f;
	public float HeightDamping = 2.0f;
	public float RotationDamping = 3.0f;

	// Use this for initialization
	void Start () {
	}
	
	void LateUpdate () 
	{

		if(Target==null) return;

		float wantedRotationAngle = Target.eulerAngles.y;
		float wantedHeight = Target.position.y + Height;
		
		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;
		
		// Damping times deltaTime is the lerp fraction: 3 at 0.02 s closes 6% of the gap per
		// frame.
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, RotationDamping*Time.deltaTime);
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, HeightDamping*Time.deltaTime);
		
		Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
		
		// Snaps onto the target, steps back Distance along the eased yaw, and then replaces y. At
		// yaw 0 and Distance 10, that is the target minus (0,0,10).
		transform.position += Target.position - transform.position;
		transform.position = transform.position - currentRotation * Vector3.forward * Distance;
		transform.position = transform.position + new Vector3(0, currentHeight - transform.position.y,0);
		
		transform.LookAt(Target);
		
	}
}
