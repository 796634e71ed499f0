/*
 * On a hit, acts only when its animator sits in the idle state and the cooldown has run out. It
 * then triggers the lift animation, pushes the target body up and backward with a random spin, and
 * plays the attack sound. Obstacle hits and attack cancels are overridden to do nothing.
 */
using UnityEngine;

public class Lift : Weapon {

    public Animator LiftAnimator;
    private WeaponAudio weaponSound;
    private RigidbodyFirstPersonController BotController;

    public override void Damage (float damage, Vector3 hitPoint, Rigidbody MainRB)
    {
        base.Damage(damage, hitPoint);
        if (LiftAnimator.GetCurrentAnimatorStateInfo(0).IsName("idle"))
        {
            // When called from Weapon's shoot this holds, because the cooldown is reset only after
            // Damage returns.
            if (attackTime <= 0)
            {
                LiftAnimator.SetTrigger("Attack");
                if (MainRB)
                {
                    BotController = MainRB.GetComponent<RigidbodyFirstPersonController>();
                    if (BotController)
                    {
                        BotController.enabled = false;
                    }
                    MainRB.constraints = RigidbodyConstraints.None;
                    MainRB.AddForce(Vector3.up * 52035);
                    MainRB.AddForce(MainRB.transform.forward * -92035);
                    MainRB.AddTorque(Vector3.right * UnityEngine.Random.Range(-150000, 150000));
                    // Rotation is refrozen and the controller re-enabled within this same call,
                    // right after the forces are added.
                    MainRB.constraints = RigidbodyConstraints.FreezeRotation;
                    if (BotController)
                    {
                        BotController.enabled = true;
                    }
                }
                
                if (weaponSound == null)
                    weaponSound = GetComponent<WeaponAudio>();
                weaponSound.PlayAttack(0.4f);
            }
        }
    }

    public override void AttackObstacle (Vector3 hitPoint)
    {
        return;
    }
    public override void CancelAttack()
    {
        return;
    }
}
