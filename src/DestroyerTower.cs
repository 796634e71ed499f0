/*
 * Spins the tower about its local Z axis and swings a weapon pivot between two poses, driven by
 * the linked Weapon's cooldown. While the weapon is ready, the tower spins at full rate and the
 * pivot holds the attack pose. While the weapon cools down, the pivot drops to the idle pose and
 * the spin slows. Win, loss and pause events switch the component off, and the playback event
 * turns it back on.
 */
using UnityEngine;

public class DestroyerTower : MonoBehaviour
{
    public Transform WeaponPivot;

    private Vector3 attackPivot = new Vector3(0, 180, 180);
    private Vector3 idlePivot = new Vector3(-85, 180, 180);
    private Quaternion atackQuaternion;
    private Quaternion idleQuaternion;

    private float Speed = 500.0f;
    Vector3 Axis = new Vector3(0, 0, 1);

    private bool rotate;

    public Weapon destroyerWeapon;

    private void Start () {
        rotate = true;
        atackQuaternion = Quaternion.Euler(attackPivot);
        idleQuaternion = Quaternion.Euler(idlePivot);
    }

    private void FixedUpdate () {
        // Ready means attackTime is zero or below, as Weapon counts it down each fixed step.
        rotate = !(destroyerWeapon.attackTime > 0);
        if (rotate)
        {
            transform.Rotate(Axis, Time.fixedDeltaTime * Speed);
            if (WeaponPivot.localRotation.eulerAngles != attackPivot) {
                // In FixedUpdate, Time.deltaTime is the fixed step, so at 0.02 s each step closes
                // 42% of the remaining angle.
                WeaponPivot.localRotation = Quaternion.Lerp(WeaponPivot.localRotation, atackQuaternion, Time.deltaTime * 21);
            }
        } 
        else
        {
            if (WeaponPivot.localRotation.eulerAngles != idlePivot) {
                WeaponPivot.localRotation = Quaternion.Lerp(WeaponPivot.localRotation, idleQuaternion, Time.deltaTime * 21);
            }
            // Spin scales with the remaining cooldown: with AttackSpeed 1 and attackTime 0.5, the
            // 500 deg/s rate halves, giving 5 degrees per 0.02 s step.
            transform.Rotate(Axis, Time.fixedDeltaTime * Speed * (destroyerWeapon.attackTime / destroyerWeapon.AttackSpeed));
        }
    }

    private void Awake ()
    {
        GameGuiEventAggregator.Win += DisableOnBattleEnd;
        GameGuiEventAggregator.Lose += DisableOnBattleEnd;
        GameGuiEventAggregator.Pause += DisableOnBattleEnd;
        GameGuiEventAggregator.PlayBack += EnableThis;
    }
    
    private void OnDestroy ()
    {
        GameGuiEventAggregator.Win -= DisableOnBattleEnd;
        GameGuiEventAggregator.Lose -= DisableOnBattleEnd;
        GameGuiEventAggregator.Pause -= DisableOnBattleEnd;
        GameGuiEventAggregator.PlayBack -= EnableThis;
    }

    private void EnableThis()
    {
        enabled = true;
    }

    private void DisableOnBattleEnd()
    {
        enabled = false;
    }
}
