using UnityEngine;

/// <summary>
/// Foam sprayer on a bot: while the foam touches a robot it brakes it with a force against its
/// facing and hurts it a little in slow ticks. WeaponsDamage gives it no config damage, so Damage
/// is its own.
/// </summary>
[RequireComponent(typeof(WeaponsDamage))]
public class BotPena : MonoBehaviour
{
    public float Damage = 1f;
    /// <summary>
    /// Braking force given every physics step of contact, against the target's forward axis.
    /// </summary>
    public float SlowForce = 20000f;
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
            targetObjRB.AddForce(targetObjRB.transform.forward * -SlowForce);
        }
        if (delay <= 0)
        {
            ABScript.TakeDamage(Damage, hitPoint);
            delay = maxDelay;
        }
    }
}
