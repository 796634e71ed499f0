/*
 * Serializable weapon effect: none or fire; IArmor.TakeDamage takes it and defaults to none.
 */
using System;

[Serializable]
public enum weaponEffect
{
    none,
    isFire
}
