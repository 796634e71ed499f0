/*
 * Fire variant of the jaws weapon: a hit deals damage through Weapon's effect overload with the
 * fire effect, plays the attack sound, and starts each fire particle system that is not already
 * playing.
 */
using UnityEngine;

[RequireComponent(typeof(WeaponAudio))]
public class JawsFire : JawsWeapon {
    public ParticleSystem[] FireParticles;
    private WeaponAudio weaponSound;

    public override void Damage (float damage, Vector3 hitPoint, Rigidbody MainRB)
    {
        base.Damage(damage, hitPoint, weaponEffect.isFire);
        if (weaponSound == null)
            weaponSound = GetComponent<WeaponAudio>();
        if (weaponSound != null)
            weaponSound.PlayAttack(0.6f);
        for (int i = 0; i < FireParticles.Length; i++)
        {
            if (!FireParticles[i].isPlaying)
            {
                FireParticles[i].Play(true);
            }
        }
    }
}
