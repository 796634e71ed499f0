/*
 * Keeps the AudioSource volume in step with the Sound setting, and sets that setting to zero when
 * the app loses focus and back to SavedValue when focus returns.
 */
using UnityEngine;

public class AmbientController : MonoBehaviour
{
	AudioSource soundSource;

	void Awake()
	{
        soundSource = GetComponent<AudioSource>();
		Settings.Sound.OnChange += CheckSound;
        // The argument is ignored, so this call applies the current setting before any change
        // event arrives.
        CheckSound(0);
	}

	void OnDestroy()
	{
		Settings.Sound.OnChange -= CheckSound;
	}

	void CheckSound(float value)
    {
        soundSource.volume = Settings.Sound.Value;
    }

	void OnApplicationFocus(bool hasFocus)
	{
		if (hasFocus)
		{
			EnableMusic();
		}
		else
		{
			DisableMusic();
		}
	}

	void DisableMusic()
	{
		Settings.Sound.Value = 0;
	}

	void EnableMusic()
	{
		Settings.Sound.Value = Settings.Sound.SavedValue;
	}
}
