/*
 * Plays the single serialized attack clip through SoundPlayer at the volume the caller gives.
 */
using UnityEngine;

public class WeaponAudio : MonoBehaviour
{
    [SerializeField] AudioClip Attack;

    public void PlayAttack(float volume)
    {
		SoundPlayer.Instance.Play(Attack, volume);
    }
}
