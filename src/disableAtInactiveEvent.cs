using UnityEngine;

public class disableAtInactiveEvent : MonoBehaviour {

	// Use this for initialization
	void Awake () {
	    // Done in Awake so event-only objects are hidden before their other scripts start.
	    if(!HolidayEvents.EventActive())
	        gameObject.SetActive(false);
	}
}
