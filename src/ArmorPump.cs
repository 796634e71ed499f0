/*
 * Destructible prop that takes damage, spawns its Ruin prefab where it stood and removes itself
 * once health reaches zero, crediting a holiday collection counter only when the player lands the
 * final hit.
 */
using UnityEngine;

public class ArmorPump : MonoBehaviour, IArmor
{
    public float MaxHp;
    private float curHp;

    [SerializeField]
    private GameObject Ruin;

    /// <summary>
    /// Overwritten on every TakeDamage call, so only the source of the killing hit decides whether
    /// the counter goes up.
    /// </summary>
    private BotFrontController.enBotType AttackingBotType;

    void Awake()
    {
        curHp = MaxHp;
    }

    public void DestroyArmor(GameObject armor)
    {
        if (AttackingBotType == BotFrontController.enBotType.Player)
        {
            HolidayEvents.Event_Collection++;
        }
        Instantiate(Ruin, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    public void TakeDamage(float damage, Vector3 contactPos, BotFrontController.enBotType BotType = BotFrontController.enBotType.Trap, weaponEffect curEffect = weaponEffect.none)
    {
        // With MaxHp 50 and hits of 30 then 25, health goes to 20, then to -5, so the second hit
        // destroys it.
        curHp -= damage;
        AttackingBotType = BotType;
        if (curHp <= 0f)
        {
            DestroyArmor(null);
        }
    }
}
