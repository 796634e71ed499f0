/*
 * Outside Amazon devices, sets this object's Text component to the uppercased localized string
 * rf2_gp.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginText : MonoBehaviour
{
	void Start ()
	{
        if (!DeviceInfo.Amazon)
            gameObject.GetComponent<Text> ().text = Localizator.GetString ("rf2_gp").ToUpper ();
	}
}
