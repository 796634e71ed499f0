/*
 * Gun whose hits apply base damage and then play effects: an optional physical bullet, a shot
 * sound, a chance of a delayed ricochet sound, and a spark prefab. Each frame it also stretches an
 * optional laser line and moves a lens marker to the ray hit, or to the ray's full range when
 * nothing is hit.
 */
using UnityEngine;

public sealed class ShootGun : Weapon
{
    GameObject ShootParticles;
    public GameObject Bullet;
    public bool needRandom;
    public int randomStart;
    public int randomEnd;
    public LineRenderer Laser;
    public Transform Lens;
    Vector3 maxDistanceLaser;
    private GunAudio weaponSound;
    
    public override void Damage (float damage, Vector3 hitPoint)
    {
        base.Damage(damage, hitPoint);

        Effects();
    }

    void Effects()
    {
        if (ShootParticles == null)
        {
            ShootParticles = Resources.Load("Particles/Weapons/ShootSparks", typeof(GameObject)) as GameObject;
        }
        if (Bullet != null)
        {
            var bullet = Instantiate(Bullet, transform.position, transform.rotation);
            bullet.GetComponent<Rigidbody>().AddForce(transform.forward * 7000);
        }
        if (weaponSound == null)
        {
            weaponSound = GetComponent<GunAudio>();
        }
        if (needRandom)
        {
            weaponSound.PlayAttack(1.3f);
            // Integer Range(0, 100) yields 0 to 99, so 15 of the 100 values pass: a 15% chance of
            // a ricochet sound 0.1 s later.
            if (UnityEngine.Random.Range(0, 100) < 15)
            {
                CInvoke.Invoke(Rikoshet, 0.1f, this);
            }
        }
        else
        {
            weaponSound.PlayAttack(0.4f);
        }
        
        Instantiate(ShootParticles, transform.position, transform.rotation);
    }

    public override void StartAttack()
    {        
        return;
    }

    private void Update()
    {
        if (Laser != null && Lens != null)
        {
            if (OnTarget)
            {
                Laser.SetPosition(0, transform.position);
                Laser.SetPosition(1, rayHit.point);
                Lens.transform.position = rayHit.point;
            }
            else
            {
                // With no hit, the beam ends RayDistance along this transform's forward; for
                // RayDistance 10 that is 10 units ahead.
                maxDistanceLaser = transform.position + transform.forward * RayDistance;
                Laser.SetPosition(0, transform.position);
                Laser.SetPosition(1, maxDistanceLaser);
                Lens.transform.position = maxDistanceLaser;
            }
        }
    }

    void Rikoshet()
    {
        weaponSound.PlayRikoshet(0.3f);
    }
}
