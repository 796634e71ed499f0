/*
 * Outside the tutorial, half of all starts turn on the second arena with exactly one randomly
 * chosen weapon set active. Otherwise, and always in the tutorial, that arena stays off.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class ArenasSwitcher : MonoBehaviour
{

    public GameObject Arena2;
    
    public GameObject[] WeaponsSets;

	void Start ()
	{
		if (!PlayerPrefsHelper.GetBool("GameTutorial"))
		{
			if (Random.Range(0,100) < 50)
			{
				Arena2.SetActive(true);

				int weaponsSet = Random.Range(0, WeaponsSets.Length);

				for (int i = 0; i < WeaponsSets.Length; i++)
				{
					WeaponsSets[i].SetActive(weaponsSet == i);
				}
			}
			else
			{
				Arena2.SetActive(false);
			}
		}
		else
		{
			Arena2.SetActive(false);
		}
	}
}
