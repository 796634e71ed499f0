/*
 * Wraps an AudioSource so its volume follows the user's sound volume setting and it mutes when
 * sound is turned off. It also pauses while the game menu is in its pause or end states. Playback
 * can start after a delay, repeat with a random clip from a list, or destroy the object when done.
 * Start caches the inspector volume and subscribes to UserSettings events, OnDisable unsubscribes,
 * and Update checks the menu state every frame to pause or resume.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(AudioSource))]
public class CustomAudioSource : MonoBehaviour
{
	public bool ForceSpartialBlend = true;
	public bool MuteOnPause = true;
	public bool MuteOnEnd = true;

	public float DelayedStart = 0.0f;
	public bool AutoPlay = false;
	public bool DestroyOnEnd = false;

	[Header("Loop")]
	public bool CustomLoop = false;
	public float LoopInterval = 0.0f;
	public AudioClip[] LoopSounds = null;

	private AudioSource source;
	private float preferredVolume;

	private bool needToContinue;

	// Use this for initialization
	void Start ()
	{
		source = GetComponent<AudioSource>();
		if (source)
		{
			// The inspector volume is kept as the base, so a user volume of 0.5 turns 0.8 into 0.4
			// rather than compounding on repeated changes.
			preferredVolume = source.volume;
			HandleSoundVolumeChanged();

			if (ForceSpartialBlend)
			{
				source.spatialBlend = 1.0f;
			}

			Subscribe();

			if(AutoPlay)
			{
				if(DelayedStart > 0.0f)
				{
					// The source stays off until the delayed start fires.
					source.enabled = false;
					Invoke("Play_Internal", DelayedStart);
				}
				else
				{
					Play_Internal();
				}
			}
			else
			{
				source.enabled = false;
			}
			
		}
		else
		{
			Destroy(this);
		}
	}

	void OnDisable()
	{
		Unsubscribe();
	}

	private void Subscribe()
	{
		// Сюда вписываем изменение звука громкости
		UserSettings.SoundVolumeChanged += HandleSoundVolumeChanged;
		UserSettings.SoundChanged += HandleSoundChanged;
		
	}

	void HandleSoundVolumeChanged()
	{
		source.volume = preferredVolume * UserSettings.SoundVolume;
	}

	private void Unsubscribe()
	{
		UserSettings.SoundChanged -= HandleSoundChanged;
		UserSettings.SoundVolumeChanged -= HandleSoundVolumeChanged;
		
	}

	void HandleSoundChanged()
	{
		source.enabled = UserSettings.SoundEnabled;
	}

	void Update()
	{
		if(NGameMenu.Instance)
		{
			if(NGameMenu.Instance.State != NGameMenu.NGameMenuState.Normal)
			{
				if((MuteOnPause && NGameMenu.Instance.State == NGameMenu.NGameMenuState.Pause)
					|| (MuteOnEnd && (NGameMenu.Instance.State == NGameMenu.NGameMenuState.Loss || NGameMenu.Instance.State == NGameMenu.NGameMenuState.Win)))
				{
					Pause();
				}
			}
			else
			{
				if(needToContinue)
				{
					Resume();
				}
			}
		}
	}

	public void Play()
	{
		if(DelayedStart > 0.0f)
		{
			Invoke("Play_Internal", DelayedStart);
		}
		else 
		{
			Play_Internal();
		}
	}

	void Play_Internal()
	{
		if (UserSettings.SoundEnabled)
		{
			if(CustomLoop && LoopSounds.Length > 0)
			{
				source.clip = LoopSounds[Random.Range(0, LoopSounds.Length)];
			}
            
			
			source.enabled = true;
			source.Play();
		}
		else
		{
			source.enabled = false;
		}

		if(CustomLoop)
		{
			// Schedules Play, which applies DelayedStart again. With a delay of 1 and an interval
			// of 3, clips start at 1, 5 and 9 seconds.
			Invoke("Play", LoopInterval);
		}
		else if(DestroyOnEnd)
		{
			Destroy(gameObject, source.clip.length + 1.0f);
		}
	}

	public void Stop()
	{
		CancelInvoke("Play");

		if(!source)
		{
			source = GetComponent<AudioSource>();
		}

		source.Stop();

		if(DestroyOnEnd)
		{
			Destroy(gameObject);
		}
	}

	public void Pause()
	{
		CancelInvoke("Play");

		if(!source)
		{
			source = GetComponent<AudioSource>();
		}

		// A resume is marked only when something was playing. Later calls while already paused
		// leave the flag set.
		if(source.isPlaying)
		{
			needToContinue = true;
		}

		source.Pause();
	}

	public void Resume()
	{
		if(!source)
		{
			source = GetComponent<AudioSource>();
		}

		if(needToContinue)
		{
			needToContinue = false;
			// Goes through Play_Internal, so the sound setting is checked again and a looping
			// source picks a new random clip.
			Play_Internal();
		}
	}
}
