/*
 * Every 0.35 seconds turns on a random child lens flare and turns it off 0.3 seconds later, so its
 * flashes never overlap.
 */
using UnityEngine;
using System.Collections;

public class LensActivator : MonoBehaviour
{
	public LensFlare[] AllLens;
	private int enabledLens;
	
	void Start ()
	{
		AllLens = GetComponentsInChildren<LensFlare>();
		InvokeRepeating("ActiveLens", 0.35f, 0.35f);
	}
	
	void Update ()
	{
		
	}
	
	void ActiveLens() 
	{
		// The integer overload of Range excludes the maximum, so the index always lies within
		// AllLens.
		enabledLens = Random.Range(0, AllLens.Length);
		AllLens[enabledLens].enabled = true;
		StartCoroutine(DisableLens(enabledLens));
	}
	
	IEnumerator DisableLens(int count)
	{
		yield return new WaitForSeconds(0.3f);
		AllLens[count].enabled = false;
	}
}
