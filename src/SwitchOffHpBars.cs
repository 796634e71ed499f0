/*
 * Disables the Slider on this object while its renderer is out of every camera's view, and enables
 * it again once visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchOffHpBars : MonoBehaviour {

    Slider thisSlider;
	void Start () 
	{
        thisSlider = GetComponent<Slider>();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void OnBecameInvisible()
	{
        thisSlider.enabled = false;
	}

	void OnBecameVisible()
	{
        thisSlider.enabled = true;
    }
}
