/*
 * Plays a random shot or ricochet clip from the matching array through the shared SoundPlayer at
 * the volume the caller passes.
 */
using UnityEngine;

public class GunAudio : MonoBehaviour
{
    public AudioClip[] Shoot;
    public AudioClip[] Rikoshet;

    public void PlayAttack(float volume)
    {
        SoundPlayer.Instance.Play(Shoot[Random.Range(0, Shoot.Length)], volume);
    }

    public void PlayRikoshet(float volume)
    {
        SoundPlayer.Instance.Play(Rikoshet[Random.Range(0, Rikoshet.Length)], volume);
    }
}
