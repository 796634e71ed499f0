using UnityEngine;

/// <summary>
/// Nail gun: fires one nail every ShotDelay seconds while its rays are on a robot; each nail hits
/// for Damage and stays stuck in the target for a while. Damage is overwritten from config by
/// WeaponsDamage.Start.
/// </summary>
[RequireComponent(typeof(WeaponsDamage))]
public class Gvozdostrel : MonoBehaviour
{
    public float Damage;
    /// <summary>
    /// 10 means no DPS slot; any other value indexes DPSmeter.Instance.BotsDps.
    /// </summary>
    public int BotName = 10;
    /// <summary>
    /// Stuck-nail prefab left at the hit point; none is left when unset.
    /// </summary>
    public GameObject Nail;
    public float ShotDelay = 0.3f;
    private float delay;
    private float nailLifeTime = 5f;

    void FixedUpdate()
    {
        if (delay > 0)
        {
            delay -= Time.fixedDeltaTime;
        }
    }

    public void AttackEnemy(Vector3 hitPoint, GameObject target, ArmorBeh ABScript)
    {
        if (delay <= 0)
        {
            ABScript.TakeDamage(Damage, hitPoint);
            if (BotName != 10)
            {
                DPSmeter.Instance.BotsDps[BotName] += Damage;
            }
            if (Nail != null)
            {
                // Parented to the part it hit, so the nail rides along until it is removed.
                Destroy(Instantiate(Nail, hitPoint, transform.rotation, target.transform), nailLifeTime);
            }
            delay = ShotDelay;
        }
    }
}
