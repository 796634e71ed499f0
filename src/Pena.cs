/*
 * After base damage, spawns a particle prefab at the hit point; the prefab is loaded from
 * Resources once and then cached.
 */
using UnityEngine;

public sealed class Pena : Weapon {
    private GameObject PenaParticles;
    
    public override void Damage(float damage, Vector3 hitPoint)
    {
        base.Damage(damage, hitPoint);
        if (PenaParticles == null)
            PenaParticles = Resources.Load("Particles/Weapons/Pena", typeof(GameObject)) as GameObject;
        
        Instantiate(PenaParticles, hitPoint, Quaternion.identity);
    }
}
