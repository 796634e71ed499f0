/*
 * Orbits the camera around target by touch drag, clamps the pitch, zooms with the scroll wheel
 * between distanceMin and distanceMax, and pulls the camera in front of anything between it and
 * the target.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class MouseOrbitImproved : MonoBehaviour {
	
	public Transform target;
	Rigidbody rigidbody;
	public float distance = 5.0f;
	public float xSpeed = 120.0f;
	public float ySpeed = 120.0f;
	
	public float yMinLimit = -20f;
	public float yMaxLimit = 80f;
	
	public float distanceMin = .5f;
	public float distanceMax = 15f;
	
	float x = 0.0f;
	float y = 0.0f;

	// Use this for initialization
	void Start () {
		// The orbit starts from the camera's current rotation, taking yaw from its y angle and
		// pitch from its x angle.
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;
		
		rigidbody = GetComponent<Rigidbody>();
		
		// Make the rigid body not change rotation
		if (rigidbody != null)
		{
			rigidbody.freezeRotation = true;
		}
	}


	void LateUpdate () {
		if (target) 
		{
			if (Input.touchCount > 0)
			{
				// Yaw speed is also multiplied by distance, so a farther camera turns faster per
				// pixel dragged.
				x += Input.GetTouch(0).deltaPosition.x * xSpeed * distance * 0.02f;
				y -= Input.GetTouch(0).deltaPosition.y * ySpeed * 0.02f;
			}

			y = ClampAngle(y, yMinLimit, yMaxLimit);
			
			Quaternion rotation = Quaternion.Euler(y, x, 0);

			// Each scroll unit moves the camera 5 units, kept within 0.5 to 15 with the default
			// limits.
			distance = Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel")*5, distanceMin, distanceMax);
			RaycastHit hit;
			// Pulls the camera in to whatever blocks its line to the target, for this frame only;
			// distance keeps the zoom.
			float shown = distance;
			if (Physics.Linecast (target.position, rotation * new Vector3(0.0f, 0.0f, -distance) + target.position, out hit)) 
			{
				shown = hit.distance;
			}
			Vector3 negDistance = new Vector3(0.0f, 0.0f, -shown);
			Vector3 position = rotation * negDistance + target.position;
			
			transform.rotation = rotation;
			transform.position = position;
		}
	}



	/// <summary>
	/// Shifts the angle by at most one full turn before clamping. For example, -370 becomes -10,
	/// which already lies inside -20..80, while 100 is unchanged by the shift and clamps to 80.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max) {
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp(angle, min, max);
	}
}
