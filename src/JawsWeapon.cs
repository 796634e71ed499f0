using System.Collections;
using UnityEngine;

public class JawsWeapon : Weapon {

    [SerializeField] private Transform headPivot;
    
    private float force;
    private RigidbodyFirstPersonController BotController;

    /// <summary>
    /// Damages the target, then throws it after a short delay. MainRB must be non-null, because
    /// GetComponent is called on it.
    /// </summary>
    public override void Damage (float damage, Vector3 hitPoint, Rigidbody MainRB)
    {
        base.Damage(damage, hitPoint, MainRB);
        BotController = MainRB.GetComponent<RigidbodyFirstPersonController>();
        StartCoroutine(ThrowDelay(MainRB, BotController));
    }

    /// <summary>
    /// The bot controller is off and the rotation unfrozen for 2.6 s, so physics can tumble the
    /// bot; afterwards rotation is frozen again and control comes back. Each throw keeps its own
    /// target's controller, so overlapping throws on two targets give each its control back.
    /// </summary>
    private IEnumerator ThrowDelay(Rigidbody targetRb, RigidbodyFirstPersonController botController)
    {
        yield return new WaitForSeconds(0.1f);
        if (botController)
        {
            botController.enabled = false;
        }
        targetRb.constraints = RigidbodyConstraints.None;
        // The impulse scales with mass. For a 300 kg body it is 500 to 6500, and the upward part
        // is 70% of that.
        force = targetRb.mass / 300 * UnityEngine.Random.Range(500, 6500);
        targetRb.AddRelativeForce(Vector3.up * force * 0.7f, ForceMode.Impulse);
        targetRb.AddRelativeForce(targetRb.transform.forward * force, ForceMode.Impulse);
        targetRb.AddTorque(Vector3.right * UnityEngine.Random.Range(-150000, 150000));
        yield return new WaitForSeconds(2.6f);
        targetRb.constraints = RigidbodyConstraints.FreezeRotation;
        if (botController)
        {
            botController.enabled = true;
        }
    }
}
