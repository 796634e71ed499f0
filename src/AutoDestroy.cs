/*
 * Destroys its GameObject in Awake unless the GameTutorial preference is true.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{

	void Awake()
	{
		 if(!PlayerPrefsHelper.GetBool("GameTutorial"))
	        Destroy(gameObject);
	}
}
