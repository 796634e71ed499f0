/*
 * Deactivates its GameObject in Awake when the GameTutorial preference is true.
 */
using UnityEngine;

public class DisableAtTutor : MonoBehaviour
{

	void Awake()
	{
		if(PlayerPrefsHelper.GetBool("GameTutorial"))
	        gameObject.SetActive (false);
	}
}
