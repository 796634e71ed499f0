/*
 * Spins its transform each frame at speed degrees per second of frame time.
 */
using UnityEngine;

public class LoadingIndicator : MonoBehaviour 
{
		public float speed;
		
		private Transform tform;
		
	
		void Start () 
		{
				tform = transform;
		}
	

		void Update () 
		{
				tform.Rotate(tform.forward, Time.deltaTime * speed, Space.Self);
		}
}
