using UnityEngine;

/// <summary>
/// Breakable box. It is destroyed by the first hit on a non-kinematic body, and player kills count
/// toward achievements.
/// </summary>
public sealed class ArmorBox : MonoBehaviour, IArmor
{
	public float MaxHp;
	/// <summary>
	/// HP starts at 0 and MaxHp is never applied, so any damage of 0 or more destroys the box.
	/// </summary>
	float curHp = 0;
	BotFrontController.enBotType AttackingBotType;
    Rigidbody rigid;

    void Awake()
    {
        rigid = GetComponent<Rigidbody>();
        // In the tutorial the box stays fixed and cannot be damaged until a doll is smashed.
        if (GlobalStats.IsTutorEnabled)
        {
            rigid.isKinematic = true;
            if (this)
                GameGuiEventAggregator.Tutor.DollSmashed += enableInTutor;
        }
    }
    void enableInTutor()
    {
        if (this)
        {
            rigid.isKinematic = false;
            GameGuiEventAggregator.Tutor.DollSmashed -= enableInTutor;
        }
    }
	public void DestroyArmor(GameObject armor)
	{
		EffectControls.Instance.SpawnDestroyBox(transform.position);
        // Achievements and the destroy event count only when the last attacker was the player.
        if (AttackingBotType == BotFrontController.enBotType.Player)
        {
            MainAchivController.AchivInterface.GetAchiv(AchivData.achievement_box_breaker, 1);
            if (AchivStatsController.Axe)
                MainAchivController.AchivInterface.GetAchiv(AchivData.Lumberjack, 1);
            MainAchivController.AchivInterface.GetAchiv(AchivData.Liberator, 1);
            if (!Cheat.IsDebugActive)
            {
                Voronki.DestroyItem("box_break");
            }
        }
        // Removed from the box registry before the object is destroyed.
        MonoSingleton<BoxPoints>.Instance.DestroyBox(transform);
        Destroy(gameObject);
	}

	public void TakeDamage(float damage, UnityEngine.Vector3 contactPos, BotFrontController.enBotType BotType = BotFrontController.enBotType.Trap, weaponEffect curEffect = weaponEffect.none)
	{
        if (!rigid.isKinematic)
        {
            curHp -= damage;
            AttackingBotType = BotType;
            if (curHp <= 0f)
            {
                DestroyArmor(null);
            }
        }
	}
}
