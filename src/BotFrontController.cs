/*
 * Tracks a robot's body hit points and what depends on them. Awake calls SetStats, which picks a
 * health multiplier from win or lose streaks, reads base HP from balance data by BotId or robot
 * type, then fixes MaxHp and three damage thresholds. Every write to BotBodyHp clamps to MaxHp and
 * refreshes the damage particles. At zero it runs the death sequence: wreck spawn, enemy count,
 * lose event, botDie listeners, tutor callbacks and self-destroy. OnDestroy unhooks listeners and,
 * in competitions, saves the player's HP for Start to restore in the next fight.
 */
using System;
using System.Linq;
using UnityEngine;

public class BotFrontController : MonoBehaviour
{
	public enum enBotType
	{
		Player,
		Enemy,
		Judge,
		BoxBot,
		Balloon,
		Trap,
		Tutor
	}

	public enBotType BotType;

	public GameObject EnemiesArmorSlider;

	/// <summary>
	/// Key into BalanceJsonParser.RobotsStats in SetStats; the value 3 also flags the drill bot
	/// achievement.
	/// </summary>
	[Range(0, 29)]
	public int BotId;

	[SerializeField]
	private GameObject DestroyedBot;

	[Header("Particles")]
	[SerializeField]
	private GameObject[] BodyParticles;

	[SerializeField]
	private GameObject Fire;

	[SerializeField]
	private float FireTime;

	[HideInInspector]
	public enBotType AttackedBotType;

	[HideInInspector]
	public int randomizedGroup;

	private ParticleSystem[] m_BodyParticles;

	private ParticleSystem m_Fire;

	public float MaxHp;

	private float highHp;

	private float medHp;

	private float lowHp;

	[HideInInspector]
	public ArmorBot Armor;

	[HideInInspector]
	public Weapon Weapon;

	[HideInInspector]
	public RigidbodyFirstPersonController PersonController;

	[HideInInspector]
	public ProfileServises.UserGarage userInfo;

	[HideInInspector]
	public float hpMultiplier = 1f;

	/// <summary>
	/// Starts as an empty delegate, so the call at death never needs a null check.
	/// </summary>
	public event Action<enBotType, enBotType> botDie = delegate
	{
	};

	[SerializeField]
	private float m_BotBodyHp = 1500f;

	public float BotBodyHp
	{
		get
		{
			return m_BotBodyHp;
		}
		set
		{
			// Clamps only when MaxHp is positive, so writes made in SetStats before MaxHp is
			// recomputed pass through unless MaxHp already holds a positive value.
			m_BotBodyHp = ((MaxHp > 0f && value > MaxHp) ? MaxHp : value);
			// On the first write from SetStats the thresholds are still zero, so SwapParticles
			// matches no band and spawns nothing.
			SwapParticles();
			if (m_BotBodyHp <= 0f)
			{
				m_BotBodyHp = 0f;
				// Enemys is read before the decrement below, so the last remaining enemy leaves no
				// wreck.
				if ((bool)DestroyedBot && (BotType != enBotType.Enemy || GlobalStats.Instance.Enemys > 1))
				{
					UnityEngine.Object.Instantiate(DestroyedBot, base.transform.position, Quaternion.identity);
				}
				if (BotType == enBotType.Enemy)
				{
					GlobalStats.Instance.Enemys--;
				}
				else if (BotType == enBotType.Player && GlobalStats.Instance.Enemys > 0 && GameGuiEventAggregator.Lose != null)
				{
					// Lose fires only while enemies remain; Win is then replaced by an empty
					// delegate, which drops all of its listeners, including CheckAchiv.
					GameGuiEventAggregator.Lose();
					GameGuiEventAggregator.Win = delegate
					{
					};
				}
				this.botDie(BotType, AttackedBotType);
				if (BotType == enBotType.Player && AttackedBotType == enBotType.Judge)
				{
					MainAchivController.AchivInterface.GetAchiv(AchivData.achievement_the_victim);
				}
				if (GlobalStats.IsTutorEnabled && BotType == enBotType.Tutor)
				{
					if (base.tag == "TutorBot")
					{
						if (GameGuiEventAggregator.Tutor.DollSmashed != null)
						{
							GameGuiEventAggregator.Tutor.DollSmashed();
						}
					}
					else if (GameGuiEventAggregator.Tutor.FinalBotSmashed != null)
					{
						GameGuiEventAggregator.Tutor.FinalBotSmashed();
					}
				}
				// After the decrement, Enemys equal to zero means this was the last enemy, and its
				// object is kept; in tutor mode, objects carrying TutorBotHP are kept too.
				if (BotType != enBotType.Enemy || GlobalStats.Instance.Enemys != 0)
				{
					if (!GlobalStats.IsTutorEnabled)
					{
						UnityEngine.Object.Destroy(base.gameObject);
					}
					else if (base.GetComponent<TutorBotHP>() == null)
					{
						UnityEngine.Object.Destroy(base.gameObject);
					}
				}
			}
		}
	}

