/*
 * Keeps its AudioSource's volume in step with the user settings. Once a second, starting at once,
 * it sets the volume to SoundVolume when sound is on and time is running, and to 0 otherwise.
 * Every frame it mutes whenever timeScale is below 1.
 */
using UnityEngine;

public class SoundCostil : MonoBehaviour {

    AudioSource ASource;
	// Use this for initialization
	void Start () {
        ASource = GetComponent<AudioSource>();
        InvokeRepeating("ChangeSound", 0, 1f);
    }

    void Update()
    {
        // For slow motion, for example at timeScale 0.5, ChangeSound restores the volume once a
        // second but this mutes it again on the next frame.
        if (Time.timeScale < 1)
        {
            ASource.volume = 0;
        }
    }

    void ChangeSound()
    {
        if (UserSettings.SoundEnabled)
        {
            if (Time.timeScale>0)
            {
                ASource.volume = UserSettings.SoundVolume;
            }
            else
            {
                ASource.volume = 0;
            }
            
        }
        else
        {

            ASource.volume = 0;
        }
    }
}
