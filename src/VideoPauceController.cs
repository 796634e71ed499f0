using UnityEngine;

public class VideoPauceController : MonoBehaviour {
    public GameObject PauceCont;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	     // Whenever the game menu reports Pause or time runs slow, this resumes play and restores
	     // normal time every frame.
	     if(NGameMenu.Instance.State==NGameMenu.NGameMenuState.Pause||Time.timeScale<1){
	       NGameMenu.Instance.OnPlayBackButton_Click ();
           Time.timeScale=1f;
          }
	}
}
