/*
 * Starts a career level by writing the mode flag, level number and reset values through
 * PlayerPrefsHelper, then loading the game2 scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class CareerController : MonoBehaviour {
   

    

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public void LoadLevel(int number)
    {
        PlayerPrefsHelper.SetBool("Career", true);
        PlayerPrefsHelper.SetInt("SelectedLevel", number);
        PlayerPrefsHelper.SetInt("FirstStart", 1);
        PlayerPrefsHelper.SetInt("SelectedWeapon", 0);

        PlayerPrefsHelper.SetInt("SuperBot", -10);
        CustomLevelLoader.LoadLevel("game2");
    }
}
