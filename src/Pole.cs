/*
 * Deals Damage through the target's ArmorBeh when WeaponsDamage reports an armor hit, at most once
 * every 0.1 s of physics time. Unless BotName is 10, it also adds the damage to the DPS meter slot
 * for BotName. Obstacle hits and spark requests do nothing.
 */
using UnityEngine;
[RequireComponent(typeof(WeaponsDamage))]
public class Pole : MonoBehaviour
{
    // Start is called before the first frame update
    private float delay = 0f;
    private float maxDelay = 0.1f;
    public float Damage;
    public int BotName = 10;
    void Start()
    {

    }

    // Update is called once per frame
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
            if (BotName != 10)
            {
                DPSmeter.Instance.BotsDps[BotName] += Damage;
            }
            delay = maxDelay;
        }
    }
    public void AttackObstacle(Vector3 hitPoint)
    {

    }
    public void SpawnSparks(Vector3 hitPoint)
    {

    }
}
