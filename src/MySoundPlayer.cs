/*
 * Persistent singleton that plays named sound clips as one-shot objects. The first instance to
 * wake survives scene loads and loads every asset under Resources/Sounds into sounds, and any
 * later copy destroys itself. Play finds the first clip whose name matches, spawns a NewSound
 * instance, plays the clip on its AudioSource and destroys it after the clip's length. If no clip
 * matches, nothing happens.
 */
using System.Collections.Generic;
using UnityEngine;

public class MySoundPlayer : MonoBehaviour {
    public static MySoundPlayer Instance;
    public GameObject NewSound;
    public List<AudioClip> sounds;

    private void LoadSounds()
    {
        Object[] objSounds = Resources.LoadAll("Sounds");
        foreach(Object sound in objSounds)
        {
            // A direct cast, so every asset in Resources/Sounds must be an AudioClip, or this
            // throws.
            AudioClip s = (AudioClip) sound;
            sounds.Add(s);
        }
    }
    private void Awake()
    {
        if (Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;

            LoadSounds();
        }
        else
        {
            Destroy(gameObject);
        }
    }
	public void Play(string name,float volume)
    {
        for (int i = 0; i < sounds.Count; i++)
        {
            if (sounds[i].name == name)
            {
                // NewSound must carry an AudioSource. The copy is removed after clip.length
                // seconds, so overlapping calls each get their own source.
                GameObject snd = Instantiate(NewSound);
                AudioSource asrc = snd.GetComponent<AudioSource>();
                asrc.volume = volume;
                asrc.clip = sounds[i];
                asrc.Play();
                Destroy(snd, sounds[i].length);
                break;
            }
        }
    }

    public void Play(string name)
    {
        for (int i = 0; i < sounds.Count; i++)
        {
            if (sounds[i].name == name)
            {
                GameObject snd = Instantiate(NewSound);
                AudioSource asrc = snd.GetComponent<AudioSource>();
                asrc.volume = 1;
                asrc.clip = sounds[i];
                asrc.Play();
                Destroy(snd, sounds[i].length);
                break;
            }
        }
    }
}
