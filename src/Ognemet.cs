using UnityEngine;

/// <summary>
/// Flamethrower: small damage in quick ticks while the flame touches, and a touched robot body
/// catches fire, which ArmorBeh burns down for maxFireTime seconds. Damage is overwritten from
/// config by WeaponsDamage.Start.
/// </summary>
[RequireComponent(typeof(WeaponsDamage))]
public class Ognemet : MonoBehaviour
{
    public float Damage;
    /// <summary>
    /// 10 means no DPS slot; any other value indexes DPSmeter.Instance.BotsDps.
    /// </summary>
    public int BotName = 10;
    private float delay;
    private float maxDelay = 0.1f;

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
            SetOnFire(ABScript);
            delay = maxDelay;
        }
    }

    /// <summary>
    /// Only a body burns: ArmorBeh plays and stops its fire on BodyParticles[3], which plates do
    /// not have. Each touch restarts the burn time.
    /// </summary>
    private void SetOnFire(ArmorBeh ABScript)
    {
        if (ABScript.ArmorType == ArmorBeh.enArmorType.body && ABScript.BodyParticles.Length > 3 && ABScript.CurHp > 0)
        {
            if (!ABScript.StartFire)
            {
                ABScript.BodyParticles[3].Play();
            }
            ABScript.curFireTime = ABScript.maxFireTime;
            ABScript.StartFire = true;
        }
    }

    /// <summary>
    /// Flames do nothing to walls and floor.
    /// </summary>
    public void AttackObstacle(Vector3 hitPoint)
    {

    }
}
