using UnityEngine;

/// <summary>
/// Heavy mace: one slow blow per swing that also shoves the target away. Damage is overwritten
/// from config by WeaponsDamage.Start.
/// </summary>
[RequireComponent(typeof(WeaponsDamage))]
public class Mace : MonoBehaviour
{
    public float Damage;
    /// <summary>
    /// 10 means no DPS slot; any other value indexes DPSmeter.Instance.BotsDps.
    /// </summary>
    public int BotName = 10;
    /// <summary>
    /// Force along the mace's forward axis given to the target on each blow.
    /// </summary>
    public float PushForce = 300000f;
    /// <summary>
    /// Seconds between blows, so several rays touching at once still land one blow.
    /// </summary>
    public float SwingTime = 1f;
    private float delay;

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
            Rigidbody targetObjRB;
            if ((targetObjRB = target.GetComponentInParent<Rigidbody>()) != null)
            {
                targetObjRB.AddForce(transform.forward * PushForce);
            }
            if (BotName != 10)
            {
                DPSmeter.Instance.BotsDps[BotName] += Damage;
            }
            delay = SwingTime;
        }
    }

    /// <summary>
    /// A blow on a wall or the floor bounces the mace's own robot back a little.
    /// </summary>
    public void AttackObstacle(Vector3 hitPoint)
    {
        if (delay <= 0)
        {
            Rigidbody thisObjRB;
            if ((thisObjRB = GetComponentInParent<Rigidbody>()) != null)
            {
                thisObjRB.AddForce(transform.forward * -PushForce * 0.1f);
            }
            delay = SwingTime;
        }
    }
}
