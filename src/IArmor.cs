/*
 * Armor contract: take damage at a contact point, defaulting to a trap source with no effect, or
 * destroy an armor object.
 */
using UnityEngine;

public interface IArmor 
{
    void TakeDamage(float damage, Vector3 contactPos, BotFrontController.enBotType botType = BotFrontController.enBotType.Trap, weaponEffect curEffect = weaponEffect.none);

    void DestroyArmor(GameObject armor);
}
