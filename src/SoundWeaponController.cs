/*
 * Switches the weapon's AudioSource between an Idle clip and the Hight clip, based on the
 * WeaponsDamage attack flag on the same object. Each frame the volume is set to 0 when timeScale
 * is below 1 or sound is off, and to 0.8 × SoundVolume otherwise. After an attack ends, Hight
 * keeps playing for 1 second before Idle comes back.
 */
using UnityEngine;

public class SoundWeaponController : MonoBehaviour
{

    AudioSource ASource;
    public AudioClip Idle;
    public AudioClip Hight;
    private float timer;
    WeaponsDamage WD;
    Sverlo sverlo;
	// Use this for initialization
	void Start ()
	{
	    WD = GetComponent<WeaponsDamage>();
        ASource = GetComponent<AudioSource>();
	    if (UserSettings.SoundEnabled)
	    {
	        ASource.volume = UserSettings.SoundVolume;
	    }
	    else
	    {
	        ASource.volume = 0;
	    }
        
	    // Only the clip is assigned here; Update starts playback when it switches clips.
	    ASource.clip = Idle;

	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (Time.timeScale < 1 || !UserSettings.SoundEnabled)
	    {
	        ASource.volume = 0;
	    }
	    else
	    {
	        // Every frame this overwrites the volume set in Start and at the switch to idle.
	        ASource.volume = UserSettings.SoundVolume*0.8f;
	    }

	    // Without a WeaponsDamage component, this always takes the idle branch.
	    if (WD != null && WD.attack)
	    {
	        if (ASource.clip != Hight)
	        {
	            ASource.clip = Hight;
	            ASource.Play();
	            // The 1-second hold is set only when the clip switches to Hight, and it counts
	            // down only while not attacking.
	            timer = 1;
	        }
	    }
	    else
	    {
	        if (timer > 0)
	        {
	            timer -= Time.deltaTime;
	        }
	        else
	        {
	            if (ASource.clip != Idle)
	            {
	                ASource.clip = Idle;
	                ASource.Play();
	                ASource.volume = UserSettings.SoundVolume * 0.5f;
	            }
	        }
	    }
	}
}
