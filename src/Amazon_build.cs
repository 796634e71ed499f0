using UnityEngine;

public class Amazon_build : MonoBehaviour
{

    public static bool amazon = false;

    public bool Build_for_amazon;
	// Use this for initialization
	void Awake () {
	    // Copied into a static so other code can read it without a reference. It is only valid
	    // after this Awake has run.
	    amazon = Build_for_amazon;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
