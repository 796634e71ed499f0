using UnityEngine;

public abstract class PivotBasedCameraRig : AbstractTargetFollower
{
	// This script is designed to be placed on the root object of a camera rig,
	// comprising 3 gameobjects, each parented to the next:

	// 	Camera Rig
	// 		Pivot
	// 			Camera

	protected Transform m_Cam;                  // the transform of the camera
	protected Transform m_Pivot;                // the point at which the camera pivots around
	protected Vector3 m_LastTargetPosition;


	protected virtual void Awake()
	{
		m_Cam = GetComponentInChildren<Camera>().transform;
		// The pivot is taken as the camera's parent, so the camera must sit directly under the
		// pivot.
		m_Pivot = m_Cam.parent;
	}
}
