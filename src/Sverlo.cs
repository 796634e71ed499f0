/*
 * Drill weapon driven by WeaponsDamage. On armor, it deals Damage, pushes the target's parent
 * Rigidbody along the drill's right axis and logs the damage for the DPS meter unless BotName is
 * 10. On other obstacles, it pushes its own Rigidbody sideways unless BossPlayer is set.
 */
using UnityEngine;
[RequireComponent(typeof(WeaponsDamage))]
public class Sverlo : MonoBehaviour
{
    /// <summary>
    /// After a hit the drill waits maxDelay before the next, however many rays touch.
    /// </summary>
    private float delay = 0.1f;
    private float maxDelay = 0.1f;
    public float Damage;
    public bool Attack;
    public bool BossPlayer;
    public int BotName = 10;
    void Start()
    {

    }

    void FixedUpdate()
    {
        if (delay > 0)
        {
            delay -= Time.deltaTime;
        }
    }

    public void AttackEnemy(Vector3 hitPoint, GameObject target, ArmorBeh ABScript)
    {
        if (delay <= 0)
        {
            ABScript.TakeDamage(Damage, hitPoint);
            target.GetComponentInParent<Rigidbody>().AddForce(transform.right * 50000);
            if (BotName != 10)
            {
                DPSmeter.Instance.BotsDps[BotName] += Damage;
            }
            // delay also starts at 0.1, so the first hit can only land after 0.1 s of physics
            // steps.
            delay = maxDelay;
        }
    }
    public void AttackObstacle(Vector3 hitPoint)
    {
        if (!BossPlayer)
        {
            Rigidbody thisObjRB;
            if ((thisObjRB = GetComponentInParent<Rigidbody>()) != null)
            {

                thisObjRB.AddForce(transform.right * 60000);

            }
        }
    }
    public void SpawnSparks(Vector3 hitPoint)
    {

    }
}