	private void Awake()
	{
		this.SetStats();
		PersonController = GetComponent<RigidbodyFirstPersonController>();
		if (GlobalStats.IsTutorEnabled && BotType == enBotType.Tutor)
		{
			MonoSingleton<TargetPointer>.Instance.m_Target = base.transform;
		}
	}

	private void Start()
	{
		if (CompetitionController.IsCompetitionEnabled && BotType == enBotType.Player && CompetitionStats.CompetitionHasHpData)
		{
			// Replaces the HP computed in Awake with the value OnDestroy stored after the previous
			// fight; MaxHp and the thresholds keep their Awake values.
			m_BotBodyHp = CompetitionStats.CompetitionBotHp;
		}
	}

	/// <summary>
	/// Reports kills by the player only, and pays their last-hit reward; other robot types fall
	/// through with no event.
	/// </summary>
	private void analitycs(enBotType botType, enBotType attackBotType)
	{
		if (attackBotType == enBotType.Player)
		{
			switch (botType)
			{
			case enBotType.Enemy:
				Voronki.DestroyItem("user_kill_bot");
				break;
			case enBotType.BoxBot:
				Voronki.DestroyItem("user_kill_box_bot");
				break;
			case enBotType.Judge:
				Voronki.DestroyItem("user_kill_judge");
				break;
			}
			if ((bool)LastHitController.Instance)
			{
				LastHitController.Instance.killBot(botType);
			}
		}
	}

