/*
 * Plays a random clip from AllClips at start. Each frame it calls Play again whenever the menu is
 * Normal and nothing is playing, so a finished track is replayed. In any other menu state it
 * pauses the track.
 */
using UnityEngine;

public class RandomTrack : MonoBehaviour
{

    public AudioClip[] AllClips;
    AudioSource AuidosS;
    // Use this for initialization
    void Start()
    {
        AuidosS = GetComponent<AudioSource>();
        AuidosS.clip = AllClips[Random.Range(0, AllClips.Length)];
        AuidosS.Play();
    }

    // Update is called once per frame
    void Update()
    {
        if (NGameMenu.Instance.State == NGameMenu.NGameMenuState.Normal)
        {
            if (!AuidosS.isPlaying)
            {
                AuidosS.Play();
            }
        }
        else {
            AuidosS.Pause();
        }
    }
}
