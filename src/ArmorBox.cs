using UnityEngine;

/// <summary>
/// Breakable box. It starts with MaxHp and is destroyed once hits on a non-kinematic body take it
/// to zero; player kills count toward achievements.
/// </summary>
public sealed class ArmorBox : MonoBehaviour, IArmor
{
	public float MaxHp;
	float curHp = 0;
	BotFrontController.enBotType AttackingBotType;
    Rigidbody rigid;

    void Awake()
    {
        rigid = GetComponent<Rigidbody>();
        curHp = MaxHp;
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
        // Once HP reaches zero further hits are ignored, so DestroyArmor runs only once.
        if (!rigid.isKinematic && curHp > 0f)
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
