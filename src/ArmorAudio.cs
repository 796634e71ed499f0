/*
 * Plays armor death, crash and OskolkiSound clips through the shared SoundPlayer at fixed volumes,
 * picking a random clip from the two arrays.
 */
using UnityEngine;

public class ArmorAudio : MonoBehaviour
{
    public AudioClip DieSound;
    public AudioClip[] CrashSounds;
    public AudioClip[] OskolkiSound;

    public void PlayDie()
    {
        SoundPlayer.Instance.Play(DieSound, 1.5f);
    }

    public void PlayCrash()
    {
        SoundPlayer.Instance.Play(CrashSounds[Random.Range(0, CrashSounds.Length)], 1.2f);
    }

    public void PlayOskolki()
    {
        SoundPlayer.Instance.Play(OskolkiSound[Random.Range(0, OskolkiSound.Length)], 1f);
    }
}
