using UnityEngine;

/// <summary>
/// Has no behaviour, so attaching it changes nothing.
/// </summary>
public class NMenu : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
}