	private void SetStats()
	{
		// The field is overwritten with the instance under SideCanvas, so OnDestroy removes the
		// copy; without that canvas the field keeps the prefab.
		if ((bool)EnemiesArmorSlider && (BotType == enBotType.Enemy || BotType == enBotType.Tutor))
		{
			GameObject gameObject = GameObject.FindGameObjectWithTag("SideCanvas");
			if ((bool)gameObject)
			{
				EnemiesArmorSlider = UnityEngine.Object.Instantiate(EnemiesArmorSlider, gameObject.transform);
				EnemiesArmorSlider.GetComponent<SlidersLookAt>().Init(base.transform, this);
			}
		}
		if (BotType == enBotType.Player)
		{
			// Example: with StreakLenght 3, Player.Hp 1 and MultiplierBonus 0.1, a lose streak of
			// 5 gives 1 + 2 × 0.1 = 1.2. A win streak of 5 gives 0.8. Tournaments use plain
			// Player.Hp.
			if (GlobalStats.WinStreak == 0 && GlobalStats.LoseStreak >= BalanceJsonParser.StatsMultiplier.StreakLenght && !TournamentController.isTournament)
			{
				int num = GlobalStats.LoseStreak - BalanceJsonParser.StatsMultiplier.StreakLenght;
				hpMultiplier = BalanceJsonParser.StatsMultiplier.Player.Hp + (float)num * BalanceJsonParser.StatsMultiplier.MultiplierBonus;
			}
			else if (GlobalStats.LoseStreak == 0 && GlobalStats.WinStreak >= BalanceJsonParser.StatsMultiplier.StreakLenght && !TournamentController.isTournament)
			{
				int num2 = GlobalStats.WinStreak - BalanceJsonParser.StatsMultiplier.StreakLenght;
				hpMultiplier = BalanceJsonParser.StatsMultiplier.Player.Hp - (float)num2 * BalanceJsonParser.StatsMultiplier.MultiplierBonus;
				// Floors long win streaks so the multiplier stays positive.
				if (hpMultiplier < 0.1f)
				{
					hpMultiplier = 0.1f;
				}
			}
			else
			{
				hpMultiplier = BalanceJsonParser.StatsMultiplier.Player.Hp;
			}
		}
		else if (BotType == enBotType.Enemy)
		{
			hpMultiplier = BalanceJsonParser.StatsMultiplier.Enemy.Hp;
		}
		if (CompetitionController.IsCompetitionEnabled)
		{
			hpMultiplier = 1f;
		}
		if (BotType == enBotType.Player || BotType == enBotType.Enemy)
		{
			// First throws when no entry matches, so every Player or Enemy BotId must exist in the
			// balance data.
			BalanceJsonParser.RobotStats robotStats = BalanceJsonParser.RobotsStats.First((BalanceJsonParser.RobotStats robot) => robot.Id == BotId);
			if (BotType == enBotType.Player)
			{
				// Only the player gets IncHealthStats added before the multiplier.
				BotBodyHp = (robotStats.Hp + GlobalStats.IncHealthStats) * hpMultiplier;
			}
			else
			{
				BotBodyHp = robotStats.Hp * hpMultiplier;
			}
			if (BotType == enBotType.Player)
			{
				GameGuiEventAggregator.Win = (Action)Delegate.Combine(GameGuiEventAggregator.Win, (Action)CheckAchiv);
				// CheckAchiv compares the current HP against this stored start value.
				AchivStatsController.player_hp_on_start = BotBodyHp;
				if (BotId == 3)
				{
					AchivStatsController.PlayerDrillBot = true;
				}
			}
		}
		else if (BotType == enBotType.Judge)
		{
			BalanceJsonParser.t_OtherRobotsStats otherRobotsStats = BalanceJsonParser.OtherRobotsStats;
			BotBodyHp = otherRobotsStats.Judge.Hp;
			RigidbodyFirstPersonController component = GetComponent<RigidbodyFirstPersonController>();
			component.movementSettings.ForwardSpeed = BalanceJsonParser.OtherRobotsStats.Judge.Speed;
			component.movementSettings.BackwardSpeed = BalanceJsonParser.OtherRobotsStats.Judge.Speed;
			GetComponent<Rigidbody>().mass = BalanceJsonParser.OtherRobotsStats.Judge.Weight;
		}
		else if (BotType == enBotType.BoxBot)
		{
			BalanceJsonParser.t_OtherRobotsStats otherRobotsStats2 = BalanceJsonParser.OtherRobotsStats;
			BotBodyHp = otherRobotsStats2.Box.Hp;
			RigidbodyFirstPersonController component2 = GetComponent<RigidbodyFirstPersonController>();
			component2.movementSettings.ForwardSpeed = BalanceJsonParser.OtherRobotsStats.Box.Speed;
			component2.movementSettings.BackwardSpeed = BalanceJsonParser.OtherRobotsStats.Box.Speed;
			GetComponent<Rigidbody>().mass = BalanceJsonParser.OtherRobotsStats.Box.Weight;
		}
		// Whatever HP the branches set becomes the maximum; Balloon, Trap and Tutor keep the
		// serialized m_BotBodyHp.
		MaxHp = m_BotBodyHp;
		// Example: MaxHp 1500 gives highHp ≈ 1071, medHp 750 and lowHp ≈ 417, which are the band
		// edges SwapParticles checks.
		highHp = MaxHp / 1.4f;
		medHp = MaxHp / 2f;
		lowHp = MaxHp / 3.6f;
		if ((BotType == enBotType.Enemy || BotType == enBotType.BoxBot || BotType == enBotType.Judge) && !Cheat.IsDebugActive)
		{
			// Kill analytics hook up only for Enemy, BoxBot and Judge, and not while the debug
			// cheat is active.
			this.botDie = (Action<enBotType, enBotType>)Delegate.Combine(this.botDie, new Action<enBotType, enBotType>(analitycs));
		}
	}

