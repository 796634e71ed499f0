/*
 * Ties a progress bar to the user sound volume. Moving the bar writes the volume. Turning sound
 * off saves the bar value and zeroes the volume, and turning it on from 0 restores the saved
 * value.
 */
using UnityEngine;

public class SoundVolumeBar : MonoBehaviour 
{

    private UIProgressBar bar;

    /// <summary>
    /// Restored when sound is turned on before any value has been saved.
    /// </summary>
    private float prevValue = 0.5f;

	// Use this for initialization
	void Start () 
    {
        bar = GetComponent<UIProgressBar>();
        bar.foregroundWidget.enabled = true;

        bar.foregroundWidget.ResetAndUpdateAnchors();
        bar.value = UserSettings.SoundVolume;

        // Added here and removed in OnDestroy, so a destroyed bar gets no further change events.
        UserSettings.SoundChanged += HandleSoundChanged;
	}

    void OnDestroy()
    {
        UserSettings.SoundChanged -= HandleSoundChanged;
    }

    void HandleSoundChanged()
    {
        if (UserSettings.SoundEnabled)
        {
            // Restores only from 0, so a volume the user set by hand is kept.
            if(bar.value == 0)
            {
                UserSettings.SetSoundVolume(prevValue);
                bar.value = UserSettings.SoundVolume;
            }
        }
        else
        {
            if (bar.value > 0)
            {
                prevValue = bar.value;
                UserSettings.SetSoundVolume(0f);
                bar.value = UserSettings.SoundVolume;
            }
        }
    }

    // Update is called once per frame
	void Update () 
    {
        bar.ForceUpdate();
	}

    public void OnValueChange()
    {
        UserSettings.SetSoundVolume(bar.value);
    }

    
}
