using UnityEngine;

/// <summary>
/// Mine: the first robot its rays touch sets it off. It deals Damage once, throws the robot up and
/// is gone. WeaponsDamage gives it no config damage, so Damage is its own.
/// </summary>
[RequireComponent(typeof(WeaponsDamage))]
public class MinaBeh : MonoBehaviour
{
    public float Damage = 100f;
    public float BlastForce = 500000f;
    /// <summary>
    /// Explosion prefab spawned where the mine was; none when unset.
    /// </summary>
    public GameObject Explosion;
    /// <summary>
    /// Several rays can touch in one physics step, and Destroy only takes effect at the end of the
    /// frame, so this keeps it to one blast.
    /// </summary>
    private bool exploded;

    public void AttackEnemy(Vector3 hitPoint, GameObject target, ArmorBeh ABScript)
    {
        if (exploded)
        {
            return;
        }
        exploded = true;
        ABScript.TakeDamage(Damage, hitPoint);
        Rigidbody targetObjRB;
        if ((targetObjRB = target.GetComponentInParent<Rigidbody>()) != null)
        {
            targetObjRB.AddForce(Vector3.up * BlastForce);
        }
        if (Explosion != null)
        {
            Instantiate(Explosion, transform.position, Quaternion.identity);
        }
        Destroy(gameObject);
    }
}
