/*
 * Plays a random explosion clip through SoundPlayer at the caller's volume.
 */
using UnityEngine;

public class ExplosionAudio : MonoBehaviour
{
    public AudioClip[] Explosion;

    public void PlayAttack(float volume)
    {
        SoundPlayer.Instance.Play(Explosion[Random.Range(0, Explosion.Length)], volume);
    }
}
