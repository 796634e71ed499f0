/*
 * Requests a reset from the Restart component on the same object when any of the 0.5-unit rays
 * under RaysSpot, including RaysSpot itself, has been blocked for over 5 seconds in a row. It does
 * not reset when the last collider hit by that ray has a BotsLevelNormal component among its
 * parents. After passing 5 seconds, a timer resets either way.
 */
using UnityEngine;

public class RestartOnCollisions : MonoBehaviour
{

    private Restart RestScript;
    public GameObject RaysSpot;
    private Transform[] allRays; 
    private Collider[] rayHits;
    float[] collTimer;
    RaycastHit hit;
	// Use this for initialization
	void Start ()
	{
	    RestScript = GetComponent<Restart>();
	    allRays = RaysSpot.GetComponentsInChildren<Transform>();
	    collTimer = new float[allRays.Length];
	    rayHits = new Collider[allRays.Length];
	}
	
	// Update is called once per frame
	void Update () {
	    for (int i = 0; i < allRays.Length; i++)
	    {
	        Debug.DrawLine(allRays[i].position , allRays[i].position + allRays[i].forward*0.5f);
	        if (Physics.Raycast(new Ray(allRays[i].position, allRays[i].forward),out hit, 0.5f))
	        {
	            collTimer[i] += Time.deltaTime;
	            // The last hit collider is stored for the check below. It is only read after the
	            // timer passes 5 s, which needs a hit on that frame.
	            rayHits[i] = hit.collider;
	        }
	        else
	        {
	            collTimer[i] = 0;
	        }
	    }

	    for (int i = 0; i < collTimer.Length; i++)
	    {
	        if(collTimer[i]>5)
	        {
	            if (rayHits[i].GetComponentInParent<BotsLevelNormal>() == null)
	            {
	                RestScript.SetRestart();
	            }
	            // The timer is cleared even when the hit was a bot, so blocking by a bot is
	            // checked again only after another 5 seconds.
	            collTimer[i] = 0;
	        }
	    }
        
	}
}
