/*
 * Plays UI and positional sounds by clip name. Clips are loaded once from the Resources folder
 * Sounds into a static table shared by every instance. A name with no exact key falls back to a
 * random clip whose name contains it. 2D sounds use this object's AudioSource, and 3D sounds spawn
 * the CustomSource prefab at the given position.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundPlayer : MonoBehaviour 
{
	public static SoundPlayer Instance;

    public GameObject CustomSource;
	
	public float ClickVolume = 1f;

    [System.Obsolete("Use UserSettings.SoundEnabled instead")]
    public static bool Enabled { get { return UserSettings.SoundEnabled; } }
	
	static Dictionary<string, AudioClip> sounds;
	
	void Awake ()
	{
		Instance = this;
		// The table is static, so it is filled only on the first Awake; later Awakes just repoint
		// Instance.
		if(sounds == null)
		{
			sounds = new Dictionary<string, AudioClip>();
			LoadSounds();
		}

        SetBlend();
	}

    void SetBlend()
    {
        AudioSource src = GetComponent<AudioSource>();
        if(src != null)
        {
            src.spatialBlend = 0;
        }
    }

	void LoadSounds()
	{
		Object[] list = Resources.LoadAll("Sounds");
		foreach(Object obj in list)
		{
			AudioClip clip = obj as AudioClip;
			// When names repeat, the first clip loaded is kept.
			if(!sounds.ContainsKey(clip.name)) 
				sounds.Add(clip.name, clip);
		}
	}
	
	public void Play(AudioClip clip, float volume = 1)
	{
        if (UserSettings.SoundEnabled)
        {
            AudioSource source = GetComponent<AudioSource>();
            // Volumes multiply: 0.5 requested at a user volume of 0.8 plays at 0.4.
            source.PlayOneShot(clip, volume * UserSettings.SoundVolume);
        }
	}
	
	public void Play(string name, float volume = 1)
	{
		// For example, "step" can resolve to "step1" or "step2". If nothing matches, the name
		// comes back unchanged, the second check fails, and nothing plays.
		if(!sounds.ContainsKey(name))
			name = GetRandomSound(name);
		if(sounds.ContainsKey(name))
			Play(sounds[name], volume);
	}
    public AudioSource Play3D(string name, Vector3 position, float volume = 1, float spartial = 1)
    {
        if (!sounds.ContainsKey(name))
            name = GetRandomSound(name);
        if (sounds.ContainsKey(name))
            return Play3D(sounds[name], position, volume, spartial);

        return null;
    }

    public AudioSource Play3D(AudioClip clip, Vector3 position, float volume = 1, float spartial = 1)
    {
        if (UserSettings.SoundEnabled)
        {

            if(CustomSource)
            {
                GameObject sourceObj = Instantiate(CustomSource, position, Quaternion.identity) as GameObject;
                AudioSource src = sourceObj.GetComponent<AudioSource>();

                src.clip = clip;
                src.playOnAwake = true;
                src.spatialBlend = 1;

                CustomAudioSource custom_src = sourceObj.GetComponent<CustomAudioSource>();
                custom_src.DestroyOnEnd = true;
                custom_src.AutoPlay = true;
                custom_src.ForceSpartialBlend = false;

                return src;
            }
            else
            {
                CDebug.LogError("CustomSource not assigned!", null);
            }
        }

        return null;
    }
	
	public void PlayClick()
	{
		this.Play("click", ClickVolume);
	}

	static string GetRandomSound(string name)
	{
		List<string> sound_names = new List<string>();
		foreach(KeyValuePair<string, AudioClip> pair in sounds)
		{
			if(pair.Key.Contains(name))
				sound_names.Add(pair.Key);
		}
		if(sound_names.Count == 0)
			return name;
		// Random.value can return 1, which gives Count, so Min clamps the index. With 3 names, 0.5
		// gives index 1.
		return sound_names[Mathf.Min((int)(Random.value*sound_names.Count), sound_names.Count - 1)];
	}

	/// <summary>
	/// Always picks among names containing the argument, so "click" may return "click2" even when
	/// "click" itself exists. Returns null if nothing matches.
	/// </summary>
	public static AudioClip GetRandomClip(string name)
	{
		string clip_name = GetRandomSound(name);
		if(sounds.ContainsKey(clip_name)) return sounds[clip_name];
		return null;
	}
	
}
