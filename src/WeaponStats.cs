using UnityEngine;

/// <summary>
/// Holds one float per weapon object; it has no behaviour of its own.
/// </summary>
public class WeaponStats : MonoBehaviour
{
    public float Weapon;


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
