using UnityEngine;

/// <summary>
/// Magnet: while it touches a robot it pulls it toward the magnet and hurts it in slow ticks.
/// Damage is overwritten from config by WeaponsDamage.Start.
/// </summary>
[RequireComponent(typeof(WeaponsDamage))]
public class Magnit : MonoBehaviour
{
    public float Damage;
    /// <summary>
    /// 10 means no DPS slot; any other value indexes DPSmeter.Instance.BotsDps.
    /// </summary>
    public int BotName = 10;
    /// <summary>
    /// Pull given every physics step of contact, toward the magnet.
    /// </summary>
    public float PullForce = 20000f;
    private float delay;
    private float maxDelay = 0.5f;

    void FixedUpdate()
    {
        if (delay > 0)
        {
            delay -= Time.fixedDeltaTime;
        }
    }

    public void AttackEnemy(Vector3 hitPoint, GameObject target, ArmorBeh ABScript)
    {
        Rigidbody targetObjRB;
        if ((targetObjRB = target.GetComponentInParent<Rigidbody>()) != null)
        {
            targetObjRB.AddForce((transform.position - targetObjRB.transform.position).normalized * PullForce);
        }
        if (delay <= 0)
        {
            ABScript.TakeDamage(Damage, hitPoint);
            if (BotName != 10)
            {
                DPSmeter.Instance.BotsDps[BotName] += Damage;
            }
            delay = maxDelay;
        }
    }
}
