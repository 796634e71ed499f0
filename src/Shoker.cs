using UnityEngine;
/// <summary>
/// Damage is applied on every call, with no cooldown, so it scales with the number of hitting rays
/// per physics step.
/// </summary>
[RequireComponent(typeof(WeaponsDamage))]
public class Shoker : MonoBehaviour
{
    public float Damage;
    /// <summary>
    /// BotName is not read here; shock damage is never added to the DPS meter.
    /// </summary>
    public int BotName = 10;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void AttackEnemy(Vector3 hitPoint, GameObject target, ArmorBeh ABScript)
    {
        ABScript.TakeDamage(Damage, hitPoint);
    }
    public void AttackObstacle(Vector3 hitPoint)
    {

    }
    public void SpawnSparks(Vector3 hitPoint)
    {

    }
}