	private void SwapParticles()
	{
		// Indexes 0 to 2 are used below, so BodyParticles needs at least three prefabs.
		if (m_BodyParticles == null)
		{
			m_BodyParticles = new ParticleSystem[BodyParticles.Length];
		}
		// From medHp up to below highHp only effect 0 runs. HP at or above highHp matches no
		// branch and leaves the effects as they are.
		if (m_BotBodyHp < highHp && m_BotBodyHp >= medHp)
		{
			if (!m_BodyParticles[0])
			{
				m_BodyParticles[0] = UnityEngine.Object.Instantiate(BodyParticles[0], base.gameObject.transform).GetComponent<ParticleSystem>();
			}
			else if ((bool)m_BodyParticles[0] && !m_BodyParticles[0].isPlaying)
			{
				m_BodyParticles[0].Play();
			}
			if ((bool)m_BodyParticles[1] && m_BodyParticles[1].isPlaying)
			{
				m_BodyParticles[1].Stop();
			}
			if ((bool)m_BodyParticles[2] && m_BodyParticles[2].isPlaying)
			{
				m_BodyParticles[2].Stop();
			}
		}
		else if (m_BotBodyHp >= lowHp && m_BotBodyHp < medHp)
		{
			// From lowHp up to below medHp, effect 1 replaces effect 0 and the player's camera
			// error is called with true.
			if (BotType == enBotType.Player && (bool)ArmorStateGui.Instance)
			{
				ArmorStateGui.Instance.EnableCameraError(true);
			}
			if ((bool)m_BodyParticles[0] && m_BodyParticles[0].isPlaying)
			{
				m_BodyParticles[0].Stop();
			}
			if (!m_BodyParticles[1])
			{
				m_BodyParticles[1] = UnityEngine.Object.Instantiate(BodyParticles[1], base.gameObject.transform).GetComponent<ParticleSystem>();
			}
			else if ((bool)m_BodyParticles[1] && !m_BodyParticles[1].isPlaying)
			{
				m_BodyParticles[1].Play();
			}
			if ((bool)m_BodyParticles[2] && m_BodyParticles[2].isPlaying)
			{
				m_BodyParticles[2].Stop();
			}
		}
		else if (m_BotBodyHp < lowHp)
		{
			// Below lowHp, effects 1 and 2 run together and the camera error is called with false.
			if (BotType == enBotType.Player && (bool)ArmorStateGui.Instance)
			{
				ArmorStateGui.Instance.EnableCameraError(false);
			}
			if ((bool)m_BodyParticles[0] && m_BodyParticles[0].isPlaying)
			{
				m_BodyParticles[0].Stop();
			}
			if (!m_BodyParticles[1])
			{
				m_BodyParticles[1] = UnityEngine.Object.Instantiate(BodyParticles[1], base.gameObject.transform).GetComponent<ParticleSystem>();
			}
			else if ((bool)m_BodyParticles[1] && !m_BodyParticles[1].isPlaying)
			{
				m_BodyParticles[1].Play();
			}
			if (!m_BodyParticles[2])
			{
				m_BodyParticles[2] = UnityEngine.Object.Instantiate(BodyParticles[2], base.gameObject.transform).GetComponent<ParticleSystem>();
			}
			else if ((bool)m_BodyParticles[2] && !m_BodyParticles[2].isPlaying)
			{
				m_BodyParticles[2].Play();
			}
		}
	}

	public void EnableFire()
	{
		if (!m_Fire)
		{
			m_Fire = UnityEngine.Object.Instantiate(Fire, base.transform).GetComponent<ParticleSystem>();
		}
		else
		{
			m_Fire.Play();
		}
		// Schedules disableFire by method name after FireTime seconds.
		CInvoke.Invoke(this.disableFire, FireTime, this);
	}

	private void disableFire()
	{
		if (m_Fire.isPlaying)
		{
			m_Fire.Stop();
		}
	}

	private void OnDestroy()
	{
		// Removing a handler that was never added leaves the delegate unchanged, so this runs for
		// every type.
		botDie = (Action<enBotType, enBotType>)Delegate.Remove(this.botDie, new Action<enBotType, enBotType>(analitycs));
		GameGuiEventAggregator.Win = (Action)Delegate.Remove(GameGuiEventAggregator.Win, (Action)CheckAchiv);
		if (CompetitionController.IsCompetitionEnabled && BotType == enBotType.Player)
		{
			// Start reads this back in the next fight; Armor must be assigned for a competition
			// player.
			CompetitionStats.CompetitionBotHp = BotBodyHp;
			CompetitionStats.CompetitionArmorHp = Armor.CurHp;
		}
		if (EnemiesArmorSlider != null && EnemiesArmorSlider.activeInHierarchy)
		{
			UnityEngine.Object.Destroy(EnemiesArmorSlider);
		}
	}

	private void CheckAchiv()
	{
		if (BotType == enBotType.Player)
		{
			// Exact equality means any change to body HP since the start forfeits this
			// achievement.
			if (AchivStatsController.player_hp_on_start == BotBodyHp)
			{
				MainAchivController.AchivInterface.GetAchiv(AchivData.Invulnerable);
			}
			if (AchivStatsController.AllPlayerDamage <= 0f)
			{
				MainAchivController.AchivInterface.GetAchiv(AchivData.Sun_Tzu_Approves);
			}
			if (AchivStatsController.BattleTimer < 60 && GlobalStats.EnemysOnStart > 1)
			{
				MainAchivController.AchivInterface.GetAchiv(AchivData.Blitzkrieg);
			}
			if (AchivStatsController.PlayerDrillBot)
			{
				MainAchivController.AchivInterface.GetAchiv(AchivData.Born_to_Drill, 1);
			}
		}
	}
}
