/*
 * Once a second, from the first frame, this sets its AudioSource volume to the global sound volume
 * times Volume while the game menu is in its Normal state, and to 0 in any other state. In the
 * scene named menu it never changes the volume.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MyWeaponSoundControl : MonoBehaviour {

    private AudioSource thisAS;
    public float Volume;

    private bool menu;

	// Use this for initialization
	void Start ()
	{
	    InvokeRepeating("CheckSoundVolume", 0, 1);
	    thisAS = GetComponent<AudioSource>();
	    if (SceneManager.GetActiveScene().name == "menu")
	    {
	        menu = true;
	    }
	    else
	    {
	        menu = false;
	    }

	}

    private void CheckSoundVolume()
    {
        // In the menu scene the check returns before NGameMenu.Instance is read.
        if (menu)
        {
            return;
        }

        if (NGameMenu.Instance.State == NGameMenu.NGameMenuState.Normal)
        {
            thisAS.volume = UserSettings.SoundVolume * Volume;
        }
        else
        {
            thisAS.volume = 0;
        }
    }
	// Update is called once per frame
	void Update () {
		
	}
}
